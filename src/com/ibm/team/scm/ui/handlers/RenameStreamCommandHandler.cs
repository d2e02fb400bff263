/*
 * Renames the stream selected in a tree view. The constructor keeps the selected handle only when
 * it is a stream. CreateOperation prompts with the stream's current name and builds a rename
 * operation for a non-empty answer. PostRun raises the stream-renamed event and the pending
 * changes sync cache event.
 */
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using com.ibm.team.scm.common.events;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.scm.ui.handlers
{
    public class RenameStreamCommandHandler : OperationCommandHandler
    {
        private TreeView parent;
        /// <summary>
        /// Null when the selection at construction was not a stream; CreateOperation then returns
        /// null and ErrorMessage uses an empty name.
        /// </summary>
        private StreamWorkingCopy stream;

        public RenameStreamCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.RenameStream)
        {
            parent = parentUI;
            OperationContext = new OperationContext();
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            if (selectedItem.Handle is StreamWorkingCopy)
            {
                stream = selectedItem.Handle as StreamWorkingCopy;

            }
        }


        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            ITeamRepository repository = null;
            string sPromptMessage = null;
            // Without a captured stream no dialog is shown and the command does nothing.
            if (null != stream)
            {
                repository = stream.Repository;
                sPromptMessage = SCMUILibraryResources.ENTER_STREAM_NAME;
                InputDialog idialog = new InputDialog(parent, SCMUILibraryResources.RENAME_TITLE, sPromptMessage, stream.DTO.Name);
                WPFUtil.ShowModalDialog(idialog);
                // Only a non-null, non-empty name builds the operation; a name of only spaces
                // passes this test.
                if ((null != idialog.Result) && (idialog.Result.Length > 0))
                {
                    return new RenameStreamOperation(repository, stream, idialog.Result);
                }
                return null;
            }
            return null;
        }

        public override string ActionTitle
        {
            get
            {
                // The title comes from a shared constant rather than a resource.
                return SCMUIConstants.RENAME_STREAM_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                string name = string.Empty;
                if (null != stream)
                {
                    name = stream.DTO.Name;
                }
                // A stream is a workspace: the workspace rename failure text, with the stream name.
                return string.Format(SCMUILibraryResources.RENAME_WORKSPACE_FAILED_MESSAGE, name);
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            RenameStreamOperation renameOp = operation as RenameStreamOperation;
            // Notification is skipped only for a cancelled or failed run of a cancellable
            // operation; the event carries just the stream recorded on the operation.
            if (!(exceptionOrCancelled && renameOp.IsCancellable))
            {
                // We are done with the rename stream operation, we would have changed the stream name.
                // We need to send event for this so that the UI can be refreshed.
                ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                mediator.OnStreamRenamed(parent, renameOp.Stream);
                com.ibm.team.filesystem.client.PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            return true;
        }
    }
}
