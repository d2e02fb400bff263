/*
 * Opens a repository workspace or a stream in an editor tab, reusing an open tab when there is
 * one. PerformExecute gets a controller keyed by the wrapper's item ID and, if it already existed,
 * shows its editor. Otherwise the controller receives editor data built from the repository, ID,
 * name and stream flag, and a tab is created with a stream or workspace caption and icon. The same
 * IsStream flag also picks the wording of the error message.
 */
using System;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.scm.ui.editors.workspace;
using com.ibm.team.foundation.common;
using System.Windows.Input;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui;

namespace com.ibm.team.scm.ui.handlers
{
    public class OpenWorkspaceCommandHandler : CommandHandler
    {
        private readonly DependencyObject parent;
        /// <summary>
        /// Supplies the item ID, name, repository URL and stream flag for everything this handler
        /// does.
        /// </summary>
        private readonly WorkspaceWrapper workspaceWrapper;

        public OpenWorkspaceCommandHandler(WorkspaceWrapper workspaceWrapper, DependencyObject parent)
            : base(parent, SCMUILibraryCommands.OpenWorkspace)
        {
           this.workspaceWrapper = workspaceWrapper;
           this.parent = parent;
        }

        public override String ActionTitle
        {
            get { return SCMUIConstants.OPEN_WORKSPACE_ACTION_NAME; }
        }

        protected override String ErrorMessage
        {
            get {
            // The failure message names the item and says stream or workspace according to
            // IsStream.
            if (this.workspaceWrapper.IsStream)
                return String.Format(ScmUILibrary_VSResources.OPEN_STREAM_FAILED_MESSAGE, workspaceWrapper.Name);
            else
                return String.Format(ScmUILibrary_VSResources.OPEN_WORKSPACE_FAILED_MESSAGE, workspaceWrapper.Name);
            }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            if (this.workspaceWrapper != null)
            {
                // The editor gets a new wrapper with the Workspace view hint, for streams as well
                // as workspaces; the field itself is not modified here.
                WorkspaceWrapper wrapper = new WorkspaceWrapper(this.workspaceWrapper)
                {
                    ViewHint = WrapperViewContext.Workspace
                };

                bool existing;
                // Controllers are keyed by ItemId, so opening the same workspace or stream again
                // shows the existing tab.
                RtcEditViewController editViewController = RtcEditorManager.DefaultInstance.GetController( this.parent, this.workspaceWrapper.ItemId, out existing, WorkspaceEditViewControllerFactory.DefaultInstance);
                if (existing)
                {
                    editViewController.ShowEditor();
                }
                else
                {
                    WorkspaceEditorData editorData = new WorkspaceEditorData(TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.workspaceWrapper.RepositoryURL), this.workspaceWrapper.ItemId, this.workspaceWrapper.Name, this.workspaceWrapper.IsStream);

                    editViewController.SetEditorData(editorData);
                    // Streams get the stream caption and icon, and everything else gets the
                    // repository workspace ones.
                    if (this.workspaceWrapper.IsStream)
                        editViewController.CreateTabbedEditor(ScmUILibrary_VSResources.STREAM_CAPTION, SCMImageCollection.GetImageUri("stream_obj.gif"), wrapper);
                    else
                        editViewController.CreateTabbedEditor(ScmUILibrary_VSResources.REPOSITORY_WORKSPACE_CAPTION, SCMImageCollection.GetImageUri("workspace_obj.gif"), wrapper);
                }
            }
        }
    }
}
