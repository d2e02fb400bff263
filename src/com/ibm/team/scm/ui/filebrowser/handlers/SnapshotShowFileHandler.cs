/*
 * Runs the show-repository-files command for one snapshot. It builds browser input from the
 * snapshot and gets a browser view from the provider. When a view is returned, it titles the view
 * with the snapshot name and loads the input. Failures are reported through ExceptionHandler with
 * the snapshot name, and the event is marked handled either way.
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
    class SnapshotShowFileHandler
    {

        private readonly IRepositoryFileBrowserView sccProviderPkg;
        private readonly SnapshotWrapper snapshotWrapper;


        public SnapshotShowFileHandler(IRepositoryFileBrowserView sccProviderPkg, SnapshotWrapper snapshotWrapper)
        {
            this.sccProviderPkg = sccProviderPkg;
            this.snapshotWrapper = snapshotWrapper;
        }
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                LoadContents();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(RepositoryBrowserResources.ShowRepositoryFiles, string.Format(RepositoryBrowserResources.COULD_NOT_OPEN_REPOSITORY_FILES_FOR_SNAPSHOT, snapshotWrapper.Name), e);
            }
            // The event is marked handled even when loading threw, so routing ends here.
            args.Handled = true;
        }

        private void LoadContents()
        {
            ParmsRepositoryFileBrowser input = FileBrowserHandlerUtil.ShowFileInputFromSnapshot(snapshotWrapper);
            com.ibm.team.scm.ui.filebrowser.view.RepositoryBrowserView repositoryBrowserView = sccProviderPkg.GetFileBrowserView(input);
            if (repositoryBrowserView != null)
            {
                // The title is just the snapshot name, set before loading.
                repositoryBrowserView.LabelContent = snapshotWrapper.Name;
                repositoryBrowserView.LoadContents(input);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled whenever a snapshot wrapper was supplied.
            e.CanExecute = (snapshotWrapper != null);
        }
    }
}
