using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.corruption;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using System.Windows.Threading;


namespace com.ibm.team.filesystem.client
{
    ///<summary>
    ///Provides access to file system operations that can be used by the .NET sandbox plugin assemblies
    ///</summary>
    public partial class FilesystemClient
    {
        ///<summary>
        /// Retrieves Filesystem specific behavior about a list of ChangeSets.  
        /// This information includes path names and operation class identifiers (such as rename).
        /// Note: This does not retrieve changed content.
        /// </summary>
        /// <param name="repository">The TeamRepository object associated with the workspace</param>
        /// <param name="workspaceId">The Id of the Workspace associated with the ChangeSets</param>
        /// <param name="changeSetIds">The IDs of the changesets you want returned</param>
        /// <param name="monitor">A progress monitor to display the progress that the server is making</param>
        /// <returns>A array of DTOs containing ChangeSet content. This array will be same size and order as changeSetIds.
        /// A null value will be stored in the array if a value is unable to be determined for the given changeset</returns>
        public ChangeSetSyncDTO[] GetChangeSetsInWorkspace(ITeamRepository repository,
            String workspaceId, String[] changeSetIds, IProgressMonitor monitor)
        {
            // Ticks are split 2 for getting the client and 8 for the request. Other methods in
            // this class use the same split.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 10);
            try
            {
                IFilesystemRestClient Runner = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                    new SubProgressMonitor(monitor, 2));
                ParmsContext context = new ParmsContext();
                context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                context.itemId = workspaceId;
                // The change sets are resolved in the context of the given workspace, and their
                // changes are included.
                context.type = WORKSPACE;
                ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
                settings.context = context;
                settings.includeChanges = true;
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIds;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.settings = settings;
                return Runner.getChangeSets(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        ///<summary>
        ///Finds the ChangeSyncDTO associated with the tag, if any, in the CSDTO.
        ///</summary>
        ///<param name="changeSet">The (filesystem oriented) ChangeSet object to search through</param>
        ///<param name="fileItemId">The ModifiableVersionedItemHandle ID to search the ChangeSet for</param>
        ///<returns>The ChangeSyncDTO, if not found, null.</returns>
        public ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, String fileItemId)
        {
            // Folders with no change list are skipped. IDs are compared exactly with Equals.
            if (changeSet.Changes == null)
            {
                return null;
            }
            foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
            {
                if (folder.Changes != null)
                {
                    foreach (ChangeSyncDTO change in folder.Changes)
                    {
                        // Returns the first matching change. A change with a null item ID would
                        // throw here.
                        if (change.VersionableItemId.Equals(fileItemId))
                        {
                            return change;
                        }
                    }
                }
            }
            return null;
        }
        ///<summary>
        /// Register a blocking handler that notifies the caller when an attempt is made to access a corrupted resource. 
        /// If the sandbox is corrupted, the registration is remembered and the listener is automatically registered when the
        /// metadata is rebuilt.
        /// </summary>
        /// <param name="copyFileArea">The sandbox the file being corrupted is located in</param>
        /// <param name="listenerKey">A unique ID the caller will use to test the corruption notification</param>
        /// <param name="addListener">If true, register the key and add listener. If false, remove listener</param>
        /// <param name="monitor">A progress monitor to display the progress that the server is making</param>
        public void RegisterCorruptionListener(String copyFileArea,
           String listenerKey, bool addListener, IProgressMonitor monitor)
        {
            // The progress label depends on whether the client is online.
            String label = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM) ? FilesystemClientResources.REGISTERING_CORRUPTION_WORKAREA_LISTENER : FilesystemClientResources.REGISTERING_CORRUPTION_LISTENER;
            monitor = ProgressMonitorUtil.BeginWork(monitor, label, 10);
            try
            {
                IFilesystemRestClient Runner =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea,
                    new SubProgressMonitor(monitor, 2));
                // The sub-monitor above already consumed these 2 ticks, so the total reaches 10
                // without the listener request taking all 8.
                monitor.Worked(2);
                ParmsCorruptionListener parms = new ParmsCorruptionListener();
                parms.addListener = addListener;
                parms.listenerKey = listenerKey;
                Runner.postCorruptionListener(parms, new SubProgressMonitor(monitor, 6));
            }
            catch (TeamRepositoryException x)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while adding/removing corruption listener: \n");
                RTCTrace.Msg(TraceLevel.Warning, x.ToString());
                throw;
            }
            finally
            {
                monitor.Done();
            }

        }

        ///<summary>
        ///Identifies the missing workspace and component metadata by querying the repository. Missing information is repaired by 
        ///downloading from the repository.
        ///</summary>
        ///<param name="copyFileArea">Path to the root of the sandbox to repair.</param>
        ///<param name="monitor">A progress monitor to display the progress that the server is making</param>
        ///<returns>True if sandbox repair was a success or false if there was an error of some sort.</returns>
        public bool Repair(String copyFileArea, IProgressMonitor monitor) {
            return this.Repair(copyFileArea, true, monitor);
        }

        ///<summary>
        ///Identifies the missing workspace and component metadata by querying the repository. Missing information is repaired by 
        ///downloading from the repository.
        ///</summary>
        ///<param name="copyFileArea">Path to the root of the sandbox to repair.</param>
        ///<param name="restartSandbox">True to restart the sandbox after reparing.</param>
        ///<param name="monitor">A progress monitor to display the progress that the server is making</param>
        ///<returns>True if sandbox repair was a success or false if there was an error of some sort.</returns>
        public bool Repair(String copyFileArea, bool restartSandbox, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.REPAIRING_METADATA, 10);
            try
            {
                ParmsRebuildSandbox parms = new ParmsRebuildSandbox();
                parms.sandboxPath = copyFileArea;
                IFilesystemRestClient Runner =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea,
                    new SubProgressMonitor(monitor, 2));
                monitor.Worked(2);
                // Rebuilds the sandbox metadata. The rebuild always runs, and restartSandbox only
                // controls whether the sync cache is reset afterwards.
                RebuildCopyFileAreaDTO result = Runner.postRebuildCopyFileArea(parms,
                        new SubProgressMonitor(monitor, 5));
				
				if (restartSandbox)
				{
	                // A failure to reset the cache is only traced, so it never turns a successful
	                // rebuild into an exception.
	                try
	                {
	                    SyncCache.Instance.ResetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
	                }
	                catch (Exception x)
	                {
	                    RTCTrace.Msg(TraceLevel.Warning, x.Message);
	                    RTCTrace.Msg(TraceLevel.Verbose, x.StackTrace);
	                }
				}
                // False means the rebuild finished but ignored some errors. Repository failures
                // are traced and then rethrown instead of producing false.
                return !result.IgnoredErrors;
            }
            catch (TeamRepositoryException x)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while repairing sandbox: \n");
                RTCTrace.Msg(TraceLevel.Warning, x.ToString());
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }


		/// <summary>
        /// Computes the list of resources that are locked, along with the locker and the workspace component they're locked in.
        /// Only non-derived files are included.
        /// </summary>
        /// <param name="cfa">The path to the sandbox</param>
        /// <returns>An analyzed list of locked files.</returns>
        ///<param name="monitor">A progress monitor to display the progress that the server is making</param>
        public LockedResourcesDTO GetLockedResources(String cfa, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_compute_locked_resources, 10);
            try
            {
                IFilesystemRestClient Runner =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa,
                    new SubProgressMonitor(monitor, 2));
                return Runner.getLockedResources(new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        ///<summary>
        /// Takes a list of files and requests the locks on them. If the access doesn't succeed for the lock, it
        /// checks to see why and determines if certain non-rename conflicting entries can be lock'd.
        /// </summary>
        /// <param name="parms">Structure containing parameters required to lock resources</param>
        /// <param name="monitor">monitor The progress monitor</param>
        public LockResourcesResultDTO LockResources(ParmsLockResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10);
            try
            {
                IFilesystemRestClient Runner =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                    new SubProgressMonitor(monitor, 2));

                return Runner.postLockResources(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        ///<summary>
        ///Take list of files and unlock them.
        ///</summary>
        ///<param name="currentDispatcher">The dispatcher used to raise the unlock event.</param>
        ///<param name="monitor">The progress monitor.</param>
        ///<param name="parms">[path, workspaceUUID, componentUUID, versionedItemUUID]</param>
        ///<returns>The result of the unlock operation.</returns>
        public UnlockResourcesResultDTO UnlockResources(Dispatcher currentDispatcher, ParmsUnlockResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10);
            try
            {
                IFilesystemRestClient Runner =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                    new SubProgressMonitor(monitor, 2));

                // The result is returned even when no event is raised.
                UnlockResourcesResultDTO result = Runner.postUnlockResources(parms, new SubProgressMonitor(monitor, 8));
                RaiseUnlockEvent(currentDispatcher, result, parms);
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Announces unlocks on the UI dispatcher, listing only the locks the server did not report
        /// as owned by another user. Nothing is raised when no dispatcher is given, when there is
        /// no result, or when the operation was cancelled.
        /// </summary>
        private void RaiseUnlockEvent(Dispatcher currentDispatcher, UnlockResourcesResultDTO result, ParmsUnlockResources parms)
        {
            if (currentDispatcher == null ||
                result == null ||
                result.Cancelled)
            {
                return;             // there is nothing to trigger an event for
            }
            List<ResourceUnlockEventArgs.ResourceData> resList = new List<ResourceUnlockEventArgs.ResourceData>();
            foreach (ParmsUnlock fileToUnlock in parms.locks)
            {
                if (IfUnlocked(fileToUnlock, result.CurrentUserDoesntOwnLocks))
                {
                    ResourceUnlockEventArgs.ResourceData resData =
                        new ResourceUnlockEventArgs.ResourceData(fileToUnlock.workspace.repositoryUrl,
                                                                          fileToUnlock.versionable.itemId,
                                                                          fileToUnlock.componentItemId,
                                                                          fileToUnlock.workspace.workspaceItemId);
                    resList.Add(resData);
                }
            }

            if (resList.Count > 0)
            {
                // The event is raised synchronously on the dispatcher's thread, so UI listeners
                // run before UnlockResources returns. The boxed Cancelled flag is passed as the
                // event sender.
                currentDispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => InvokeResourceUnlockedEvent(result.Cancelled, resList)));
            }
        }
        private void InvokeResourceUnlockedEvent(object sender, List<ResourceUnlockEventArgs.ResourceData> reslist)
        {
            ScmEventMediator.DefaultInstance.OnResourcesUnlocked(sender, reslist);
        }

        ///<summary>
        /// Transfers the locks on a list of files to another contributor.
        /// </summary>
        /// <param name="currentDispatcher">The dispatcher used to raise the transfer event.</param>
        /// <param name="parms">Structure containing parameters required to transfer lock resources</param>
        /// <param name="monitor">monitor The progress monitor</param>
        public LockResourcesResultDTO postTransferLockResources(Dispatcher currentDispatcher, ParmsTransferLockResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.LockedResources_UpdateOperationProgress, 10);
            try
            {
                IFilesystemRestClient Runner =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                    new SubProgressMonitor(monitor, 2));
                LockResourcesResultDTO result = Runner.postTransferLockResources(parms, new SubProgressMonitor(monitor, 8));
                RaiseTransferLocksEvent(currentDispatcher, result, parms);
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Announces lock transfers on the UI dispatcher. Unlike unlock, every requested lock is
        /// listed, whether or not its transfer succeeded.
        /// </summary>
        private void RaiseTransferLocksEvent(Dispatcher currentDispatcher, LockResourcesResultDTO result, ParmsTransferLockResources parms)
        {
            if (currentDispatcher == null ||
                result == null ||
                result.Cancelled)
            {
                return;             // there is nothing to trigger an event for
            }

            List<ResourceTransferEventArgs.ResourceData> resBeforeList = new List<ResourceTransferEventArgs.ResourceData>();

            ITeamRepository tRepo = null;
            if (parms.locks != null && parms.locks.Count() > 0)
            {
                // The repository is resolved only from the first lock's workspace and is then used
                // for every entry, so all locks in one call are expected to share a repository.
                tRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(parms.locks[0].workspace.repositoryUrl);
            }
            // This loop runs over parms.locks even when the guard above found it null, so a null
            // list fails here.
            foreach (ParmsTransferLock fileBeforeTransfer in parms.locks)
            {
                ResourceTransferEventArgs.ResourceData resBeforeTransfer =
                                new ResourceTransferEventArgs.ResourceData(tRepo,
                                                                  fileBeforeTransfer.versionable.itemId,
                                                                  fileBeforeTransfer.componentItemId,
                                                                  fileBeforeTransfer.workspace.workspaceItemId,
                                                                  fileBeforeTransfer.targetContributorItemId);
                resBeforeList.Add(resBeforeTransfer);
            }
            if (resBeforeList.Count > 0)
            {
                // Blocks until the UI thread has run the listeners. The sender is the boxed
                // Cancelled flag, which is always false at this point.
                currentDispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => InvokeResourceTransferredEvent(result.Cancelled, resBeforeList)));
            }
        }
        private void InvokeResourceTransferredEvent(object sender, List<ResourceTransferEventArgs.ResourceData> reslist)
        {
            ScmEventMediator.DefaultInstance.OnResourcesTransferred(sender, reslist);
        }

        // returns true if the item is not among the locks the current user doesn't own
        private bool IfUnlocked(ParmsUnlock rItem, LockEntryDTO[] lockEntryDTO)
        {
            // Matches on the versionable, component and workspace IDs together. A null or empty
            // list means every requested item counts as unlocked.
            if (lockEntryDTO !=null && lockEntryDTO.Length > 0)
            {
                foreach (LockEntryDTO eDTO in lockEntryDTO)
                {
                    if (eDTO.VersionableItemId.Equals(rItem.versionable.itemId) &&
                        eDTO.ComponentItemId.Equals(rItem.componentItemId) &&
                        eDTO.WorkspaceItemId.Equals(rItem.workspace.workspaceItemId))
                        return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Returns the first flow entry marked as the default outgoing flow, or null when the
        /// workspace details or flow entries are missing.
        /// </summary>
        public WorkspaceFlowEntryDTO GetDefaultFlowTarget(ITeamRepository repo, ResourcePropertiesDTO dto) {
			WorkspaceFlowEntryDTO result = null;
			WorkspaceDetailsDTO workspaceDTO = GetWorkspaceDetails(repo.ConnectionInfo.RepositoryURI, 
                     dto.Share.ContextItemId, false, true, new NullProgressMonitor());
            if (workspaceDTO != null && workspaceDTO.FlowEntries != null)
            {
                 foreach (WorkspaceFlowEntryDTO entry in workspaceDTO.FlowEntries)
                {
                    if (entry.DefaultOutgoingFlow)
                    {
						result = entry;
						break;
                    }
                }
            }
			return result;
        }

		/////<summary>
        /////Get a listing of string patterns for all the Files and Folders that are locked by the current user.
        ///// </summary>
        /////<param name="repo">The ITeamRepository the resource belongs to.</param>
        ///// <param name="dto"> TThe ContributorItemId of the workspace and the DTO that contains the item UUIDs needed to do the work.</param>
        ///// <param name="monitor"> progress monitor</param>
        ///// <returns>
        /////  A list of StringMatchers provided to the caller to use for determining whether the resource is locked or not.
        ///// </returns>
        public List<StringMatcher> GetLockedPatterns(ITeamRepository repo, ResourcePropertiesDTO dto, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
                List<StringMatcher> patterns = new List<StringMatcher>();
                String flowTargetWorkspaceId = null;
                WorkspaceDetailsDTO wsDTO = GetWorkspaceDetails(repo.ConnectionInfo.RepositoryURI, dto.Share.ContextItemId, 
					false, true, new SubProgressMonitor(monitor, 8));
                if (wsDTO != null && wsDTO.FlowEntries != null)
                {
                    foreach (WorkspaceFlowEntryDTO entry in wsDTO.FlowEntries)
                    {
                        if (entry.DefaultOutgoingFlow)
                        {
                            flowTargetWorkspaceId = entry.WorkspaceItemId;
                            break;
                        }
                    }
                }
                if (flowTargetWorkspaceId == null)
                {
                    return null;
                }
                // The lock patterns come from the flow target workspace, not from the workspace
                // the resource is shared from.
                WorkspaceDetailsDTO flowWsDTO = GetWorkspaceDetails(repo, flowTargetWorkspaceId, true, true, new SubProgressMonitor(monitor, 2));
                if (flowWsDTO != null && flowWsDTO.ExclusiveFileLockPatterns != null && flowWsDTO.ExclusiveFileLockPatterns.Length > 0)
                {
                    //break up comma separated values
                    String[] singlePatterns = flowWsDTO.ExclusiveFileLockPatterns.Split(',');
                    // Each comma-separated entry is trimmed before matching, so "*.doc, *.xls"
                    // gives the two patterns "*.doc" and "*.xls".
                    patterns.AddRange(singlePatterns.Select(pattern => new StringMatcher(pattern.Trim(), true, false)));
                } 
                return patterns;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds one full path per search tuple, sending the tuples in chunks so that no single
        /// request grows too large. If any chunk gets no result list back, the whole call returns
        /// null rather than a partial array.
        /// </summary>
        public VersionableFullPath[] FindShareablesInSandbox(string sandbox, VersionableSearchTuple[]  searchTuples, IProgressMonitor monitor)
        {
            // The 102 ticks cover 2 for obtaining the client, 2 for the extra Worked call, and the
            // chunk ticks. Each chunk consumes its share twice, once through the sub-monitor and
            // once through Worked, so the chunk share can go past 50.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 102);
            List<VersionableFullPath> result = new List<VersionableFullPath>();

            // Break input into chunks to avoid large requests
            int totalWork = 50; // 50% of all ticks
            List<List<VersionableSearchTuple>> chunks = GetSmallLists(
                new List<VersionableSearchTuple>(searchTuples), totalWork);
            try
            {
                // Splits the 50 chunk ticks evenly across the requests, plus one so the share is
                // never zero. For example, 3 chunks give 50/3+1 = 17 ticks each.
                int workPerRequest = (totalWork / Math.Max(chunks.Count,1)) + 1;
                IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                    sandbox,
                    new SubProgressMonitor(monitor, 2));

                monitor.Worked(2);

                foreach (List<VersionableSearchTuple> chunk in chunks)
                {
                    ParmsFindShareablesList cfParms =
                        new ParmsFindShareablesList();
                    cfParms.entries =
                        new ParmsFindShareablesList.ParmsFindShareable[chunk.Count];

                    int nShareable = 0;
                    foreach (VersionableSearchTuple search in chunk)
                    {
                        ParmsFindShareablesList.ParmsFindShareable shareable =
                            new ParmsFindShareablesList.ParmsFindShareable();

                        ParmsWorkspace workspaceIdUUIDs = new ParmsWorkspace();
                        workspaceIdUUIDs.repositoryUrl = search.RepositoryUri;
                        workspaceIdUUIDs.workspaceItemId = search.WorkspaceId;
                        shareable.workspace = workspaceIdUUIDs;

                        shareable.componentItemId = search.ComponentId;
                        shareable.versionableItemId = search.VersionableId;
                        shareable.versionableItemType = search.VersionableType;

                        cfParms.entries[nShareable] = shareable;
                        nShareable++;
                    }

                    FindShareableDTO[] fs =
                        proxy.getFindShareables(cfParms,
                                new SubProgressMonitor(monitor, workPerRequest)).Results;
                    // A null result from any chunk throws away the paths already gathered from
                    // earlier chunks.
                    if (fs == null)
                    {
                        //we don't do partials
                        return null;
                    }

                    // Sized to the chunk, so slots for tuples with no share in this sandbox stay
                    // null and are still added to the result.
                    VersionableFullPath[] fullPaths =
                        new VersionableFullPath[chunk.Count];
                    nShareable = 0;
                    foreach (FindShareableDTO f in fs)
                    {
                        ShareableDTO[] shares = f.Shareables;
                        if (shares != null)
                        {
                            foreach (ShareableDTO s in shares)
                            {
                                String sharedSandbox = s.SandboxPath;
                                // Only shares located in the sandbox being searched count. Shares
                                // that sit in other sandboxes are passed over, so a tuple with no
                                // share here keeps a null slot.
                                if (ResilientPath.Equals(sandbox, sharedSandbox))
                                {
                                    fullPaths[nShareable] = new VersionableFullPath();
                                    fullPaths[nShareable].FullPath =
                                        ResilientPath.Combine(sandbox,
                                            PathUtil.GetResourcePath(s.RelativePath));
                                    // Pairs each found path with the tuple at the same position.
                                    // The server returns one result per tuple, in the order the
                                    // tuples were sent.
                                    fullPaths[nShareable].VersionableId =
                                        chunk[nShareable].VersionableId;
                                }
                            }
                        }
                        nShareable++;
                    }
                    result.AddRange(fullPaths);
                    monitor.Worked(workPerRequest);
                }
                return result.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
        ///<summary>
        /// Test if a given component is shared into the sandbox.
        ///</summary>
        public string FindShareableInSandbox(String sandbox,
            String repositoryUrl, String workspaceId,
            String componentId, string versionableId,
            String versionableType, IProgressMonitor monitor)
        {
            // Defaults the context type to workspace, so contextId is read as a workspace ID.
            return this.FindShareableInSandbox(sandbox, repositoryUrl, "Workspace", workspaceId, componentId,
                versionableId, versionableType, monitor);
        }

        /// <summary>
        /// Returns the path of the item relative to the sandbox root, or null when the sandbox is
        /// null or empty, or when the item is not shared in that sandbox.
        /// </summary>
        public string FindShareableInSandbox(String sandbox,
            String repositoryUrl, String contextType, String contextId,
            String componentId, string versionableId,
            String versionableType, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                FilesystemClientResources.OperationIsInProgress, 10);
            try
            {
                if (String.IsNullOrEmpty(sandbox))
                {
                    return null;
                }

                IFilesystemRestClient proxy =
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox,
                    new SubProgressMonitor(monitor, 2));

                ParmsFindShareablesList cfParms =
                    new ParmsFindShareablesList();

                ParmsFindShareablesList.ParmsFindShareable shareable =
                    new ParmsFindShareablesList.ParmsFindShareable();
                // The context type picks how the item is located. A workspace or baseline context
                // sends that ID, while any other type sends only the repository URL.
                if (ScmCommonConstants.MapContextTypeId(contextType) == "Workspace") {
	                ParmsWorkspace workspaceIdUUIDs = new ParmsWorkspace();
	                workspaceIdUUIDs.repositoryUrl = repositoryUrl;
	                workspaceIdUUIDs.workspaceItemId = contextId;
	                shareable.workspace = workspaceIdUUIDs;
				}
				else if (ScmCommonConstants.MapContextTypeId(contextType) == "Baseline") {
	                ParmsBaseline baselineIdUUIDs = new ParmsBaseline();
	                baselineIdUUIDs.repositoryUrl = repositoryUrl;
	                baselineIdUUIDs.baselineItemId = contextId;
	                shareable.baseline = baselineIdUUIDs;
				}
				else {
					shareable.repositoryURL = repositoryUrl;
				}
                shareable.componentItemId = componentId;

                shareable.versionableItemId = versionableId;
                shareable.versionableItemType = versionableType;

                cfParms.entries =
                            new ParmsFindShareablesList.ParmsFindShareable[] { shareable };

                FindShareableDTO[] fs =
                    proxy.getFindShareables(cfParms,
                    new SubProgressMonitor(monitor, 8)).Results;
                if (fs == null)
                {
                    //we don't do partials
                    return null;
                }

                foreach (FindShareableDTO f in fs)
                {
                    ShareableDTO[] shares = f.Shareables;
                    if (shares != null)
                    {
                        foreach (ShareableDTO s in shares)
                        {
                            String sharedSandbox = s.SandboxPath;
                            // The first share in the given sandbox wins, and any later shares are
                            // ignored.
                            if (ResilientPath.Equals(sandbox, sharedSandbox))
                            {
                                return PathUtil.GetResourcePath(s.RelativePath);
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        
		///<summary>
        ///Retrieves the blame/annotation list for a given list of files
        ///</summary>
        ///<param name="parms">The input list of Ids and patterns.</param>
        ///<param name="repository">The TeamRepository object associated with the input workspace.</param>
        ///<param name="monitor">A progress monitor to display the progress that the server is making</param>
        ///<returns>a List of change json recieved from the server</returns>
        public string[] GetBlame(com.ibm.team.filesystem.rest.ParmsGetBlame parms, ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Annotation_GettingDetails, 10);
            try
            {
                IFilesystemRichClientRestService Runner =
                    RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).
                        GetModeledRestServiceInterface<IFilesystemRichClientRestService>();
                monitor.Worked(2);
                // The full monitor goes to the request after 2 ticks are marked, so the server
                // call reports into what is left of the 10.
                return Runner.getBlame(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }
        }

        ///<summary>
        ///Remove a link between a change request and a change set or undo the removal of such a link.
        ///</summary>
        ///<param name="repositoryUrl">the repository URL</param>
        ///<param name="changeSetId">the source change set identifier</param>
        ///<param name="targetRepositoryUrl">the target repository URL</param>
        ///<param name="targetOslcResourceUri">the target change request OSLC resource URI</param>
        ///<param name="force">True to remove the link. False to restore the link.</param>
        ///<param name="monitor">The progress monitor.</param>
        public RemoveChangeRequestDTO RemoveChangeRequest(String repositoryUrl, String changeSetId, String targetRepositoryUrl, String targetOslcResourceUri, bool force, IProgressMonitor monitor)
        {
            // Parameters are set up before the try, and Done runs whether or not the request
            // succeeds.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.RemovingChangeRequest, 10);
            ParmsPostRemoveChangeRequest parms = new ParmsPostRemoveChangeRequest();
            parms.repositoryUrl = repositoryUrl;
            parms.changeSetId = changeSetId;
            parms.targetRepositoryUrl = targetRepositoryUrl;
            parms.targetOslcResourceUri = targetOslcResourceUri;
            parms.force = force;

            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                return fsClient.postRemoveChangeRequest(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        ///<summary>
        ///Enable sandbox listening.
        ///</summary>
        ///<param name="monitor">The progress monitor.</param>
        public void EnableSandboxListening(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.EnableSandboxListening, 10);
            ParmsSandboxListening parms = new ParmsSandboxListening();
            // This call only turns listening on. The same parameter type carries the flag for
            // either state.
            parms.enable = true;
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                fsClient.postSandboxListeningEnablement(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
