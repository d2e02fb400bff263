/*
 * Offers one Check In and Associate Work Item entry when every selected element is an unresolved
 * node in a pending changes control. The nodes are copied into a typed list. That list, the
 * control and the UNRESOLVED node type go to CheckInAndAssociateWorkItemHandler, whose command and
 * binding the menu item reuses.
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
    public class CheckInAndAssociateWorkItemPcUnresolvedNodeMenuContribution : MenuContributionExtension
    {
        public CheckInAndAssociateWorkItemPcUnresolvedNodeMenuContribution()
            : base(typeof(PcUnresolvedNodeWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(PcUnresolvedNodeWrapper)))
            {
                return;
            }
            // Only a pending changes control can host the handler; other parent views get no
            // entry.
            AbstractPendingChangesControl pcControl = selection.ParentView as AbstractPendingChangesControl;
            if (pcControl == null)
            {
                return;
            }

            List<PcUnresolvedNodeWrapper> selectedNodes = new List<PcUnresolvedNodeWrapper>(selection.SelectedElements.Length);

            // The earlier type check is what keeps this cast from failing on a mixed selection.
            foreach (PcUnresolvedNodeWrapper aWrapper in selection.SelectedElements)
            {
                selectedNodes.Add(aWrapper);
            }
            // An empty selection ends here without adding an item.
            if (selectedNodes.Count == 0)
            {
                return;
            }
            ContributedMenuItem checkInAndAssociateWorkItemMenuItem = new ContributedMenuItem();
            checkInAndAssociateWorkItemMenuItem.Header = FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu;
            checkInAndAssociateWorkItemMenuItem.MenuGroup = MenuGroup.ACTIONS;
            checkInAndAssociateWorkItemMenuItem.Relevance = 5;
            // The node type is the only difference from the folder variant; the handler uses it to
            // interpret the nodes it receives.
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(pcControl, CheckInAndAssociateWorkItemHandler.NodeType.UNRESOLVED, selectedNodes);
            checkInAndAssociateWorkItemMenuItem.Command = handler.Command;
            checkInAndAssociateWorkItemMenuItem.CommandBindings.Add(handler.Binding);
            result.Add(checkInAndAssociateWorkItemMenuItem);
        }
    }
}
