/*
 * Undoes uncommitted local changes in sandboxes. Run builds one request per selected change, each
 * naming its own sandbox, workspace, component and single versionable item. It wraps them with the
 * out-of-sync and sandbox-update instructions and the lock-release setting, and sends them all in
 * one call. Unlike the checked-in undo, the constructor tells the out-of-sync dilemma to continue
 * when pending changes exist.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using UndoLocalChangesResultDTO = com.ibm.team.filesystem.rest.client.changeset.UndoLocalChangesResultDTO;

namespace com.ibm.team.filesystem.client.operations
{
    public class UndoLocalChangesOperation : AbstractOperation
    {
        private readonly List<LocalChangeArtifact> localChangeArtifactList;

        public UndoLocalChangesResultDTO Result { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public UndoLocalChangesOperation(List<LocalChangeArtifact> localChangeArtifactList)
        {
            this.localChangeArtifactList = localChangeArtifactList;
            OutOfSyncDilemma = new OutOfSyncDilemma();
            // Set right after creation, so it is the default for this operation; replacing
            // OutOfSyncDilemma with a new object drops this setting.
            OutOfSyncDilemma.Instruction.outOfSyncWithPendingChanges = "continue";
            UpdateSandboxDilemma = new UpdateSandboxDilemma();

            // undo may require a lock on the component root
            IAutoLockOptions autoLock = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLock.UndoLockedAction, true); // default behavior is to release all the locks
        }

        /// <summary>
        /// Read once from the undo lock option at construction and sent as is.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public override bool Run(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoLocalChangesOperation_progress, 10);
            try
            {
                // At least one change is required. The first one's sandbox path is the one passed
                // to the client call, while each request keeps its own path.
                var representChange = localChangeArtifactList[0];
                var cfa = representChange.cfa;

                int cnt = 0;
                var parmsUndoLocalChanges = new ParmsUndoLocalChangesRequest[localChangeArtifactList.Count];
                foreach (var artifact in localChangeArtifactList)
                {
                    // No grouping is done here: two changes in the same component yield two
                    // requests with one item id each.
                    var parms = new ParmsUndoLocalChangesRequest();
                    parms.sandboxPath = artifact.cfa;
                    parms.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                    parms.workspace.repositoryUrl = artifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    parms.workspace.workspaceItemId = artifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    parms.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    parms.versionableItemIds = new string[] {artifact.localChange.TargetVersionableItemId};
                    // cnt matches list order, so request i belongs to the i-th artifact.
                    parmsUndoLocalChanges[cnt++] = parms;
                }
                var parmsUndo = new ParmsUndoLocalChanges();
                parmsUndo.undoRequests = parmsUndoLocalChanges;
                parmsUndo.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parmsUndo.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parmsUndo.autoReleaseLocks = AutoReleaseLocks;

                // 2 units for building the requests and 8 for the server call make up the 10
                // started above.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // do the undo
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                Result = fsClient.UndoLocalChanges(cfa, parmsUndo, new SubProgressMonitor(monitor, 8));
                // Result stays available when this returns false because the reply reported
                // cancellation.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    } 
}
