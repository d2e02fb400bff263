/*
 * Turns a list of workspace-replace selections into one update request, sends it through the base
 * WorkspaceUpdateOperation.Run, and refreshes each replaced workspace when the run was not
 * cancelled. Each selection becomes either a replace-with-snapshot entry or a
 * replace-from-incoming-flow-target entry. A selection with neither a snapshot nor
 * latestFromFlowTarget set yields no entry. Run walks the list twice, once to count entries of
 * each kind and once to fill two exactly sized arrays, and the refresh step then reads the
 * workspaces back from the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.common.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using rest = com.ibm.team.filesystem.rest.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;


namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Apply Incoming Resource or ChangeSets Operation
    ///     Apply Workspace (WorkspaceArtifact)
    ///         Replace with Snapshot 
    ///         Replace with latest from flow target 
    /// </summary>
    public class WorkspaceUpdateByReplaceWorkspaceOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// Run iterates this list with no null check, so it must be non-null. It is the constructor
        /// argument itself, not a copy.
        /// </summary>
        private readonly List<WorkpaceToReplaceArtifact> workpaceToReplaceArtifactList;

        public WorkspaceUpdateByReplaceWorkspaceOperation(List<WorkpaceToReplaceArtifact> workpaceToReplaceArtifact)
        {
            this.workpaceToReplaceArtifactList = workpaceToReplaceArtifact;
        }


        /// <summary>
        /// Replaces each workspace from a snapshot or from its incoming flow target and refreshes
        /// those that changed. Returns false when cancelled.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {

            // Ten units: 2 are reported once the request is built and 8 are passed to the base run
            // as a sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);

            ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
            
            // The handlers and the evaluate-only flag come from the base operation's settings and
            // the shared dilemma instructions; no artifact changes them.
            parms.workspaceUpdateDilemmaHandler = base.WorkspaceUpdateDilemmaHandler;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.evaluateRequestOnly = base.EvaluateRequestOnly;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

            // For example, a list holding a snapshot artifact, a latest-from-flow-target artifact
            // and one with neither gives baselineCount 1 and workspaceCount 1. The third artifact
            // is left out of the request entirely.
            int baselineCount = 0;
            int workspaceCount = 0;

            // First pass counts the entries so each request array can be sized exactly.
            foreach (WorkpaceToReplaceArtifact workpaceToReplaceArtifact in workpaceToReplaceArtifactList)
            {
                // This if/else-if must match the one in the fill loop. If the two disagreed, an
                // array would be left with null slots, or indexing past its end would throw
                // IndexOutOfRangeException.
                if(workpaceToReplaceArtifact.baselineSetDTO != null)
                {
                    baselineCount++;
                }
                else if (workpaceToReplaceArtifact.latestFromFlowTarget)
                { 
                    workspaceCount ++;
                }
            }
            ParmsWorkspaceReplaceWithSnapshot[] parmsSnapshot = new ParmsWorkspaceReplaceWithSnapshot[baselineCount];
            ParmsWorkspaceReplaceWithWorkspace[] parmsWorkspace = new ParmsWorkspaceReplaceWithWorkspace[workspaceCount];

            // i fills the snapshot array and j fills the workspace array; after the loop they
            // equal baselineCount and workspaceCount.
            int i = 0;
            int j = 0;
            try
            {
                foreach (WorkpaceToReplaceArtifact workpaceToReplaceArtifact in workpaceToReplaceArtifactList)
                {
                    // A snapshot takes precedence: an artifact with both a snapshot and
                    // latestFromFlowTarget is only replaced from the snapshot.
                    if (workpaceToReplaceArtifact.baselineSetDTO != null)
                    {
                        ParmsWorkspaceReplaceWithSnapshot parmsReplaceSnapshot = new ParmsWorkspaceReplaceWithSnapshot();

                        parmsReplaceSnapshot.workspace = new ParmsWorkspace();
                        parmsReplaceSnapshot.workspace.repositoryUrl = workpaceToReplaceArtifact.contextWorkspace.RepositoryUrl;
                        parmsReplaceSnapshot.workspace.workspaceItemId = workpaceToReplaceArtifact.contextWorkspace.WorkspaceItemId;

                        parmsReplaceSnapshot.baselineSet = new ParmsBaselineSet();
                        // The snapshot is looked up in the same repository as the workspace.
                        parmsReplaceSnapshot.baselineSet.repositoryUrl = workpaceToReplaceArtifact.contextWorkspace.RepositoryUrl;
                        parmsReplaceSnapshot.baselineSet.baselineSetItemId = workpaceToReplaceArtifact.baselineSetDTO.ItemId;

                        parmsSnapshot[i++] = parmsReplaceSnapshot;
                    }
                    else if (workpaceToReplaceArtifact.latestFromFlowTarget)
                    {
                        // The target is this workspace and the source is its incoming flow target,
                        // which is the accept direction and the opposite of
                        // WorkspaceUpdateByReplaceInFlowTargetOperation.
                        ParmsWorkspaceReplaceWithWorkspace parmsReplaceWorkspace = new ParmsWorkspaceReplaceWithWorkspace();

                        parmsReplaceWorkspace.workspace = new ParmsWorkspace();
                        parmsReplaceWorkspace.workspace.repositoryUrl = workpaceToReplaceArtifact.contextWorkspace.RepositoryUrl;
                        parmsReplaceWorkspace.workspace.workspaceItemId = workpaceToReplaceArtifact.contextWorkspace.WorkspaceItemId;

                        parmsReplaceWorkspace.sourceWorkspace = new ParmsWorkspace();
                        parmsReplaceWorkspace.sourceWorkspace.repositoryUrl = workpaceToReplaceArtifact.contextWorkspace.TargetIncomingRepositoryUrl;
                        parmsReplaceWorkspace.sourceWorkspace.workspaceItemId = workpaceToReplaceArtifact.contextWorkspace.TargetIncomingWorkspaceItemId;

                        parmsWorkspace[j++] = parmsReplaceWorkspace;
                    }
                }
                // Empty arrays are left off the request, leaving those fields null; the refresh
                // step relies on that null check.
                if (parmsSnapshot.Length != 0)
                { 
                    parms.workspaceReplaceWithSnapshot = parmsSnapshot;
                }
                if (parmsWorkspace.Length != 0)
                {
                    parms.workspaceReplaceWithWorkspace = parmsWorkspace;
                }
                // The cancel check sits between building and sending, so a cancel here sends
                // nothing to the server.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                base.Result = base.Run(parms, new SubProgressMonitor(monitor, 8));
                // Workspaces are refreshed only when the base run was not cancelled, matching the
                // return value.
                if (!base.Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(parms);
                }
                return !base.Result.Cancelled;

            }
            finally
            {
                monitor.Done();
            }
        }



        /// <summary>
        /// Raises one refresh event per request entry, snapshot entries first, reading the target
        /// workspace of each. Nothing is de-duplicated: a workspace listed twice in the selection
        /// is refreshed twice.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            if (parms.workspaceReplaceWithSnapshot != null)
            {
                foreach (ParmsWorkspaceReplaceWithSnapshot prww in parms.workspaceReplaceWithSnapshot)
                {
                    String repoUrl = prww.workspace.repositoryUrl;
                    String workspaceItemId = prww.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repoUrl, workspaceItemId);
                }
            }
            if (parms.workspaceReplaceWithWorkspace != null)
            {
                foreach (ParmsWorkspaceReplaceWithWorkspace prww in parms.workspaceReplaceWithWorkspace)
                {
                    String repoUrl = prww.workspace.repositoryUrl;
                    String workspaceItemId = prww.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repoUrl, workspaceItemId);
                }
            }
        }


    }
}
