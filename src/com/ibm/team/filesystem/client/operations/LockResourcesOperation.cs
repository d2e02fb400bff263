/*
 * Builds file lock requests and sends them in one batch to
 * FilesystemClient.DefaultInstance.LockResources. There are three entry points. The instance Run
 * uses the file-item or lock wrappers given to a constructor. One static Run locks every resource
 * in every given stream. The path-based overloads first fetch resource properties and then resolve
 * each file's outgoing flow target. Flow targets are found in two steps: the source workspace's
 * flow entries are read, and then the target itself is read, which must be a stream or
 * FlowTargetIsNotStreamException is thrown. Each path builds ParmsLock entries holding the target
 * stream, component, file item and optional source workspace, and attaches a dilemma handler that
 * turns the two continue flags into "continue" or "cancel".
 */
namespace com.ibm.team.filesystem.client.operations
{
    using com.ibm.team.foundation.core.operationrunner;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.repository.common;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.filesystem.common.wrappers;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.filesystem.rest.client.locks;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.common.exceptions;
    using com.ibm.team.RTC.NET.diagnostic;
    using System.Diagnostics;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.core;

    /// <summary>
    /// For the instance form, a caller constructs it with one kind of wrapper list, sets the two
    /// Continue flags, calls Run and then reads resultDTO.
    /// </summary>
    public class LockResourcesOperation : AbstractOperation
    {
        /// <summary>
        /// Only one of the two lists is set, depending on which constructor ran, and the other
        /// stays null; Run checks fileItemWrappers first.
        /// </summary>
        private readonly List<FileItemWrapper> fileItemWrappers;
        private readonly List<LockWrapper> lockWrappers;

        /// <summary>
        /// These are the only two values the dilemma handler fields receive, chosen by the continue
        /// flags.
        /// </summary>
        private const string CONTINUE = "continue";
        private const string CANCEL = "cancel";

        /// <summary>
        /// Set by the instance Run from the lock call; it stays null if Run returns before that
        /// call, for example when no lock could be built or an exception escapes.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO resultDTO;
        /// <summary>
        /// Both flags default to false, so unless a caller sets them, each dilemma is answered with
        /// "cancel".
        /// </summary>
        public bool ContinueOnIncoming;
        public bool ContinueOnOtherUserLock;

        public LockResourcesOperation(List<FileItemWrapper> fileItemWrappers)
        {
            this.fileItemWrappers = fileItemWrappers;
        }

