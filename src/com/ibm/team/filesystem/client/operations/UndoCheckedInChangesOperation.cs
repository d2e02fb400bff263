/*
 * Undoes individual checked-in changes. Run groups the selected changes by their change set, so
 * the request holds one entry per change set listing the versionable items to revert. It then adds
 * workspace details, three dilemma instructions and the lock-release setting, and sends the
 * request through the filesystem client. Result keeps the reply, and Run returns false when it
 * reports cancellation.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using UndoCheckedInChangesResultDTO = com.ibm.team.filesystem.rest.client.changeset.UndoCheckedInChangesResultDTO;

namespace com.ibm.team.filesystem.client.operations
{
    public class UndoCheckedInChangesOperation : AbstractOperation
    {
        /// <summary>
        /// Each entry carries its own change, its change set and its sandbox path; entries from the
        /// same change set may appear in any order.
        /// </summary>
        private readonly List<ChangeArtifact> changeArtifactList;

        public UndoCheckedInChangesResultDTO Result { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public UpdateDilemma UpdateDilemma { get; set; }

        public UndoCheckedInChangesOperation(List<ChangeArtifact> changeArtifactList)
        {
            this.changeArtifactList = changeArtifactList;
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            UpdateDilemma = new UpdateDilemma();

            // undo may require a lock on the component root
            IAutoLockOptions autoLock = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLock.UndoLockedAction, true); // default behavior is to release all the locks
        }

        /// <summary>
        /// Read once from the undo lock option at construction; Run sends it unchanged.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public override bool Run(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoCheckedInChangesOperation_progress, 10);
            try
            {
                // The list must hold at least one change; the first one supplies the workspace and
                // repository for the whole request.
                var representChange = changeArtifactList[0];
                var cfa = representChange.cfa;

                // Grouping keeps the first-seen order of change sets. For example, changes A1, B1,
                // A2 give two entries: A with [A1, A2] and B with [B1].
                var changesToUndo = new List<ParmsUndoChanges>();
                foreach (var artifact in changeArtifactList)
                {
                    // look for match in parm array, update if it exists, make new if it doesn't
                    int indexOfHopefullyFountParm = -1;
                    // Scans the whole list even after a hit. Only one entry per change set is ever
                    // added, so at most one match exists.
                    foreach (ParmsUndoChanges parm in changesToUndo)
                    {
                        if (artifact.changeSetArtifact.changeSet.ChangeSetItemId.Equals(parm.changeSetItemId))
                        {
                            indexOfHopefullyFountParm = changesToUndo.IndexOf(parm);
                        }
                    }
                    if (indexOfHopefullyFountParm != -1)
                    {
                        // change parm exists, add change to removal list
                        Array.Resize(ref changesToUndo[indexOfHopefullyFountParm].versionableItemIds, changesToUndo[indexOfHopefullyFountParm].versionableItemIds.Length + 1);
                        changesToUndo[indexOfHopefullyFountParm].versionableItemIds[changesToUndo[indexOfHopefullyFountParm].versionableItemIds.Length - 1] = artifact.change.VersionableItemId;
                    }
                    else
                    {
                        // parm for this change does not yet exist, create change set parm
                        var parm = new ParmsUndoChanges();
                        parm.changeSetItemId = artifact.changeSetArtifact.changeSet.ChangeSetItemId;
                        parm.versionableItemIds = new string[] { artifact.change.VersionableItemId };
                        changesToUndo.Add(parm);
                    }
                    // cfa ends as the last artifact's sandbox path, not the first's, and that is
                    // the value passed to the server call.
                    cfa = artifact.cfa;
                }

                // create undo parms
                var parmsUndoCheckedInChanges = new ParmsUndoCheckedInChanges();
                parmsUndoCheckedInChanges.workspace = new ParmsWorkspace();
                parmsUndoCheckedInChanges.workspace.repositoryUrl = representChange.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parmsUndoCheckedInChanges.workspace.workspaceItemId = representChange.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                // ToArray fixes the grouped entries in first-seen order for the request.
                parmsUndoCheckedInChanges.changesToUndo = changesToUndo.ToArray();
                parmsUndoCheckedInChanges.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parmsUndoCheckedInChanges.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parmsUndoCheckedInChanges.updateDilemmaHandler = UpdateDilemma.Instruction;
                parmsUndoCheckedInChanges.autoReleaseLocks = AutoReleaseLocks;

                // Grouping and request building account for 2 of the 10 units; the server call
                // gets 8.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // do the undo
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                Result = fsClient.UndoCheckedInChanges(cfa, parmsUndoCheckedInChanges, new SubProgressMonitor(monitor, 8));
                // Result is kept even when this returns false, so callers can read the cancelled
                // reply.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
