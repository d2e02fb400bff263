/*
 * Offers one Check In and Associate Work Item entry when the selection consists of unresolved
 * folder nodes inside a pending changes control. The selection is copied into a typed list. That
 * list, the control and the UNRESOLVED_FOLDER node type go to CheckInAndAssociateWorkItemHandler,
 * and the handler's command and binding become the menu item's.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Same as the unresolved node contribution, but for unresolved folder nodes, passing
    /// NodeType.UNRESOLVED_FOLDER to the handler.
    /// </summary>
    public class CheckInAndAssociateWorkItemPcUnresolvedFolderNodeMenuContribution : MenuContributionExtension
    {
        public CheckInAndAssociateWorkItemPcUnresolvedFolderNodeMenuContribution()
            : base(typeof(PcUnresolvedFolderNodeWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(PcUnresolvedFolderNodeWrapper)))
            {
                return;
            }
            // The handler needs the pending changes control; selections from any other view
            // produce no entry.
            AbstractPendingChangesControl pcControl = selection.ParentView as AbstractPendingChangesControl;
            if (pcControl == null)
            {
                return;
            }

            List<PcUnresolvedFolderNodeWrapper> selectedNodes = new List<PcUnresolvedFolderNodeWrapper>(selection.SelectedElements.Length);

            // The cast in foreach relies on the type check above; without it a mixed selection
            // would throw here.
            foreach (PcUnresolvedFolderNodeWrapper aWrapper in selection.SelectedElements)
            {
                selectedNodes.Add(aWrapper);
            }
            // Guards the empty case, so a selection with no elements yields no item.
            if (selectedNodes.Count == 0)
            {
                return;
            }
            ContributedMenuItem checkInAndAssociateWorkItemMenuItem = new ContributedMenuItem();
            checkInAndAssociateWorkItemMenuItem.Header = FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu;
            checkInAndAssociateWorkItemMenuItem.MenuGroup = MenuGroup.ACTIONS;
            // Relevance 5 in ACTIONS, the same value as the unresolved-node contribution.
            checkInAndAssociateWorkItemMenuItem.Relevance = 5;
            // The handler owns the command; the item reuses its Command and Binding, so clicking
            // runs the handler on exactly these nodes.
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(pcControl, CheckInAndAssociateWorkItemHandler.NodeType.UNRESOLVED_FOLDER, selectedNodes);
            checkInAndAssociateWorkItemMenuItem.Command = handler.Command;
            checkInAndAssociateWorkItemMenuItem.CommandBindings.Add(handler.Binding);
            result.Add(checkInAndAssociateWorkItemMenuItem);
        }
    }
}
