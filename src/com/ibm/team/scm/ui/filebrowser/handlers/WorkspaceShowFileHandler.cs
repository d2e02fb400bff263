/*
 * Runs the show-repository-files command for one workspace. It builds browser input from the
 * workspace and requests a browser view. When a view exists, it sets the view's title to the
 * workspace name and loads the input. Exceptions from any of these steps go to ExceptionHandler
 * with a workspace-specific message, and the event is marked handled afterwards.
 */
using System;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser.resources;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.filebrowser.handlers
{
    class WorkspaceShowFileHandler
    {

        private readonly IRepositoryFileBrowserView sccProviderPkg;
        private readonly WorkspaceWrapper workspaceWrapper;

        public WorkspaceShowFileHandler(IRepositoryFileBrowserView sccProviderPkg, WorkspaceWrapper workspaceWrapper)
        {
            this.sccProviderPkg = sccProviderPkg;
            this.workspaceWrapper = workspaceWrapper;
        }
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                LoadContents();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(RepositoryBrowserResources.ShowRepositoryFiles, string.Format(RepositoryBrowserResources.COULD_NOT_OPEN_REPOSITORY_FILES_FOR_WORKSPACE, workspaceWrapper.Name), e);
            }
            // The event is marked handled after a failure too, so no other handler receives the
            // command.
            args.Handled = true;
        }


        private void LoadContents()
        {
            ParmsRepositoryFileBrowser input = FileBrowserHandlerUtil.ShowFileInputFromWorkspace(workspaceWrapper);
            com.ibm.team.scm.ui.filebrowser.view.RepositoryBrowserView repositoryBrowserView = sccProviderPkg.GetFileBrowserView(input);
            // When the provider returns no view, nothing is loaded and no error is shown.
            if (repositoryBrowserView != null)
            {
                repositoryBrowserView.LabelContent = workspaceWrapper.Name;
                repositoryBrowserView.LoadContents(input);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The only condition is a non-null wrapper.
            if (workspaceWrapper != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
    }
}
