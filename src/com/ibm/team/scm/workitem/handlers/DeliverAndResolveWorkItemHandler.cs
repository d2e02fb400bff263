/*
 * Delivers the selected outgoing change sets and resolves their work items. CreateOperation takes
 * the repository, workspace and target workspace from the first change set wrapper. It collects
 * the work item ids already linked to the change sets, checks that the repository is logged in and
 * shows a wizard that can add more work items. When some work items turn out to be unreachable
 * during delivery, HandleOperationFailure asks the user once how to proceed and reruns the same
 * operation. EvaluateCanExecute keeps all wrappers on one workspace and one target workspace,
 * which the first-wrapper lookups depend on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.handlers
{
    public class DeliverAndResolveWorkItemHandler : GenericPCDeliverHandler
    {
        private readonly AbstractPendingChangesControl control;
        /// <summary>
        /// Selected change sets; element 0 supplies the repository, workspace and target for the
        /// whole delivery.
        /// </summary>
        private readonly List<ChangeSetWrapper> changeSetWrappers;
        
        public DeliverAndResolveWorkItemHandler(AbstractPendingChangesControl control, List<ChangeSetWrapper> changeSetWrappers)
            : base(control, ScmWorkItemCommands.DeliverAndResolveWorkItem)
        {
            this.control = control;
            this.changeSetWrappers = changeSetWrappers;
        }

        public override String ActionTitle
        {
            get
            {
                return FilesystemUIResourceUtil.DeliverAndResolveWorkItemTitleStr;
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                return FilesystemUIResourceUtil.DeliverAndResolveWorkItemFailed;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> treeItems = control.GetSelectedItems();
            // A failed pre-deliver check on the current selection stops here before any dialog is
            // shown.
            if (!RunPreDeliverCheck(sender, ea, treeItems))
            {
                return null;
            }
            string repositoryURL = changeSetWrappers[0].RepositoryURL;
            string workspaceId = changeSetWrappers[0].WorkspaceId;
            // The target workspace and repository come from the first wrapper's component DTO; a
            // DTO that is not a ComponentSyncDTO leaves both null.
            string targetWorkspaceItemId = (changeSetWrappers[0].ComponentWrapper.DescribingDTO as
                com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)?.TargetOutgoingWorkspaceItemId;
            string targetRepositoryUrl = (changeSetWrappers[0].ComponentWrapper.DescribingDTO as
                com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)?.TargetOutgoingRepositoryUrl;

            string[] changeSetIds = new string[changeSetWrappers.Count];
            HashSet<string> workitemIds = new HashSet<string>();
            bool hasChangesetWithoutWi = false;

            // Collects every change set id and the non-empty work item ids linked to them, and
            // notes whether any change set has no links. For example, links {W1}, {W1, W2} and
            // none give the ids W1 and W2, because the HashSet drops the duplicate, and set the
            // flag to true.
            int n = 0;
            foreach (ChangeSetWrapper w in changeSetWrappers)
            {
                changeSetIds[n++] = w.ChangeSetId;
                if (w.WorkItems != null && w.WorkItems.Count != 0)
                {
                    foreach (WorkItemDataInChangeset workItem in w.WorkItems)
                    {
                        if (!string.IsNullOrEmpty(workItem.WorkItemItemId))
                            workitemIds.Add(workItem.WorkItemItemId);
                    }
                }
                else
                {
                    hasChangesetWithoutWi = true;
                }
            }

            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control, string.Empty);
            // No operation is created unless the repository connection validates and reports the
            // logged-in state.
            ITeamRepository repository  = RepositoryConnectionUtils.ValidateRepositoryConnection(control, repositoryURL, viewer);
            if (repository == null || repository.State != TeamRepositoryState.STATE_LOGGED_IN) return null;                

            // 264200: Prompt wizard if no wi
            DeliverResolveOrSubmitReviewWizardController controller = new DeliverResolveOrSubmitReviewWizardController(true, control, ActionTitle, repositoryURL, targetWorkspaceItemId, changeSetIds, hasChangesetWithoutWi);
            controller.Show();
            DeliverResolveOrSubmitReviewWizardData wizardData = controller.WizardData as DeliverResolveOrSubmitReviewWizardData;
            
            if (wizardData != null && wizardData.IsFinished)
            {
                // Work items picked in the wizard are merged into the set already gathered from
                // the change sets, so duplicates collapse again.
                if (wizardData.WorkItems != null && wizardData.WorkItems.Count > 0)
                {                    
                    foreach (WorkItemSummary workItem in wizardData.WorkItems)                    
                        workitemIds.Add(workItem.ItemId);                    
                }

                // A delivery with no work item at all, from either source, is abandoned after the
                // wizard finishes.
                if (workitemIds.Count == 0) return null;
                
                return new DeliverAndResolveWorkItemOperation(repositoryURL, targetRepositoryUrl, workspaceId, targetWorkspaceItemId, changeSetIds, workitemIds,
                    wizardData.WorkItemComment, wizardData.ShouldResolveDeliveredOrSuspendReviewed, wizardData.ReviewerItemIds, wizardData.ApprovalSubject, wizardData.IsDueDateSet, wizardData.DueDate);
            }
            return null;                          
        }

        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            DeliverAndResolveWorkItemOperation deliverOperation = operation as DeliverAndResolveWorkItemOperation;
            com.ibm.team.filesystem.workitems.rest.DeliverAndResolveResultDTO deliverAndResolveResult = deliverOperation?.Result as com.ibm.team.filesystem.workitems.rest.DeliverAndResolveResultDTO;
            // Handled here only on the first failure that reports unreachable work items; once
            // flagDeliverMissingWorkItems is set, later failures fall through to the base
            // handling.
            if (deliverOperation != null && !deliverOperation.flagDeliverMissingWorkItems && deliverAndResolveResult != null && deliverAndResolveResult.WorkItemResult != null && deliverAndResolveResult.WorkItemResult.NumberOfUnreachableWorkItems != 0)
            {
                VerifyDeliverAndResolve(deliverOperation, deliverAndResolveResult.WorkItemResult.NumberOfUnreachableWorkItems,
                    deliverAndResolveResult.WorkItemResult.TotalWorkItems);
                if (deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction.Equals("cancel"))
                {
                    return false; //user opts to cancel
                }
                // Reruns the same operation object with the user's instruction and flag now set;
                // returning true reports the failure as handled.
                RunOperationWithProgressViewer(deliverOperation);
                return true;
            }
            return base.HandleOperationFailure(operation);
        }

        private void VerifyDeliverAndResolve(DeliverAndResolveWorkItemOperation deliverOperation, int unreachable, int total)
        {
            // The message is formatted with the unreachable count first and the total second.
            String detail = string.Format(FilesystemUIResourceUtil.MissingWorkItemForDeliver, unreachable, total);
            // The Yes/No/Cancel answer (Yes is the default) maps to the instructions "continue",
            // "fail" and "cancel", which HandleOperationFailure and the rerun operation read.
            MessageBoxResult result = MessageDialog.YesNoCancel(ActionTitle, detail, MessageBoxResult.Yes);
            if (result == MessageBoxResult.Yes) deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "continue";
            else if (result == MessageBoxResult.No) deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "fail";
            else if (result == MessageBoxResult.Cancel) deliverOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
            // Marks the question as asked so a second failure of the rerun is not prompted again.
            deliverOperation.flagDeliverMissingWorkItems = true;
        }
        
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            if (changeSetWrappers == null || changeSetWrappers.Count == 0) 
                return false;

            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0)
                return false;

            if (!ShouldEnable(items))
            {
                return false;
            }

            // 264745:  Check same workspace and same target workspaces
            if (changeSetWrappers.Count > 1)
            {
                string workspaceId = null, targetWorkspaceId = null;
                foreach (ChangeSetWrapper w in changeSetWrappers)
                {
                    string aWorkspaceId = w.WorkspaceId;
                    if (workspaceId == null) 
                        workspaceId = aWorkspaceId;
                    else if (!workspaceId.Equals(aWorkspaceId)) 
                        return false;

                    if (w.ComponentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO
                        componentSyncDTO)
                    {
                        string aTargetWorkspaceId = componentSyncDTO.TargetOutgoingWorkspaceItemId;

                        if (targetWorkspaceId == null)
                            targetWorkspaceId = aTargetWorkspaceId;
                        else if (!targetWorkspaceId.Equals(aTargetWorkspaceId))
                            return false;
                    }
                }
            }

            return true;
        }
    }
}
