/*
 * Resolves local conflicts by undoing the local changes behind them through the default
 * FilesystemClient's UndoLocalChanges. The constructor fixes the lock-release choice from the SCM
 * client's auto-lock options and creates default out-of-sync and sandbox-update dilemma handlers,
 * which a caller may replace before Run. Run builds one undo request per conflict and attaches the
 * handlers' instructions. It spends two of its ten progress units on that and eight on the call,
 * and keeps the returned DTO in Result.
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
    public class ResolveLocalConflictsWithProposedOperation : AbstractOperation
    {
        private readonly List<LocalConflictArtifact> localChangeArtifactList;

        /// <summary>
        /// Null until Run reaches the client call; afterwards it holds the service's answer,
        /// including whether the request was cancelled.
        /// </summary>
        public UndoLocalChangesResultDTO Result { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Set only by the constructor from the UndoLockedAction option, so later changes to the
        /// auto-lock options do not affect an operation already created.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public ResolveLocalConflictsWithProposedOperation(List<LocalConflictArtifact> localChangeArtifactList)
        {
            this.localChangeArtifactList = localChangeArtifactList;

            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();

            var autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLockOptions.UndoLockedAction, true);      
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoLocalChangesOperation_progress, 10);

            // The first artifact's cfa addresses the client call, while each request uses its own
            // artifact's cfa as its sandbox path.
            string cfa = localChangeArtifactList[0].cfa;

            ParmsUndoLocalChangesRequest[] parmsChanges = new ParmsUndoLocalChangesRequest[localChangeArtifactList.Count];

            int count = 0;
            try
            {
                foreach (LocalConflictArtifact localChangeArtifact in localChangeArtifactList)
                {

                    ParmsUndoLocalChangesRequest parmsChange = new ParmsUndoLocalChangesRequest();
                    parmsChange.sandboxPath = localChangeArtifact.cfa;
                    parmsChange.workspace = new ParmsWorkspace();
                    parmsChange.workspace.repositoryUrl = localChangeArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    parmsChange.workspace.workspaceItemId = localChangeArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    parmsChange.componentItemId = localChangeArtifact.componentArtifact.component.ComponentItemId;                   
                    
                    // When the conflict records an item deleted during replay, that id is listed
                    // alongside the conflicting item's id in the same request. Otherwise only the
                    // conflicting item is listed.
                    if(localChangeArtifact.conflict.DeletedDuringReplayVersionableItemId == null)
                    {
                        parmsChange.versionableItemIds = new string[] { localChangeArtifact.conflict.VersionableItemId };
                    }
                    else
                    {
                        parmsChange.versionableItemIds = new string[] { localChangeArtifact.conflict.VersionableItemId, localChangeArtifact.conflict.DeletedDuringReplayVersionableItemId };                    
                    }

                    parmsChanges[count++] = parmsChange;
                }

                ParmsUndoLocalChanges parms = new ParmsUndoLocalChanges();
                parms.undoRequests = parmsChanges;
                // The instructions are read from the dilemma objects at this point, so replacement
                // handlers must be assigned before Run.
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.autoReleaseLocks = AutoReleaseLocks;
                
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemClient.DefaultInstance.UndoLocalChanges(cfa, parms, new SubProgressMonitor(monitor, 8));
                // Success means the returned DTO is not marked cancelled. An exception from the
                // call still reaches the caller, after Done has run.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done(); 
            }
        }
    }
}
