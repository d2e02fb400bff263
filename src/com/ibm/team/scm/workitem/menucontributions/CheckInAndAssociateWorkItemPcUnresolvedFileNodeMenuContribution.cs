/*
 * Adds a Check In and Associate Work Item entry when every selected file sits in the unresolved
 * context of a pending changes control. The selection must be all FileItemWrapper, its parent view
 * must be an AbstractPendingChangesControl, and every file must carry the PC_UNRESOLVED hint. Any
 * failed check returns without adding anything. The files then go, with the control and
 * NodeType.UNRESOLVED_FILE, to one handler whose command and binding the new entry uses.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Registered for every FileItemWrapper, so each file must be checked to lie in the unresolved
    /// context.
    /// </summary>
    public class CheckInAndAssociateWorkItemPcUnresolvedFileNodeMenuContribution : MenuContributionExtension
    {
        public CheckInAndAssociateWorkItemPcUnresolvedFileNodeMenuContribution()
            : base(typeof(FileItemWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(FileItemWrapper)))
            {
                return;
            }
            AbstractPendingChangesControl pcControl = selection.ParentView as AbstractPendingChangesControl;
            // A parent view that is not a pending changes control, or is null, makes the cast give
            // null, so no entry is added.
            if (pcControl == null)
            {
                return;
            }

            // Sized to the selection, since on success every selected file ends up in the list.
            List<FileItemWrapper> selectedNodes = new List<FileItemWrapper>(selection.SelectedElements.Length);

            foreach (FileItemWrapper aWrapper in selection.SelectedElements)
            {
                // One file outside the unresolved context drops the entry for the whole selection,
                // rather than filtering that file out.
                if (aWrapper.ContextHint == null || aWrapper.ContextHint != WrapperContext.PC_UNRESOLVED)
                {
                    return;
                }
                selectedNodes.Add(aWrapper);
            }
            // Covers an empty selection, which passes the type check and the loop untouched.
            if (selectedNodes.Count == 0)
            {
                return;
            }
            ContributedMenuItem checkInAndAssociateWorkItemMenuItem = new ContributedMenuItem();
            checkInAndAssociateWorkItemMenuItem.Header = FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu;
            checkInAndAssociateWorkItemMenuItem.MenuGroup = MenuGroup.ACTIONS;
            checkInAndAssociateWorkItemMenuItem.Relevance = 5;
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(pcControl, CheckInAndAssociateWorkItemHandler.NodeType.UNRESOLVED_FILE, selectedNodes);
            // Command and binding come from the same handler instance, so the entry runs that
            // handler's work on the collected files.
            checkInAndAssociateWorkItemMenuItem.Command = handler.Command;
            checkInAndAssociateWorkItemMenuItem.CommandBindings.Add(handler.Binding);
            result.Add(checkInAndAssociateWorkItemMenuItem);
        }
    }
}
