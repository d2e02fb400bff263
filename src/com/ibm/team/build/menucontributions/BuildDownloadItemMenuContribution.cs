/*
 * Adds four menu items for a selection made up only of download items: copy, copy URL, open, and
 * open with an external program. Each item gets the first selected element as its parameter and
 * its own command binding. All four are added to the result, but each is enabled only when exactly
 * one element is selected. The copy items go in the actions group and the open items in the manage
 * group, with relevance 7 or 6.
 */
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.build.resources;
using System.Windows.Controls;

namespace com.ibm.team.build.menucontributions
{
    /**
     * We need a menu contribution otherwise the context menu in the editor is for text selections and doesn't correlate with the highlighted line.
     * Text selection is required to enable the context menu.
     */
    public sealed class BuildDownloadItemMenuContribution : MenuContribution {
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
			// Any selection that holds an element of another type leaves the result untouched.
			if (!selection.AreAllOfType(typeof(DownloadItem))) {
				return;
			}
			var item = new ContributedMenuItem();
		    item.SnapsToDevicePixels = true;
		    item.Header = BuildUIResources.Copy_Menu;
		    item.MenuGroup = MenuGroup.ACTIONS;
		    item.Relevance = 7;
		    // With several elements selected this still refers to the first one. The item is
		    // disabled below in that case, so it cannot be chosen.
		    item.CommandParameter = selection.SelectedElements[0];
		    item.SnapsToDevicePixels = true;
		    item.CommandBindings.Add(BuildUICommandHandlers.CreateCopyDownloadItemCommandBinding());
		    item.Command = BuildUICommands.CopyListItem;
			item.IsEnabled = selection.Count == 1;
			result.Add(item);

            // The variable is reused. The previous item is already in the result, so assigning a
            // new one does not remove it.
            item = new ContributedMenuItem();
            item.SnapsToDevicePixels = true;
            item.Header = BuildUIResources.CopyURL_Menu;
            item.MenuGroup = MenuGroup.ACTIONS;
            item.Relevance = 6;
            item.CommandParameter = selection.SelectedElements[0];
            item.SnapsToDevicePixels = true;
            item.CommandBindings.Add(BuildUICommandHandlers.CreateCopyDownloadItemURLCommandBinding());
            item.Command = BuildUICommands.CopyListItemURL;
            item.IsEnabled = selection.Count == 1;
            result.Add(item);

            item = new ContributedMenuItem();
            item.SnapsToDevicePixels = true;
            item.Header = BuildUIResources.Open_Menu;
            item.MenuGroup = MenuGroup.Manage;
            item.Relevance = 6;
            item.CommandParameter = selection.SelectedElements[0];
            item.SnapsToDevicePixels = true;
            item.CommandBindings.Add(BuildUICommandHandlers.CreateOpenDownloadItemCommandBinding());
            item.Command = BuildUICommands.OpenListItem;
            item.IsEnabled = selection.Count == 1;
            result.Add(item);

            item = new ContributedMenuItem();
            item.SnapsToDevicePixels = true;
            item.Header = BuildUIResources.Open_With_External_Menu;
            item.MenuGroup = MenuGroup.Manage;
            item.Relevance = 7;
            item.CommandParameter = selection.SelectedElements[0];
            item.SnapsToDevicePixels = true;
            item.CommandBindings.Add(BuildUICommandHandlers.CreateOpenDownloadItemInExternalCommandBinding());
            item.Command = BuildUICommands.OpenWithExternalListItem;
            item.IsEnabled = selection.Count == 1;
            result.Add(item);

        }
	}
}
