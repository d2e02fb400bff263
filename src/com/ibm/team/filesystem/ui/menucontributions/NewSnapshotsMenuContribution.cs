/*
 * Offers a create-snapshot item for exactly one selected workspace. CreateMenuItem does the checks
 * and builds the item, returning null when the selection is not a single workspace, so it can also
 * be called on its own. CreateMenuItems just adds any non-null result to the list. The handler
 * receives the parent view, the workspace and the search view provider kept from construction.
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
	public class NewSnapshotsMenuContribution : MenuContribution
	{
		private readonly ISearchViewProvider searchViewProvider;

		public NewSnapshotsMenuContribution(ISearchViewProvider searchViewProvider)
		{
			this.searchViewProvider = searchViewProvider;
		}

		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			ContributedMenuItem menuItem = CreateMenuItem(selection);
			if (menuItem != null)
			{
				result.Add(menuItem);
			}
		}

		public ContributedMenuItem CreateMenuItem(Selection selection)
		{
			if (!selection.AreAllOfType(typeof(WorkspaceWrapper)))
			{
				return null;
			}

			// A selection of zero or several workspaces gets no item at all, rather than a
			// disabled one as the snapshot items do.
			if (selection.Count != 1)
			{
				return null;
			}

			ContributedMenuItem menu_item = new ContributedMenuItem
			{
				Header = FilesystemUIResources.NewSnapshot_Menu,
				MenuGroup = MenuGroup.NEW,
				Relevance = 19,
                Icon = FilesystemImageCollection.GetImage("images\\create_snapshot.gif")
			};
			WorkspaceWrapper workspace = selection.SelectedElements[0] as WorkspaceWrapper;
			CreateSnapshotHandler handler = new CreateSnapshotHandler(selection.ParentView, workspace, searchViewProvider);
			menu_item.Command = handler.Command;
			menu_item.CommandBindings.Add(handler.Binding);

			AutomationProperties.SetAutomationId(menu_item, "RtcNetFS_NewSnapshotsMenu");
			return menu_item;
		}
	}
}
