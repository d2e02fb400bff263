/*
 * Builds per-file unlock requests and sends them to the filesystem client's UnlockResources call,
 * with three entry paths. The instance Run(monitor) works from the FileItemWrappers given to the
 * constructor. Run(paths) and RunInDefaultFlowTarget first fetch resource properties for full
 * paths. The static Run builds a request for every resource and stream pair without sending it.
 * For the two sending paths, each file's lock is placed in its outgoing flow target, which must be
 * a stream; files whose target cannot be found or is not a stream are dropped from the request.
 * Both sending paths share the dispatcher and the currentUserDoesntOwnLockDilemma setting.
 */
using com.ibm.team.repository;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// An operation to unlock file.
    /// </summary>
    public class UnlockResourcesOperation : AbstractOperation
    {
        #region Fields
        /// <summary>
        /// Read only by Run(IProgressMonitor); each wrapper becomes at most one ParmsUnlock.
        /// </summary>
        private readonly List<FileItemWrapper> fileItemWrappers;
        /// <summary>
        /// Passed through to FilesystemClient.UnlockResources by both instance paths that send a
        /// request.
        /// </summary>
        private Dispatcher dispatcher;

        #endregion

        #region Constructors
        /// <summary>
        /// Construct with a list of items to be unlocked.
        /// </summary>
        /// <param name="fileItemWrappers">List of items to be unlocked.</param>
        public UnlockResourcesOperation(Dispatcher dispatcher, List<FileItemWrapper> fileItemWrappers)
        {
            this.dispatcher = dispatcher;
            this.fileItemWrappers = fileItemWrappers;
            // Default dilemma answer; callers may overwrite it before Run, and it is copied into
            // the request's lockDilemmaHandler.currentUserDoesntOwnLock.
            currentUserDoesntOwnLockDilemma = "cancel";
            }

        #endregion

        #region Properties

        /// <summary>
        /// Get the result.
        /// </summary>
        public UnlockResourcesResultDTO Result { get; private set; }

        /// <summary>
        /// Setup behavior if the current user does not own the lock.
        /// </summary>
        public string currentUserDoesntOwnLockDilemma
        {
            get;
            set;
            }
        #endregion

        #region Operation Overrides

        /// <summary>
        /// Runs operation to unlock selected resources
        /// </summary>
        /// <param name="monitor">Progress monitor.</param>
        /// <returns>True if operation completed.</returns>
        public override bool Run(IProgressMonitor monitor)
        {
            // The 100 units split as 5 up front, 50 for building parameters, 40 for the server
            // unlock and 5 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 100);
            monitor.Worked(5);
            try
            {
                // Convert selection to parameters
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 50);
                // Sized for every wrapper, but a slot is filled only when a stream flow target is
                // found, so the array is trimmed after the loop.
                ParmsUnlock[] parmsUnlock = new ParmsUnlock[fileItemWrappers.Count];
                int index = 0;
                try
                {
                    // Each wrapper is budgeted 10 units: 8 for the flow target lookup and 2 once
                    // its parameters are built.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10 * fileItemWrappers.Count);
                    if (fileItemWrappers != null)
                    {
                        foreach (FileItemWrapper fileItemWrapper in fileItemWrappers)
                        {

                            // An empty or null result means the file has no outgoing flow target
                            // that is a stream, and the file is skipped.
                            string flowTargetStreamId = GetFlowTargetStreamId(fileItemWrapper, new SubProgressMonitor(subMonitor, 8));
                            if (!string.IsNullOrEmpty(flowTargetStreamId))
                            {
                                ParmsUnlock parms = new ParmsUnlock();
                                parms.workspace = new ParmsWorkspace();

                                // use the flow target
                                ComponentWrapper componentWrapper = fileItemWrapper.ComponentWrapper;
                                // With a sync DTO present, the lock's repository is the outgoing
                                // target repository, the same source GetFlowTargetStreamId read
                                // the stream id from.
                                if (componentWrapper != null && componentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                                {
                                    com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentSyncDTO = componentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                                    parms.workspace.repositoryUrl = componentSyncDTO.TargetOutgoingRepositoryUrl;
                                }
                                else
                                {
                                    //the editor information has not been set (yet) in the wrapper.  use the wrapper's repository url
                                    parms.workspace.repositoryUrl = fileItemWrapper.RepositoryURL;
                                }
                                // The lock is addressed by the target stream, the component and
                                // the file item id, not by the user's own workspace.
                                parms.workspace.workspaceItemId = flowTargetStreamId;
                                parms.componentItemId = fileItemWrapper.ComponentId;
                                parms.versionable = new ParmsVersionable();
                                parms.versionable.itemId = fileItemWrapper.FileItemId;
                                parms.versionable.versionableItemType = "file";


                            ITeamRepository currentTeamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(fileItemWrapper.RepositoryURL);
                            IContributorHandle currentContributor = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(currentTeamRepo);
                            parms.contributorItemId = null;

                                // use the source workspace if one was found (should be as fast as parms.workspace.query dose not fetch the flow table)
                                WorkspaceWrapper sourceWorkspace = componentWrapper != null ? componentWrapper.WorkspaceWrapper : null;
                                // A source workspace is sent only when the component wrapper
                                // carries one; otherwise the request has no sourceWorkspace.
                                if (sourceWorkspace != null)
                                {
                                    ParmsWorkspace parmsSourceWorkspace = new ParmsWorkspace();
                                    parmsSourceWorkspace.repositoryUrl = sourceWorkspace.RepositoryURL;
                                    parmsSourceWorkspace.workspaceItemId = sourceWorkspace.ItemId;
                                    parms.sourceWorkspace = parmsSourceWorkspace;
                                }


                                // index advances only for included files, so slots 0 to index-1
                                // are the filled ones.
                                parmsUnlock[index++] = parms;
                                subMonitor.Worked(2);
                                // Cancellation is checked between files, so a cancel stops the
                                // loop before the next lookup.
                                ProgressMonitorUtil.CheckCancel(subMonitor);
                            }
                        }
                    }
                }
                finally
                {
                    // Done runs in finally so the sub monitor completes even on cancellation or an
                    // exception from a lookup.
                    subMonitor.Done();
                }

                // Drops the unfilled tail; for example 5 wrappers with 3 resolved targets leaves
                // an array of length 3.
                Array.Resize(ref parmsUnlock, index);
                // return if nothing to unlock
                if (parmsUnlock.Length == 0)
                {
                    // Returns before any server call, leaving Result unchanged from before this
                    // run.
                    return false;
                }

                // Last cancel point before the server request is sent.
                ProgressMonitorUtil.CheckCancel(monitor);

                // setup unlock
                ParmsUnlockResources parmsUnlockResources = new ParmsUnlockResources();
                parmsUnlockResources.locks = parmsUnlock;
                // Initialize the lock dilemma handler.
                parmsUnlockResources.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                // Setup dilemma behavior from our own behavior.
                parmsUnlockResources.lockDilemmaHandler.currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma;

                // unlock
                Result = FilesystemClient.DefaultInstance.UnlockResources(dispatcher, parmsUnlockResources, new SubProgressMonitor(monitor, 40));
                // True unless the server result reports cancellation.
                return !Result.Cancelled;
            }
            finally
            {
                // The final 5 units are reported on every exit, including the early return and
                // exceptions.
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds, but does not send, one unlock entry for every stream and resource pair; no flow
        /// lookup is done and no dilemma handler is set. Returns null when either array is null or
        /// their product is zero.
        /// </summary>
        public static ParmsUnlockResources Run(Dispatcher dispatcher, ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams, IProgressMonitor monitor)
        {
            if (resources == null || streams == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 100);
            monitor.Worked(5);
            try
            {
                // Convert selection to parameters
                ParmsUnlock[] parmsUnlock = new ParmsUnlock[resources.Length * streams.Length];
                // Every pair fills a slot, so unlike the other paths no resize is needed.
                int index = 0;
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 30);
                try
                {
                    // One unit per pair; for example 3 resources and 2 streams give 6 units.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, resources.Length * streams.Length);
                    // Streams form the outer loop, so entries are grouped by stream in the
                    // returned array.
                    foreach (WorkspaceWrapper stream in streams)
                    {
                        foreach (ResourcePropertiesDTO resource in resources)
                        {
                            ParmsUnlock parms = new ParmsUnlock();
                            parms.workspace = new ParmsWorkspace();
                            parms.workspace.repositoryUrl = stream.RepositoryURL;
                            parms.workspace.workspaceItemId = stream.ItemId;
                            // Each resource must have a non-null Share, since its component and
                            // repository ids are read from it.
                            parms.componentItemId = resource.Share.ComponentItemId;
                            parms.versionable = new ParmsVersionable();
                            parms.versionable.itemId = resource.ItemId;
                            parms.versionable.versionableItemType = "file";

                            // The repository is looked up by the share's repository id; when none
                            // is found, the entry is sent without a source workspace.
                            ITeamRepository currentTeamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(resource.Share.RepositoryId);
                            if (currentTeamRepo != null)
                            {
                                parms.contributorItemId = null;
                                // The share's context item is taken as the source workspace,
                                // addressed by the found repository's URI.
                                string sourceWorkspaceId = resource.Share.ContextItemId;
                                if (!string.IsNullOrEmpty(sourceWorkspaceId))
                                {
                                    ParmsWorkspace parmsSourceWorkspace = new ParmsWorkspace();
                                    parmsSourceWorkspace.repositoryUrl = currentTeamRepo.ConnectionInfo.RepositoryURI;
                                    parmsSourceWorkspace.workspaceItemId = sourceWorkspaceId;
                                    parms.sourceWorkspace = parmsSourceWorkspace;
                                }
                            }

                            parmsUnlock[index++] = parms;
                            subMonitor.Worked(1);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // return if nothing to unlock
                if (parmsUnlock.Length == 0)
                {
                    // Reached only when resources or streams is an empty array.
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);
                // The result carries only the locks; the caller is responsible for any dilemma
                // handler and for sending it.
                return new ParmsUnlockResources() { locks = parmsUnlock };
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Uses the workspace's default outgoing flow to find each file's target.
        /// </summary>
        public UnlockResourcesResultDTO RunInDefaultFlowTarget(IList<string> resourcesFullPath, IProgressMonitor monitor)
        {
            return Run(resourcesFullPath, true, monitor);
        }

        /// <summary>
        /// Uses the workspace's current outgoing flow to find each file's target.
        /// </summary>
        public UnlockResourcesResultDTO Run(IList<string> resourcesFullPath, IProgressMonitor monitor)
        {
            return Run(resourcesFullPath, false, monitor);
        }

        /// <summary>
        /// Fetches properties for the paths, resolves each file's target stream, and sends one
        /// unlock request. Returns null when nothing is fetched or no file resolves; the Result
        /// property is not set by this path.
        /// </summary>
        private UnlockResourcesResultDTO Run(IList<string> resourcesFullPath, bool defaultFlow, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 100);
            monitor.Worked(5);
            try
            {
                // 20 units for the properties fetch; a null or empty answer ends the operation
                // with null.
                ResourcesDTO resourcesDTO = GetResourcesDTO(resourcesFullPath, new SubProgressMonitor(monitor, 20));
                if (resourcesDTO == null || resourcesDTO.ResourceProperties == null || resourcesDTO.ResourceProperties.Length == 0)
                {
                    return null;
                }

                // Convert selection to parameters
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 30);
                // Sized for every fetched resource and trimmed after the loop to the files that
                // resolved.
                ParmsUnlock[] parmsUnlock = new ParmsUnlock[resourcesDTO.ResourceProperties.Length];
                int index = 0;
                try
                {
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10 * resourcesDTO.ResourceProperties.Length);
                    foreach (ResourcePropertiesDTO resourceProperties in resourcesDTO.ResourceProperties)
                    {
                        string flowTargetRepositoryUrl;
                        // The out value is the repository URL of the matching flow entry, and it
                        // becomes the lock's repository.
                        string flowTargetStreamId = GetFlowTargetStreamId(resourceProperties, defaultFlow, out flowTargetRepositoryUrl, new SubProgressMonitor(subMonitor, 8));
                        if (!string.IsNullOrEmpty(flowTargetStreamId))
                        {
                            ParmsUnlock parms = new ParmsUnlock();
                            parms.workspace = new ParmsWorkspace();
                            // use the flow target to lock repo/workspace id
                            parms.workspace.repositoryUrl = flowTargetRepositoryUrl;
                            parms.workspace.workspaceItemId = flowTargetStreamId;
                            // component id
                            parms.componentItemId = resourceProperties.Share.ComponentItemId;
                            // file item id
                            parms.versionable = new ParmsVersionable();
                            parms.versionable.itemId = resourceProperties.ItemId;
                            parms.versionable.versionableItemType = "file";

                            parms.contributorItemId = null;
                            // The source workspace comes from the share's context item, in the
                            // share's own repository rather than the flow target's.
                            string sourceWorkspaceId = resourceProperties.Share.ContextItemId;
                            if (!string.IsNullOrEmpty(sourceWorkspaceId))
                            {
                                ParmsWorkspace parmsSourceWorkspace = new ParmsWorkspace();
                                // The source workspace is in the share's repository.
                                parmsSourceWorkspace.repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resourceProperties.Share.RepositoryId);
                                parmsSourceWorkspace.workspaceItemId = sourceWorkspaceId;
                                parms.sourceWorkspace = parmsSourceWorkspace;
                            }


                            parmsUnlock[index++] = parms;
                            subMonitor.Worked(2);
                            ProgressMonitorUtil.CheckCancel(subMonitor);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // Trims unfilled slots left by files without a stream target.
                Array.Resize(ref parmsUnlock, index);
                // return if nothing to unlock
                if (parmsUnlock.Length == 0)
                {
                    // No file resolved, so no server request is made.
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // setup
                ParmsUnlockResources parmsUnlockResources = new ParmsUnlockResources();
                parmsUnlockResources.locks = parmsUnlock;
                // Initialize the lock dilemma handler.
                parmsUnlockResources.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                // Setup dilemma behavior from our own behavior.
                parmsUnlockResources.lockDilemmaHandler.currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma;

                // unlock
                return FilesystemClient.DefaultInstance.UnlockResources(dispatcher, parmsUnlockResources, new SubProgressMonitor(monitor, 40));
            }
            finally
            {
                // Reports the final 5 units on every exit path.
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Copies the paths into a request array and posts a properties fetch with computeFully
        /// false; 2 units go to getting the client and 8 to the fetch.
        /// </summary>
        private static ResourcesDTO GetResourcesDTO(IList<string> resourcesFullPaths, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ParmsResourceProperties parmsResourceProperties = new ParmsResourceProperties();
                parmsResourceProperties.fullResourcePaths = new string[resourcesFullPaths.Count];
                resourcesFullPaths.CopyTo(parmsResourceProperties.fullResourcePaths, 0);
                parmsResourceProperties.computeFully = false;
                return client.postFetchResourceProperties(parmsResourceProperties, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Prefers the outgoing target already held in the component's sync DTO; otherwise reads
        /// the workspace's current outgoing flow. In both cases the target must then be confirmed
        /// as a stream, and null is returned when the repository URL or target id is missing.
        /// </summary>
        private static string GetFlowTargetStreamId(FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            if (wrapper == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_UnlockingFile, wrapper.Name), 10);
            try
            {
                // Get flow target repository url and workspace id by using the default flow
                string flowTargetRepositoryUrl = null;
                string flowTargetStreamId = null;
                if (wrapper.ComponentWrapper != null && wrapper.ComponentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                {
                    com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentSyncDTO = wrapper.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                    flowTargetStreamId = componentSyncDTO.TargetOutgoingWorkspaceItemId;
                    flowTargetRepositoryUrl = componentSyncDTO.TargetOutgoingRepositoryUrl;
                    // Consumes the same 4 units the else branch gives its sub monitor, keeping the
                    // total at 10.
                    monitor.Worked(4);
                }
                else
                {
                    // Always the current outgoing flow here, not the default one.
                    flowTargetStreamId = GetFlowTargetId(wrapper.Name, wrapper.RepositoryURL, wrapper.WorkspaceId, false, out flowTargetRepositoryUrl, new SubProgressMonitor(monitor, 4));
                }

                if (!string.IsNullOrEmpty(flowTargetRepositoryUrl) && !string.IsNullOrEmpty(flowTargetStreamId))
                {
                    // Get outgoing target stream
                    return GetFlowTargetStreamId(wrapper.Name, flowTargetRepositoryUrl, flowTargetStreamId, new SubProgressMonitor(monitor, 6));
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Requires a Share and a repository URL for its repository id; otherwise returns null. The
        /// out parameter receives the flow entry's repository URL, which may be set even when null
        /// is returned.
        /// </summary>
        private static string GetFlowTargetStreamId(ResourcePropertiesDTO propertiesDTO, bool defaultFlow, out string flowTargetWorkspaceUri, IProgressMonitor monitor)
        {
            // Assigned first so the out parameter has a value on every return path, including a
            // null Share.
            flowTargetWorkspaceUri = null;
            string fileName = Path.GetFileName(propertiesDTO.FullPath);
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_UnlockingFile, fileName), 10);
            try
            {
                // Use the flow target
                if (propertiesDTO.Share != null)
                {
                    string flowTargetRepositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(propertiesDTO.Share.RepositoryId);
                    if (flowTargetRepositoryUrl != null)
                    {
                        // Get flow target repository url and workspace id by using the default flow
                        // The out value is the flow entry's repository URL, and it is used for the
                        // stream lookup.
                        string flowTargetStreamId = GetFlowTargetId(fileName, flowTargetRepositoryUrl, propertiesDTO.Share.ContextItemId, defaultFlow, out flowTargetWorkspaceUri, new SubProgressMonitor(monitor, 4));
                        if (!string.IsNullOrEmpty(flowTargetWorkspaceUri) && !string.IsNullOrEmpty(flowTargetStreamId))
                        {
                            // Get outgoing target stream
                            return GetFlowTargetStreamId(fileName, flowTargetWorkspaceUri, flowTargetStreamId, new SubProgressMonitor(monitor, 6));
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
        /// Reads the workspace details and returns the target id of the first flow entry that
        /// matches. With defaultFlow true the entry must be the default outgoing flow, with false
        /// the current outgoing flow; &amp;&amp; binds before ||, so each side pairs one flag with
        /// one property.
        /// </summary>
        private static string GetFlowTargetId(string fileName, string repositoryUrl, string workspaceId, bool defaultFlow, out string targetRepositoryUrl, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_UnlockingFile, fileName), 10);
            try
            {
                // Stays null when no entry matches, so callers see both values empty together.
                targetRepositoryUrl = null;
                string targetId = null;
                WorkspaceDetailsDTO workspaceDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, workspaceId, false, true, new SubProgressMonitor(monitor, 8));
                if (workspaceDTO != null && workspaceDTO.FlowEntries != null)
                {
                    foreach (WorkspaceFlowEntryDTO flowEntryDTO in workspaceDTO.FlowEntries)
                    {
                        if (defaultFlow && flowEntryDTO.DefaultOutgoingFlow || !defaultFlow && flowEntryDTO.CurrentOutgoingFlow)
                        {
                            targetRepositoryUrl = flowEntryDTO.RepositoryURL;
                            targetId = flowEntryDTO.WorkspaceItemId;
                            // The first matching entry wins; later entries are not examined.
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(targetId))
                {
                    // Only a warning is traced; the caller treats the null or empty id as a file
                    // to skip.
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("UnockResourcesOperation.GetFlowTargetId(): Cound not get flow target for resource {0}.", fileName));
                }
                return targetId;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Loads the target's details and returns its item id only when it is a stream; a
        /// non-stream target is traced as a warning and yields null, as do missing details.
        /// </summary>
        static string GetFlowTargetStreamId(string fileName, string repositoryUrl, string flowTargetId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                WorkspaceDetailsDTO flowTargetDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, flowTargetId, false, true, new SubProgressMonitor(monitor, 8));
                if (flowTargetDTO != null)
                {
                    if (flowTargetDTO.Stream)
                    {
                        // Returns the id from the fetched details rather than the flowTargetId
                        // argument.
                        return flowTargetDTO.ItemId;
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("UnlockResourcesOperation.GetFlowTargetStreamId(): Flow target {0} for resource {1} is not a stream.", flowTargetDTO.Name, fileName));
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion
    }
}
