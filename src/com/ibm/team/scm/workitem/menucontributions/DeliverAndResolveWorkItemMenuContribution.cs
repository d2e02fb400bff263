/*
 * Adds a deliver-and-resolve item to the actions group for change set selections shown in a
 * pending changes control. CreateMenuItems adds nothing unless four conditions hold: every element
 * is a ChangeSetWrapper, the parent view is an AbstractPendingChangesControl, the selection is
 * non-empty, and the first wrapper is not in the active change history view. When they hold, a
 * DeliverAndResolveWorkItemHandler built over the control and the wrappers supplies the item's
 * command and binding.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.handlers;
using System.Collections.Generic;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class DeliverAndResolveWorkItemMenuContribution : MenuContributionExtension
    {
        public DeliverAndResolveWorkItemMenuContribution() : base(typeof(ChangeSetWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            // The handler is built over this control, so any other parent view, or a null one,
            // gets no item.
            AbstractPendingChangesControl apcc = selection.ParentView as AbstractPendingChangesControl;

            if (apcc == null)
                return;

            List<ChangeSetWrapper> changeSetWrapperList = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            // The foreach casts each element to ChangeSetWrapper, and the type check above is what
            // keeps that cast from failing.
            foreach (ChangeSetWrapper changeSetWrapper in selection.SelectedElements)
            {
                changeSetWrapperList.Add(changeSetWrapper);
            }

            if (changeSetWrapperList.Count == 0)
            {
                return;
            }
            else
            {
                // Only the first wrapper's ViewHint is tested, so its view context decides for the
                // whole selection.
                if (changeSetWrapperList[0].ViewHint == WrapperViewContext.ACTIVE_CHANGE_HISTORY)
                    return;

                ContributedMenuItem changeSetOperationMenuItem = new ContributedMenuItem();
                changeSetOperationMenuItem.Header = FilesystemUIResourceUtil.DeliverAndResolveWorkItem_Menu;
                changeSetOperationMenuItem.MenuGroup = MenuGroup.ACTIONS;
                changeSetOperationMenuItem.Relevance = 9;

                DeliverAndResolveWorkItemHandler deliverAndResolveWorkItemHandler = new DeliverAndResolveWorkItemHandler(apcc, changeSetWrapperList);
                // The command is taken from the handler so that it matches the binding added next.
                changeSetOperationMenuItem.Command = deliverAndResolveWorkItemHandler.Command;
                changeSetOperationMenuItem.CommandBindings.Add(deliverAndResolveWorkItemHandler.Binding);
                result.Add(changeSetOperationMenuItem);
            }
        }
    }
}
