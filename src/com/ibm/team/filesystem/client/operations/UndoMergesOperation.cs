/*
 * Undoes selected changes from merges in a workspace through the default FilesystemClient's
 * UndoMerges. Run groups the selected changes by change set, so each change set is sent once with
 * all of its versionable ids. It then adds the out-of-sync, sandbox-update and update dilemma
 * instructions and stores the client's answer in Result. The three dilemma objects are created by
 * the constructor and may be replaced before Run. Progress takes two of ten units for grouping and
 * eight for the call.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;

namespace com.ibm.team.filesystem.client.operations
{
    public class UndoMergesOperation : AbstractOperation
    {
        /// <summary>
        /// Must hold at least one artifact; the first supplies the workspace for the whole request.
        /// </summary>
        private readonly List<ChangeArtifact> changeArtifactList;
        
        public UndoMergesResultDTO Result { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public UpdateDilemma UpdateDilemma { get; set; }

        public UndoMergesOperation(List<ChangeArtifact> changeArtifactList)
        {
            this.changeArtifactList = changeArtifactList;

            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            UpdateDilemma = new UpdateDilemma();
            
            var autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoCheckedInChangesOperation_progress, 10);

            ChangeArtifact artifact = changeArtifactList[0];
            string cfa = artifact.cfa;

            // Kept as a list because the number of distinct change sets is not known until
            // grouping ends.
            List<ParmsUndoChanges> parmsChanges = new List<ParmsUndoChanges>();

            try
            {
                foreach (ChangeArtifact changeArtifact in changeArtifactList)
                {
                    int existingIndex = -1;
                    // Linear scan over the groups built so far; with n changes and g change sets,
                    // grouping takes about n times g comparisons.
                    foreach (ParmsUndoChanges existing in parmsChanges)
                    {
                        if (changeArtifact.changeSetArtifact.changeSet.ChangeSetItemId.Equals(existing.changeSetItemId))
                        {
                            existingIndex = parmsChanges.IndexOf(existing);
                        }
                    }
                    // Example: changes (cs1,v1), (cs2,v2) and (cs1,v3) produce two entries, cs1
                    // with [v1, v3] and cs2 with [v2], in order of first appearance.
                    if (existingIndex != -1)
                    {
                        // Growing the array by one each time keeps ids in selection order;
                        // duplicate versionable ids within a change set are not filtered.
                        System.Array.Resize<string>(ref parmsChanges[existingIndex].versionableItemIds,
                            parmsChanges[existingIndex].versionableItemIds.Length + 1);
                        parmsChanges[existingIndex].versionableItemIds[
                            parmsChanges[existingIndex].versionableItemIds.Length - 1] = changeArtifact.change.VersionableItemId;
                    }
                    else
                    {
                        ParmsUndoChanges parmsChange = new ParmsUndoChanges();
                        parmsChange.changeSetItemId = changeArtifact.changeSetArtifact.changeSet.ChangeSetItemId;
                        parmsChange.versionableItemIds = new string[] {changeArtifact.change.VersionableItemId};
                        parmsChanges.Add(parmsChange);
                    }
                    // Overwritten on each pass, so the client call uses the last artifact's cfa
                    // while the workspace comes from the first.
                    cfa = changeArtifact.cfa;
                }

                ParmsUndoMerges parms = new ParmsUndoMerges();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = artifact.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = artifact.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.changesToUndo = parmsChanges.ToArray();
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.updateDilemmaHandler = UpdateDilemma.Instruction;
                
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemClient.DefaultInstance.UndoMerges(cfa, parms, new SubProgressMonitor(monitor, 8));
                // Result is assigned before the check, so callers can inspect it even when Run
                // returns false for a cancelled request.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done(); 
            }
        }
    }
}
