using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Refreshes the Pending Changes view: in the background it computes what the input asks
    /// (the sandbox's local changes, the remote changes, or nothing) and takes the sync view (the
    /// event's, the recomputed one or the cache's); back on the UI thread it rebuilds the tree
    /// under the input's root for the view mode, then shows the tree, or tells the user why the
    /// sandbox has nothing to show.
    /// </summary>
    public class PendingChangesRefreshManager
    {
        private readonly AbstractPendingChangesControl control;

        public PendingChangesRefreshManager(AbstractPendingChangesControl control)
        {
            this.control = control;
        }

        public void Update(PendingChangesRefreshInput input)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(control, FilesystemUIResources.FetchingChangeSets);
            OperationRunner<PendingChangesRefreshInput, SyncViewDTO> runner = new OperationRunner<PendingChangesRefreshInput, SyncViewDTO>(viewer);
            runner.Run(ComputeSyncView, input, Completed);
        }

        /// <summary>The sandbox the refresh is for: the event's, else the current one.</summary>
        private static string SandboxOf(PendingChangesRefreshInput input)
        {
            if (input.SyncViewEvent != null && input.SyncViewEvent.CFA != null)
            {
                return input.SyncViewEvent.CFA;
            }
            if (input.ScheduledUpdatesEvent != null && input.ScheduledUpdatesEvent.CFA != null)
            {
                return input.ScheduledUpdatesEvent.CFA;
            }
            return SyncCache.Instance.GetCopyFileArea();
        }

        private static SyncViewDTO ComputeSyncView(PendingChangesRefreshInput input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResources.FetchingChangeSets, 10);
            try
            {
                string cfa = SandboxOf(input);
                if (cfa == null)
                {
                    return null;
                }
                if (input.ComputeChanges == ComputeChanges.LOCAL_CHANGES || input.ComputeChanges == ComputeChanges.ALL_CHANGES)
                {
                    FilesystemClient.DefaultInstance.RefreshResources(cfa, new[] { cfa }, new SubProgressMonitor(monitor, 4));
                }
                if (input.ComputeChanges == ComputeChanges.REMOTE_CHANGES || input.ComputeChanges == ComputeChanges.ALL_CHANGES)
                {
                    return FilesystemClient.DefaultInstance.GetRefreshSyncView(cfa, new SubProgressMonitor(monitor, 6));
                }
                if (input.SyncViewEvent != null && input.SyncViewEvent.SyncViewDTO != null)
                {
                    return input.SyncViewEvent.SyncViewDTO;
                }
                return SyncCache.Instance.GetSyncView();
            }
            finally
            {
                monitor.Done();
            }
        }

        private void Completed(PendingChangesRefreshInput input, SyncViewDTO syncView, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(FilesystemUIResources.ChangeSets, FilesystemUIResources.ProblemComputingChangeSets, error);
                return;
            }
            string cfa = SandboxOf(input);
            PendingChangesTreeBuilder.BuildTree(input.Root, syncView, cfa, control.ViewMode);
            if (input.Root.Count == 0)
            {
                control.InformUserNoItemsToShowForSandbox(cfa);
            }
            else
            {
                control.ShowPendingChanges();
            }
        }
    }
}
