/*
 * Moves individual changes into another change set within one workspace. Each change artifact
 * contributes a pair of its versionable item id and the id of the change set it currently belongs
 * to, and all pairs go in one relocate request to the REST client obtained for the given cfa. The
 * target is the change set in changeSetDTO, sent as null when no DTO was given. Run returns true
 * whenever the post completes without an exception.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// RelocateOperation class
    /// 
    /// <para>
    /// An operation for making changes in other change sets
    /// </para>
    /// </summary>
    public class RelocateOperation : AbstractOperation
    {
        private readonly string repositoryUrl;
        private readonly string workspaceItemId;
        private readonly List<ChangeArtifact> changeArtifactList;
        private readonly ChangeSetSyncDTO changeSetDTO;
        private readonly string cfa;
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO Result { get; set; }

        public RelocateOperation(string cfa, string repositoryUrl, string workspaceItemId, List<ChangeArtifact> changeArtifactList, ChangeSetSyncDTO changeSetDTO)
        {
            this.cfa = cfa;
            this.repositoryUrl = repositoryUrl;
            this.workspaceItemId = workspaceItemId;
            this.changeArtifactList = changeArtifactList;
            this.changeSetDTO = changeSetDTO;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.RelocateOperation_progress, 10);
            try
            {
                /* Get REST handle to server */
                var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));

                ParmsRelocateChanges parmRelocate = new ParmsRelocateChanges();
                // A null changeSetDTO yields a null target id in the request; it is not rejected
                // here.
                parmRelocate.targetChangeSetItemId = (changeSetDTO != null) ? changeSetDTO.ChangeSetItemId : null;
                parmRelocate.workspace = new ParmsWorkspace();
                parmRelocate.workspace.repositoryUrl = repositoryUrl;
                parmRelocate.workspace.workspaceItemId = workspaceItemId;

                List<ParmsChangesToRelocate> changesToRelocateList = new List<ParmsChangesToRelocate>();
                // One entry per artifact, in list order; the source change set comes from each
                // artifact's own change-set artifact, so changes from several change sets can be
                // relocated in one call.
                foreach (ChangeArtifact artifact in changeArtifactList)
                {
                    ParmsChangesToRelocate parms = new ParmsChangesToRelocate();
                    parms.versionableItemId = artifact.change.VersionableItemId;
                    parms.changeSetItemId = artifact.changeSetArtifact.changeSet.ChangeSetItemId;
                    changesToRelocateList.Add(parms);
                }
                parmRelocate.changesToRelocate = changesToRelocateList.ToArray();
                client.postRelocateChanges(parmRelocate, new SubProgressMonitor(monitor, 2));
                return true;
            }
            finally
            {
                // Done runs whether the post succeeds or throws, and also accounts for the units
                // not reported by the two sub-monitors.
                monitor.Done();
            }
        }
    }
}
