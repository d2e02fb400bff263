/*
 * Builds a WPF command binding that duplicates either a repository workspace or a stream,
 * depending on the wrapper it was constructed with. On the stream path, a TreeView command
 * parameter supplies the working copy from its selected item; any other parameter makes the
 * handler fetch the working copy for the wrapper in the background, and the new stream wizard then
 * opens on it. On the workspace path, the workspace comes from the wrapper or a background fetch.
 * It is checked for active change sets and for incoming, unresolved or outgoing changes before the
 * new repository workspace wizard opens. Both fetches end in a completion method that traces and
 * stops on cancellation, error or a null result.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors.workspace;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    public class DuplicateWorkspaceCommandHandler
    {
        /// <summary>
        /// Decides which binding Binding builds and is the source for the background fetches; it is
        /// not reassigned after construction.
        /// </summary>
        private readonly WorkspaceWrapper wrapper;
        /// <summary>
        /// Owner for the wizards and message dialogs this handler opens.
        /// </summary>
        private readonly DependencyObject parent;

        public DuplicateWorkspaceCommandHandler(WorkspaceWrapper wrapper,DependencyObject parent)
        {
            this.wrapper = wrapper;
            this.parent = parent;
        }

        public CommandBinding Binding
        {
            get
            {
                // A new binding is created on each get. A null wrapper yields no binding;
                // otherwise IsStream selects the stream or workspace command and its own pair of
                // handlers.
                if (this.wrapper == null)
                {
                    return null;
                }
                else if (this.wrapper.IsStream == false)
                {
                    return new CommandBinding(SCMUILibraryCommands.DuplicateWorkspace, CmdExecuted_DuplicateWorkspace,
                    CmdCanExecute_Workspace);
                }
                else
                {
                    return new CommandBinding(SCMUILibraryCommands.DuplicateStream, CmdExecuted_DuplicateStream,
                    CmdCanExecute_Stream);
            }
            }
        }

        private void CmdCanExecute_Stream(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when a TreeView parameter has a stream working copy selected, or when the
            // wrapper's view hint is not Staging. Because of the OR, a TreeView with no usable
            // selection can still be enabled through the second clause.
            e.CanExecute =  ((e.Parameter is TreeView) && (GetStreamWorkingCopy(e.Parameter as TreeView) != null)) ||
                     (this.wrapper != null && !com.ibm.team.foundation.core.wrappers.WrapperViewContext.Staging.Equals(this.wrapper.ViewHint));
        }
        
        private void CmdCanExecute_Workspace(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the stream check, any TreeView parameter enables this command, whatever is
            // selected.
            e.CanExecute = (e.Parameter is TreeView) || (this.wrapper != null && !com.ibm.team.foundation.core.wrappers.WrapperViewContext.Staging.Equals(this.wrapper.ViewHint));
        }

        private void CmdExecuted_DuplicateStream(object sender, ExecutedRoutedEventArgs e)
        {
            Object parameter = e.Parameter; 
            // With a TreeView parameter the selection is used directly; if it holds no stream
            // working copy, nothing happens and no fetch is attempted.
            if (parameter is TreeView)
            {
                com.ibm.team.scm.common.StreamWorkingCopy streamWorkingCopy = GetStreamWorkingCopy(parameter as TreeView);  
                if (streamWorkingCopy != null)
                {
                    CreateDuplicateStream(sender, streamWorkingCopy, false, null);
                    return;
                }
            }
            else
            {
                if (this.wrapper != null)
                {
                    // Fetches the stream working copy off the UI thread with status bar progress,
                    // then calls CreateDuplicateStream with the result, the cancellation flag and
                    // any error.
                    new OperationRunner<WorkspaceWrapper, com.ibm.team.scm.common.StreamWorkingCopy>(new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(
                        sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_STREAM))
                        .Run(new OperationRunner<WorkspaceWrapper, com.ibm.team.scm.common.StreamWorkingCopy>.
                            RunWithProgress((thiswrapper, monitor) =>
                            {

                                return WorkspaceEditorUtil.GetStreamWorkingCopy(wrapper, monitor);
                            }), wrapper, CreateDuplicateStream);
                }
            }    
        }

        private void CreateDuplicateStream(object sender, com.ibm.team.scm.common.StreamWorkingCopy stream,
            bool isCancelled, System.Exception error)
        {
            // Shared completion for the direct and fetched paths; the direct path passes false and
            // a null error. Cancellation, errors and a null stream are only traced, so the user
            // sees no message.
            if (isCancelled)
            {
                RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateNewRepositoryWorkspace operation cancelled. ");

                return;
            }
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error);
                return;
            }
            if (stream == null)
            {
                RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateNewRepositoryWorkspace Failed to construct StreamWorkingCopy.");
                return;
            }

            // Opens the new stream wizard seeded from the stream's DTO and repository.
            new com.ibm.team.scm.ui.wizards.newstream.NewStreamWizardController(parent, stream.DTO, stream.Repository, true).Show();
        }

        /// <summary>
        /// Expects the tree view's selected item to be a TreeItem; a null selection or
        /// another item type yields null.
        /// </summary>
        private static com.ibm.team.scm.common.StreamWorkingCopy GetStreamWorkingCopy(TreeView treeView)
        {   
            com.ibm.team.foundation.ui.TreeItem item = treeView.SelectedItem as com.ibm.team.foundation.ui.TreeItem;
            return item == null ? null : item.Handle as com.ibm.team.scm.common.StreamWorkingCopy ;
        }

        private void CmdExecuted_DuplicateWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            // A workspace the wrapper already holds skips the fetch and goes straight to the
            // completion logic.
            if(this.wrapper.Workspace != null)
            {
                CreateDuplicateWorkspace(sender, wrapper.Workspace, false, null); 
                return;
            }
            // Otherwise the workspace is fetched with status bar progress and handed to
            // CreateDuplicateWorkspace.
            new OperationRunner<WorkspaceWrapper, com.ibm.team.scm.Workspace>(new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(
                sender as DependencyObject, ScmUILibrary_VSResources.FETCHING_WORKSPACE))
                .Run(new OperationRunner<WorkspaceWrapper, com.ibm.team.scm.Workspace>.
                    RunWithProgress((thiswrapper, monitor) =>
                    {

                        return WorkspaceEditorUtil.GetWorkspace(thiswrapper, monitor);
                    }), wrapper, CreateDuplicateWorkspace); 
        }

        private void CreateDuplicateWorkspace(object sender, com.ibm.team.scm.Workspace workspace, bool isCancelled, System.Exception error)
        {
            if (isCancelled)
            {
                RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateDuplicateWorkspace operation cancelled. ");
                return;
            }
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error);
                return;
            }
            if (workspace == null)
            {
                RTCTrace.Msg(TraceLevel.Info, "DuplicateWorkspaceCommandHandler.CreateDuplicateWorkspace Failed to construct Workspace from wrapper.");
                return;
            }
            // Wraps the workspace in a working copy bound to the repository at the wrapper's URL;
            // every change check below queries this copy.
            com.ibm.team.scm.common.WorkspaceWorkingCopy wk = new com.ibm.team.scm.common.WorkspaceWorkingCopy(com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.wrapper.RepositoryURL), workspace);

            //Check if the workspace has active change sets
            if (WorkspaceOperationHandlerUtils.HasActiveChangeSets(wk))
            {
                // Active change sets stop duplication with an error dialog before any confirmation
                // is asked.
                com.ibm.team.foundation.ui.MessageDetails dDetails = new com.ibm.team.foundation.ui.MessageDetails(
                                                              ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS,
                                                              ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS_MessageId,
                                                              ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserAction,
                                                              ScmUILibrary_VSResources.UNABLE_TO_DUPLICATE_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserExplanation);
                com.ibm.team.foundation.ui.MessageDialog.Error(parent, ScmUILibrary_VSResources.UNABLE_TO_CREATE_WORKSPACE, dDetails);
                return;

            }
            //If the original workspace has incoming or unresolved changes, ask the user to confirm.


            if ((WorkspaceOperationHandlerUtils.HasIncomingChanges(wk) ||
                     WorkspaceOperationHandlerUtils.HasUnresolvedChanges(wk)) &&
                     com.ibm.team.foundation.ui.MessageDialog.OkCancel(parent,
                         ScmUILibrary_VSResources.CONFIRM_CREATE_WORKSPACE,
                         ScmUILibrary_VSResources.CONFIRM_DUPLICATE_WORKSPACE_PENDING_CHANGES,
                         MessageBoxResult.OK) != MessageBoxResult.OK)
            {
                 // Short-circuit evaluation shows this prompt only when incoming or unresolved
                 // changes exist; any answer other than OK ends the command here.
                 return;
            }
            //If the original workspace has outgoing changes, ask the user to confirm.
            if ( WorkspaceOperationHandlerUtils.HasOutgoingChanges(wk) &&
                com.ibm.team.foundation.ui.MessageDialog.OkCancel(parent,
                            ScmUILibrary_VSResources.CONFIRM_CREATE_WORKSPACE,
                            ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_WORKSPACE_HAS_UNDELIVERED_CHANGES,
                            MessageBoxResult.OK) != MessageBoxResult.OK)
            {
                    // Likewise, the outgoing-changes prompt appears only when such changes exist,
                    // and anything but OK stops here.
                    return;
            }
            // Reached after every applicable prompt was confirmed; a workspace with both kinds of
            // changes shows two prompts in turn. The wizard receives the working copy, not the
            // bare workspace.
            new com.ibm.team.scm.ui.wizards.newrepositoryworkspace.NewRepositoryWorkspaceWizardController(parent, wk).Show();
        }
    }
}
