/*
 * Renames the workspace selected in a tree view. The constructor keeps the selected handle only
 * when it is a workspace. CreateOperation prompts with the workspace's current name and builds a
 * rename operation for a non-empty answer. PostRun raises the workspace-renamed event and the
 * pending changes sync cache event.
 */
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using com.ibm.team.scm.common.events;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.filesystem.rest.client.sync;
using System.Windows;

namespace com.ibm.team.scm.ui.handlers
{
    public class RenameWorkspaceCommandHandler : OperationCommandHandler
    {
        private TreeView parent;
        /// <summary>
        /// Set only when the selection at construction is a workspace; otherwise CreateOperation
        /// returns null and ErrorMessage uses an empty name.
        /// </summary>
        private WorkspaceWorkingCopy workspace;

        public RenameWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.RenameWorkspace)
        {
            parent = parentUI;
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            if (selectedItem.Handle is WorkspaceWorkingCopy)
            {
                workspace = selectedItem.Handle as WorkspaceWorkingCopy;
            }
            OperationContext = new OperationContext();
        }


        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            ITeamRepository repository = null;
            string sPromptMessage = null;
            if (null != workspace)
            {
                // A workspace's repository is its Parent, while streams expose Repository.
                repository = workspace.Parent;
                sPromptMessage = SCMUILibraryResources.ENTER_WORKSPACE_NAME;
                InputDialog idialog = new InputDialog(parent, SCMUILibraryResources.RENAME_TITLE, sPromptMessage, workspace.DTO.Name);
                WPFUtil.ShowModalDialog(idialog);
                // Only a non-null, non-empty name builds the operation; a name of only spaces
                // passes this test.
                if ((null != idialog.Result) && (idialog.Result.Length > 0))
                {
                    return new RenameWorkspaceOperation(repository, workspace, idialog.Result);
                }
                return null;
            }
            return null;
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.RENAME_WORKSPACE_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                string name = string.Empty;
                if (null != workspace)
                {
                    name = workspace.DTO.Name;
                }
                // The resource's placeholder receives the workspace's current name, or empty text.
                return string.Format(SCMUILibraryResources.RENAME_WORKSPACE_FAILED_MESSAGE, name);
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            RenameWorkspaceOperation renameOp = operation as RenameWorkspaceOperation;
            // Notification is skipped only for a cancelled or failed run of a cancellable
            // operation; otherwise the workspace recorded on the operation is announced.
            if (!(exceptionOrCancelled && renameOp.IsCancellable))
            {
                // We are done with the rename workspace operation, we would have changed the workspace name.
                // We need to send event for this so that the UI can be refreshed.
                ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                mediator.OnWorkspaceRenamed(parent, renameOp.Workspace);
                com.ibm.team.filesystem.client.PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            return true;
        }
    }
}
