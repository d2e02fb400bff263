/*
 * Builds a Show submenu for a single selected workspace wrapper from four other contributions:
 * track in pending changes, snapshots, show files, and operation history. Each child is added in
 * that order, and only when its contribution returns a non-null item. The main item is added to
 * the result even if it ends up with no children.
 */
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser.menucontributions;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class ShowMenuContribution : MenuContribution
    {
        private readonly JazzSccProvider sccProvider;

        public ShowMenuContribution(JazzSccProvider sccProvider)
        {
            this.sccProvider = sccProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // The selection must be non-null here; any element count other than one adds nothing.
            if (selection.SelectedElements.Length != 1)
            {
                return;
            }

            object selectedElement = selection.SelectedElements[0];
            if (!(selectedElement is WorkspaceWrapper))
            {
                return;
            }

            ContributedMenuItem mainItem = new ContributedMenuItem()
            {
                Header = ScmUIResources.ShowRepositoryWorkspaceMenu,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 100,
                IsEnabled = true,
            };

            // The pending-change item is built from the whole selection, while the items below
            // receive only the single selected element.
            ContributedMenuItem pcItem = new TrackInPendingChangeMenuContribution().CreateTrackInPcMenuItem(selection);
            if (pcItem != null)
            {
                mainItem.Items.Add(pcItem);
            }

            ContributedMenuItem snapshotItem = new ShowSnapshotsMenuContribution(sccProvider).CreateMenuItem(selectedElement);
            if (snapshotItem != null)
            {
                mainItem.Items.Add(snapshotItem);
            }

            ContributedMenuItem showFilesInWorkspaceItem = new WorkspaceShowFilesMenuContribution(sccProvider).CreateMenuItem(selectedElement);
            if (showFilesInWorkspaceItem != null)
            {
                mainItem.Items.Add(showFilesInWorkspaceItem);
            }

            ContributedMenuItem historyItem = new com.ibm.team.scm.ui.historyview.menucontributions.OperationHistoryMenuContribution(sccProvider).CreateMenuItem(selectedElement);
            if (historyItem != null)
            {
                mainItem.Items.Add(historyItem);
            }

            result.Add(mainItem);
        }
    }
}
