/*
 * Transfers file locks to another contributor in one batched request. Run turns each LockWrapper
 * into a ParmsTransferLock naming the repository, stream, component, file, current owner and
 * target contributor. It then posts them, with an empty lock dilemma handler, through the default
 * FilesystemClient, passing along the dispatcher given to the constructor. Progress is split as
 * one unit up front, eight for the call and one in the finally block, ten in all.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.process.common;

namespace com.ibm.team.filesystem.client.operations
{
    public class TransferLocksOperation : AbstractOperation
    {
        private readonly List<LockWrapper> lockWrappers;
        private Dispatcher dispatcher;
        /// <summary>
        /// Only its ItemId is read, and the same target applies to every lock in the batch.
        /// </summary>
        private ContributorWorkingCopy targetContributor;

        

        public TransferLocksOperation( Dispatcher dispatcher, List<LockWrapper> lockWrappers, ContributorWorkingCopy targetContributor)
        {
            this.dispatcher = dispatcher;
            this.lockWrappers = lockWrappers;
            this.targetContributor = targetContributor;
            
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.LockedResources_UpdateOperationProgress, 10);
            monitor.Worked(1);
            try
            {
                
               
                FilesystemClient client = FilesystemClient.DefaultInstance;

                // transfer locks
                ParmsTransferLock[] locks = new ParmsTransferLock[lockWrappers.Count];
                // Index into locks; it ends equal to lockWrappers.Count, so every slot is filled
                // in list order.
                int lockCount = 0;
                foreach (LockWrapper lockWrapper in lockWrappers)
                {
                    ParmsTransferLock _lock = new ParmsTransferLock();
                    _lock.workspace = new ParmsWorkspace();
                    _lock.workspace.repositoryUrl = lockWrapper.RepositoryURL;
                    // The wrapper's stream id serves as the workspace item id here and again for
                    // sourceWorkspace, so both point at the same stream.
                    _lock.workspace.workspaceItemId = lockWrapper.StreamItemId;
                    _lock.componentItemId = lockWrapper.ComponentItemId;
                    _lock.versionable = new ParmsVersionable();
                    _lock.versionable.itemId = lockWrapper.FileItemId;
                    // Every entry is marked as a file versionable.
                    _lock.versionable.versionableItemType = "file";
                    _lock.contributorItemId = lockWrapper.ContributorItemId;
                    _lock.targetContributorItemId = targetContributor.ItemId;
                    _lock.sourceWorkspace = new ParmsWorkspace();
                    _lock.sourceWorkspace.repositoryUrl = lockWrapper.RepositoryURL;
                    _lock.sourceWorkspace.workspaceItemId = lockWrapper.StreamItemId;
                   locks[lockCount++] = _lock;
                }

               
                
                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsTransferLockResources parmsTransferLock = new ParmsTransferLockResources();
                parmsTransferLock.locks = locks;
                // A default handler is sent with no answers set, unlike the unlock operation,
                // which fills in currentUserDoesntOwnLock.
                parmsTransferLock.lockDilemmaHandler = new ParmsLockDilemmaHandler();
               
                // Success means the returned result is not flagged cancelled.
                return !client.postTransferLockResources(dispatcher, parmsTransferLock, new SubProgressMonitor(monitor, 8)).Cancelled;
            }
            finally 
            {
                // Runs on every exit, normal or by exception, so the last progress unit is always
                // reported before Done.
                monitor.Worked(1);
                // done
                monitor.Done(); 
            }
        }
    }
}
