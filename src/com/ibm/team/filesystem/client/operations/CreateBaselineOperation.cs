/*
 * Builds one baseline-creation request per component artifact, all sharing the same name and
 * comment, and sends them together in a single call to the filesystem client along with the
 * instructions from the four dilemma handlers. Callers may replace the handler properties after
 * construction and before Run, since Run reads them only while building the arguments. When the
 * call returns a result that was not cancelled, each distinct workspace touched by the artifacts
 * has its baseline information refreshed. Result keeps the service's answer for the caller to
 * inspect after Run.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    ///
    /// Create Baseline operation
    ///
    /// <para>
    /// An operation for creating a Baseline
    /// </para>
    /// </summary>
    public class CreateBaselineOperation : AbstractOperation
    {
        public bool flagConfigurationsWithUnCheckedInChanges = false;
        public bool flagConfigurationsWithUncheckedInChangesInSubcomponents = false;
        public bool flagActiveChangeSetsInSubcomponents = false;
        public bool flagNotFoundConfigurationsInSubcomponents = false;

        /// <summary>
        /// One entry per baseline to create; the list order sets the order of the requests sent to
        /// the service.
        /// </summary>
        private readonly List<ComponentArtifact> componentArtifactList;
        private readonly string name;
        private readonly string comment;

        public CreateBaselineResultDTO Result { get; set; }
        public ParmsCreateBaselineDilemmaHandler CreateBaselineDilemmaHandler { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public CreateBaselineOperation(List<ComponentArtifact> componentArtifactList, string name, string comment)
        {
            this.componentArtifactList = componentArtifactList;
            this.name = name;
            this.comment = comment;
            // Each dilemma starts with a fresh default instance so Run always has an instruction
            // to pass, even if the caller never sets one.
            this.PendingChangesDilemma = new PendingChangesDilemma();
            this.OutOfSyncDilemma = new OutOfSyncDilemma();
            this.CreateBaselineDilemmaHandler = CreateBaselineDilemma.DefaultInstance;
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units of work: two for building the requests and eight handed to the service
            // call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.NewBaselineOperation_progress, 10);
            string cfa = null;
            int index = 0;

            // Sized to the artifact count so each artifact fills exactly one slot, indexed by the
            // running counter.
            ParmsCreateBaselineRequest[] requests = 
                new ParmsCreateBaselineRequest[componentArtifactList.Count];
            try
            {
                foreach (ComponentArtifact artifact in componentArtifactList)
                {
                    requests[index] = new ParmsCreateBaselineRequest();
                    requests[index].name = name;
                    requests[index].comment = comment;
                    requests[index].componentItemId = artifact.component.ComponentItemId;
                    requests[index].workspace = new ParmsWorkspace();
                    requests[index].workspace.repositoryUrl = artifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    requests[index].workspace.workspaceItemId = artifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    // Overwritten on every pass, so after the loop it holds the value from the
                    // last artifact in the list.
                    cfa = artifact.workspaceArtifact.cfa;
                    index++;
                }

                monitor.Worked(2);
                // Checked after the requests are built and before any server call, so cancelling
                // here sends nothing.
                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsCreateBaselines inargs = new ParmsCreateBaselines();
                inargs.createBaselineDilemmaHandler = CreateBaselineDilemmaHandler;
                inargs.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                inargs.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                inargs.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                inargs.requests = requests;

                /* Invoke the service to create the baselines */
                 Result = FilesystemClient.DefaultInstance.CreateBaselines(inargs, new SubProgressMonitor(monitor, 8));
                 // Baseline information is refreshed only when the service returned a result that
                 // was not cancelled.
                 if ((Result != null) && (!Result.Cancelled))
                 {
                     SynchronizeWithTeamArtifacts(cfa);
                 }

                 /* Return true if we are good */
                return !Result.Cancelled;
            }
            finally
            {
                // Runs on success, cancellation or exception, so the monitor is always closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Refreshes baseline information once per workspace item id among the artifacts. For
        /// artifacts in workspaces A, A, B, the refresh runs for A and then B, two calls in all,
        /// each using the repository URL of the first artifact seen for that workspace.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(string cfa)
        {
            List<string> wspaceList = new List<string>();
            foreach (ComponentArtifact artifact in componentArtifactList)
            {
                string wspaceId = artifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                string repositoryURL = artifact.workspaceArtifact.contextWorkspace.RepositoryUrl;

                /* Prevent duplicates in wspace list */
                bool flag = false;
                // Workspaces are told apart by item id alone, compared with string equality; the
                // repository URL plays no part in the duplicate check.
                foreach (string id in wspaceList)
                {
                    if (id.Equals(wspaceId))
                    {
                        flag = true;
                        break;
                    }
                }

                if (!flag)
                {
                    wspaceList.Add(wspaceId);

                    /* Update respective Baselines in Workspace */
                    ComponentBaselineUpdater.UpdateBaselineInformation(repositoryURL, wspaceId);
                }
            }
        }
    }
}
