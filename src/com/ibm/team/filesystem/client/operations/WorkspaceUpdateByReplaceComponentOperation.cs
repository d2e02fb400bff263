/*
 * Builds one workspace update request from replace-with-baseline entries and/or
 * replace-with-workspace entries, adds the dilemma instructions and evaluate-only flag held by
 * WorkspaceUpdateOperation, and runs it through the base class Run. When the result is not
 * cancelled, a workspace refresh event is raised for every workspace named in either list. The
 * operation returns false without a server call if both lists are empty.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// An operation to replace workspace contents with the latest content.
    /// </summary>
    public class WorkspaceUpdateByReplaceComponentOperation : WorkspaceUpdateOperation
    {
        #region Fields

        private readonly List<ParmsWorkspaceComponentReplaceWithBaseline> withBaselines;
        /// <summary>
        /// The first constructor leaves this null, so only baselines are replaced.
        /// </summary>
        private readonly List<ParmsWorkspaceReplaceWithWorkspace> withWorkspaces = null;

        /// <summary>
        /// Copied into the request's hierarchicalOperation flag.
        /// </summary>
        private readonly bool isHierarchicalOperation;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct with a workspace to replace, the baseline to replace with, and the workspace details.
        /// </summary>
        /// <param name="withBaselines">Baselines to replace with..</param>
        public WorkspaceUpdateByReplaceComponentOperation(List<ParmsWorkspaceComponentReplaceWithBaseline> withBaselines, bool isHierarchicalOp)
        {
            this.withBaselines = withBaselines;
            this.withWorkspaces = null;            

            this.isHierarchicalOperation = isHierarchicalOp;
            
        }

        /// <summary>
        /// Either list may be null or empty, but Run does nothing unless at least one has entries.
        /// </summary>
        public WorkspaceUpdateByReplaceComponentOperation(List<ParmsWorkspaceComponentReplaceWithBaseline> withBaselines, List<ParmsWorkspaceReplaceWithWorkspace> withWorkspaces, bool isHierarchicalOp)
        {
            this.withBaselines = withBaselines;
            this.withWorkspaces = withWorkspaces;
            this.isHierarchicalOperation = isHierarchicalOp;
            
        }
        #endregion

        #region Operation Overrides

        /// <summary>
        /// Runs the operation
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns>True if the operation completed successfully.</returns>
        public override bool Run(IProgressMonitor monitor)
        {
            // 10 units: 2 for building the request and 8 for the server update.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByReplaceComponentOperation_progress, 10);
            try
            {
                // Both lists empty or null ends the run with false and no request.
                if (withBaselines == null || withBaselines.Count == 0)
                {
                    if (withWorkspaces == null || withWorkspaces.Count == 0)
                    {
                        return false;
                    }
                }

                // Setup the parms
                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
                // Empty lists are left unset on the request, so the refresh step skips them too.
                if (withBaselines != null && withBaselines.Count != 0)
                {
                    parms.workspaceReplaceWithBaseline = withBaselines.ToArray();
                }
                if (withWorkspaces != null  && withWorkspaces.Count != 0)
                {
                    parms.workspaceReplaceWithWorkspace = withWorkspaces.ToArray();
                }

                parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.evaluateRequestOnly = EvaluateRequestOnly;
                parms.hierarchicalOperation = isHierarchicalOperation;
                monitor.Worked(2);

                // Run the rest client operation
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = Run(parms, new SubProgressMonitor(monitor, 8));

                // A cancelled update raises no refresh events.
                if (!Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(parms);
                }

                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Raises one refresh event per entry, so a workspace named in several entries is refreshed
        /// several times.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            if (parms.workspaceReplaceWithBaseline != null)
            {
                foreach (ParmsWorkspaceComponentReplaceWithBaseline replaceWithBaseline in parms.workspaceReplaceWithBaseline)
                {
                    string repositoryUrl = replaceWithBaseline.workspace.repositoryUrl;
                    string workspaceId = replaceWithBaseline.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, workspaceId);
                }
            }

            if (parms.workspaceReplaceWithWorkspace != null)
            {
                foreach (ParmsWorkspaceReplaceWithWorkspace replaceWithWorkspace in parms.workspaceReplaceWithWorkspace)
                {
                    string repositoryUrl = replaceWithWorkspace.workspace.repositoryUrl;
                    string workspaceId = replaceWithWorkspace.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, workspaceId);
                }
            }
        }
        #endregion
    }
}
