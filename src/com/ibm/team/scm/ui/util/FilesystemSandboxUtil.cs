/*
 * Sets, refreshes and disconnects the current sandbox, or the work area in basic mode, each
 * through an OperationRunner shown in a ProgressMonitorDialog. Every operation passes the runner a
 * work delegate and a completion delegate. The work delegate splits its monitor into sub-monitors.
 * The completion delegate receives the result, a cancel flag and any exception. Setting a sandbox
 * goes on, after success, to the combined refresh. That refresh updates local changes and collects
 * the top-level folders, and only if there are any does it run a login step and then a separate
 * remote-changes refresh. IsBasicModeOfOperation picks the work-area or sandbox wording for titles
 * and messages.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    public static class FilesystemSandboxUtil
    {

        /// <summary>
        /// Convenience overload with no parent window and the default set-sandbox dialog title.
        /// </summary>
        public static void SetSandboxWithRefresh(String sandboxPath)
        {
            SetSandboxWithRefresh(null, sandboxPath, SCMUILibraryResources.Set_Sandbox_Dialog_title);
        }

        /// <summary>
        /// Same as above, but the dialog is owned by the given parent.
        /// </summary>
        public static void SetSandboxWithRefresh(DependencyObject parent, String sandboxPath)
        {
            SetSandboxWithRefresh(parent, sandboxPath, SCMUILibraryResources.Set_Sandbox_Dialog_title);
        }

        /// <summary>
        /// Custom dialog title with no parent window.
        /// </summary>
        public static void SetSandboxWithRefresh(String sandboxPath, String dialogTitle)
        {
            SetSandboxWithRefresh(null, sandboxPath, dialogTitle);
        }

        /// <summary>
        /// Makes sandboxPath the current copy file area of SyncCache in the background. If that
        /// succeeds, it runs the combined local and remote refresh. On failure it shows a
        /// mode-specific error that includes the path, and no refresh runs.
        /// </summary>
        public static void SetSandboxWithRefresh(DependencyObject parent, String sandboxPath, String dialogTitle)
        {
            var progressViewer = new ProgressMonitorDialog(parent, dialogTitle);
            // Configured as blocking and cancellable, like the refresh operations below.
            var operationRunner = new OperationRunner<object, object>(progressViewer)
            {
                IsBlocking = true,
                CanCancel = true
            };

            operationRunner.Run(
                delegate(object inparms, IProgressMonitor monitor)
                {
                    //////////// RUNNING THE OPERATION /////
                    // Create the message
                    string message = IsBasicModeOfOperation() ? SCMUILibraryResources.Set_Workarea_Message : SCMUILibraryResources.Set_Sandbox_Message;
                                                                        
                    // All 100 units of work are handed to the single sub-monitor given to
                    // SetCurrentCopyFileArea.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(message, sandboxPath), 100);                
                    SyncCache.Instance.SetCurrentCopyFileArea(sandboxPath, new SubProgressMonitor(monitor, 100));

                    return null;
                },
                new object(),
                delegate(object inparms, object outparms, bool isCancelled, Exception e)
                {
                    // Check if there is any error and assign the error message.
                    if (e != null)
                    {
                        // The failed path is put into the message, so the user sees which folder
                        // could not be set.
                        string errorMessage = IsBasicModeOfOperation() ? string.Format(SCMUILibraryResources.SET_WORKAREA_FAILED_MESSAGE, sandboxPath) : string.Format(SCMUILibraryResources.SET_SANDBOX_FAILED_MESSAGE, sandboxPath);                        
                        ExceptionHandler.HandleException(dialogTitle, errorMessage, e);                       
                        return;
                    }

                    //////////// Visual feedback before refreshing /////                    
                    RefreshSandboxAndRemoteChangesWithProgress(sandboxPath);                    
                    return;
                }
            );
        }

        /// <summary>
        /// Overload that opens the combined refresh dialog without a parent window.
        /// </summary>
        public static void RefreshSandboxAndRemoteChangesWithProgress(String sandbox)
        {
            RefreshSandboxAndRemoteChangesWithProgress(null, sandbox);
        }

        /// <summary>
        /// Refreshes local changes only for the given paths. Unlike the combined refresh, no remote
        /// refresh or login step follows. The paths array is passed to RefreshResources unchanged.
        /// </summary>
        public static void RefreshSandboxChangesWithProgress(string sandbox, string[] paths)
        {
            string dialogTitle = IsBasicModeOfOperation() ? SCMUILibraryResources.REFRESH_WORKAREA : SCMUILibraryResources.REFRESH_SANDBOX;
            
            ProgressMonitorDialog progress = new ProgressMonitorDialog(null, dialogTitle);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(progress)
            {
                IsBlocking = true,
                CanCancel = true
            };

            operationRunner.Run(
                delegate(object refreshNullObj, IProgressMonitor refreshMonitor)
                {
                    // The whole 100 units go to RefreshResources, and Done in the finally block
                    // closes the monitor even when the refresh throws.
                    refreshMonitor = ProgressMonitorUtil.BeginWork(refreshMonitor, SCMUILibraryResources.REFRESHING_LOCAL_CHANGES, 100);
                    try
                    {
                        var filesystemClient = FilesystemClient.DefaultInstance;
                        filesystemClient.RefreshResources(sandbox, paths, new SubProgressMonitor(refreshMonitor, 100));
                        return null;
                    }
                    finally
                    {
                        refreshMonitor.Done();
                    }
                },
                null,
                delegate(object refreshNullObj, Object nullResult, bool refreshIsCancelled, Exception refreshError)
                {
                    // A cancelled run returns silently, so no error dialog is shown even if an
                    // exception came back with it.
                    if (refreshIsCancelled)
                    {
                        return;
                    }

                    if (refreshError != null)
                    {
                        ExceptionHandler.Handle(dialogTitle, SCMUILibraryResources.REFRESH_ERROR, refreshError);
                        return;
                    }
                }
            );
        }

        /// <summary>
        /// Refresh the list of sandbox changes
        /// </summary>
        public static void RefreshSandboxChanges(string sandbox, IProgressMonitor monitor)
        {
            // A null or empty sandbox returns before the monitor is touched, so neither BeginWork
            // nor Done is called on it.
            if (string.IsNullOrEmpty(sandbox))
            {
                return;
            }

            // A null path list reaches the overload below, which then passes null rather than an
            // array to RefreshResources.
            RefreshSandboxChanges(sandbox, null, monitor);
        }

        /// <summary>
        /// Refresh the list of sandbox changes for the specified files within the sandbox
        /// </summary>
        /// <param name="sandbox">The sandbox whose changes are to be refreshed</param>
        /// <param name="paths">Files within the sandbox path whose changes have to be refreshed</param>
        /// <param name="monitor">Progress monitor</param>
        public static void RefreshSandboxChanges(string sandbox, IList<string> paths, IProgressMonitor monitor)
        {
            // BeginWork sits inside the try so that Done is still called on the monitor if any
            // later step fails.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_LOCAL_CHANGES, 100);
                // Copies any IList into an array for RefreshResources. For example, ["a","b"]
                // becomes new[]{"a","b"}, and an empty list becomes an empty array, while null
                // stays null.
                List<string> newPaths = new List<string>();

                if (paths != null)
                {
                    newPaths.AddRange(paths);
                }

                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
                filesystemClient.RefreshResources(sandbox, paths == null ? null : newPaths.ToArray() , new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Reached only from the login callback of the combined refresh. It opens its own
        /// cancellable dialog with no parent window, and a null or empty sandbox opens nothing.
        /// </summary>
        private static void RefreshRemoteChangesWithProgress(String sandbox)
        {
            if (string.IsNullOrEmpty(sandbox))
            {
                return;
            }

            ProgressMonitorDialog progress = new ProgressMonitorDialog(null, SCMUILibraryResources.REFRESH_REMOTE_CHANGES);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(progress)
            {
                IsBlocking = true,
                CanCancel = true
            };

            operationRunner.Run(
                delegate(object refreshNullObj, IProgressMonitor refreshMonitor)
                {
                    try
                    {
                        // RefreshRemoteChanges calls BeginWork again on the sub-monitor with the
                        // same message, so the progress shows a nested task.
                        refreshMonitor = ProgressMonitorUtil.BeginWork(refreshMonitor, SCMUILibraryResources.REFRESH_REMOTE_CHANGES_INPROG, 100);
                        RefreshRemoteChanges(sandbox, new SubProgressMonitor(refreshMonitor, 100));
                        return null;
                    }
                    finally
                    {
                        refreshMonitor.Done();
                    }
                },
                null,
                delegate(object refreshNullObj, Object refreshReturnVal, bool isCancelled, Exception exp)
                {
                    // As with the local refresh, a cancel is silent.
                    if (isCancelled)
                    {
                        return;
                    }

                    if (exp != null)
                    {
                        ExceptionHandler.HandleException(SCMUILibraryResources.REFRESH_REMOTE_CHANGES, SCMUILibraryResources.REFRESH_REMOTE_CHANGES_ERROR, exp);
                        return;
                    }
                }
            );
        }

        /// <summary>
        /// Refresh the list of remote changes 
        /// </summary>
        /// <param name="sandbox">The sandbox whose remote changes have to be refreshed</param>
        /// <param name="monitor">OperationRunner monitor</param>
        public static void RefreshRemoteChanges(string sandbox, IProgressMonitor monitor)
        {
            // Can also be called directly inside another operation, since it only claims work on
            // the monitor it is given and closes it in finally.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESH_REMOTE_CHANGES_INPROG, 100);
                var filesystemClient = FilesystemClient.DefaultInstance;                
                // All 100 units go to the sync-view refresh of the sandbox.
                filesystemClient.GetRefreshSyncView(sandbox, new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Refreshes local changes first, then uses the sandbox's top-level folders to decide
        /// whether to log in and refresh remote changes. Only null is rejected here. An empty
        /// string passes on to RefreshSandboxChanges, which skips the refresh, and folder lookup
        /// still runs.
        /// </summary>
        public static void RefreshSandboxAndRemoteChangesWithProgress(DependencyObject w, String sandbox)
        {
            if (sandbox == null)
            {
                return;
            }

            // Display UI feedback
            string dialogTitle = IsBasicModeOfOperation() ? SCMUILibraryResources.REFRESH_WORKAREA : SCMUILibraryResources.REFRESH_SANDBOX;
            var progressViewer = new ProgressMonitorDialog(w, dialogTitle);
            // The result type carries the top-level folder list from the work delegate to the
            // completion delegate.
            var operationRunner = new OperationRunner<object, IList<string>>(progressViewer)
            {
                IsBlocking = true,
                CanCancel = true
            };

            // Run operation
            operationRunner.Run(
                delegate(object refreshNullObj, IProgressMonitor refreshMonitor)
                {
                    // Refresh the list of changes
                    try
                    {
                        refreshMonitor = ProgressMonitorUtil.BeginWork(refreshMonitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                        // Only 50 of the 100 units are given to the local refresh. The folder
                        // lookup that follows reports no progress, and Done closes out the rest.
                        RefreshSandboxChanges(sandbox, new SubProgressMonitor(refreshMonitor, 50));

                        // Return the top level folders in the sandbox
                        IList<string> topLevelFolders = SandboxUtil.GetTopLevelFoldersInTheSandbox(sandbox);

                        return topLevelFolders;
                    }
                    finally
                    {
                        refreshMonitor.Done();
                    }
                },
                null,
                delegate(object refreshNullObj, IList<string> topLevelFolders, bool refreshIsCancelled, Exception refreshError)
                {
                    if (refreshIsCancelled)
                    {
                        return;
                    }

                    if (refreshError != null)
                    {
                        ExceptionHandler.Handle(dialogTitle, SCMUILibraryResources.REFRESH_ERROR, refreshError);
                        return;
                    }

                    // With an empty folder list there is nothing to log in for, so the remote
                    // refresh is skipped.
                    if (topLevelFolders.Count == 0)
                    {
                        return;
                    }

                    // Login check
                    FilesystemUtil.DoLoginOperation(sandbox, topLevelFolders, SCMUILibraryResources.REFRESH_REMOTE_CHANGES, (System.Threading.ThreadStart)delegate
                    {
                        // Runs as the login operation's callback, so the remote refresh starts in
                        // a new dialog only after the login step for these folders.
                        RefreshRemoteChangesWithProgress(sandbox);
                    }, false);                    
                }
            );
        }
        
        /// <summary>
        /// Clears the current copy file area of SyncCache. The runner keeps OperationRunner's
        /// default blocking and cancel settings, since neither is set here.
        /// </summary>
        public static void DisconnectSandbox(String sandbox)
        {
            string dialogTitle = IsBasicModeOfOperation() ? SCMUILibraryResources.DISCONNECT_WORKAREA : SCMUILibraryResources.DISCONNECT_SANDBOX;
            ProgressMonitorDialog disconnectProgress = new ProgressMonitorDialog(null, dialogTitle);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(disconnectProgress);
            operationRunner.Run(
                delegate(object nullParm, IProgressMonitor disconnectMonitor)
                {
                    string displayMessage = IsBasicModeOfOperation() ? SCMUILibraryResources.DISCONNECTING_WORKAREA : SCMUILibraryResources.DISCONNECTING_SANDBOX;
                    disconnectMonitor = ProgressMonitorUtil.BeginWork(disconnectMonitor, displayMessage, 100);                   
                    
                    try
                    {
                        SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(disconnectMonitor, 100));
                        return null;
                    }
                    finally
                    {
                        disconnectMonitor.Done();
                    }
                }, null,
                delegate(object nullParm, Object nullResult, bool disconnectCancelled, Exception disconnectError)
                {
                    // A cancelled disconnect returns without any message.
                    if (disconnectCancelled)
                    {
                        return;
                    }

                    if (disconnectError != null)
                    {
                        string errorMessage = IsBasicModeOfOperation() ? SCMUILibraryResources.DISCONNECT_WORKAREA_ERROR : SCMUILibraryResources.DISCONNECT_SANDBOX_ERROR;
                        ExceptionHandler.Handle(dialogTitle, errorMessage, disconnectError);
                        return;
                    }
                });
        }

        /// <summary>
        /// True when the client runs in CLIENT_SCM mode. Callers then use the work-area wording
        /// instead of the sandbox wording.
        /// </summary>
        private static bool IsBasicModeOfOperation()
        {
            return ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM);
        }
    }

}
