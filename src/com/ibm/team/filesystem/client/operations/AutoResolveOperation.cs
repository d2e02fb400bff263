/*
 * Asks the server to auto-merge a set of conflicts in one workspace. Run copies each conflict's
 * component, item, kind and type into a parameter array, attaches the dilemma handlers and
 * external tool settings, and makes one auto-resolve call. It returns false when the result is
 * cancelled.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.conflict;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations {
    public class AutoResolveOperation : com.ibm.team.foundation.core.operations.AbstractOperation {

        /// <summary>
        /// Conflicts are sent in list order, one entry each, with no grouping or removal of
        /// duplicates.
        /// </summary>
        private readonly List<ConflictArtifact> conflictArtifactList;

        public bool flagMissingRequiredChanges;
        public bool flagMissingStorageMergers;

        public ResolveAutoMergeResultDTO Result { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
		public string MissingRequiredChangesDilemmaHandler { get; set; }
		public ParmsMissingStorageMergerDilemmaHandler MissingStorageMergerDilemmaHandler { get; set; }
		public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

		/// <summary>
		/// Pending changes continue by default, using a fresh commit dilemma for any commit they
		/// trigger, while missing required changes cancel the merge.
		/// </summary>
		public AutoResolveOperation(List<ConflictArtifact> conflictArtifactList) {
			this.conflictArtifactList = conflictArtifactList;
			PendingChangesDilemma = new PendingChangesDilemma();
			OutOfSyncDilemma = new OutOfSyncDilemma();
			MissingRequiredChangesDilemmaHandler = "cancel";
			MissingStorageMergerDilemmaHandler = MissingStorageMergerDilemma.DefaultInstance;
			UpdateSandboxDilemma = new UpdateSandboxDilemma();
			PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
			CommitDilemma commitDilemma = new CommitDilemma();
			PendingChangesDilemma.Instruction.commitDilemmaHandler = commitDilemma.Instruction;
		}

		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AutoResolveOperation_progress, 10);

            // The first conflict supplies the cfa and the workspace for the whole request, so the
            // list must be non-empty and every conflict is resolved against that one workspace; an
            // empty list throws here, before the try block.
            var dto = this.conflictArtifactList[0];
            var cfa = dto.componentArtifact.workspaceArtifact.cfa;
			var conflictsToResolveArray = new ParmsConflictsToResolve[conflictArtifactList.Count];
			int i = 0;
			try {
				foreach (var conflictArtifact in conflictArtifactList) {
					var conflictsToResolve = new ParmsConflictsToResolve();
					conflictsToResolve.componentItemId = conflictArtifact.componentArtifact.component.ComponentItemId;
					conflictsToResolve.versionableItemId = conflictArtifact.conflict.VersionableItemId;
					conflictsToResolve.kind = conflictArtifact.conflict.Kind;
					conflictsToResolve.conflictType = conflictArtifact.conflict.ConflictType;

					conflictsToResolveArray[i++] = conflictsToResolve;
				}
				var autoMerge = new ParmsAutoMerge();
				autoMerge.workspace = new ParmsWorkspace();
				autoMerge.workspace.repositoryUrl = dto.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
				autoMerge.workspace.workspaceItemId = dto.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
				autoMerge.conflictsToResolve = conflictsToResolveArray;
				autoMerge.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
				autoMerge.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
				autoMerge.missingRequiredChangesDilemmaHandler = MissingRequiredChangesDilemmaHandler;
				autoMerge.missingStorageMergerDilemmaHandler = MissingStorageMergerDilemmaHandler;
				autoMerge.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
				// The external tool settings are read when Run executes, so a change made before
				// Run is picked up.
				autoMerge.externalTool = OpenCompareEditor.getExternalAutoResolveParms();
                
				monitor.Worked(2);
				// Of 10 units, 2 cover building the request and 8 the server call; a cancel
				// requested by this point stops the operation here.
				ProgressMonitorUtil.CheckCancel(monitor);

				Result = FilesystemClient.DefaultInstance.AutoResolve(cfa, autoMerge, new SubProgressMonitor(monitor, 8));

				return !Result.Cancelled;
			} finally {
				monitor.Done();
			}
		}
	}
}
