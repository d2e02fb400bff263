/*
 * Replaces chosen components of one workspace with a state from its history by sending a single
 * replace-with-history entry through the base update operation. If the run is not cancelled, it
 * then raises one refresh event for that workspace. The constructor only stores the workspace, the
 * history reference and the component ids. Run sets the component-flow, missing-backup-baseline
 * and pending-changes dilemma answers to "continue" before it runs.
 */
using System;
using System.Linq;

using com.ibm.team.foundation.common.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using rest = com.ibm.team.filesystem.rest.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.core;


namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Replaces the components of a workspace with a state from its history.
    /// </summary>
    public class WorkspaceUpdateByRollbackOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// These three fields are stored as given and copied unchanged into the single
        /// replace-with-history entry.
        /// </summary>
        private ParmsWorkspace parmsWorkpace;
        private ParmsHistoryReference parmsHistoryReference;
        private String[] componentItemIds;
        public WorkspaceUpdateByRollbackOperation(ParmsWorkspace workpace, ParmsHistoryReference history, String[] componentItemIds)
        {
            parmsWorkpace = workpace;
            parmsHistoryReference = history;
            this.componentItemIds = componentItemIds;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);

            ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();

            parms.workspaceUpdateDilemmaHandler = base.WorkspaceUpdateDilemmaHandler;
            // These lines write into the handler object taken from
            // base.WorkspaceUpdateDilemmaHandler, setting both its component-flow and
            // no-backup-baseline answers to "continue".
            parms.workspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            parms.workspaceUpdateDilemmaHandler.noBackupBaselineDirection = "continue";

            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            // Pending-change dilemmas are also answered with "continue" for this replace.
            parms.pendingChangesDilemmaHandler.pendingChangesInstruction = "continue";
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.evaluateRequestOnly = base.EvaluateRequestOnly;

            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

            try
            {
                ParmsWorkspaceReplaceWithHistory historyParm = new ParmsWorkspaceReplaceWithHistory();
                historyParm.workspace = this.parmsWorkpace;
                historyParm.seed = this.parmsHistoryReference;
                historyParm.componentItemIds = componentItemIds;

                // The array always holds exactly one entry, which SynchronizeWithTeamArtifacts
                // reads back after the run.
                parms.workspaceReplaceWithHistory = new ParmsWorkspaceReplaceWithHistory[] { historyParm };

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                // The result is stored before the cancelled check, so callers can read base.Result
                // even when Run returns false.
                base.Result = base.Run(parms, new SubProgressMonitor(monitor, 8));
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
        /// Reads only the first replace entry. Since Run always builds exactly one, this raises a
        /// single refresh for the workspace passed to the constructor.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            if (parms.workspaceReplaceWithHistory != null && parms.workspaceReplaceWithHistory.Length != 0)
            {
                ParmsWorkspaceReplaceWithHistory prwh = parms.workspaceReplaceWithHistory[0];
                String repoUrl = prwh.workspace.repositoryUrl;
                String workspaceItemId = prwh.workspace.workspaceItemId;
                PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repoUrl, workspaceItemId);
            }
        }
    }
}
