/*
 * Builds the submit-for-review operation for a selection of change sets and deals with its
 * recoverable failures. CreateOperation collects the change set IDs and attached work item IDs.
 * canOpenWizard then runs two blocking fetches that fill wiIdToOwner and wiIdToCRStream, and it
 * stops with an error dialog when the current user does not own every work item or a code review
 * is already active. Only after that is the wizard shown, and its answers become a
 * SubmitChangeSetForReviewOperation. When that operation fails, HandleOperationFailure may ask
 * about unchecked-in changes, out-of-sync shares or unreachable work items and rerun the same
 * operation instance, setting flags on it so a rerun does not ask the same question again.
 * EvaluateCanExecute enables the command only for a non-empty selection whose change sets share
 * one workspace and one target.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.workitem.client.internalimpl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.handlers
{
    public class SubmitChangeSetForReviewHandler : OperationCommandHandler
    {
        /// <summary>
        /// Passed as the owner of the wizard and of the error dialogs shown during the checks.
        /// </summary>
        private readonly DependencyObject control;
        /// <summary>
        /// Selection the command acts on; the first entry supplies the repository URL, workspace
        /// and target stream for the whole submit.
        /// </summary>
        private readonly List<ChangeSetWrapper> changeSetWrappers;
        /// <summary>
        /// Maps work item item IDs to their change-set data, filled in CreateOperation; it supplies
        /// the display Id for the active-review message. A work item attached to several change
        /// sets keeps the entry from the last one.
        /// </summary>
        private Dictionary<String, WorkItemDataInChangeset> wiItemIdToDTO;
        /// <summary>
        /// Work item item ID to the item ID of its code review target stream; only work items for
        /// which a stream was returned get an entry.
        /// </summary>
        private Dictionary<String, String> wiIdToCRStream;
        /// <summary>
        /// Work item item ID to owner item ID, or String.Empty when the owner attribute holds no
        /// ContributorDTO.
        /// </summary>
        private Dictionary<String, String> wiIdToOwner;

        /// <summary>
        /// Registers under the DeliverAndResolveWorkItem command and starts with empty lookup
        /// tables, which the fetches fill during CreateOperation.
        /// </summary>
        public SubmitChangeSetForReviewHandler(DependencyObject parentControl, List<ChangeSetWrapper> changeSetWrappers) :
            base(parentControl, ScmWorkItemCommands.DeliverAndResolveWorkItem)
        {
            control = parentControl;
            this.changeSetWrappers = changeSetWrappers;
            wiItemIdToDTO = new Dictionary<String, WorkItemDataInChangeset>();
            wiIdToCRStream = new Dictionary<String, String>();
            wiIdToOwner = new Dictionary<String, String>();
        }

        override public String ActionTitle
        {
            get
            {
                return FilesystemUIResourceUtil.SubmitForReviewTitleStr;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUIResourceUtil.SubmitForReviewFailed;
            }
        }

        /// <summary>
        /// Steps run in order: collect IDs, run the owner and review checks, show the wizard, build
        /// the operation. Null is returned instead of an operation when a check fails, the wizard
        /// is not finished or no work item remains.
        /// </summary>
        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            //for submit for review, there is only single repository supported so we take the repository url of the first changeset
            var repositoryUrl = changeSetWrappers[0].RepositoryURL;

            var workspaceId = changeSetWrappers[0].WorkspaceId;

            // targetStreamId stays null when the component is not described by a ComponentSyncDTO;
            // it is only handed to the wizard.
            com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentSyncDTO = changeSetWrappers[0].ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
            var targetStreamId = componentSyncDTO != null ? componentSyncDTO.TargetOutgoingWorkspaceItemId : null;


            // changeSetIds keeps selection order, while the HashSet keeps one entry for a work
            // item attached to more than one change set.
            var changeSetIds = new String[changeSetWrappers.Count];
            var workItemItemIds = new HashSet<String>();
            bool unwrapRequired = false;
            int i = 0;


            foreach (var res in changeSetWrappers)
            {
                changeSetIds[i++] = res.ChangeSetId;
                if (res.WorkItems != null && res.WorkItems.Count > 0)
                {
                    foreach (WorkItemDataInChangeset wi in res.WorkItems)
                    {
                        workItemItemIds.Add(wi.WorkItemItemId);
                        wiItemIdToDTO[wi.WorkItemItemId] = wi;
                    }
                }
                else
                {
                    //A CS can be dirty or empty if creation is not based off a SR i.e. no attached WI.
                    //The unwrap operation will never be required for a SR... may be for deliver.
                    unwrapRequired = true;
                }
            }
            // The checks run before any wizard UI; a false result has already shown its error
            // dialog where one applies.
            if (!canOpenWizard(repositoryUrl, workItemItemIds))
            {
                return null;
            }
            var wizard = new DeliverResolveOrSubmitReviewWizardController(false, control, ActionTitle,
                repositoryUrl, targetStreamId, changeSetWrappers, unwrapRequired);
            wizard.Show();

            // A missing or unfinished wizard result falls through to return null, so nothing is
            // submitted.
            DeliverResolveOrSubmitReviewWizardData wizardData = wizard.WizardData as DeliverResolveOrSubmitReviewWizardData;

            if (wizardData != null && wizardData.IsFinished)
            {
                // Work items picked in the wizard replace those gathered from the change sets; a
                // null or empty wizard list keeps the original set. Example: change sets carrying
                // A and B, wizard returning C, so only C is submitted.
                if (wizardData.WorkItems != null && wizardData.WorkItems.Count > 0)
                {
                    workItemItemIds = new HashSet<String>();
                    foreach (var wi_0 in wizardData.WorkItems)
                    {
                        workItemItemIds.Add(wi_0.ItemId);
                    }
                }
                //if for some reason there are no work items, do nothing instead of blowing up.
                if (workItemItemIds.Count == 0)
                {
                    return null;
                }
                // Change set IDs and unwrapRequired still come from the original selection, not
                // from the wizard.
                return new SubmitChangeSetForReviewOperation(repositoryUrl, workspaceId, changeSetIds, workItemItemIds,
                    wizardData.WorkItemComment, wizardData.ShouldResolveDeliveredOrSuspendReviewed, wizardData.ReviewerItemIds, wizardData.ApprovalSubject, wizardData.IsDueDateSet, wizardData.DueDate, wizardData.CodeReviewTargetStreamId, unwrapRequired);
            }

            return null;
        }

        /// <summary>
        /// Ownership is checked first, and target streams are fetched only once the user owns every
        /// work item. Both fetches write into the handler's dictionaries, which the checks below
        /// read.
        /// </summary>
        private bool canOpenWizard(String repositoryUrl, HashSet<String> workItemItemIds)
        {
            var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);

            // Fills wiIdToOwner, which isLoggedInUserWorkItemOwner reads right after.
            fetchWorkItemOwners(repo, workItemItemIds);

            //If the user tries to Submit For Review a work item which he is not the owner of, then display message
            if (isLoggedInUserWorkItemOwner(repo) == false)
            {
                //Display modal error dialog
                MessageDialog.SimpleErrorMessage(control, WorkItemUIResourceUtil.SubmitForCodeReviewAction_CannotSubmitForReviewTitle, WorkItemUIResourceUtil.SubmitForCodeReviewAction_NotAuthorWarningDescription);
                return false;
            }

            // Uses the repository's connection URI here rather than the change set's repository
            // URL.
            fetchCodeReviewTargetStreams(repo.ConnectionInfo.RepositoryURI, workItemItemIds);
            // Any work item with a code review target stream blocks the submit, whether or not a
            // message can be shown below.
            if (isCodeReviewAlreadyActive())
            {
                //Scenario 1: One of the selected work items has an active code review
                String wiId = getWiWithCodeReviewActive();
                // getWiWithCodeReviewActive returns an ID only when exactly one work item has an
                // active review, so this branch can name that work item.
                if (wiId != null)
                {
                    WorkItemDataInChangeset wiDto;
                    wiItemIdToDTO.TryGetValue(wiId, out wiDto);
                    // The work item's display Id, not its item ID, is formatted into the message;
                    // without a DTO for it, no dialog appears.
                    if (wiDto != null)
                    {
                        //Display modal error dialog
                        MessageDialog.SimpleErrorMessage(control, WorkItemUIResourceUtil.SubmitForCodeReviewAction_CannotSubmitForReviewTitle, String.Format(WorkItemUIResourceUtil.SubmitForCodeReviewAction_CodeReviewExistsWarningDescription, wiDto.Id));
                    }
                }
                //Scenario 2: Two or more of the selected work items have active code reviews which belong to different streams
                else if (hasMultipleTargetStreams())
                {
                    //Display modal error dialog
                    MessageDialog.SimpleErrorMessage(control, WorkItemUIResourceUtil.SubmitForCodeReviewAction_CannotSubmitForReviewTitle, WorkItemUIResourceUtil.SubmitForCodeReviewAction_CodeReviewsExistWarningDescription);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every recorded owner must equal the current contributor's item ID. An empty wiIdToOwner
        /// gives true, and an owner stored as String.Empty never matches, so such a work item fails
        /// the check.
        /// </summary>
        private bool isLoggedInUserWorkItemOwner(ITeamRepository repo)
        {
            var loggedInContributor = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repo);

            foreach (String owner in wiIdToOwner.Values)
            {
                if (!loggedInContributor.ItemId.Equals(owner))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads each work item with categories resolved and keeps only its "owner" attribute in
        /// wiIdToOwner.
        /// </summary>
        private void fetchWorkItemOwners(ITeamRepository repo, HashSet<String> workItemItemIds)
        {
            var operationJob = new OperationRunner<Object, Object>(
                    ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl, String.Empty));

            // The run is marked blocking, and canOpenWizard reads wiIdToOwner as soon as this
            // method returns.
            operationJob.IsBlocking = true;

            operationJob.Run(
                // run
                delegate (Object opInput, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                    {
                        try
                        {
                            foreach (var wiItemId in workItemItemIds)
                            {
                                // Each work item gets an equal share of 100 progress units, e.g. 3
                                // items get 100 / 3 = 33 each. The division sits inside the loop,
                                // so an empty set never divides by zero.
                                WorkItemClient.DefaultInstance.GetWorkItem(wiItemId, repo, true/* resolveCategories*/,
                                    false/* fetchChanges*/, false/* fetchWorkItemDependents*/, false/* fetchChangeEvents*/,
                                    new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 100 / workItemItemIds.Count))
                                    .Attributes.ToList()
                                    .ForEach(delegate (com.ibm.team.workitem.rest.dto.AttributeEntry entry)
                                    {
                                        if (entry.Key.Equals("owner")) {
                                            com.ibm.team.workitem.rest.dto.ContributorDTO owner = entry.Value as com.ibm.team.workitem.rest.dto.ContributorDTO;
                                            wiIdToOwner.Add(wiItemId, owner != null ? owner.ItemId : String.Empty);
                                        }
                                    });
                            }
                            return null;
                        }
                        finally
                        {
                            // The monitor is marked done whether the fetches finish or one of them
                            // throws.
                            monitor.Done();
                        }
                    },
                // oparg
                null,
                // complete
                fetchWorkItemOwnersCompleted);
        }

        /// <summary>
        /// Cancellation is ignored and errors are only traced as warnings, so the owner check runs
        /// on whatever entries were added before the failure.
        /// </summary>
        private void fetchWorkItemOwnersCompleted(Object argument, Object result, bool isCanceled, Exception exception)
        {
            if (isCanceled == true)
            {
                return;
            }
            if (exception != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, exception);
            }
        }

        /// <summary>
        /// Returns true after rerunning the same operation and false to stop. The three cases are
        /// tested in order and the first match decides; anything else goes to the base handler.
        /// </summary>
        override protected bool HandleOperationFailure(com.ibm.team.foundation.core.operations.AbstractOperation operation)
        {
            SubmitChangeSetForReviewOperation submitForReviewOperation = operation as SubmitChangeSetForReviewOperation;
            if (submitForReviewOperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            com.ibm.team.filesystem.workitems.rest.SubmitForReviewResultDTO result = submitForReviewOperation.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }
            //1- Handle "Suspend Uncheckedin-Changes dilemma"
            if (submitForReviewOperation.flagConfigurationsWithUnCheckedInChanges == false && result.ConfigurationsWithUncheckedInChanges != null)
            {
                // Button labels in the order given to the dilemma handler: check in and submit,
                // submit, cancel.
                string[] labels = new string[] { FilesystemUIResourceUtil.SubmitForReviewCheckinAndSubmit, FilesystemUIResourceUtil.SubmitChangeSetForReview, FilesystemUIResourceUtil.CancelButtonLabel };
                bool isCancel = submitForReviewOperation.PendingChangesDilemma.Handle(ParentControl,
                    FilesystemUIResourceUtil.SubmitForReviewSuspendCheckInChanges,
                    FilesystemUIResourceUtil.SubmitForReviewSuspendWarningCheckIn, labels);

                //flag cannot be set within the dilemma handler because the same operation instance is reused.
                submitForReviewOperation.flagConfigurationsWithUnCheckedInChanges = true;
                if (isCancel == true)
                    return false;
                // Any choice other than cancel reruns the same instance, which now carries the
                // flag and the dilemma's answer.
                RunOperationWithProgressViewer(submitForReviewOperation);
                return true;
            }

            //2- Handle InSync dilemma
            if (result.OutOfSyncShares != null) {
                submitForReviewOperation.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, result.OutOfSyncShares);
                return false;
            }

            //3- Handle unreachable work items dilemma
            if (submitForReviewOperation.flagMissingWorkItems == false && result != null  && result.WorkItemResult != null && result.WorkItemResult.NumberOfUnreachableWorkItems != 0)
            {
                VerifySubmitForReview(submitForReviewOperation, result.WorkItemResult.NumberOfUnreachableWorkItems, result.WorkItemResult.TotalWorkItems);
                // "continue" and "fail" both rerun the operation with that instruction set on its
                // work item dilemma handler; only "cancel" stops here.
                if (submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction.Equals("cancel"))
                {
                    return false;
                }
                else
                {
                    RunOperationWithProgressViewer(submitForReviewOperation);
                    return true;
                }
            }

            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// An empty or null set skips the fetch and leaves wiIdToCRStream empty, so no review
        /// counts as active.
        /// </summary>
        private void fetchCodeReviewTargetStreams(String repositoryUrl, HashSet<String> workItemItemIds)
        {
            if (workItemItemIds == null || workItemItemIds.Count < 1) {
                return;
            }

            var operationJob = new OperationRunner<Object, Object>(
                    ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl,
                    WorkItemUIResourceUtil.SubmitForCodeReview_FetchingTargetStream));

            // Blocking like the owner fetch, because isCodeReviewAlreadyActive reads
            // wiIdToCRStream right after.
            operationJob.IsBlocking = true;

            operationJob.Run(
                // run
                delegate (Object opInput, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                {
                    try
                    {
                        foreach (var workItemId in workItemItemIds)
                        {
                            // Progress is split as in the owner fetch, 100 divided by the number
                            // of work items.
                            com.ibm.team.scm.rich.rest.dto.ScmWorkspace streamDTO = FilesystemWorkItemClient.DefaultInstance.getCodeReviewTargetStream(repositoryUrl, workItemId,
                                new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 100 / workItemItemIds.Count));

                            // A null stream means no active review for that work item, so it gets
                            // no entry.
                            if (streamDTO != null)
                            {
                                wiIdToCRStream.Add(workItemId, streamDTO.ItemId);
                            }
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                // oparg
                null,
                // complete
                fetchCodeReviewTargetStreamsCompleted);

        }

        /// <summary>
        /// Same handling as the owner fetch: cancellation is ignored and errors are traced with a
        /// prefix, leaving any entries already added.
        /// </summary>
        private void fetchCodeReviewTargetStreamsCompleted(Object argument, Object result, bool isCanceled, Exception exception)
        {
            if (isCanceled == true)
            {
                return;
            }
            if (exception != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingTargetStream + exception);
            }
        }

        /// <summary>
        /// Counts distinct stream IDs; e.g. reviews on S1, S1 and S2 give two distinct streams and
        /// true.
        /// </summary>
        private bool hasMultipleTargetStreams()
        {
            List<String> crStreamIds = new List<String>();
            foreach (String crStreamId in this.wiIdToCRStream.Values)
            {
                if (!crStreamIds.Contains(crStreamId))
                {
                    crStreamIds.Add(crStreamId);
                }
            }
            return crStreamIds.Count > 1;
        }

        /// <summary>
        /// Returns the only key when exactly one work item has a review; with two or more, null
        /// sends canOpenWizard to the multiple-streams check.
        /// </summary>
        private String getWiWithCodeReviewActive()
        {
            if (this.wiIdToCRStream.Count == 1)
            {
                IEnumerator<String> iterator = this.wiIdToCRStream.Keys.GetEnumerator();
                iterator.MoveNext();
                return iterator.Current;
            }
            return null;
        }

        private bool isCodeReviewAlreadyActive()
        {
            // True as soon as one work item returned a code review target stream.
            return this.wiIdToCRStream.Count > 0;
        }

        /// <summary>
        /// Maps Yes, No and Cancel to "continue", "fail" and "cancel", with Yes as the default
        /// button. The flag is set afterwards in every case, so the question is asked once per
        /// operation.
        /// </summary>
        void VerifySubmitForReview(SubmitChangeSetForReviewOperation submitForReviewOperation, int unreachable, int total)
        {
            var description = String.Format(FilesystemUIResourceUtil.MissingWorkItemForReview, unreachable, total);
            String title = ActionTitle;
            MessageBoxResult result = MessageDialog.YesNoCancel(title, description, MessageBoxResult.Yes);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "continue";
                    break;
                case MessageBoxResult.No:
                    submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "fail";
                    break;
                case MessageBoxResult.Cancel:
                    submitForReviewOperation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
                    break;
            }
            submitForReviewOperation.flagMissingWorkItems = true;
        }

        /// <summary>
        /// A single change set is always accepted. Several must share one WorkspaceId and, among
        /// those with a ComponentSyncDTO, one TargetOutgoingWorkspaceItemId.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (changeSetWrappers == null || changeSetWrappers.Count == 0) {
                return false;
            }

            if (changeSetWrappers.Count > 1) {
                /*while command is enabled if multiple changesets selected, we do not support on right click on multiple CS
                 *so no  validation needed. On selecting multiple CS from different streams, corresponding streams contents
                 *will not be displayed in PCV
                 */
                String workspaceName = null;
                String componentName = null;

                // The first value seen becomes the reference and any later mismatch disables the
                // command; e.g. workspace IDs W1, W1, W2 return false at the third.
                foreach (ChangeSetWrapper csw in this.changeSetWrappers)
                {
                    String ws = csw.WorkspaceId;
                    if (workspaceName == null)
                    {
                        workspaceName = ws;
                    }
                    else if (!workspaceName.Equals(ws))
                    {
                        return false;
                    }

                    com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentSyncDTO = csw.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                    String cs;
                    // Change sets whose component is not described by a ComponentSyncDTO are left
                    // out of the target comparison.
                    if (componentSyncDTO != null)
                    {
                        cs = componentSyncDTO.TargetOutgoingWorkspaceItemId;
                        if (componentName == null)
                        {
                            componentName = cs;
                        }
                        else if (!componentName.Equals(cs))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

    }
}
