/*
 * Builds, for each element, an Open-group item that shows a workspace's snapshots through a
 * ShowSnapshotsHandler, which receives the search view provider held by this contribution. Any
 * element that is not a WorkspaceWrapper gets null, meaning no item.
 */
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.menucontributions
{
	public class ShowSnapshotsMenuContribution : MenuContribution {
		private ISearchViewProvider searchViewProvider;

		public ShowSnapshotsMenuContribution(ISearchViewProvider searchViewProvider) {
			this.searchViewProvider = searchViewProvider;
		}

		public override ContributedMenuItem CreateMenuItem(object element) {
			WorkspaceWrapper wsWrapper = element as WorkspaceWrapper;
			if (wsWrapper == null) {
				return null;
			}
			ShowSnapshotsHandler handler = new ShowSnapshotsHandler(wsWrapper, searchViewProvider);
			// The collection initializer for CommandBindings adds the handler's binding to the
			// item's existing collection instead of replacing that collection.
			ContributedMenuItem item = new ContributedMenuItem {
				Command = handler.Command,
				Header = FilesystemUIResources.ShowSnapshots_Menu,
				CommandBindings = { handler.Binding },
				MenuGroup = MenuGroup.OPEN,
				Relevance = 8,
				Icon = SCMImageCollection.GetImage("snapshot_obj.gif")
			};
			AutomationProperties.SetAutomationId(item, "RtcNetFS_ShowSnapshotsMenu");
			return item;
		}
	}
}
