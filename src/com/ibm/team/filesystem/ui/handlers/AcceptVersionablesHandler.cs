using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Accepts the incoming change sets that touch the given versionables (files or folders of a
    /// sandbox share): the change sets are gathered in the background, then accepted with the
    /// operation status viewer. Made for one run by ExecuteCommandExplicitly.
    /// </summary>
    public class AcceptVersionablesHandler : WorkspaceUpdateByAcceptHandler
    {
        private static readonly RoutedUICommand AcceptVersionablesCommand =
            new RoutedUICommand(SCMUILibraryResources.ACCEPT_TITLE, "AcceptVersionables", typeof(AcceptVersionablesHandler));

        private readonly AcceptParameters _parms;

        /// <summary>
        /// The handler has no view of its own; a detached element carries its command binding.
        /// </summary>
        public AcceptVersionablesHandler(AcceptParameters parms)
            : base(new ContentControl(), AcceptVersionablesCommand)
        {
            _parms = parms;
        }

        public override string ActionTitle
        {
            get { return SCMUILibraryResources.ACCEPT_TITLE; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            OperationRunner<AcceptParameters, AcceptData> runner = new OperationRunner<AcceptParameters, AcceptData>(
                new ProgressMonitorDialog(ParentControl, SCMUILibraryResources.ACCEPT_TITLE));
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(
                AcceptFilesUtility.PreAcceptChanges,
                _parms,
                delegate(AcceptParameters parms, AcceptData data, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.ACCEPT_FAILED, e);
                        return;
                    }
                    if (data == null || data.fileSyncData == null || data.fileSyncData.Length == 0)
                    {
                        return;
                    }
                    WorkspaceUpdateByAcceptOperation operation = CreateAcceptOperation(parms, data);
                    if (PreRun(operation))
                    {
                        RunOperationWithProgressViewer(operation);
                    }
                });
        }

        /// <summary>
        /// The accept of the incoming change sets; the pending-changes preference becomes the
        /// dilemma's instruction ("continue" when no check-in is wanted before the accept).
        /// </summary>
        private static WorkspaceUpdateByAcceptOperation CreateAcceptOperation(AcceptParameters parms, AcceptData data)
        {
            List<ChangeSetArtifact> changeSets = FileSyncInfoUtil.CreateChangeSetArtifacts(parms.sandbox, data.fileSyncData);
            data.ChangesetArtifacts = changeSets;
            WorkspaceUpdateByAcceptOperation operation = new WorkspaceUpdateByAcceptOperation(
                new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), changeSets);
            if (parms.acceptScmPrefs != null
                && parms.acceptScmPrefs.Option == AcceptScmPreferences.PendingChangesOption.DontCheckin
                && operation.PendingChangesDilemma != null && operation.PendingChangesDilemma.Instruction != null)
            {
                operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
            }
            return operation;
        }
    }
}
