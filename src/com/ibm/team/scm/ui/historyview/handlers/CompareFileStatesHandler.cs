/*
 * Compares two states of one file. The handler builds a CompareFileStateWithOtherOperation from
 * the file item, an array of state ids and optional labels, and that operation runs under a
 * progress monitor. The operation resolves the file's repository and fetches the versionable at
 * the first state to learn its path. It then acquires a copy file area and opens a compare editor
 * on the two states, showing both at that path. On completion, failures from external compare
 * preferences go to CompareUtility, and all other outcomes go to the base handler.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.ui.historyview.commands;


namespace com.ibm.team.scm.ui.historyview.handlers {
    public class CompareFileData {
        public string ChangesetId { get; set; }
        public string StateId { get; set; }
        public string Label { get; set; }
        public string PathHint { get; set; }
        public CompareFileData(string changesetId, string stateId, string label, string pathHint) {
            ChangesetId = changesetId;
            StateId = stateId;
            Label = label;
            PathHint = pathHint;
        }
    }

    public class CompareFileStatesHandler : OperationCommandHandler {
        private readonly FileItemWrapper input;
        /// <summary>
        /// Must hold at least two ids, because Run reads entries 0 and 1 as the two states to
        /// compare.
        /// </summary>
        private readonly string[] changeSetStateIds;
        /// <summary>
        /// May be null; labels are used only when exactly two are given, and otherwise both sides
        /// get null labels.
        /// </summary>
        private readonly string[] labels;

        public CompareFileStatesHandler(System.Windows.DependencyObject parent, FileItemWrapper input, string[] changeSetStateIds, string[] labels) : base(parent, HistoryCommands.CompareWithOther) {
            this.input = input;
            this.changeSetStateIds = changeSetStateIds;
            this.labels = labels;
        }

        public CompareFileStatesHandler(System.Windows.DependencyObject parent, FileItemWrapper input, string[] changeSetStateIds) : this(parent, input, changeSetStateIds, null) {
        }
        
        override public string ActionTitle {
            get {
                return ScmUILibraryCommonMessages.CompareWithOther;
            }
        }

        override protected string ErrorMessage {
            get {
                return ScmUIHistoryViewResources.CompareFileWithOtherBinding_error;
            }
        }

        override protected AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            return new CompareFileStateWithOtherOperation(input, changeSetStateIds, labels);
        }

        /// <summary>
        /// An ExternalComparePreferencesException is unwrapped and its error passed to
        /// CompareUtility in place of the base handling. Every other completion, including success
        /// and cancellation, goes to the base implementation.
        /// </summary>
        override protected void RunCompleted(AbstractOperation operation, bool result, bool cancelled, System.Exception error) {
            if (error is ExternalComparePreferencesException) {
                CompareUtility.HandleExternalCompareFailure(((ExternalComparePreferencesException)error).error);
            } else
                base.RunCompleted(operation, result, cancelled, error);
        }
    }

    internal class CompareFileStateWithOtherOperation :  AbstractOperation {
        private readonly FileItemWrapper fileItem;
        private readonly string[] changeSetStateIds;
        private readonly string[] labels;

        public CompareFileStateWithOtherOperation(FileItemWrapper fileItem, string[] changeSetStateIds, string[] labels): base() {
            this.fileItem = fileItem;
            this.changeSetStateIds = changeSetStateIds;
            this.labels = labels;
        }

        public CompareFileStateWithOtherOperation(FileItemWrapper fileItem, string[] changeSetStateIds) : this(fileItem, changeSetStateIds, null) {
        }

        public override bool Run(IProgressMonitor monitor) {
            // Done is called in the finally block, so the monitor set up here is finished even
            // when an exception leaves Run.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.CompareFileWithOtherBinding_operation_description, 8);
            try {
                string repoUri = fileItem.RepositoryURL;
                repository.common.ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri);
                // An unknown repository URL aborts the compare with an exception that lists the
                // repositories the client does know.
                if (repo == null) {
                    throw new repository.common.exception.UnknownRepositoryException(repoUri, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }
                monitor.Worked(1);

                service.rest.IScmRestService restService = GetScmRestService(repo);
                // The object id joins a fixed item type prefix, the file item id and the first
                // state id with slashes. For example, item id F1 and state S1 give prefix/F1/S1.
                string oid = "com.ibm.team.filesystem.FileItem/" + fileItem.FileItemId + "/" + changeSetStateIds[0];
                service.rest.ParmsGetVersionable parms = new service.rest.ParmsGetVersionable() {
                    workspaceItemId = fileItem.WorkspaceId,
                    componentItemId = fileItem.ComponentId,
                    oid = oid
                };
                rest.dto.VersionableDTO version = restService.getVersionable(parms, new SubProgressMonitor(monitor, 3));
                // Checking cancellation here stops the run after the fetch and before a copy file
                // area is acquired.
                ProgressMonitorUtil.CheckCancel(monitor);
                // Without a versionable for the first state there is no path to compare, so the
                // operation fails with a resource message.
                if (version == null) {
                    throw new System.Exception(ScmUIHistoryViewResources.CompareFileWithOtherOperation_error_no_state_for_first);
                }

                string copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));
                // If no copy file area is acquired, no editor is opened and Run still returns
                // true.
                if (copyFileArea != null) {
                    string label1 = null;
                    string label2 = null;
                    if (labels != null && labels.Length == 2) {
                        label1 = labels[0];
                        label2 = labels[1];
                    }
                    // The path from the first state's versionable is passed for both sides, and
                    // the external editor option is requested.
                    OpenCompareEditor.OpenOnRawChange(repoUri, copyFileArea, fileItem.FileItemId, changeSetStateIds[0], version.Path, changeSetStateIds[1], version.Path, label1, label2, OpenCompareEditor.Options.UseExternalEditor, new SubProgressMonitor(monitor, 6));
                }
            }
            finally {
                monitor.Done();
            }
            return true;
        }

        private service.rest.IScmRestService GetScmRestService(repository.common.ITeamRepository repository) {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<service.rest.IScmRestService>();
        }

    }
}
