/*
 * Releases file locks in one batched request through the default FilesystemClient. Run maps each
 * LockWrapper to a ParmsUnlock for its repository, stream, component and file. Where SyncCache
 * reports a loaded workspace for that stream and component, it names that workspace as the source.
 * The request carries a dilemma handler whose currentUserDoesntOwnLock answer comes from the
 * public property, and the client's answer is kept in Result. Progress uses one unit before the
 * call, eight for it and one in the finally block.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    public class UnlockLocksOperation : AbstractOperation
    {
        private readonly List<LockWrapper> lockWrappers;
        private Dispatcher dispatcher;
        public UnlockResourcesResultDTO Result { get; private set; }
        /// <summary>
        /// Defaults to "cancel"; set it before Run to send a different answer for locks the current
        /// user does not own.
        /// </summary>
        public string currentUserDoesntOwnLockDilemma { get; set; }
        public UnlockLocksOperation(Dispatcher dispatcher, List<LockWrapper> lockWrappers)
        {
            this.dispatcher = dispatcher;
            this.lockWrappers = lockWrappers;
            this.currentUserDoesntOwnLockDilemma = "cancel";
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10);
            monitor.Worked(1);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                // unlock resources
                ParmsUnlock[] unlocks = new ParmsUnlock[lockWrappers.Count];
                int lockCount = 0;
                foreach(LockWrapper lockWrapper in lockWrappers)
                {
                    ParmsUnlock unlock = new ParmsUnlock();
                    unlock.workspace = new ParmsWorkspace();
                    unlock.workspace.repositoryUrl = lockWrapper.RepositoryURL;
                    unlock.workspace.workspaceItemId = lockWrapper.StreamItemId;
                    unlock.componentItemId = lockWrapper.ComponentItemId;
                    unlock.versionable = new ParmsVersionable();
                    unlock.versionable.itemId = lockWrapper.FileItemId;
                    unlock.versionable.versionableItemType = "file";
                    // Left null in every entry, so no owner is named in the request.
                    unlock.contributorItemId = null;
                    // Looked up once per wrapper; a null result leaves sourceWorkspace as the new
                    // ParmsUnlock had it.
                    WorkspaceSyncDTO loadedWorkspace = SyncCache.Instance.GetLoadedWorkspaceForStream(lockWrapper.StreamItemId, lockWrapper.ComponentItemId, false, true);
                    // Check if workspace is loaded
                    if (loadedWorkspace != null)
                    {
                        ParmsWorkspace sourceWorkspace = new ParmsWorkspace();
                        sourceWorkspace.repositoryUrl = loadedWorkspace.RepositoryUrl;
                        sourceWorkspace.workspaceItemId = loadedWorkspace.WorkspaceItemId;
                        unlock.sourceWorkspace = sourceWorkspace;
                    }
                    unlocks[lockCount++] = unlock;
                }

               
                
                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsUnlockResources parmsUnlock = new ParmsUnlockResources();
                parmsUnlock.locks = unlocks;
                parmsUnlock.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                parmsUnlock.lockDilemmaHandler.currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma;
                // Result is kept even when the request was cancelled, so callers can read it after
                // Run returns false.
                Result = client.UnlockResources(dispatcher, parmsUnlock, new SubProgressMonitor(monitor, 8));
                return !Result.Cancelled;
            }
            finally 
            {
                // Reports the last of the ten units on every exit, normal or by exception.
                monitor.Worked(1);
                // done
                monitor.Done(); 
            }
        }
    }
}
