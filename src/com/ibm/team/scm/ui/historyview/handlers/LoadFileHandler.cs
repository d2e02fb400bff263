/*
 * Loads a chosen state of a file from the repository into the file system. The handler wraps a
 * LoadFileOperation around the file and an IFileStateProvider. The operation resolves the
 * repository, asks the provider for the state id, picks a copy file area, calls
 * FilesystemClient.LoadFile and keeps the returned result. The first attempt answers local changes
 * with cancel. If the run reports failure along with local change locations, RunCompleted asks the
 * user and, on OK, switches the same operation's answer to continue and runs it again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.status;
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
    /// Load a file from the repository and save it to the file system.
    /// </summary>
    public class LoadFileHandler : OperationCommandHandler
    {
        private readonly FileItemWrapper input;
        /// <summary>
        /// May be null, in which case EvaluateCanExecute keeps the command disabled, since the
        /// operation takes its state id from it.
        /// </summary>
        private readonly IFileStateProvider fileStateProvider;
        
        private bool isTestContext;
        
        public LoadFileHandler(DependencyObject parent, FileItemWrapper input, IFileStateProvider fileStateProvider) : base(parent, HistoryCommands.LoadFile)
        {
            this.input = input;
            this.fileStateProvider = fileStateProvider;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.LoadFileBinding_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.LoadFileBinding_error; }
        }
		
		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The parent's Dispatcher is passed so the operation can show its warning dialog
            // through it.
            return new LoadFileOperation(ParentControl.Dispatcher, input, fileStateProvider);
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            LoadFileOperation loadOperation = operation as LoadFileOperation;
            if (loadOperation == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            // Result is null when the run threw before LoadFile returned; changes is then null and
            // no prompt appears.
            var changes = loadOperation.Result == null ? null : loadOperation.Result.LocalChangeLocations;
            // Prompts only when the load did not succeed and LoadFile reported at least one local
            // change location.
            if (!result && changes != null && changes.Length > 0)
            {
                MessageBoxResult dialogResult = MessageDialog.OkCancel(ParentControl, ActionTitle,
                                                                       ScmUIHistoryViewResources.LoadAction_LocalChangesDialog_Message,
                                                                       MessageBoxResult.Cancel);
                if (dialogResult== MessageBoxResult.OK)
                {
                    // Changing the answer on the same operation object means the rerun keeps its
                    // file, state provider and copy file area and differs only in the local change
                    // direction.
                    loadOperation.LocalChangeDH.localChangeDirection = "continue";
                    base.RunOperationWithProgressViewer(loadOperation);
                }
            }
            // Reached for the first attempt on every path, including after the prompt and after
            // the rerun has been started.
            base.RunCompleted(operation, result, cancelled, error);
        }
        
        /// <summary>
        /// The command can only execute when a file state provider is available.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (fileStateProvider == null)
            {
                return false;
            }
            return base.EvaluateCanExecute(sender, args);
        }
        
        /// <summary>
        /// Runs the operation synchronously on the current dispatcher with a NullProgressMonitor,
        /// using sandbox as the copy file area. It captures any exception, passes the outcome to
        /// RunCompleted, and returns the exception through the out parameter.
        /// </summary>
        public void TestHandler(object sender, String sandbox, out Exception exception)
        {
            isTestContext = true;
            LoadFileOperation operation = new LoadFileOperation(System.Windows.Threading.Dispatcher.CurrentDispatcher, input, fileStateProvider);
            operation.CopyFileArea = sandbox;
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
            exception = e;
        }
    }

    /// <summary>
    /// Operation to load a file from the remote repository 
    /// </summary>
    internal class LoadFileOperation : AbstractOperation
    {
        private readonly IFileStateProvider fileStateProvider;
        private readonly System.Windows.Threading.Dispatcher dispatcher;

        public LoadFileOperation(System.Windows.Threading.Dispatcher dispatcher, FileItemWrapper fileItem, IFileStateProvider fileStateProvider)
        {
            this.fileItem = fileItem;
            this.fileStateProvider = fileStateProvider;
            this.dispatcher = dispatcher;
            // Each new operation starts with the local change answer set to cancel; only the
            // handler's prompt switches it to continue.
            LocalChangeDH = new com.ibm.team.filesystem.client.rest.parameters.ParmsLocalChangeDilemmaHandler();
            LocalChangeDH.localChangeDirection = "cancel";
        }

        public FileItemWrapper fileItem { get; private set; }

        /// <summary>
        /// When set, Run uses it instead of the copy file area from SyncCache.
        /// </summary>
        public String CopyFileArea { get; set; }

        public com.ibm.team.filesystem.client.rest.parameters.ParmsLocalChangeDilemmaHandler LocalChangeDH { get; set; }

        /// <summary>
        /// The result of the operation will only be available if the operation has been run.
        /// </summary>
        public LoadFileOperationResultDTO Result { get; set; }

        public override bool Run(IProgressMonitor monitor)
        {
            // An 8-unit task: 1 unit after the repository lookup, 3 for the state lookup and 4 for
            // the load.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.LoadFileBinding_operation_description, 8);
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

                // acquire the state for the version of the file we are restore to.
                string stateId = fileStateProvider.GetFileState(rep, new SubProgressMonitor(monitor, 3));
                if (stateId == null)
                {
                    throw new CoreException(new Status(Severity.ERROR,
                                                       ScmUIHistoryViewResources.LoadFileBinding_nostate),
                                            null);
                }
                ProgressMonitorUtil.CheckCancel(monitor);
                
                // the copy file area needs to be initizialized
                String copyFileAreaPath = CopyFileArea ?? SyncCache.Instance.GetCopyFileArea();
                if (copyFileAreaPath == null)
                {
                    throw new CoreException(new Status(Severity.ERROR,
                                                       ScmUIHistoryViewResources.LoadFileBinding_nosolution),
                                            null);
                }

                LoadFileOperationResultDTO result;
                Status status = fsClient.LoadFile(copyFileAreaPath, rep, fileItem.ComponentId, fileItem.FileItemId, stateId, LocalChangeDH, out result, new SubProgressMonitor(monitor, 4));
                // Stored before the severity checks so that RunCompleted can read the local change
                // locations even when an error status is then thrown.
                Result = result;

                if (status.Severity == Severity.ERROR)
                {
                    throw new CoreException(status, /*rootCause */ null);
                }
                else if (status.Severity != Severity.OK && dispatcher != null)
                {
                    // show a warning message
                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                                          delegate {
                                              MessageDialog.Info(ScmUIHistoryViewResources.LoadFileBinding_title,
                                                                 status.Message); 
                                          }));
                }
                ProgressMonitorUtil.CheckCancel(monitor);
                // Returns false when the load result is marked cancelled; together with local
                // change locations, that is what triggers the prompt in RunCompleted.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
