/*
 * Adds a delete item to the Editing group when every selected element is a snapshot. The item is
 * shown for any such selection but works only for exactly one snapshot. That snapshot goes to a
 * DeleteSnapshotHandler together with the parent view and the search view provider given at
 * construction.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
	public class DeleteSnapshotsMenuContribution : MenuContribution
	{
		private readonly ISearchViewProvider searchViewProvider;

		public DeleteSnapshotsMenuContribution(ISearchViewProvider searchViewProvider)
		{
			this.searchViewProvider = searchViewProvider;
		}

		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			if (!selection.AreAllOfType(typeof(SnapshotWrapper)))
			{
				return;
			}

			ContributedMenuItem menu_item = new ContributedMenuItem();
			menu_item.Header = FilesystemUIResources.SnapshotDelete_Menu;
			menu_item.MenuGroup = MenuGroup.EDITING;
			menu_item.Relevance = 8;

			// With several snapshots selected, the item stays disabled and gets no command, so
			// deletion never runs on more than one snapshot at a time.
			if (selection.Count != 1)
			{
				menu_item.IsEnabled = false;
			}
			else
			{
				SnapshotWrapper snapshot = selection.SelectedElements[0] as SnapshotWrapper;
				DeleteSnapshotHandler handler = new DeleteSnapshotHandler(selection.ParentView, snapshot, searchViewProvider);
				menu_item.Command = handler.Command;
				menu_item.CommandBindings.Add(handler.Binding);
			}
			AutomationProperties.SetAutomationId(menu_item, "RtcNetFS_DeleteSnapshotsMenu");
			result.Add(menu_item);
		}
	}
}
