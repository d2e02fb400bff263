/*
 * Merges pending patches by collecting the change-set item id of each patch artifact and sending
 * them in one request to the filesystem client. The client is addressed through the cfa of the
 * first artifact, so the list must be non-empty and all patches go to that single target. Result
 * holds the service's reply; Run itself returns true whenever the call does not throw.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.wrappers;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// MergePatchOperation class
    /// 
    /// <para>
    /// An operation for merging patches
    /// </para>
    /// </summary>
    public class MergePatchOperation : AbstractOperation
    {
        private readonly List<PatchArtifact> patchArtifactList;
        public MergePatchDTO Result { get; set; }

        public MergePatchOperation(List<PatchArtifact> patchArtifactList)
        {
            this.patchArtifactList = patchArtifactList;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MergePatchOperation_progress, 10);
            // Taken from the first artifact only; the other artifacts' cfa values are not read.
            string cfa = patchArtifactList[0].cfa;
            string[] patchIds = new string[patchArtifactList.Count];
            int index = 0;
            try
            {
                foreach (PatchArtifact artifact in patchArtifactList)
                {
                    // Patch ids are sent in the same order as the artifact list.
                    patchIds[index++] = artifact.patch.ChangeSetItemId;                    
                }

                /* Setup Input Args */
                ParmsMergePatch inargs = new ParmsMergePatch();
                inargs.pendingPatchIds = patchIds;

                monitor.Worked(2);
                // Cancelling here happens before the merge request is sent.
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service to merge the patches */
                Result = FilesystemClient.DefaultInstance.MergePatches(cfa, inargs, new SubProgressMonitor(monitor, 8));
                
                /* Return true if we are good */
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
