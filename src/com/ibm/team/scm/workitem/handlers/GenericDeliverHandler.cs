namespace com.ibm.team.scm.workitem.handlers
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.filesystem.ui.handlers;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.core.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.repository;
    using com.ibm.team.scm.ui;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.workitem.resources;

    /// <summary>
    /// Class represents a Change Deliver handler for Work items and Versionables extension points.
    /// </summary>
    public class GenericDeliverHandler : AbstractDeliverHandler
    {
        /// <summary>
        /// Sandbox to store files, null if none.
        /// </summary>
        protected readonly string Sandbox;

        /// <summary>
        /// User preferences received from the UI for the Deliver operation.
        /// </summary>
        protected readonly DeliverScmPreferences Options;

        /// <summary>
        /// Synchronization information of workspaces to which deliver has to be performed.
        /// </summary>
        protected readonly List<WorkspaceSyncInformation> WorkspaceSyncInfos = new List<WorkspaceSyncInformation>();

        /// <summary>
        /// Synchronization information of components to which deliver has to be performed.
        /// </summary>
        protected readonly List<ComponentSyncInformation> ComponentSyncInfos = new List<ComponentSyncInformation>();

        /// <summary>
        /// Synchronization information of baselines to which deliver has to be performed.
        /// </summary>
        protected readonly List<BaselineSyncInformation> BaselineSyncInfos = new List<BaselineSyncInformation>();

        /// <summary>
        /// Synchronization information of outgoing files to which deliver has to be performed.
        /// </summary>
        protected readonly List<OutgoingFileSyncInformation> OutgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();

        /// <summary>
        /// Constructor for <see cref="GenericDeliverHandler"/>.
        /// </summary>
        /// <param name="parent"><see cref="DependencyObject"/> for the UI invoking the deliver.</param>
        /// <param name="sandbox">Sandbox in which the files are stored.</param>
        /// <param name="workspaceSyncInfos">List of <see cref="WorkspaceSyncInformation"/>.</param>
        /// <param name="componentSyncInfos">List of <see cref="ComponentSyncInformation"/>.</param>
        /// <param name="baselineSyncInfos">List of <see cref="BaselineSyncInformation"/>.</param>
        /// <param name="outgoingFileSyncInfos">List of <see cref="OutgoingFileSyncInformation"/>.</param>
        /// <param name="options">User preferences from the UI for the Deliver operation.</param>
        public GenericDeliverHandler(DependencyObject parent, string sandbox, IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos, IEnumerable<ComponentSyncInformation> componentSyncInfos, IEnumerable<BaselineSyncInformation> baselineSyncInfos, IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos, DeliverScmPreferences options)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand)
        {
            Sandbox = sandbox;

            //Copy the sync data into the handler
            if (workspaceSyncInfos != null)
            {
                // Null collections are treated as empty, so the handler always holds four non-null
                // lists. The elements are copied, so later changes to the caller's sequence do not
                // affect this handler.
                WorkspaceSyncInfos.AddRange(workspaceSyncInfos);
            }
            if (componentSyncInfos != null)
            {
                ComponentSyncInfos.AddRange(componentSyncInfos);
            }
            if (baselineSyncInfos != null)
            {
                BaselineSyncInfos.AddRange(baselineSyncInfos);
            }
            if (outgoingFileSyncInfos != null)
            {
                OutgoingFileSyncInfos.AddRange(outgoingFileSyncInfos);
            }

            // Options is dereferenced unguarded in RunDeliver, so a handler built with null
            // options fails when it delivers.
            Options = options;
        }

        /// <summary>
        /// Command execution goes straight to DoDeliver, which subclasses override to change how
        /// the artifacts are gathered.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            DoDeliver();
        }

        /// <summary>
        /// Performs the deliver operation.
        /// </summary>
        protected virtual void DoDeliver()
        {
            // A blocking, cancellable runner behind a progress dialog: the user waits while
            // artifacts are built, but may abandon the deliver before any operation is created.
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new ProgressMonitorDialog(ParentControl, ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE));
            runner.IsBlocking = true;
            runner.CanCancel = true;

            // The lists start out empty and are replaced inside the work delegate. The completion
            // delegate reads them through the same captured variables, so it sees whatever the
            // delegate assigned.
            List<WorkspaceArtifact> workspaceArtifactList = new List<WorkspaceArtifact>();
            List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
            List<BaselineArtifact> baselineArtifactList = new List<BaselineArtifact>();
            List<ChangeSetArtifact> changesetArtifactList = new List<ChangeSetArtifact>();

            runner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    // The monitor is begun with 100 units, but no units are reported here; Done in
                    // the finally block closes it even when artifact creation throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.DELIVERING_CHANGES, 100);
                    workspaceArtifactList = FileSyncInfoUtil.CreateWorkspaceArtifacts(Sandbox, WorkspaceSyncInfos);
                    componentArtifactList = FileSyncInfoUtil.CreateComponentArtifacts(Sandbox, ComponentSyncInfos);
                    baselineArtifactList = FileSyncInfoUtil.CreateBaselineArtifacts(Sandbox, BaselineSyncInfos);
                    changesetArtifactList = FileSyncInfoUtil.CreateChangeSetArtifacts(Sandbox, OutgoingFileSyncInfos);
                }
                finally
                {
                    monitor.Done();
                }

                // The input object is passed back unchanged; the results travel through the
                // captured lists, not the return value.
                return inparm;
            },
            new object(),
            delegate(object inparm, object outparm, bool isCancelled, Exception error)
            {
                // A cancelled run ends silently, with no message and no deliver.
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    // Any failure while building artifacts is reported once and stops the deliver,
                    // so a partial artifact set is never delivered.
                    ExceptionHandler.Handle(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.DELIVER_CHANGES_ERROR, error);
                    return;
                }

                // The flow-target check runs only after a successful build, and it checks the sync
                // infos, not the built artifacts. One workspace without a usable target blocks the
                // whole deliver.
                if (!HasFlowTargetsForAllWorkspaces())
                {
                    HandleNoFlowTarget();
                    return;
                }

                RunDeliver(workspaceArtifactList, componentArtifactList, baselineArtifactList, changesetArtifactList);
            });
        }

        /// <summary>
        /// Run the operation
        /// </summary>
        /// <param name="workspaceArtifactList">List of <see cref="WorkspaceArtifact"/>.</param>
        /// <param name="componentArtifactList">List of <see cref="ComponentArtifact"/>.</param>
        /// <param name="baselineArtifactList">List of <see cref="BaselineArtifact"/>.</param>
        /// <param name="changeSetArtifactList">List of <see cref="ChangeSetArtifact"/>.</param>
        protected void RunDeliver(List<WorkspaceArtifact> workspaceArtifactList, List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList, List<ChangeSetArtifact> changeSetArtifactList)
        {
            //Create the operation
            DeliverOperation operation = new DeliverOperation(workspaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList);

            //Update the instruction to map user choice with SCM instructions letters
            string pendingChangesInstruction = null;
            // The user's preference is turned into the instruction strings the deliver operation
            // expects, "continue" or "no". Any other option leaves the instruction null, so the
            // operation keeps its own default.
            switch (Options.DeliverPendingChangesOption)
            {
                case DeliverScmPreferences.PendingChangesOption.Continue:
                    {
                        pendingChangesInstruction = "continue";
                        break;
                    }
                case DeliverScmPreferences.PendingChangesOption.Cancel:
                    {
                        pendingChangesInstruction = "no";
                        break;
                    }
                default:
                    break;
            }
            // The instruction is set only when the operation exposes a dilemma with an instruction
            // object and a mapped value exists. Otherwise nothing is overwritten.
            if (operation.PendingChangesDilemma != null && operation.PendingChangesDilemma.Instruction != null && pendingChangesInstruction != null)
            {
                operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = pendingChangesInstruction;
            }

            // PreRun can veto the operation; only when it returns true is the deliver run with a
            // progress viewer.
            if (PreRun(operation))
            {
                RunOperationWithProgressViewer(operation, true);
            }
        }

        /// <summary>
        /// Part of the AfterOperation processing dealing with handling error/cancellation conditions.
        /// </summary>
        /// <param name="operation">The operation to process. </param>
        /// <param name="result">The result of the operation.</param>
        /// <param name="cancelled">True if the operation was cancelled.</param>
        /// <param name="error">An exception that occurred while executing the operation. Null if no error occurs.</param>
        /// <remarks>
        /// If an error occurs the usual behavior is to report the error. Subclasses can override this method
        /// to customize the report
        /// </remarks>
        protected override void HandleDeliverCancellationOrErrors(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Only a repository exception whose remote type is the outstanding-conflicts exception
            // gets the conflict dialog. Every other error, cancellation or result goes to the base
            // handling.
            if (error is TeamRepositoryException)
            {
                TeamRepositoryException tre = error as TeamRepositoryException;
                // The remote type is compared as an exact string, so a renamed or subclassed
                // server exception falls through to the generic error path.
                if ("com.ibm.team.scm.common.OutstandingConflictsException".Equals(tre.RemoteExceptionType))
                {
                    // PostRun is called before the dialog, so its follow-up work happens even
                    // though the deliver stopped on conflicts.
                    PostRun(operation, true);

                    string userAction;
                    // Basic mode gets its own wording, without the pending-changes view. Other
                    // modes point at that view, and add navigation help when the environment asks
                    // for it.
                    if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM))
                    {
                        userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_UserAction_BASIC_MODE;
                    }
                    else
                    {
                        userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction;

                        if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges)
                        {
                            userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction + " " + FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION;
                        }
                    }

                    MessageDetails msg = new MessageDetails(
                        FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW,
                        FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_MessageId,
                        userAction,
                        FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserExplanation,
                        tre);
                    MessageDialog.Error(null, FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_Title, msg);

                    // Return here so that the base class does not report the same conflict a
                    // second time.
                    return;
                }
            }

            base.HandleDeliverCancellationOrErrors(operation, result, cancelled, error);
        }

        protected override string GetFailingComponentName(AbstractDeliverOperation abstractOperation, string componentId)
        {
            DeliverOperation operation = null;
            // Only a DeliverOperation can name a failing component. Any other operation type gives
            // an empty string rather than an exception.
            if (abstractOperation is DeliverOperation)
            {
                operation = abstractOperation as DeliverOperation;
            }
            if (operation == null)
            {
                return string.Empty;
            }

            return operation.GetFailingComponentName(componentId);
        }

        /// <summary>
        /// Handles the case when there is no flow target for any workspace involved in the deliver
        /// </summary>
        protected void HandleNoFlowTarget()
        {
            // The navigation hint is added to the action text only when the environment says the
            // user needs help finding pending changes.
            string userAction = ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USERACTION;
            if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges)
            {
                userAction = ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USERACTION + " " + FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION;
            }

            MessageDetails msg = new MessageDetails(
                ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USERMSG,
                ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_MessageId,
                userAction,
                ScmUILibraryCommonMessages.DELIVER_NOFLOWTARGET_USEREXPLANATION,
                null);
            MessageDialog.Error(null, ScmUILibraryCommonMessages.DELIVER_TITLE, msg);
        }

        /// <summary>
        /// Returns true if all the workspaces involved in the operation has flowtarget configured.
        /// </summary>
        private bool HasFlowTargetsForAllWorkspaces()
        {
            // An empty workspace list passes this check, so deliveries made only of components,
            // baselines or change sets are never blocked here.
            foreach (WorkspaceSyncInformation workspace in WorkspaceSyncInfos)
            {
                // A workspace fails when it has no target, or when it targets itself.
                // workspaceItemId is dereferenced without a null check.
                if (string.IsNullOrEmpty(workspace.targetOutgoingWorkspaceId) || workspace.workspaceItemId.Equals(workspace.targetOutgoingWorkspaceId))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