        public LockResourcesOperation(List<LockWrapper> lockWrappers)
        {
            this.lockWrappers = lockWrappers;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The progress budget of 100 splits into 5 up front, 50 for building requests, 40 for
            // the lock call and 5 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 100);
            monitor.Worked(5);
            try
            {
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 50);
                
                // The array is sized for one lock per wrapper. When neither list is set the size
                // is 0, no lock is built, and Run returns false without calling the server.
                int initialSize = 0;
                if (fileItemWrappers != null)
                {
                    initialSize = fileItemWrappers.Count;
                }
                else if(lockWrappers != null)
                {
                    initialSize = lockWrappers.Count;
                }

                ParmsLock[] locks = new ParmsLock[initialSize];

                int arrayCount = 0;

                try
                {
                    // Each wrapper is worth 10 sub-units. File items spend 8 on the flow-target
                    // lookup and 2 once a lock is built; lock wrappers spend all 10 at once.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10 * initialSize);
                    if (fileItemWrappers != null)
                    {
                        foreach (FileItemWrapper wrapper in fileItemWrappers)
                        {
                            // A file item whose flow target cannot be resolved yields null or
                            // empty and is skipped, which leaves an unused slot at the end of
                            // locks. A target that is not a stream throws instead and ends Run.
                            string flowTargetStreamId = GetFlowTargetStreamId(wrapper, new SubProgressMonitor(subMonitor, 8));
                            if (!String.IsNullOrEmpty(flowTargetStreamId))
                            {
                                ParmsLock parmsLock = new ParmsLock();
                                parmsLock.workspace = new ParmsWorkspace();
                                ComponentWrapper componentWrapper = wrapper.ComponentWrapper;
                                // When present, the component sync DTO's outgoing target URL is
                                // used, so the URL matches the stream id that
                                // GetFlowTargetStreamId read from the same DTO. Otherwise the
                                // file's own repository URL is used.
                                if (componentWrapper != null && componentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                                {
                                    ComponentSyncDTO componentSync = componentWrapper.DescribingDTO as ComponentSyncDTO;
                                    parmsLock.workspace.repositoryUrl = componentSync.TargetOutgoingRepositoryUrl;
                                }
                                else
                                {
                                    parmsLock.workspace.repositoryUrl = wrapper.RepositoryURL;
                                }
                                parmsLock.workspace.workspaceItemId = flowTargetStreamId;
                                parmsLock.componentItemId = wrapper.ComponentId;
                                parmsLock.versionable = new ParmsVersionable();
                                parmsLock.versionable.itemId = wrapper.FileItemId;
                                parmsLock.versionable.versionableItemType = "file";

                                // The sandbox workspace is sent as the source workspace only when
                                // the component wrapper has one.
                                WorkspaceWrapper sourceWorkspace = componentWrapper != null ? componentWrapper.WorkspaceWrapper : null;
                                if (sourceWorkspace != null)
                                {
                                    ParmsWorkspace parmsSourceWs = new ParmsWorkspace();
                                    parmsSourceWs.repositoryUrl = sourceWorkspace.RepositoryURL;
                                    parmsSourceWs.workspaceItemId = sourceWorkspace.ItemId;
                                    parmsLock.sourceWorkspace = parmsSourceWs;
                                }

                                locks[arrayCount++] = parmsLock;
                                subMonitor.Worked(2);
                                // Checked after each lock is built, so a cancelled monitor is
                                // noticed before the server call.
                                ProgressMonitorUtil.CheckCancel(subMonitor);
                            }
                        }
                    }
                    else if (lockWrappers != null)
                    {
                        // Lock wrappers already name the stream, so no flow lookup is done and
                        // every wrapper yields exactly one lock.
                        foreach (LockWrapper wrapper in lockWrappers)
                        {
                            ParmsLock parmsLock = new ParmsLock();
                            parmsLock.workspace = new ParmsWorkspace();
                            parmsLock.workspace.repositoryUrl = wrapper.RepositoryURL;
                            parmsLock.workspace.workspaceItemId = wrapper.StreamItemId;
                            parmsLock.componentItemId = wrapper.ComponentItemId;
                            parmsLock.versionable = new ParmsVersionable();
                            parmsLock.versionable.itemId = wrapper.FileItemId;
                            parmsLock.versionable.versionableItemType = "file";

                            // The source workspace is whichever loaded workspace the sync cache
                            // holds for this stream and component. When there is none, the lock is
                            // sent without a source workspace.
                            WorkspaceSyncDTO sourceWs = SyncCache.Instance.GetLoadedWorkspaceForStream(wrapper.StreamItemId, wrapper.ComponentItemId, false, true);
                            if (sourceWs != null)
                            {
                                ParmsWorkspace parmsWsSource = new ParmsWorkspace();
                                parmsWsSource.repositoryUrl = sourceWs.RepositoryUrl;
                                parmsWsSource.workspaceItemId = sourceWs.WorkspaceItemId;
                                parmsLock.sourceWorkspace = parmsWsSource;
                            }

                            locks[arrayCount++] = parmsLock;
                            subMonitor.Worked(10);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // Example: of three file items, one has no flow target, so arrayCount is 2. The
                // resize drops the third, null slot so no null entry is sent. With zero locks
                // there is nothing to send, and this false looks the same to the caller as a
                // cancelled result.
                if (arrayCount == 0)
                {
                    return false;
                }
                Array.Resize(ref locks, arrayCount);

                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsLockResources parms = new ParmsLockResources();
                parms.locks = locks;
                ParmsLockDilemmaHandler lockDilemmaHandler = new ParmsLockDilemmaHandler();
                lockDilemmaHandler.currentUserDoesntOwnLock = ContinueOnOtherUserLock ? CONTINUE : CANCEL;
                lockDilemmaHandler.incomingChangeAffectsFileToLock = ContinueOnIncoming ? CONTINUE : CANCEL;
                parms.lockDilemmaHandler = lockDilemmaHandler;

                // The result is stored before the cancel check, so callers can inspect it even
                // when Run returns false.
                this.resultDTO = FilesystemClient.DefaultInstance.LockResources(parms, new SubProgressMonitor(monitor, 40));
                if (resultDTO.Cancelled)
                {
                    return false;
                }
                return true;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Locks every resource in every stream, so the request holds resources.Length ×
        /// streams.Length locks, ordered stream by stream. Returns null when either array is null
        /// or empty; otherwise it returns the server's result as is, cancelled or not.
        /// </summary>
        public static LockResourcesResultDTO Run(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            if (resources == null || streams == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 100);
            monitor.Worked(5);
            try
            {
                // Example: 2 resources and 3 streams give 6 locks. Every slot gets filled, so no
                // resize is needed here.
                ParmsLock[] locks = new ParmsLock[resources.Length * streams.Length];
                int arrayCount = 0;
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 30);
                try
                {
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_LockingResources, resources.Length * streams.Length);
                    foreach (WorkspaceWrapper stream in streams)
                    {
                        foreach (ResourcePropertiesDTO resource in resources)
                        {
                            ParmsLock parmsLock = new ParmsLock();
                            parmsLock.workspace = new ParmsWorkspace();
                            parmsLock.workspace.repositoryUrl = stream.RepositoryURL;
                            parmsLock.workspace.workspaceItemId = stream.ItemId;
                            parmsLock.componentItemId = resource.Share.ComponentItemId;
                            parmsLock.versionable = new ParmsVersionable();
                            parmsLock.versionable.itemId = resource.ItemId;
                            parmsLock.versionable.versionableItemType = "file";

                            // The share's context item becomes the source workspace, addressed by
                            // the repository URL looked up from the share's repository id.
                            String sourceWsId = resource.Share.ContextItemId;
                            if (!String.IsNullOrEmpty(sourceWsId))
                            {
                                ParmsWorkspace parmsWsSource = new ParmsWorkspace();
                                parmsWsSource.repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resource.Share.RepositoryId);
                                parmsWsSource.workspaceItemId = sourceWsId;
                                parmsLock.sourceWorkspace = parmsWsSource;
                            }

                            locks[arrayCount++] = parmsLock;
                            subMonitor.Worked(1);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // Length is the product of the two input lengths, so this holds only when either
                // array is empty.
                if (locks.Length == 0)
                {
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsLockResources parms = new ParmsLockResources();
                parms.locks = locks;
                ParmsLockDilemmaHandler lockDilemmaHandler = new ParmsLockDilemmaHandler();
                lockDilemmaHandler.currentUserDoesntOwnLock = continueOnOtherUserLock ? CONTINUE : CANCEL;
                lockDilemmaHandler.incomingChangeAffectsFileToLock = continueOnIncoming ? CONTINUE : CANCEL;
                parms.lockDilemmaHandler = lockDilemmaHandler;

                com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO resultDTO = FilesystemClient.DefaultInstance.LockResources(parms, new SubProgressMonitor(monitor, 50));
                return resultDTO;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Lock in default flow target, if it doesn't exist then lock in current flow.
        /// </summary>
        /// <param name="resourcesFullPath"></param>
        /// <param name="continueOnOtherUserLock"></param>
        /// <param name="continueOnIncoming"></param>
        /// <param name="monitor"></param>
        public static LockResourcesResultDTO RunInDefaultFlowTarget(IList<String> resourcesFullPath, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            // Passes defaultFlow true, so GetFlowTargetId matches only entries marked as the
            // default outgoing flow. A resource whose workspace has no such entry gets no lock.
            return Run(resourcesFullPath, true /*default flow*/, continueOnOtherUserLock, continueOnIncoming, monitor);
        }

        /// <param name="resourcesFullPath"></param>
        /// <param name="monitor"></param>
        /// <returns>False if was cancelled, true otherwise</returns>
        public static bool Run(IList<String> resourcesFullPath, IProgressMonitor monitor)
        {
            // Uses the current flow and answers both dilemmas with cancel. A null result (nothing
            // to lock) and a cancelled result both give false.
            var resultDTO = Run(resourcesFullPath, false /*current flow*/, false /*don't continue on other user lock*/, false /*don't continue on incoming*/, monitor);
            if (resultDTO == null || resultDTO.Cancelled)
            {
                return false;
            }

            return true;
        }

        public static LockResourcesResultDTO Run(IList<String> resourcesFullPath, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            // Same as the default-flow form, except that it resolves each file's current outgoing
            // flow.
            return Run(resourcesFullPath, false /*current flow*/, continueOnOtherUserLock, continueOnIncoming, monitor);
        }

        /// <summary>
        /// Shared by the path-based overloads. It fetches properties for all paths in one request,
        /// resolves each file's flow target stream, builds one lock per file that has a target, and
        /// sends them together. Returns null when no properties come back or when no file resolves
        /// to a stream.
        /// </summary>
        private static LockResourcesResultDTO Run(IList<String> resourcesFullPath, bool defaultFlow, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 100);
            monitor.Worked(5);
            try
            {
                // Get dtos and flow targets
                ResourcesDTO resourcesDTO = GetResourcesDTO(resourcesFullPath, new SubProgressMonitor(monitor, 20));
                if (resourcesDTO == null || resourcesDTO.ResourceProperties == null || resourcesDTO.ResourceProperties.Length == 0)
                {
                    return null;
                }
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 30);
                List<ParmsLock> locks = new List<ParmsLock>();

                try
                {
                    // Each resource is worth 10 sub-units: 8 for the flow lookup and 2 after its
                    // lock is built. A skipped resource leaves its 2 unspent.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10 * resourcesDTO.ResourceProperties.Length);
                    foreach (ResourcePropertiesDTO propertiesDTO in resourcesDTO.ResourceProperties)
                    {
                        String flowTargetRepositoryUrl;
                        // The lookup also returns the target's repository URL, which becomes the
                        // lock's workspace URL. An empty stream id means no target, and the
                        // resource is skipped.
                        String flowTargetStreamId = GetFlowTargetStreamId(propertiesDTO, defaultFlow, out flowTargetRepositoryUrl, new SubProgressMonitor(subMonitor, 8));
                        if (!String.IsNullOrEmpty(flowTargetStreamId))
                        {
                            // The target stream is named in its own repository and the source
                            // workspace in the share's.
                            String repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(propertiesDTO.Share.RepositoryId);
                            ParmsLock parmsLock = new ParmsLock();
                            parmsLock.workspace = new ParmsWorkspace();
                            parmsLock.workspace.repositoryUrl = flowTargetRepositoryUrl;
                            parmsLock.workspace.workspaceItemId = flowTargetStreamId;
                            parmsLock.componentItemId = propertiesDTO.Share.ComponentItemId;
                            parmsLock.versionable = new ParmsVersionable();
                            parmsLock.versionable.itemId = propertiesDTO.ItemId;
                            parmsLock.versionable.versionableItemType = "file";

                            var sourceWsId = propertiesDTO.Share.ContextItemId;
                            if (!String.IsNullOrEmpty(sourceWsId))
                            {
                                ParmsWorkspace parmsWsSource = new ParmsWorkspace();
                                parmsWsSource.repositoryUrl = repositoryUrl;
                                parmsWsSource.workspaceItemId = sourceWsId;
                                parmsLock.sourceWorkspace = parmsWsSource;
                            }

                            locks.Add(parmsLock);
                            subMonitor.Worked(2);
                            ProgressMonitorUtil.CheckCancel(subMonitor);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                if (locks.Count == 0)
                {
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsLockResources parms = new ParmsLockResources();
                // A list is used here because how many resources will resolve is not known in
                // advance.
                parms.locks = locks.ToArray();
                ParmsLockDilemmaHandler lockDilemmaHandler = new ParmsLockDilemmaHandler();
                lockDilemmaHandler.currentUserDoesntOwnLock = continueOnOtherUserLock ? CONTINUE : CANCEL;
                lockDilemmaHandler.incomingChangeAffectsFileToLock = continueOnIncoming ? CONTINUE : CANCEL;
                parms.lockDilemmaHandler = lockDilemmaHandler;

                return FilesystemClient.DefaultInstance.LockResources(parms, new SubProgressMonitor(monitor, 40));
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches properties for all paths in one call, with computeFully false, copying the list
        /// into an array in its own order. Of its 10 progress units, 2 go to getting the REST
        /// client and 8 to the fetch.
        /// </summary>
        private static ResourcesDTO GetResourcesDTO(IList<String> resourcesFullPaths, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10);
            try
            {
                IFilesystemRestClient filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ParmsResourceProperties parmsResources = new ParmsResourceProperties();
                parmsResources.fullResourcePaths = new String[resourcesFullPaths.Count];
                resourcesFullPaths.CopyTo(parmsResources.fullResourcePaths, 0);
                parmsResources.computeFully = false;
                return filesystemRestClient.postFetchResourceProperties(parmsResources, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Resolves a file item to the item id of the stream it would flow to, or returns null. A
        /// component sync DTO supplies the target directly; otherwise the workspace's current
        /// outgoing flow is read from the repository. In both cases the target is then read to
        /// confirm it is a stream.
        /// </summary>
        private static String GetFlowTargetStreamId(FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            if (wrapper == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, wrapper.Name), 10);
            try
            {
                String flowTargetRepositoryUrl = null;
                String flowTargetId = null;
                if (wrapper.ComponentWrapper != null && wrapper.ComponentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                {
                    ComponentSyncDTO componentSync = wrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
                    flowTargetId = componentSync.TargetOutgoingWorkspaceItemId;
                    flowTargetRepositoryUrl = componentSync.TargetOutgoingRepositoryUrl;
                    // This branch makes no remote lookup, so its 4 units are credited directly.
                    monitor.Worked(4);
                }
                else
                {
                    flowTargetId = GetFlowTargetId(wrapper.Name, wrapper.RepositoryURL, wrapper.WorkspaceId, false, out flowTargetRepositoryUrl, new SubProgressMonitor(monitor, 4));
                }

                // The second lookup needs both the URL and the id; if either is missing, the file
                // gets no lock.
                if (!String.IsNullOrEmpty(flowTargetRepositoryUrl) && !String.IsNullOrEmpty(flowTargetId))
                {
                    return GetFlowTargetStreamId(wrapper.Name, flowTargetRepositoryUrl, flowTargetId, new SubProgressMonitor(monitor, 6));
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Path-based counterpart that looks up the flow from the share's context item in the
        /// share's repository. The out value is cleared first so that every return, including the
        /// early ones for a missing share or an unknown repository, leaves it assigned.
        /// </summary>
        private static String GetFlowTargetStreamId(ResourcePropertiesDTO propertiesDTO, Boolean defaultFlow, out String flowTargetRepositoryUrl, IProgressMonitor monitor)
        {
            flowTargetRepositoryUrl = null;
            // Only the file name is used, and only for progress and error messages.
            string fileName = Path.GetFileName(propertiesDTO.FullPath);
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                if (propertiesDTO.Share != null)
                {
                    String repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(propertiesDTO.Share.RepositoryId);
                    if (repoUrl != null)
                    {
                        String flowTargetId = GetFlowTargetId(fileName, repoUrl, propertiesDTO.Share.ContextItemId, defaultFlow, out flowTargetRepositoryUrl, new SubProgressMonitor(monitor, 4));
                        if (!String.IsNullOrEmpty(flowTargetRepositoryUrl) && !String.IsNullOrEmpty(flowTargetId))
                        {
                            // The target is looked up with the returned flow target URL, not with
                            // the share's repository URL.
                            return GetFlowTargetStreamId(fileName, flowTargetRepositoryUrl, flowTargetId, new SubProgressMonitor(monitor, 6));
                        }
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Reads the workspace's flow entries and returns the id and repository URL of the first
        /// entry of the requested kind. With defaultFlow true only DefaultOutgoingFlow entries
        /// match; otherwise only CurrentOutgoingFlow entries match. Both results are null when the
        /// details or entries are missing or when nothing matches.
        /// </summary>
        private static String GetFlowTargetId(String fileName, String repositoryUrl, String workspaceId, Boolean defaultFlow, out String targetRepositoryUrl, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                targetRepositoryUrl = null;
                String flowTargetId = null;
                WorkspaceDetailsDTO workspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, workspaceId, false, true, new SubProgressMonitor(monitor, 8));
                if (workspaceDetails != null && workspaceDetails.FlowEntries != null)
                {
                    foreach (WorkspaceFlowEntryDTO entry in workspaceDetails.FlowEntries)
                    {
                        // Example: with entry A marked current and entry B marked default,
                        // defaultFlow false picks A and true picks B. The break keeps the first
                        // match if several qualify.
                        if ((defaultFlow && entry.DefaultOutgoingFlow) || (!defaultFlow && entry.CurrentOutgoingFlow))
                        {
                            targetRepositoryUrl = entry.RepositoryURL;
                            flowTargetId = entry.WorkspaceItemId;
                            break;
                        }
                    }
                }

                // A missing target is only traced as a warning here; callers treat the null result
                // as a file to skip.
                if (String.IsNullOrEmpty(flowTargetId))
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("LockResourcesOperation.GetFlowTargetId(): Cound not found flow target for resource {0}.", fileName));
                }
                return flowTargetId;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Reads the flow target itself and returns its item id when it is a stream. When it is not
        /// a stream, it throws FlowTargetIsNotStreamException naming the file and the target, and
        /// the exception propagates out of the calling Run. It returns null when no details come
        /// back.
        /// </summary>
        private static String GetFlowTargetStreamId(String fileName, String repositoryUrl, String flowTargetId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                WorkspaceDetailsDTO workspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, flowTargetId, false, false, new SubProgressMonitor(monitor, 8));
                if (workspaceDetails != null)
                {
                    if (workspaceDetails.Stream)
                    {
                        return workspaceDetails.ItemId;
                    }
                    else
                    {
                        throw new FlowTargetIsNotStreamException(String.Format(FilesystemClientResources.LockError_FlowTargetIsNotStreamMessage, fileName, workspaceDetails.Name));
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        } 
    }
}
