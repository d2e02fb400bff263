/*
 * Adds a Combine Change Sets entry when the selection consists of outgoing folder nodes in a
 * pending changes control. No context or view hints are checked here. Once the control reports a
 * non-empty selection, createContextMenu wraps a CombineChangeSetsHandler created with the
 * OUTGOING_FOLDER type.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class CombineChangeSetsUnderOutgoingFolderNodeMenuContribution : MenuContributionExtension
    {
        public CombineChangeSetsUnderOutgoingFolderNodeMenuContribution()
            : base(typeof(PcOutgoingNodeWrapper))
        {
        }

        private ContributedMenuItem createContextMenu(AbstractPendingChangesControl pcControl, PCTreeItemType type)
        {
            ContributedMenuItem combineChangeSetMenuItem = new ContributedMenuItem()
            {
                Header = FilesystemUIResourceUtil.CombineChangeSets_Menu,
                MenuGroup = MenuGroup.Utility,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.COMBINE_CHANGESET_ICON),
                Relevance = 80
            };

            CombineChangeSetsHandler handler = new CombineChangeSetsHandler(pcControl, type);

            combineChangeSetMenuItem.Command = handler.Command;

            combineChangeSetMenuItem.CommandBindings.Add(handler.Binding);

            return combineChangeSetMenuItem;
        }


        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(PcOutgoingNodeWrapper)))
            {
                return;
            }
            // The parent view must be the pending changes control, since the handler acts on that
            // control.
            AbstractPendingChangesControl pcControl = selection.ParentView as AbstractPendingChangesControl;
            if (pcControl == null)
            {
                return;
            }

            // The control's own selected tree items, not the wrappers, decide whether the entry
            // appears; null or empty yields nothing.
            List<PCTreeItem> selectedItems = pcControl.GetSelectedItems();

            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }

            // OUTGOING_FOLDER tells the handler that the selection is an outgoing folder rather
            // than individual change sets.
            ContributedMenuItem combineChangeSetMenuItem = createContextMenu(pcControl, PCTreeItemType.OUTGOING_FOLDER);

            result.Add(combineChangeSetMenuItem);
        }
    }
}
