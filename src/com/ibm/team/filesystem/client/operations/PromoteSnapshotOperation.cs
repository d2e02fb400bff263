/*
 * Promotes each given snapshot (baseline set) so that it belongs to one chosen workspace. It does
 * this by sending one update request per snapshot through the filesystem REST client. Run does all
 * the work and, once every request has returned, exposes that workspace as Result.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client.operations
{
    public class PromoteSnapshotOperation : AbstractOperation
    {
        private readonly List<SnapshotWrapper> snapshotWrappers;
        private readonly Workspace newOwnerWorkspace;

        /// <summary>
        /// Stays null until Run finishes the loop without an exception; then it holds the same
        /// workspace passed to the constructor.
        /// </summary>
        public Workspace Result { get; private set; }

        public PromoteSnapshotOperation(List<SnapshotWrapper> snapshotWrappers, Workspace newOwnerWorkspace)
        {
            this.snapshotWrappers = snapshotWrappers;
            this.newOwnerWorkspace = newOwnerWorkspace;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
            try
            {
                // Getting the client is charged 2 of the 10 progress units.
                var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                foreach (var snapshotWrapper in snapshotWrappers)
                {
                    var parmsUpdate = new ParmsUpdateBaselineSet();
                    parmsUpdate.baselineSet = new ParmsBaselineSet();
                    parmsUpdate.baselineSet.repositoryUrl = snapshotWrapper.RepositoryURL;
                    parmsUpdate.baselineSet.baselineSetItemId = snapshotWrapper.ItemId;
                    parmsUpdate.promotionWorkspace = new ParmsWorkspace();
                    parmsUpdate.promotionWorkspace.repositoryUrl = snapshotWrapper.RepositoryURL;
                    // The promotion workspace reuses the snapshot's repository URL with the
                    // target's item id, so each request names the target workspace in that
                    // snapshot's repository.
                    parmsUpdate.promotionWorkspace.workspaceItemId = newOwnerWorkspace.ItemId;
                    // This is integer division: with 3 snapshots each pass reports 10 / 3 = 3
                    // units, and with more than 10 snapshots it reports 0. An empty list never
                    // reaches this line, so Count is never zero here.
                    monitor.Worked(10 / snapshotWrappers.Count);
                    // Cancellation is checked before each request; when it stops the loop,
                    // snapshots already posted are not rolled back here.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    restClient.postUpdateBaselineSet(parmsUpdate, new SubProgressMonitor(monitor, 7));
                }
                Result = newOwnerWorkspace;

                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
