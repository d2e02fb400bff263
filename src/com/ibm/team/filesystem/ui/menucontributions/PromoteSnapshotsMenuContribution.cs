/*
 * Adds a promote item for a snapshot selection and passes every non-null selected element to a
 * PromoteSnapshotHandler, so unlike delete it can act on several snapshots at once. The handler
 * also receives the parent view, the stored search view provider and the current copy file area.
 * That file area is read from SyncCache when the menu is built.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
	public class PromoteSnapshotsMenuContribution : MenuContribution
	{
		private readonly ISearchViewProvider searchViewProvider;

		public PromoteSnapshotsMenuContribution(ISearchViewProvider searchViewProvider)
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
			menu_item.Header = FilesystemUIResources.SnapshotPromote_Menu;
			menu_item.MenuGroup = MenuGroup.EDITING;
			menu_item.Relevance = 9;

			List<SnapshotWrapper> snapshots = new List<SnapshotWrapper>();
			foreach (object element in selection.SelectedElements)
			{
				// Null entries are skipped; every other element is cast with as, relying on the
				// type check above.
				if (element != null)
				{
					snapshots.Add(element as SnapshotWrapper);
				}
			}

			string curFileArea = SyncCache.Instance.GetCopyFileArea();
			PromoteSnapshotHandler handler = new PromoteSnapshotHandler(selection.ParentView, curFileArea, snapshots, searchViewProvider);
			menu_item.Command = handler.Command;
			menu_item.CommandBindings.Add(handler.Binding);
			AutomationProperties.SetAutomationId(menu_item, "RtcNetFS_PromoteSnapshotsMenu");
			result.Add(menu_item);
		}
	}
}
