/*
 * Starts tracking a stream or workspace by activating it into a local sandbox folder. If the sync
 * cache has no copy-file area yet, the user is asked for a folder. The folder is then created, and
 * a blocking progress run sets it as the filesystem client's sandbox path and as the cache's
 * current copy-file area. Activation of the item into that path then runs under a status viewer,
 * and a track-workspace event is raised last. The sandbox setup has to come before Activate, which
 * loads into the same loadPath.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using System.IO;
using System.Windows;

namespace com.ibm.team.scm.ui.util
{
    class TrackStreamWorksapceUtil
    {
        public static void StartTracking(object sender, DependencyObject parent, ITeamRepository repository, string itemId, bool isStream)
        {

            string loadPath = SyncCache.Instance.GetCopyFileArea();

            // The prompt appears only when no copy-file area is set; otherwise the existing path
            // is used with no dialog or setup.
            if (string.IsNullOrEmpty(loadPath))
            {
                string message = isStream ? SCMUILibraryResources.SandboxLocationMessageStream : SCMUILibraryResources.SandboxLocationMessageWorkspace;
                InputDialog dialog = new InputDialogWithBrowseButton(parent, SCMUILibraryResources.SandboxLocationTitle, message, string.Empty, null);
                WPFUtil.ShowModalDialog(dialog);
                // A cancelled or empty answer stops here, so no folder is created and nothing is
                // activated.
                if (string.IsNullOrEmpty(dialog.Result))
                {
                    return;
                }

                loadPath = dialog.Result;

                // CreateDirectory also succeeds when the folder already exists, so choosing an
                // existing folder is fine.
                Directory.CreateDirectory(loadPath);

                IProgressViewer refreshPv = new ProgressMonitorDialog(parent, SCMUILibraryResources.REFRESHING_LOCAL_CHANGES);
                OperationRunner<object, object> refreshRunner = new OperationRunner<object, object>(refreshPv);

                refreshRunner.IsBlocking = true;
                refreshRunner.Run(delegate(object obj, IProgressMonitor monitor)
                {
                    string title = isStream ? SCMUILibraryResources.TrackingStream : SCMUILibraryResources.TrackingWorkspace;
                    ProgressMonitorUtil.BeginWork(monitor, title, 2);
                    FilesystemClient.DefaultInstance.SetSandboxPath(loadPath, new SubProgressMonitor(monitor, 1));
                    // Checking for cancel between the two steps stops the run before the cache's
                    // copy-file area is changed.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    SyncCache.Instance.SetCurrentCopyFileArea(loadPath, new SubProgressMonitor(monitor, 2));
                    return null;
                }, null, null);
                refreshPv.Finish(false);
            }

            string loadingTitle = isStream ? SCMUILibraryResources.TrackingStream : SCMUILibraryResources.TrackingWorkspace;
            IProgressViewer pv = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(parent, loadingTitle);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(pv);

            runner.IsBlocking = true;
            runner.Run(delegate(object obj, IProgressMonitor monitor)
            {
                // The delegate captures loadPath, which is either the cached area or the folder
                // just chosen in the dialog.
                FilesystemClient.DefaultInstance.Activate(loadPath, repository, itemId, new SubProgressMonitor(monitor, 2));
                return null;
            }, null, null);

            pv.Finish(false);
            // Listeners get the repository URI, load path and item id only after the activation
            // run and its progress viewer have finished.
            FilesystemEventMediator.DefaultInstance.OnTrackWorkspace(sender, repository.ConnectionInfo.RepositoryURI, loadPath, itemId);

        }
    }
}
