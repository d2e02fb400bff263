using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.resources;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// This class is used to register the accept handler, for accept from baseline or accept from change set.
    /// </summary>
    public sealed class GenericAcceptHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>
        /// Copies of the caller's sequences, taken in the constructor so the accept uses a fixed
        /// snapshot; null inputs leave the matching list empty.
        /// </summary>
        private readonly List<IncomingFileSyncInformation> _incomingChangeSetSyncInfos = new List<IncomingFileSyncInformation>();
        private readonly List<BaselineSyncInformation> _incomingBaslineInfos = new List<BaselineSyncInformation>();
        private readonly List<WorkspaceSyncInformation> _workspaceSyncInfos = new List<WorkspaceSyncInformation>();
        private readonly List<ComponentSyncInformation> _componentSyncInfos = new List<ComponentSyncInformation>();
        private readonly string _sandbox;
        private readonly System.Action _postRunMethod;
        private readonly AcceptScmPreferences _acceptScmPrefs;

        public GenericAcceptHandler(DependencyObject parent, string sandbox, IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos, IEnumerable<ComponentSyncInformation> componentSyncInfos, IEnumerable<BaselineSyncInformation> incomingBaslineInfos, IEnumerable<IncomingFileSyncInformation> incomingChangeSetSyncInfos, System.Action postRunMethod, AcceptScmPreferences acceptScmPrefs)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand)
        {
            _postRunMethod = postRunMethod;
            _sandbox = sandbox;
            _acceptScmPrefs = acceptScmPrefs;
            if (incomingChangeSetSyncInfos != null)
            {
                _incomingChangeSetSyncInfos.AddRange(incomingChangeSetSyncInfos);
            }
            if (incomingBaslineInfos != null)
            {
                _incomingBaslineInfos.AddRange(incomingBaslineInfos);
            }
            if (workspaceSyncInfos != null)
            {
                _workspaceSyncInfos.AddRange(workspaceSyncInfos);
            }
            if (componentSyncInfos != null)
            {
                _componentSyncInfos.AddRange(componentSyncInfos);
            }
        }

        /// <summary>
        /// Kick off the accept 'operation'.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            DoAccept();
        }

        /// <summary>
        /// Kick off an accept operation.
        /// </summary>
        private void DoAccept()
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new ProgressMonitorDialog(ParentControl, ScmWorkItemLibraryResources.ACCEPT_CHANGES));
            // Blocking keeps the user from changing the selection while the artifacts are being
            // built.
            runner.IsBlocking = true; // disable the UI
            runner.CanCancel = true;

            WorkspaceUpdateByAcceptOperation operation = null;
            runner.Run(
                // pre-run-- do all the prep work...
                delegate(object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        // build up the workspace artifacts
                        var workspaceArtifactsToAcceptFrom = FileSyncInfoUtil.CreateWorkspaceArtifacts(_sandbox, _workspaceSyncInfos);

                        // build up the component artifacts
                        var componentArtifactsToAcceptFrom = FileSyncInfoUtil.CreateComponentArtifacts(_sandbox, _componentSyncInfos);

                        // build up the change set artifacts
                        var changeSetArtifactsToAcceptFrom = FileSyncInfoUtil.CreateChangeSetArtifacts(_sandbox, _incomingChangeSetSyncInfos);

                        // build up the baseline artifacts
                        var baselineArtifactsToAcceptFrom = FileSyncInfoUtil.CreateBaselineArtifacts(_sandbox, _incomingBaslineInfos);

                        // build the operation
                        operation = new WorkspaceUpdateByAcceptOperation(
                            workspaceArtifactsToAcceptFrom,
                            componentArtifactsToAcceptFrom,
                            baselineArtifactsToAcceptFrom,
                            changeSetArtifactsToAcceptFrom);

                        // set the pending changes options from the accept scm preferences
                        string pendingInstruction = null;
                        // The preference maps to the pending-changes instruction strings
                        // "continue" and "no"; any other option leaves the instruction null, so
                        // the operation's default is kept.
                        AcceptScmPreferences.PendingChangesOption option = _acceptScmPrefs.Option;

                        if (option.Equals(AcceptScmPreferences.PendingChangesOption.ContinueProcess))
                        {
                            pendingInstruction = "continue";
                        }
                        else if (option.Equals(AcceptScmPreferences.PendingChangesOption.CancelProcess))
                        {
                            pendingInstruction = "no";
                        }

                        // The instruction is set only when the dilemma exists, has an instruction
                        // object and a preference was mapped; otherwise the operation's own
                        // handling stays unchanged.
                        if (operation.PendingChangesDilemma != null && operation.PendingChangesDilemma.Instruction != null && pendingInstruction != null)
                        {
                            operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = pendingInstruction;
                        }
                    }
                    finally
                    {
                        // Marks the preparation monitor done even if building the artifacts
                        // throws, so the dialog can close and the exception reaches the callback.
                        monitor.Done();
                    }
                    return inparm;
                },
                // this object will be passed between the pre-run and in-run: object -> object -> object
                new object(),
                delegate(object inparm, object outparm, bool isCancelled, System.Exception e)
                {
                    // Cancelling or a preparation error means the operation is never started, so
                    // PreRun and the post-run callback are not reached.
                    if (isCancelled)
                    {
                        return;
                    }

                    if (e != null)
                    {
                        ExceptionHandler.Handle(
                            ScmWorkItemLibraryResources.ACCEPT_CHANGES,
                            ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES,
                            e);
                        return;
                    }

                   // we are about to run, ask if PreRun() is okay with it..
                    if (operation != null && PreRun(operation))
                    {
                        RunOperationWithProgressViewer(operation);
                    }

                }
                );
        }

        /// <summary>
        /// When the operation is done (all done), we kick off the post-run method.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="exceptionOrCancelled"></param>
        /// <returns></returns>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            bool result = base.PostRun(operation, exceptionOrCancelled);

            // if success, kick off the post-run method if a valid one exists...
            if (!exceptionOrCancelled && _postRunMethod != null && ParentControl != null)
            {
                // BeginInvoke queues the callback on the parent's UI thread and returns at once,
                // so it runs after PostRun has returned.
                ParentControl.Dispatcher.BeginInvoke(new ThreadStart(delegate()
                {
                    // this is to keep it on the UI thread
                    _postRunMethod.DynamicInvoke(null);
                }));
            }

            return result;
        }
    }
}
