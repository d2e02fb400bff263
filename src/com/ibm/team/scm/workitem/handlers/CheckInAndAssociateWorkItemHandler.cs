/*
 * Checks in pending changes from the pending-changes view and then links the resulting change sets
 * to work items the user picks. PreRun asks for the work items before the check-in runs and stores
 * them in workitemSummaries. If none are picked, it asks whether to check in anyway.
 * CreateOperation builds the check-in from either the unresolved-node wrappers or the current tree
 * selection, depending on nodeType. After a successful check-in, RunCompleted starts a second
 * progress-dialog run that looks up the source workspace of each committed change set. Its
 * callback then runs AddWorkItemsOperation with repositoryURL and the stored work items.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using CheckInOperation = com.ibm.team.filesystem.client.operations.CheckInOperation;
using CheckInResultDTO = com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO;
using PcUnresolvedNodeWrapper = com.ibm.team.filesystem.common.wrappers.PcUnresolvedNodeWrapper;
using PcUnresolvedFolderNodeWrapper = com.ibm.team.filesystem.common.wrappers.PcUnresolvedFolderNodeWrapper;
using FileItemWrapper = com.ibm.team.filesystem.common.wrappers.FileItemWrapper;
using ComponentSyncDTO = com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
using WorkspaceSyncDTO = com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO;

namespace com.ibm.team.scm.workitem.handlers
{
    public class CheckInAndAssociateWorkItemHandler : CheckInAbstractHandler
    {
        /// <summary>
        /// Chooses the branch taken in both CreateOperation and EvaluateCanExecute: UNRESOLVED
        /// works from the wrapper list, while the folder and file kinds work from the control's
        /// selected tree items.
        /// </summary>
        public enum NodeType
        {
            UNRESOLVED,
            UNRESOLVED_FOLDER,
            UNRESOLVED_FILE
        }

        private readonly AbstractPendingChangesControl control;
        /// <summary>
        /// Fixed at construction; it decides how the check-in is built and which enablement checks
        /// apply.
        /// </summary>
        private readonly NodeType nodeType;
        private readonly List<PcUnresolvedNodeWrapper> unresolvedNodeWrappers;
        /// <summary>
        /// Repository used both to find work items and to address every committed change set, taken
        /// from the first wrapper passed to the constructor.
        /// </summary>
        private readonly string repositoryURL;
        /// <summary>
        /// Set by PreRun before the check-in runs and read only after it completes; null or empty
        /// means the change sets are committed without any association.
        /// </summary>
        private List<WorkItemSummary> workitemSummaries;

        private CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType)
            : base(control, ScmWorkItemCommands.CheckInAndAssociateWorkItem)
        {
            this.control = control;
            this.nodeType = nodeType;
        }

        public CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType, List<PcUnresolvedNodeWrapper> unresolvedNodeWrappers)
            : this(control, nodeType)
        {
            this.unresolvedNodeWrappers = unresolvedNodeWrappers;
            // The list must be non-empty, because indexing element 0 of an empty list throws
            // before the handler exists.
            repositoryURL = unresolvedNodeWrappers[0].RepositoryURL;
        }

        public CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType, List<PcUnresolvedFolderNodeWrapper> unresolvedFolderNodeWrappers)
            : this(control, nodeType)
        {
            repositoryURL = unresolvedFolderNodeWrappers[0].RepositoryURL;
        }

        public CheckInAndAssociateWorkItemHandler(AbstractPendingChangesControl control, NodeType nodeType, List<FileItemWrapper> unresolvedFileNodeWrappers)
            : this(control, nodeType)
        {
            repositoryURL = unresolvedFileNodeWrappers[0].RepositoryURL;
        }

        public override string ActionTitle
        {
            get
            {
                return FilesystemUIResourceUtil.CheckInAndAssociateWorkItemTitleStr;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUIResourceUtil.CheckInAndAssociateWorkItemFailed;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            switch (nodeType)
            {
                case NodeType.UNRESOLVED:
                    // One ComponentArtifact per unresolved wrapper, pairing the wrapper's CFA and
                    // workspace sync DTO with its component sync DTO; a DTO of another type
                    // becomes null through the as casts.
                    List<ComponentArtifact> componentArtifacts = new List<ComponentArtifact>(unresolvedNodeWrappers.Count);
                    foreach (PcUnresolvedNodeWrapper wrapper in unresolvedNodeWrappers)
                    {
                        ComponentArtifact artifact = new ComponentArtifact(new WorkspaceArtifact(wrapper.CFA, wrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO), wrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO);
                        componentArtifacts.Add(artifact);
                    }
                    return new CheckInOperation(null, componentArtifacts, null, null);

                case NodeType.UNRESOLVED_FOLDER:
                case NodeType.UNRESOLVED_FILE:
                    // Folder and file check-ins ignore the constructor lists and use whatever is
                    // selected in the control when the command runs; an empty selection yields no
                    // operation.
                    List<PCTreeItem> items = control.GetSelectedItems();
                    if (items == null  || items.Count == 0)
                        return null;

                    // A null conversion means the selection gives nothing to check in, so no
                    // operation is returned.
                    CheckInArtifact checkInArtifact = TreeItemsToArtifactsUtil.TreeItemToCheckInArtifact(items, null, false);
                    if (checkInArtifact == null)
                        return null;

                    return new CheckInOperation(null, null, checkInArtifact, null);
            }
            return null;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // A cancelled or failed check-in skips association entirely and only runs the base
            // completion handling.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            try
            {
                CheckInOperation checkIn = operation as CheckInOperation;
                // Association is attempted only when the run succeeded and the operation really is
                // a CheckInOperation; any exception it throws is reported, and the base completion
                // still runs afterwards.
                if (result && checkIn != null)
                {                   
                    RetrieveWorkspaceIdsandAssociateWorkItem(checkIn.Result);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);                
            }
            base.RunCompleted(operation, result, cancelled, error);
        }

        private void AssociateWorkItem(CheckInResultDTO result)
        {
            if (result.ChangeSetsCommitted == null || result.ChangeSetsCommitted.Length == 0)
                return;

            List<ChangeSetData> changeSets = new List<ChangeSetData>(result.ChangeSetsCommitted.Length);

            foreach (string changesetItemId in result.ChangeSetsCommitted)
            {                
                changeSets.Add(new ChangeSetData(repositoryURL, changesetItemId));                
            }

            if (workitemSummaries != null && workitemSummaries.Count > 0)
                RunOperationWithProgressViewer(new AddWorkItemsOperation(changeSets, workitemSummaries));
        }

        /// <summary>
        /// Builds one ChangeSetData per outgoing entry, carrying the entry's source workspace id
        /// and change set id, and links them all to the work items picked in PreRun. Nothing runs
        /// if there are no entries or no work items.
        /// </summary>
        private void AssociateWorkItem(OutgoingFileSyncInformation[] result)
        {
            if (result == null || result.Length == 0)
                return;

            List<ChangeSetData> changeSets = new List<ChangeSetData>(result.Length);

            foreach (OutgoingFileSyncInformation changesetOutGoingInformation in result)
            {
                changeSets.Add(new ChangeSetData(repositoryURL, changesetOutGoingInformation.sourceWorkspaceId, changesetOutGoingInformation.changesetId, null));
            }
            if (workitemSummaries != null && workitemSummaries.Count > 0)
                RunOperationWithProgressViewer(new AddWorkItemsOperation(changeSets, workitemSummaries));
        }

        /// <summary>
        /// Called before the operation is run.
        /// Return true to continue, otherwise the operation will not execute.
        /// </summary>
        /// <param name="operation">The operation to be run.</param>
        /// <returns>false to cancel the operation run</returns>
        public override bool PreRun(AbstractOperation operation)
        {
            // 264797:  exit if user cancels the "Associate Work item" dialog
            if (!AssociateWorkItem(out workitemSummaries))
                if (!ContinueWithCheckin())
                    return false;
            return true;
        }

        /// <summary>
        /// Shows a modal Yes/No question and returns true only for Yes, so closing the dialog any
        /// other way cancels the check-in.
        /// </summary>
        private bool ContinueWithCheckin()
        {
            // 247832:  Ask user whether still want to perform checkin if no workitem selected.
            BasicMessageDialog messageDialog = new BasicMessageDialog(ParentControl, ScmWorkItemLibraryResources.Checkin, ScmWorkItemLibraryResources.CheckIn_Not_Associate_Question,
                    System.Drawing.SystemIcons.Question, BasicMessageDialog.Yes_No, System.Windows.MessageBoxResult.OK, System.Windows.MessageBoxResult.No);
            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(messageDialog);
            return (messageDialog.Result == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Resolves the repository client for repositoryURL and opens the work-item picker against
        /// it; the out list is assigned even when empty, so PreRun always overwrites the previous
        /// selection.
        /// </summary>
        private bool AssociateWorkItem(out List<WorkItemSummary> workItemSummaryList)
        {
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
            workItemSummaryList = WorkItemSelectionDialog.GetWorkItems(control, repo);
            return workItemSummaryList != null && workItemSummaryList.Count > 0;
        }

        /// <summary>
        /// Enables the command only for a non-empty selection that passes ShouldEnable and the
        /// node-type check.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0)
                return false;

            if (!ShouldEnable(items))
            {
                return false;
            }
        
            switch (nodeType)
            {
                case NodeType.UNRESOLVED:
                    if (unresolvedNodeWrappers == null || unresolvedNodeWrappers.Count == 0)
                        return false;

                    // make sure the node users work in belong to one repository
                    if (unresolvedNodeWrappers.Count > 1)
                    {
                        string repoURL = null;
                        foreach (PcUnresolvedNodeWrapper wrapper in unresolvedNodeWrappers)
                        {
                            if (repoURL == null)
                            {
                                repoURL = wrapper.RepositoryURL;
                            }
                            else if (!string.Equals(repoURL, wrapper.RepositoryURL))
                            {
                                return false;
                            }
                        }
                    }
                    break;
                case NodeType.UNRESOLVED_FOLDER:
                case NodeType.UNRESOLVED_FILE:
                    // Folder and file check-ins are allowed only when every selected tree item
                    // sits under a single component.
                    if (!TreeItemsUtil.AreUnderOneComponent(items))
                        return false;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Turns committed change set ids into outgoing sync information under a progress dialog,
        /// then hands the result to GetWorkSpaceIdOperationCompleted. An empty commit list starts
        /// no work.
        /// </summary>
        private void RetrieveWorkspaceIdsandAssociateWorkItem(CheckInResultDTO checkInResult)
        {
            if (checkInResult == null || checkInResult.ChangeSetsCommitted == null || checkInResult.ChangeSetsCommitted.Length == 0)
                return;

            OperationRunner<CheckInResultDTO, OutgoingFileSyncInformation[]> retrieveWorkspaceIdsRunner = new OperationRunner<CheckInResultDTO, OutgoingFileSyncInformation[]>(new ProgressMonitorDialog(ParentControl, ActionTitle));
            retrieveWorkspaceIdsRunner.Run(GetWorkSpaceIdOperation, checkInResult, GetWorkSpaceIdOperationCompleted);

        }

        private OutgoingFileSyncInformation[] GetWorkSpaceIdOperation(CheckInResultDTO checkInResult, IProgressMonitor monitor)
        {
            // The monitor is sized at 10 units: 3 are reported after copying the ids and 5 go to
            // the lookup sub-monitor. Done in the finally block closes it on every path.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 10);
            try
            {
                if (checkInResult == null || checkInResult.ChangeSetsCommitted == null || checkInResult.ChangeSetsCommitted.Length == 0)
                    return null;

                List<string> newChangeSets = new List<string>();

                newChangeSets.AddRange(checkInResult.ChangeSetsCommitted);
                monitor.Worked(3);

                return FilesystemUtil.GetOutgoingChangeSetInfoFromChangeSetIds(new SubProgressMonitor(monitor, 5), newChangeSets.ToArray());
            }
            finally
            {
                monitor.Done();
            }
        }

        private void GetWorkSpaceIdOperationCompleted(CheckInResultDTO checkInResult, OutgoingFileSyncInformation[] result, bool cancelled, Exception error)
        {
            // Cancellation drops association silently; an error is reported, but a non-empty
            // result is still associated afterwards.
            if (cancelled)
                return;

            if (error != null)
            {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, error);
            }

            try
            {
                if (result != null && result.Length != 0)
                {
                    AssociateWorkItem(result);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);
            }
        }
    }
}
