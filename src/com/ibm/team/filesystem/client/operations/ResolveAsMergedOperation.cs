/*
 * Resolves a batch of conflicts as merged in one request through the default filesystem client.
 * The constructor sets defaults: missing-required-changes and unmerged-changes handlers of
 * "cancel", and a pending-changes instruction of "continue" with a fresh commit dilemma. Run then
 * builds one entry per conflict and sends them under the workspace and cfa of the first artifact.
 * The result is kept in Result, and Run returns false when it is marked cancelled.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.conflict;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    public class ResolveAsMergedOperation : AbstractOperation
    {
        /// <summary>
        /// Must be non-null and non-empty, because Run reads index 0 before entering its try block.
        /// </summary>
        private readonly List<ConflictArtifact> conflictArtifactList;
        public ResolveAsMergedResultDTO Result { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public bool flagMissingRequiredChanges = false;
        public string MissingRequiredChangesDilemmaHandler { get; set; }
        public string UnmergedChangesDilemmaHandler { get; set; }


        public ResolveAsMergedOperation(List<ConflictArtifact> conflictArtifactList)
        {
            this.conflictArtifactList = conflictArtifactList;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            MissingRequiredChangesDilemmaHandler = "cancel";
            UnmergedChangesDilemmaHandler = "cancel";
            // Pending changes are allowed to proceed, and the instruction carries the commit
            // dilemma's default instruction as its commit handler.
            PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
            CommitDilemma commitDilemma = new CommitDilemma();
            PendingChangesDilemma.Instruction.commitDilemmaHandler = commitDilemma.Instruction;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveAsMergedOperation_progress, 10);
            // The first artifact supplies both cfa and the target workspace for the whole request.
            // Entries from other artifacts are sent under that same workspace.
            ConflictArtifact firstConflictArtifact = conflictArtifactList[0];
            string cfa = firstConflictArtifact.componentArtifact.workspaceArtifact.cfa;
            ParmsConflictsToResolve[] conflictsToResolve = new ParmsConflictsToResolve[conflictArtifactList.Count];
            int j = 0;
            try
            {
                foreach (ConflictArtifact conflictArtifact in conflictArtifactList)
                {
                    // Each conflict is identified by its component, versionable item, kind and
                    // conflict type.
                    ParmsConflictsToResolve pr = new ParmsConflictsToResolve();
                    pr.componentItemId = conflictArtifact.componentArtifact.component.ComponentItemId;
                    pr.versionableItemId = conflictArtifact.conflict.VersionableItemId;
                    pr.kind = conflictArtifact.conflict.Kind;
                    pr.conflictType = conflictArtifact.conflict.ConflictType;
                    conflictsToResolve[j++] = pr;
                }
                ParmsResolveAsMerged parms = new ParmsResolveAsMerged();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = firstConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = firstConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.conflictsToResolve = conflictsToResolve;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.missingRequiredChangesDilemmaHandler = MissingRequiredChangesDilemmaHandler;
                parms.unmergedChangesDilemmaHandler = UnmergedChangesDilemmaHandler;
                // Setup accounts for 2 of 10 units, and the call gets the remaining 8 through a
                // sub-monitor.
                monitor.Worked(2);

                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.ResolveAsMerged(cfa, parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));

            } finally {
                // Runs whether the loop or the remote call succeeds or throws.
                monitor.Done();
            }

            return (!Result.Cancelled);
        }
    }
}
