/*
 * Adds menu items for build results and for URL list items. For build results it adds abandon,
 * cancel, delete, tag, open, open in browser, copy, and copy URL. Items that act on one result are
 * enabled only when exactly one element is selected, and they receive the first selected element.
 * The two open items are always enabled and receive the whole SelectedElements collection. URL
 * items get copy and copy URL entries, with the same group, relevance and single-selection rule as
 * the build result copy items.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;

using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.build.menucontributions
{
    public class BuildResultMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Only the type is checked, not the count. A selection of three results still gets
            // every item, with the single-target ones disabled below.
            if (!selection.AreAllOfType(typeof(BuildResultWrapper)))
            {
                return;
            }

            ContributedMenuItem abandonBuild = new ContributedMenuItem();
            abandonBuild.Header = BuildUIResourceUtil.AbandonBuild_Menu;
            abandonBuild.MenuGroup = MenuGroup.LOWEST_LEVEL;
            abandonBuild.SnapsToDevicePixels = true;
            abandonBuild.Relevance = 220;
            // With two results selected, Count is 2, so Abandon is added but shown disabled.
            abandonBuild.IsEnabled = selection.Count == 1;
            abandonBuild.Command = BuildUICommands.AbandonBuild;
            // The first element is used even when several are selected. The item is disabled in
            // that case, so the parameter only matters for single selections.
            abandonBuild.CommandParameter = selection.SelectedElements[0];
            abandonBuild.CommandBindings.Add(BuildUICommandHandlers.CreateAbandonBuildCommandBinding());
            result.Add(abandonBuild);

            ContributedMenuItem cancelBuild = new ContributedMenuItem();
            cancelBuild.Header = BuildUIResourceUtil.CancelBuild_Menu;
            cancelBuild.Icon = BuildImageCollection.GetImage(BuildImageCollection.CANCEL_BUILD);
            // Abandon (220) and Cancel (210) are the two LOWEST_LEVEL items, ranked by these
            // relevance values.
            cancelBuild.MenuGroup = MenuGroup.LOWEST_LEVEL;
            cancelBuild.SnapsToDevicePixels = true;
            cancelBuild.Relevance = 210;
            cancelBuild.IsEnabled = selection.Count == 1;

            cancelBuild.Command = BuildUICommands.CancelBuild;
            cancelBuild.CommandParameter = selection.SelectedElements[0];
            cancelBuild.CommandBindings.Add(BuildUICommandHandlers.CreateCancelBuildCommandBinding());
            result.Add(cancelBuild);

            ContributedMenuItem deleteBuildResult = new ContributedMenuItem();
            deleteBuildResult.Header = BuildUIResourceUtil.DeleteBuildResult_Menu;
            deleteBuildResult.Icon = BuildImageCollection.GetImage(BuildImageCollection.DELETE_BUILD);
            deleteBuildResult.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            deleteBuildResult.SnapsToDevicePixels = true;
            deleteBuildResult.Relevance = 194;
            deleteBuildResult.IsEnabled = selection.Count == 1;

            deleteBuildResult.Command = BuildUICommands.DeleteBuildResult;
            deleteBuildResult.CommandParameter = selection.SelectedElements[0];
            deleteBuildResult.CommandBindings.Add(BuildUICommandHandlers.CreateDeleteBuildResultCommandBinding());
            result.Add(deleteBuildResult);

            ContributedMenuItem tagBuildResult = new ContributedMenuItem();
            tagBuildResult.Header = BuildUIResourceUtil.TagBuildResult_Menu;
            tagBuildResult.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            tagBuildResult.SnapsToDevicePixels = true;
            // Tag's relevance 195 sits just above Delete's 194 even though Tag is added after
            // Delete.
            tagBuildResult.Relevance = 195;
            tagBuildResult.IsEnabled = selection.Count == 1;

            tagBuildResult.Command = BuildUICommands.TagBuildResult;
            tagBuildResult.CommandParameter = selection.SelectedElements[0];
            tagBuildResult.CommandBindings.Add(BuildUICommandHandlers.CreateTagBuildResultCommandBinding());
            result.Add(tagBuildResult);

            // Add open build result
            ContributedMenuItem openBuild = new ContributedMenuItem();
            openBuild.SnapsToDevicePixels = true;
            openBuild.Header = BuildUIResources.OpenBuildResult_Menu;
            openBuild.MenuGroup = MenuGroup.Open;
            // Open receives the whole selected collection rather than one element, so it stays
            // meaningful for multi-selections.
            openBuild.CommandParameter = selection.SelectedElements;
            openBuild.SnapsToDevicePixels = true;
            openBuild.Relevance = 100;
            openBuild.CommandBindings.Add(BuildUICommandHandlers.CreateOpenBuildResultCommandBinding());
            openBuild.Command = BuildUICommands.OpenBuildResult;
            // Open stays enabled for any number of selected results, unlike the single-target
            // items above.
            openBuild.IsEnabled = true;
            result.Add(openBuild);

            // Add open build result in browser
            openBuild = new ContributedMenuItem();
            openBuild.SnapsToDevicePixels = true;
            openBuild.Header = BuildUIResources.OpenBuildResultInBrowser_Menu;
            openBuild.MenuGroup = MenuGroup.Open;
            openBuild.CommandParameter = selection.SelectedElements;
            openBuild.SnapsToDevicePixels = true;
            // Relevance 99 ranks Open in Browser directly after Open (100) within the Open group.
            openBuild.Relevance = 99;
            openBuild.CommandBindings.Add(BuildUICommandHandlers.CreateOpenBuildResultInBrowserCommandBinding());
            openBuild.Command = BuildUICommands.OpenBuildResultInBrowser;
            openBuild.IsEnabled = true;
            result.Add(openBuild);

            // Copy build result
            ContributedMenuItem copyBuild = new ContributedMenuItem();
            copyBuild.SnapsToDevicePixels = true;
            copyBuild.Header = BuildUIResources.Copy_Menu;
            copyBuild.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            // Copy (7) and Copy URL (6) share OBJECT_MODIFICATION with Tag (195) and Delete (194),
            // ranked well below them.
            copyBuild.Relevance = 7;
            copyBuild.CommandParameter = selection.SelectedElements[0];
            copyBuild.SnapsToDevicePixels = true;
            copyBuild.CommandBindings.Add(BuildUICommandHandlers.CreateCopyBuildResultCommandBinding());
            copyBuild.Command = BuildUICommands.CopyBuildResult;
            copyBuild.IsEnabled = selection.Count == 1;
            result.Add(copyBuild);

            ContributedMenuItem copyBuildUrl = new ContributedMenuItem();
            copyBuildUrl.SnapsToDevicePixels = true;
            copyBuildUrl.Header = BuildUIResources.CopyURL_Menu;
            copyBuildUrl.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            copyBuildUrl.Relevance = 6;
            copyBuildUrl.CommandParameter = selection.SelectedElements[0];
            copyBuildUrl.SnapsToDevicePixels = true;
            copyBuildUrl.CommandBindings.Add(BuildUICommandHandlers.CreateCopyBuildResultUrlCommandBinding());
            copyBuildUrl.Command = BuildUICommands.CopyBuildResultUrl;
            copyBuildUrl.IsEnabled = selection.Count == 1;
            result.Add(copyBuildUrl);
        }
    }

    /// <summary>
    /// Adds Copy and Copy URL items when every selected element is a URLItem. The item passes the
    /// first element and is enabled only for a single selection.
    /// </summary>
    public class BuildURLItemMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(URLItem)))
            {
                return;
            }

            ContributedMenuItem item = new ContributedMenuItem();
            item.SnapsToDevicePixels = true;
            item.Header = BuildUIResources.Copy_Menu;
            item.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            item.Relevance = 7;
            item.CommandParameter = selection.SelectedElements[0];
            item.SnapsToDevicePixels = true;
            item.CommandBindings.Add(BuildUICommandHandlers.CreateCopyItemCommandBinding());
            item.Command = BuildUICommands.CopyListItem;
            item.IsEnabled = selection.Count == 1;
            result.Add(item);

            // Each entry needs its own ContributedMenuItem. The first instance is already in
            // result, and reusing it would place one WPF element in the menu twice.
            item = new ContributedMenuItem();
            item.SnapsToDevicePixels = true;
            item.Header = BuildUIResources.CopyURL_Menu;
            item.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            item.Relevance = 6;
            item.CommandParameter = selection.SelectedElements[0];
            item.SnapsToDevicePixels = true;
            item.CommandBindings.Add(BuildUICommandHandlers.CreateCopyItemURLCommandBinding());
            item.Command = BuildUICommands.CopyListItemURL;
            item.IsEnabled = selection.Count == 1;
            result.Add(item);
        }
    }
}
