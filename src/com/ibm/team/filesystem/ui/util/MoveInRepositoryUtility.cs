/*
 * Asks the user where a folder should go, then runs the move off the UI thread under a progress
 * dialog. MoveResourcesInRepository only gathers the destination and reports errors. Move does the
 * work in three weighted steps: read the folder's properties, run the repository move, then
 * refresh both places in the Sandbox Explorer. Move can also be called directly with a caller's
 * own monitor.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Moves a shared top-level folder of a sandbox in the repository: into a shared folder of the
    /// sandbox the user picks (and so into that folder's component). The moved folder is recorded
    /// as a prospective move victim, and the Sandbox Explorer reads both places again.
    /// </summary>
    public static class MoveInRepositoryUtility
    {
        /// <summary>
        /// sandbox is the starting folder of the picker; folder is the path being moved.
        /// </summary>
        public static void MoveResourcesInRepository(string sandbox, string folder)
        {
            string destination;
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = SandboxExplorerResources.MoveTopLevelInRepository;
                dialog.SelectedPath = sandbox;
                dialog.ShowNewFolderButton = false;
                // Cancelling the picker, or an empty selection, returns before anything is run.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || String.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return;
                }
                destination = dialog.SelectedPath;
            }
            // The runner's argument is the chosen destination and its result is Move's bool.
            OperationRunner<string, bool> runner = new OperationRunner<string, bool>(
                new ProgressMonitorDialog(null, SandboxExplorerResources.MoveTopLevelInRepository));
            runner.Run(delegate(string target, IProgressMonitor monitor)
            {
                return Move(sandbox, folder, target, monitor);
            }, destination, delegate(string target, bool result, bool isCancelled, Exception error)
            {
                // Only errors are shown; a false result or a cancelled run ends silently.
                if (error != null)
                {
                    ExceptionHandler.Handle(SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_TITLE, SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_MESSAGE, error);
                }
            });
        }

        /// <summary>Moves the folder in the repository under the destination folder; false when the move was cancelled.</summary>
        public static bool Move(string sandbox, string folder, string destination, IProgressMonitor monitor)
        {
            // The 40 units split 10 + 20 + 10 across the sub-monitors; for example, after the
            // properties are read the dialog shows 25%, and after the move 75%.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SandboxExplorerResources.MOVE_IN_REPOSITORY_MESSAGE,
                ResilientPath.GetFileName(folder), folder, destination), 40);
            try
            {
                ResourcePropertiesDTO source = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, folder, false, new SubProgressMonitor(monitor, 10));
                // Registered before the move starts, keyed by the folder's item id with its old
                // path.
                SandboxInformatonCache.DefaultInstance.AddProspectiveMoveVictims(source.ItemId, folder);
                MoveInRepositoryOperation operation = new MoveInRepositoryOperation(source, destination, null, null, null);
                bool moved = operation.Run(new SubProgressMonitor(monitor, 20));
                // Both the destination and the old location are refreshed, since the folder leaves
                // one and appears in the other.
                List<string> toBeRefreshed = new List<string> { destination, folder };
                // The refresh runs whatever the move returned; only an exception skips it.
                SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(null, SyncCache.Instance.CurrentSandbox, toBeRefreshed, new SubProgressMonitor(monitor, 10));
                return moved;
            }
            finally
            {
                // Called even when a step throws, so the monitor always reaches its full amount of
                // work.
                monitor.Done();
            }
        }
    }
}
