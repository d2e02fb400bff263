/*
 * Runs the show-repository-files command for one baseline. It builds browser input from the
 * baseline and asks the view provider for a browser view. It then titles that view with the
 * baseline id and name before loading the input into it. Any failure goes to ExceptionHandler with
 * a message naming the baseline, and the command can run only when a baseline was supplied.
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
    class BaselineShowFileHandler
    {

        private readonly IRepositoryFileBrowserView sccProviderPkg;
        private readonly BaselineWrapper baselineWrapper;


        public BaselineShowFileHandler(IRepositoryFileBrowserView sccProviderPkg, BaselineWrapper baselineWrapper)
        {
            this.sccProviderPkg = sccProviderPkg;
            this.baselineWrapper = baselineWrapper;
        }
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                LoadContents();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(RepositoryBrowserResources.ShowRepositoryFiles, string.Format(RepositoryBrowserResources.COULD_NOT_OPEN_REPOSITORY_FILES_FOR_BASELINE, baselineWrapper.Name), e);
            }
            // Set even after a failure, so the routed command stops here whether or not loading
            // succeeded.
            args.Handled = true;
        }

        private void LoadContents()
        {
            ParmsRepositoryFileBrowser input = FileBrowserHandlerUtil.ShowFileInputFromBaseline(baselineWrapper);
            com.ibm.team.scm.ui.filebrowser.view.RepositoryBrowserView repositoryBrowserView = sccProviderPkg.GetFileBrowserView(input);
            // A null view means nothing is shown and no error is reported.
            if (repositoryBrowserView != null)
            {
                // The label is set before LoadContents, so the title is in place while the
                // contents load.
                repositoryBrowserView.LabelContent = string.Format(RepositoryBrowserResources.FILE_BROWSER_BASELINE_TITLE, baselineWrapper.BaselineId, baselineWrapper.Name);
                repositoryBrowserView.LoadContents(input);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (baselineWrapper != null);
        }
    }
}
