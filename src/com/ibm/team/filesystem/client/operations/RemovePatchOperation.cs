/*
 * Removes pending patches from the target identified by cfa. Run collects the change set item ids
 * of the given sync DTOs into a ParmsRemovePatch and hands it to the default FilesystemClient. Its
 * ten progress units are split two for building the request and eight for the remote call.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    public class RemovePatchOperation : AbstractOperation
    {
        private readonly string cfa;
        private readonly List<ChangeSetSyncDTO> patchArtifactList;

        public RemovePatchOperation(string cfa, List<ChangeSetSyncDTO> patchArtifactList)
        {
            this.cfa = cfa;
            this.patchArtifactList = patchArtifactList;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MergePatchOperation_progress, 10);

            // A null cfa or a null list makes Run report failure without contacting the client.
            if (cfa == null || patchArtifactList == null)
            {
                return false ;
            }

            // The id array is sized to the list, so each DTO fills exactly one slot in list order.
            // An empty list sends an empty id array.
            string[] idList = new string[patchArtifactList.Count];
            int listCount = 0;
            try
            {
                foreach (ChangeSetSyncDTO patchArtifact in patchArtifactList)
                {
                    idList[listCount++] = patchArtifact.ChangeSetItemId;
                }
                
                ParmsRemovePatch parms = new ParmsRemovePatch { pendingPatchIds = idList };

                monitor.Worked(2);
                // Cancellation is checked here, once the request is built and before the remote
                // call starts.
                ProgressMonitorUtil.CheckCancel(monitor);

                FilesystemClient.DefaultInstance.RemovePatches(cfa, parms, new SubProgressMonitor(monitor, 8));

                return true;
            }
            finally 
            {
                monitor.Done(); 
            }
        }
    }
}
