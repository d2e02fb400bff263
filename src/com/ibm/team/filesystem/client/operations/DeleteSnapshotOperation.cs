/*
 * Removes one snapshot through the filesystem REST client, identifying it by the snapshot's
 * repository URL and item id together with the item id of the workspace it belongs to. Run reports
 * true whenever the remove call returns without an exception.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    ///
    /// Delete Snapshot operation
    ///
    /// <para>
    /// An operation for deleting a snapshot
    /// </para>
    /// </summary>
    public class DeleteSnapshotOperation : AbstractOperation
    {
        private readonly SnapshotWrapper snapshotWrapper;

        public DeleteSnapshotOperation(SnapshotWrapper snapshotWrapper)
        {
            this.snapshotWrapper = snapshotWrapper;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units split as two for obtaining the client, one for argument setup and seven
            // for the remove call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
            try
            {
                /* Get REST handle to server */
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

                /* Setup Input Args */
                ParmsRemoveBaselineSet inargs = new ParmsRemoveBaselineSet();
                inargs.baselineSet = new ParmsBaselineSet();
                inargs.baselineSet.repositoryUrl = snapshotWrapper.RepositoryURL;
                inargs.baselineSet.baselineSetItemId = snapshotWrapper.ItemId;
                inargs.workspace = new ParmsWorkspace();
                // The workspace is addressed with the snapshot's repository URL, so both are taken
                // to live in the same repository.
                inargs.workspace.repositoryUrl = snapshotWrapper.RepositoryURL;
                inargs.workspace.workspaceItemId = snapshotWrapper.WorkspaceWrapper.ItemId;

                monitor.Worked(1);
                // A cancel here happens after the client is obtained but before anything is
                // removed.
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service to remove the snapshot */
                client.postRemoveBaselineSet(inargs, new SubProgressMonitor(monitor, 7));


                /* Return true if we are good */
                return true;
            }
            finally
            {
                // Always closes the monitor, also when an exception ends the call.
                monitor.Done();
            }
        }
    }
}
