/*
 * Locks and unlocks files on the server in two phases: a background step, run under a progress
 * dialog, resolves the sandbox, turns the given paths into canonical paths and fetches their
 * resource properties; a completion callback then acts on those properties. The callback stops
 * with a warning when the resources span more than one workspace, validates the repository
 * connection for the sandbox, and, only if logged in, either works in the default flow target or
 * lets the user pick target workspaces in a modal dialog. For blocking lock calls, errors are
 * stored in a local shared with the callback and thrown to the caller once Run returns. A separate
 * helper builds a stream id to repository URL map from the sync view.
 */
using com.ibm.team.filesystem.client;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.dialogs;
using System;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// This is a utility for locking/unlocking resources on the server
    /// </summary>
    public class LockUnlockUtility
    {
        /// <summary>
        /// Locks in the default flow target without asking for target workspaces. The returned bool
        /// is the result of the default-flow lock and stays false when the operation is cancelled,
        /// the fetch fails, the files span several workspaces or the repository is not logged in.
        /// With isBlocking true, a fetch or lock error is thrown to the caller instead of being
        /// reported through ExceptionHandler.
        /// </summary>
        public static bool LockResourcesInDefaultFlowTarget(IList<string> files, bool isBlocking)
        {
            return LockResources(files, true, isBlocking);
        }

        /// <summary>
        /// Lets the user choose target workspaces in LockResourcesDialog. Because blocking is off,
        /// fetch errors are reported through ExceptionHandler and nothing is returned.
        /// </summary>
        public static void LockResources(IList<string> files)
        {
            // non-blocking
            LockResources(files, false, false);
        }        

        private static bool LockResources(IList<string> files, bool defaultFlow, bool isBlocking)
        {          
            // Captured by the background lambda, which reads the current sandbox and fetches
            // properties through it.
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;          

            // final result   
            bool returnResult = false;

            // display a monitor dialog to inform user about retreiving resource properties
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.LOCKING_RESOURCES);
            // busy cursor with optional cancel dialog -- always request the all resource properties each time, because the resource may have been unlocked/locked
            OperationRunner<object, ResourcePropertiesDTO[]> operationRunner = new OperationRunner<object, ResourcePropertiesDTO[]>(dialog);
            // The same flag decides below whether a failure is kept for the caller or shown
            // through ExceptionHandler.
            operationRunner.IsBlocking = isBlocking;
            // Written only inside the completion callback and read after Run; it is thrown only
            // when isBlocking is true.
            Exception exception = null;
            // The first lambda is the background work that returns the properties; the second
            // receives that result, the cancel flag and any error.
            operationRunner.Run((nullObj, monitor) =>
            {
                // All 10 work units are handed to the SubProgressMonitor below, so the property
                // fetch alone drives the progress bar.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try
                {
                    // sandbox
                    String sandbox = fsClient.CurrentSandbox;
                    // With no current sandbox, the copy file area from SyncCache is used as the
                    // base for resolving canonical paths.
                    if (sandbox == null)
                    {
                        sandbox = SyncCache.Instance.GetCopyFileArea();
                    }

                    // get canonical paths
                    List<string> canonGivenPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);

                    // get resource properties
                    return fsClient.GetResourcePropertiesFromOSPaths(canonGivenPaths.ToArray(), new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    // Runs even when path resolution or the fetch throws, so the monitor is always
                    // closed.
                    monitor.Done();
                }
            },
            null, (nullObj, result, isCancelled, error) =>
            {
                // On cancel nothing is locked, returnResult stays false and no exception is
                // recorded.
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    // When blocking, the error is kept so the caller can catch it after Run;
                    // otherwise it is reported here and the lock is abandoned.
                    if (isBlocking)
                    {
                        exception = error;
                    }
                    else
                    {
                        ExceptionHandler.Handle(SCMUILibraryResources.LOCKING_RESOURCES, SCMUILibraryResources.ERROR_LOCKING_RESOURCES, error);
                    }
                    return;
                }

                // check if the resources belong to the same workspace, if not show an error message and return
                if (!FilesystemUtil.AreResourcesFromSameWorkspace(result, out var sandbox, out var workspace))
                {
                    // Locking across workspaces is refused; the method then returns false.
                    MessageDialog.Warn(SCMUILibraryResources.INVALID_RESOURCE_SELECTION, SCMUILibraryResources.INVALID_SELECTION_MESSAGE);
                    return;
                }

                // SCM (FSS CR 354570)
                // ensure user is logged in to all repositories sharing this sandbox
                var repo = RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, sandbox);

                // If the validated repository is still not logged in, the callback ends without a
                // message and returnResult stays false.
                if (CommonLoginUtils.IsRepoLoggedIn(repo))
                {
                    if (defaultFlow)
                    {
                        try
                        {
                            // The caller's original paths are passed here, not the canonical paths
                            // or the fetched properties; its return value becomes the method's
                            // result.
                            returnResult = FilesystemUtil.LockInDefaultFlowTargetWithProgress(files, isBlocking);
                        }
                        catch (Exception ex)
                        {
                            // Kept for the caller; it is thrown only on the blocking path after
                            // Run.
                            exception = ex;
                        }
                    }
                    else
                    {
                        // The dialog is seeded with the sandbox and workspace produced by the
                        // same-workspace check.
                        LockResourcesDialog dlg = new LockResourcesDialog(sandbox, workspace);
                        WPFUtil.ShowModalDialogOverridableByChildren(dlg);
                        // A null or false DialogResult counts as cancel, so nothing is locked.
                        if (!dlg.DialogResult.GetValueOrDefault())
                        {
                            return;
                        }

                        // workspace to lock the resources (default to sandbox workspace if none provided)
                        var targetWorkspaceWrappers = dlg.Selection;                        
                        // Uses the fetched properties and the chosen workspaces; its outcome is
                        // not stored in returnResult.
                        FilesystemUtil.LockWithProgress(result, targetWorkspaceWrappers);                        
                    }
                }
            });

            // Reached after Run; a stored exception is rethrown only for blocking calls.
            if (isBlocking && exception != null)
            {
                throw exception;
            }
            else
            {
                return returnResult;
            }
        }

        /// <summary>
        /// Unlocks in the default flow target without asking for target workspaces.
        /// </summary>
        public static void UnlockResourcesInDefaultFlowTarget(IList<string> files)
        {
            UnlockResources(files, true);
        }

        /// <summary>
        /// Unlock resources
        /// </summary>
        public static void UnlockResources(IList<string> files)
        {
            UnlockResources(files, false);
        }

        /// <summary>
        /// Unlock resources
        /// </summary>
        public static void UnlockResources(IList<string> files, bool defaultFlow)
        {
            // Follows the same two phases as the lock path but has no blocking mode: every fetch
            // error is shown through ExceptionHandler and nothing is returned.
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, ResourcePropertiesDTO[]> operationRunner = new OperationRunner<object, ResourcePropertiesDTO[]>(dialog);
            // busy cursor with optional cancel dialog -- always request the all resource properties each time, because the resource may have been unlocked/locked
            operationRunner.Run((nullObj, monitor) =>
            {
                // As with locking, the whole 10 units go to the property fetch.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try
                {
                    // sandbox
                    String sandbox = fsClient.CurrentSandbox;
                    // Falls back to the SyncCache copy file area when no current sandbox is set.
                    if (sandbox == null)
                    {
                        sandbox = SyncCache.Instance.GetCopyFileArea();
                    }

                    // get canonical paths
                    List<string> canonGivenPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);

                    // get resource properties
                    return fsClient.GetResourcePropertiesFromOSPaths(canonGivenPaths.ToArray(), new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Done();
                }
            },
            null, (nullObj, result, isCancelled, error) =>
            {
                // On cancel nothing is unlocked.
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, error);
                    return;
                }


                // check if the resources belong to the same workspace, if not show an error message and return
                if (!FilesystemUtil.AreResourcesFromSameWorkspace(result, out var sandbox, out var workspace))
                {
                    // Unlocking across workspaces is refused.
                    MessageDialog.Warn(SCMUILibraryResources.INVALID_RESOURCE_SELECTION, SCMUILibraryResources.INVALID_SELECTION_MESSAGE);
                    return;
                }

                // SCM (FSS CR 354570)
                // ensure the user is logged in to all repositories sharing this sandbox
                var repo = RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, sandbox);

                // Nothing happens when the validated repository is not logged in.
                if (CommonLoginUtils.IsRepoLoggedIn(repo))
                {
                    if (defaultFlow)
                    {
                        // Passes the caller's original paths rather than the fetched properties.
                        FilesystemUtil.UnlockInDefaultFlowTargetWithProgress(files);
                    }
                    else
                    {
                        UnlockResourcesDialog dlg = new UnlockResourcesDialog(sandbox, workspace);
                        WPFUtil.ShowModalDialog(dlg);
                        // A null or false DialogResult counts as cancel.
                        if (!dlg.DialogResult.GetValueOrDefault())
                        {
                            return;
                        }

                        // workspace to unlock the resources (default to sandbox workspace if none provided)
                        var targetWorkspaceWrappers = dlg.Selection;                       
                        // Unlocks the fetched resources in the workspaces the user chose.
                        FilesystemUtil.UnlockWithProgress(result, targetWorkspaceWrappers);
                    }
                }
            });
        }

        /// <summary>
        /// store the streamId to repositoryURL pair in the sync view
        /// </summary>
        public static Dictionary<string, string> GetStreamId2RepositoryURL()
        {
            // Keyed by stream item id; the first URL seen for an id is kept and later duplicates
            // are skipped.
            Dictionary<string, string> streamId2RepositoryURL = new Dictionary<string, string>();
            var workspaceSyncView = SyncCache.Instance.GetSyncView();

            // With no sync view or no workspace list the map comes back empty.
            if (workspaceSyncView != null && workspaceSyncView.Workspaces != null)
            {
                // Only needed as the out argument of TryGetValue; its value is never read.
                string repositortyUrl;
                foreach (var ws in workspaceSyncView.Workspaces)
                {
                    //get stream from component
                    if (ws.Components != null)
                    {
                        foreach (var cs in ws.Components)
                        {
                            // Component targets are checked before the workspace's own target, so
                            // if a component and its workspace both point at stream S with
                            // different URLs, the component's URL is the one stored. Empty or null
                            // ids are skipped.
                            if (!string.IsNullOrEmpty(cs.TargetOutgoingWorkspaceItemId) && !streamId2RepositoryURL.TryGetValue(cs.TargetOutgoingWorkspaceItemId, out repositortyUrl))
                            {
                                streamId2RepositoryURL.Add(cs.TargetOutgoingWorkspaceItemId, cs.TargetOutgoingRepositoryUrl);
                            }
                        }
                    }
                    //get stream from workspace
                    if (!string.IsNullOrEmpty(ws.TargetOutgoingWorkspaceItemId) && !streamId2RepositoryURL.TryGetValue(ws.TargetOutgoingWorkspaceItemId, out repositortyUrl))
                    {
                        // The workspace's own flow target is added only if no component already
                        // supplied that id.
                        streamId2RepositoryURL.Add(ws.TargetOutgoingWorkspaceItemId, ws.TargetOutgoingRepositoryUrl);
                    }
                }
            }
            // The map is built fresh on every call from the current sync view.
            return streamId2RepositoryURL;
        }
    }
}
