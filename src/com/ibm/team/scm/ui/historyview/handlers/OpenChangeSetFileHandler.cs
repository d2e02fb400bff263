/*
 * Opens a local copy of a file in the state recorded for a change set. The handler creates an
 * OpenRemoteFileOperation. The operation either uses a state id given up front together with the
 * file's own name, or looks up the change set in the file's workspace and takes the file's change,
 * its after-state id and the name from its path hint. It then fetches that state with
 * FilesystemClient.GetRemoteFile. RunCompleted opens the loaded file, or, when called from
 * TestHandler, only records the file name and error for the caller.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Open the file related to the change set. It needs to be the version prior to the change set being applied.
    /// </summary>
    public class OpenChangeSetFileHandler : OperationCommandHandler
    {
        private readonly HistoryView historyView;
		private readonly FileItemWrapper input;
        private readonly String changeSetItemId;
        /// <summary>
        /// Null when the three-argument constructor is used, which makes the operation look up the
        /// state from the change set.
        /// </summary>
        private readonly String changeSetStateId;
        
        /// <summary>
        /// Set by TestHandler; from then on RunCompleted skips the base error handling and the file
        /// opening.
        /// </summary>
        private bool isTestContext;
        /// <summary>
        /// Filled by RunCompleted and read back by TestHandler.
        /// </summary>
        private Exception exception;
        private String fileName;

        public OpenChangeSetFileHandler(HistoryView historyView, FileItemWrapper input, String changeSetItemId, String changeSetStateId)
            : this(historyView, input, changeSetItemId)
        {
            this.changeSetStateId = changeSetStateId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="input"></param>
        /// <param name="changeSetItemId">change set id</param>
        public OpenChangeSetFileHandler(HistoryView historyView, FileItemWrapper input, String changeSetItemId) : base(historyView, HistoryCommands.OpenChangeSetFile)
        {
            this.historyView = historyView;
            this.input = input;
            this.changeSetItemId = changeSetItemId;
        }

        public override String ActionTitle
        {
            get { return ScmUIHistoryViewResources.OpenChangeSetFileBinding_title; }
        }

        protected override String ErrorMessage
        {
            get { return ScmUIHistoryViewResources.OpenChangeSetFileBinding_error; }
        }
        
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new OpenRemoteFileOperation(input, changeSetItemId, changeSetStateId);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // A cancelled or failed run never reaches the file opening; normally the base handler
            // reports it, while in test mode the error is only kept for TestHandler.
            if (cancelled || error != null)
            {
                if (!isTestContext)
                {
                    base.RunCompleted(operation, result, cancelled, error);
                }
                else
                {
                    this.exception = error;
                }
                return;
            }
            
            // With no error and no cancellation, Run returned normally, so LoadedFileName has been
            // set.
            fileName = ((OpenRemoteFileOperation)operation).LoadedFileName;
            try
            {
                if (!isTestContext)
                {
                    ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(fileName, false);
                }
            }
            catch(Exception e)
            {
                ExceptionHandler.Handle(ParentControl, ActionTitle,
                                        String.Format(ScmUIHistoryViewResources.OpenChangeSetFileBinding_error_failed_to_open, fileName), e);
            }
        }
        
        /// <summary>
        /// Runs the operation synchronously with a NullProgressMonitor, passes the outcome to
        /// RunCompleted and returns the recorded file name and exception. Neither field is reset
        /// first, so a failed run returns the file name from an earlier success, and a success
        /// returns any earlier exception.
        /// </summary>
        public void TestHandler(object sender, out String fileName, out Exception exception)
        {
            isTestContext = true;
            OpenRemoteFileOperation operation = new OpenRemoteFileOperation(input, changeSetItemId, changeSetStateId);
            bool result = false;
            Exception e = null;
            try
            {
                result = operation.Run(new NullProgressMonitor());
            }
            catch(Exception ex)
            {
                e = ex;
            }
            RunCompleted(operation, result, false, e);
            fileName = this.fileName;
            exception = this.exception;
        }
    }

    /// <summary>
    /// Operation to load a file from the remote repository 
    /// </summary>
    internal class OpenRemoteFileOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly String changeSetItemId;
        private readonly String changeSetStateId;

        public OpenRemoteFileOperation(FileItemWrapper fileItem, String changeSetItemId, String changeSetStateId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
            this.changeSetStateId = changeSetStateId;
        }

        public String LoadedFileName { get; private set; }
        
        public override bool Run(IProgressMonitor monitor)
        {
            // An 8-unit task: 1 unit after the repository lookup, 3 for the change set fetch and 2
            // for the download.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.OpenChangeSetFileBinding_operation_description, 8);
            try
            {
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;

                String repoUri = fileItem.RepositoryURL;
                ITeamRepository rep = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri);
                if (rep == null)
                {
                    throw new UnknownRepositoryException(repoUri, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }
                monitor.Worked(1);
                
                String fileName;
                String stateId = null;
                // With no explicit state id, the state comes from the change set's change for this
                // file; an empty string counts as no state.
                if (String.IsNullOrEmpty(changeSetStateId))
                {
                    var changeSet = fsClient.GetChangeSetInWorkspace(rep, fileItem.WorkspaceId, changeSetItemId, new SubProgressMonitor(monitor, 3));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO change = null;
                    if (changeSet != null)
                    {
                        change = fsClient.FindChangeForFile(changeSet, fileItem.FileItemId);
                    }
                    if (change == null)
                    {
                        // Reached when the change set is not found in the workspace or has no
                        // change for this file.
                        throw new Exception(ScmUIHistoryViewResources.OpenChangeSetFileBinding_no_state);
                    }
                    // The name comes from the change's path hint, not from fileItem.Name as in the
                    // other branch.
                    fileName = com.ibm.team.foundation.dtos.PathUtil.GetFileNameFromWorkspacePath(change.PathHint);
                    stateId = change.AfterStateId;
                }
                else
                {
                    fileName = fileItem.Name;
                    stateId = changeSetStateId;
                }
                
                // The returned value is the name RunCompleted later opens.
                LoadedFileName = fsClient.GetRemoteFile(rep, fileItem.ContextId, fileItem.ComponentId, fileItem.FileItemId, stateId, fileName,
                                                        new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
            return true;
        }
    }
}
