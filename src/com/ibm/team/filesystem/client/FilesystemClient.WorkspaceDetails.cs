/*
 * Creates workspaces and streams through the filesystem REST client and reads back workspace
 * details. Creation happens in two steps: a post request makes the workspace, and when a seed
 * workspace or baseline ids are given, a put request on the new item sets flow targets and adds
 * components seeded from them. The stream paths then resolve the owning project area, either
 * directly or through a team area lookup, and load the stream working copy; the workspace path
 * loads the workspace working copy. The GetWorkspaceDetails overloads all funnel into one request
 * that retries once after re-authentication and throws if errors remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {
        /// <summary>
        /// Creates a stream, or a workspace when isStream is false, then resolves its project area
        /// and returns the loaded stream. Progress is 10 units up front, 40 for creation, 30 for
        /// the owner lookup and 10 in the finally block, which is 90 of the 100 begun; Done closes
        /// the rest.
        /// </summary>
        private StreamWorkingCopy CreateStream(ITeamRepository repository, String workspaceName, String workspaceDescription, bool isStream,
            String ownerId, String ownerType, Workspace seedWorkspace, List<String> componentIds, ITeamRepository componentSourceRepo, bool duplicateFlag, String exclusiveFileLockPatterns, IProgressMonitor monitor)
        {

            String message = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
            // The monitor returned by BeginWork replaces the parameter, so every later Worked call
            // and sub-monitor counts against the 100 units begun here.
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                monitor.Worked(10);

                // Visibility is passed as null, so no read scope is sent for the stream;
                // componentSourceRepo supplies the repository URL of the seed, which may differ
                // from the target repository.
                WorkspaceDetailsDTO newWorkspaceDTO = CreateWorkspaceDetails(repository, workspaceName,
                    workspaceDescription, isStream, ownerId, ownerType, null, seedWorkspace,
                    duplicateFlag, componentIds,
                    componentSourceRepo, exclusiveFileLockPatterns,
                    new SubProgressMonitor(monitor, 40));
                return AddStreamVisibilityAndOwner(repository, newWorkspaceDTO, ownerId, ownerType, new SubProgressMonitor(monitor, 30));
            }
            finally
            {
                // The finally block runs on success and on exception, so the monitor is closed
                // even when creation or the owner lookup throws.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Resolves the project area that owns the new item and loads it as a stream working copy
        /// through that project area. No visibility is changed here. ownerType must not be null,
        /// since Equals is called on it.
        /// </summary>
        private StreamWorkingCopy AddStreamVisibilityAndOwner(ITeamRepository repository, WorkspaceDetailsDTO newWorkspaceDTO,
            String ownerId, String ownerType, IProgressMonitor monitor)
        {
            // The caller's workspace name is not passed in, so the progress message is formatted
            // with an empty name.
            String message = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, string.Empty);
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);

            try
            {
                monitor.Worked(10);
                String projectAreaId = null;
                // A project area owner is used as is; any other owner type is treated as a team
                // area and mapped to its project area.
                if (ownerType.Equals(ScmClient.PROJECT_AREA))
                {
                    projectAreaId = ownerId;
                }
                else
                {
                    // The team area id goes in as a one-element list, and only the first returned
                    // process area is used. If no process area comes back, projectAreaId stays
                    // null and is passed on unchanged to the project area lookup.
                    List<String> itemIds = new List<String>();
                    itemIds.Add(ownerId);
                    ScmProcessAreaResult values = ScmClient.DefaultInstance.GetTeamAreaDetails(repository, itemIds,
                        new SubProgressMonitor(monitor, 10));
                    if (values.ProcessAreas != null && values.ProcessAreas.Length > 0)
                    {
                        projectAreaId = values.ProcessAreas[0].ProjectAreaId;
                    }
                }
                ProjectAreaWorkingCopy projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, projectAreaId,
                    new SubProgressMonitor(monitor, 20));

                // The stream is fetched by the item id that the server assigned in the creation
                // response.
                return GetStream(projectArea, newWorkspaceDTO.ItemId, true, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Convenience overload that uses the target repository as the source repository, so the
        /// seed workspace is assumed to live in the same repository as the new item.
        /// </summary>
        private WorkspaceDetailsDTO CreateWorkspaceDetails(ITeamRepository repository, String workspaceName, String workspaceDescription, bool isStream, String ownerId,
            String ownerType, VisibilityData visibility, Workspace seedWorkspace, bool duplicateFlag, List<String> componentIds,
            String exclusiveFileLockPatterns, IProgressMonitor monitor)
        {
            return CreateWorkspaceDetails(repository, workspaceName, workspaceDescription, isStream, ownerId, ownerType,
                 visibility, seedWorkspace, duplicateFlag, componentIds, repository, exclusiveFileLockPatterns, monitor);
        }
        /**
	     * Content based create workspace and copy supports duplicating components
	     *
	     * Source is used to copy the component configurations to the workspace.
	     *
	     * @param repository
	     * @param workspaceName
	     * @param ownerId
	     * @param seedWorkspace
	     * @param duplicateFlag
	     * @param componentIds
	     * @param sourceRepository
	     * @param monitor
	     * @return
	     * @throws TeamRepositoryException
	     */
        private WorkspaceDetailsDTO CreateWorkspaceDetails(ITeamRepository repository, String workspaceName, String workspaceDescription, bool isStream, String ownerId,
            String ownerType, VisibilityData visibility, Workspace seedWorkspace, bool duplicateFlag, List<String> componentIds, ITeamRepository sourceRepository,
            String exclusiveFileLockPatterns, IProgressMonitor monitor)
        {

            // The progress text names a stream or a workspace according to isStream.
            String message = string.Format(FilesystemClientResources.FilesystemClient_operation_create_workspace, workspaceName);
            if (isStream)
            {
                message = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                // The REST client is fetched on each call, with 10 progress units reserved for it.
                IFilesystemRestClient webClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                    new SubProgressMonitor(monitor, 10));
                ParmsPostWorkspace postWorkspace = new ParmsPostWorkspace();
                postWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                postWorkspace.name = workspaceName;
                // A null description leaves the field unset in the request instead of sending a
                // null value.
                if (workspaceDescription != null)
                {
                    postWorkspace.description = workspaceDescription;
                }
                postWorkspace.isStream = isStream;
                // Owner id and type are only sent for streams; for a workspace they are ignored by
                // this request.
                if (isStream)
                {
                    postWorkspace.processAreaId = ownerId;
                    postWorkspace.processAreaType = ownerType;
                }

                // A read scope is sent only when visibility is given, and defer_to is set only for
                // the contributor-owned project scope and the access group scope. For example, an
                // access group visibility with defers-to item X sends scope plus defer_to X; any
                // other scope sends the scope alone.
                if (visibility != null)
                {
                    postWorkspace.readScope = new ParmsReadScope();
                    postWorkspace.readScope.scope = visibility.Visibility;
                    if (postWorkspace.readScope.scope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) ||
                        postWorkspace.readScope.scope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        postWorkspace.readScope.defer_to = visibility.DefersToItemId;
                    }
                }
                // The seed reference uses the source repository URL and the seed's item id, and it
                // is built whenever a seed workspace exists, because the put step below needs it
                // even when no duplicate is made.
                ParmsWorkspace seed = null;
                if (seedWorkspace != null)
                {
                    seed = new ParmsWorkspace();
                    seed.repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI;
                    seed.workspaceItemId = seedWorkspace.ItemId;
                }

                // Only a duplicate attaches the seed to the post request; otherwise the post
                // creates an empty item and content is added by the put request below.
                if (duplicateFlag)
                {
                    postWorkspace.seed = seed;
                }
                postWorkspace.autoFileLockPatterns = exclusiveFileLockPatterns;

                // First server round trip. The returned DTO is replaced by the put result if a
                // seed workspace was given.
                WorkspaceDetailsDTO createdWorkspace = webClient.postWorkspace(postWorkspace, new SubProgressMonitor(monitor, 20));
                // The second step runs only with a seed workspace. The put request addresses the
                // newly created item in the target repository, not the source repository.
                if (seedWorkspace != null)
                {
                    ParmsPutWorkspace putWorkspace = new ParmsPutWorkspace();
                    ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                    parmsWorkspace.workspaceItemId = createdWorkspace.ItemId;
                    parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    putWorkspace.workspace = parmsWorkspace;

                    // Flow targets are changed only for workspaces; for a stream the put request
                    // carries at most the component changes.
                    if (!isStream)
                    {
                        if (duplicateFlag)
                        {
                            //If we are duplicating we need to remove the other flow targets and only use the seed as a flow target 
                            //This also establishes the flow
                            WorkspaceFlowEntryDTO[] seedWorkspaceFlowEntries = GetWorkspaceDetails(seed.repositoryUrl,
                                seed.workspaceItemId, false, false, true, false, new SubProgressMonitor(monitor, 20)).FlowEntries;
                            // The flag starts true and turns false only when the seed itself
                            // appears among its own flow entries. With no entries at all it stays
                            // true, so no flow targets are copied and the seed is listed for
                            // removal.
                            bool removeSeedFromFlowTargets = true; //REST API automatically will flow to the associated workspaces that are passed in.
                            //However, other flow targets are not removed.  This keeps track of this and adds the seed to the remove list if necessary.
                            if (seedWorkspaceFlowEntries != null && seedWorkspaceFlowEntries.Length > 0)
                            {
                                // The array is sized to the seed's entries and filled in the same
                                // order by a running index.
                                putWorkspace.flowTargets = new ParmsFlowTargetChange[seedWorkspaceFlowEntries.Length];
                                int index = 0;
                                foreach (WorkspaceFlowEntryDTO dto in seedWorkspaceFlowEntries)
                                {
                                    ParmsWorkspace flowWorkspace = new ParmsWorkspace();
                                    flowWorkspace.workspaceItemId = dto.WorkspaceItemId;
                                    flowWorkspace.repositoryUrl = dto.RepositoryURL;

                                    //We have to set the following: incomming flow direction, default flow direction (current seed's direction), defaultFlowDirection (snapshot's setting),
                                    //currentFlowDirection (just to preserve the workspace, not sure as we don't allow you to see this value a populate it usually), flow to, flow from preservations
                                    if (dto.WorkspaceItemId.Equals(seedWorkspace.ItemId))
                                    {
                                        removeSeedFromFlowTargets = false;
                                    }
                                    ParmsFlowTargetChange flowTargetChangesDTO = new ParmsFlowTargetChange();
                                    flowTargetChangesDTO.workspace = new ParmsWorkspace();
                                    flowTargetChangesDTO.workspace = flowWorkspace;
                                    // Maps the two flow flags to a direction string: both set
                                    // gives "incoming_outgoing", only incoming gives "incoming",
                                    // only outgoing gives "outgoing", and neither gives null.
                                    flowTargetChangesDTO.flowDirection = (dto.IncomingFlow && dto.OutgoingFlow ? "incoming_outgoing" :(dto.IncomingFlow ? "incoming" :
                                        (dto.OutgoingFlow ? "outgoing" : null)));
                                    putWorkspace.flowTargets[index++] = flowTargetChangesDTO;
                                    // The same ParmsWorkspace object is used as the flow target
                                    // and for each current or default slot. If several entries
                                    // carry the same flag, the last one in the loop wins.
                                    if (dto.CurrentIncomingFlow)
                                    {
                                        putWorkspace.currentIncomingFlowTarget = flowWorkspace;
                                    }
                                    if (dto.CurrentOutgoingFlow)
                                    {
                                        putWorkspace.currentOutgoingFlowTarget = flowWorkspace;
                                    }
                                    if (dto.DefaultIncomingFlow)
                                    {
                                        putWorkspace.defaultIncomingFlowTarget = flowWorkspace;
                                    }
                                    if (dto.DefaultOutgoingFlow)
                                    {
                                        putWorkspace.defaultOutgoingFlowTarget = flowWorkspace;
                                    }
                                }
                            }
                            // When the seed was not among its own flow entries, it is removed from
                            // the new workspace, so the duplicate's flow targets match the seed's
                            // list instead of also including the seed.
                            if (removeSeedFromFlowTargets)
                            {
                                putWorkspace.flowTargetsToRemove = new ParmsWorkspace[] { seed };
                            }
                        }
                        else
                        {
                            //The same flow target is made the current, outgoing, incoming, and default flow target in this use case.
                            putWorkspace.defaultIncomingFlowTarget = seed;
                            // All four slots share the one seed reference built above, so the new
                            // workspace points at its seed for both directions.
                            putWorkspace.defaultOutgoingFlowTarget = seed;
                            putWorkspace.currentIncomingFlowTarget = seed;
                            putWorkspace.currentOutgoingFlowTarget = seed;
                            //REST API automatically establishes the flow to the associated workspaces that are passed in, but for add new we need to explicitly establish it
                            ParmsFlowTargetChange baseFlowTargetChangesDTO = new ParmsFlowTargetChange();
                            baseFlowTargetChangesDTO.workspace = seed;
                            // Sent as the only entry of the flow target list, with both directions
                            // enabled.
                            baseFlowTargetChangesDTO.flowDirection = "incoming_outgoing";
                            putWorkspace.flowTargets = new ParmsFlowTargetChange[] { baseFlowTargetChangesDTO };

                        }
                    }

                    //Add all config elements when it isn't a duplicate (add new, always add all of the flow targets,) or
                    //when it is a duplicate and configuration ids are passed in.
                    if (!duplicateFlag && componentIds != null && componentIds.Count > 0)
                    {
                        List<ParmsComponentChange> componentList = new List<ParmsComponentChange>();
                        foreach (String componentId in componentIds)
                        {
                            ParmsComponentChange componentChangesDTO = new ParmsComponentChange();
                            // Each component is added as its own change, seeded from the whole
                            // seed workspace in the source repository rather than from a baseline.
                            componentChangesDTO.cmd = ADD_COMPONENT;
                            componentChangesDTO.componentItemId = componentId;
                            ParmsComponentSeed seedDTO = new ParmsComponentSeed();
                            seedDTO.itemId = seedWorkspace.ItemId;
                            seedDTO.itemTypeId = WORKSPACE;
                            seedDTO.repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI;

                            componentChangesDTO.seed = seedDTO;
                            componentList.Add(componentChangesDTO);
                        }
                        ParmsConfigurationChanges changesDTO = new ParmsConfigurationChanges();
                        changesDTO.components = componentList.ToArray();
                        // hierarchicalOperation is set to true on the change set for every
                        // component list built here.
                        changesDTO.hierarchicalOperation = true;
                        putWorkspace.configurationChanges = changesDTO;
                    }
                    // The put result replaces the post result, so the caller receives the
                    // workspace as it is after flow targets and components were applied.
                    createdWorkspace = webClient.postPutWorkspace(putWorkspace,
                        new SubProgressMonitor(monitor, 20)).Workspace;
                }
                return createdWorkspace;
            }
            finally
            {
                // Only Done is called here, so any units not reported by the sub-monitors are
                // closed off when the method exits.
                monitor.Done();
            }
        }

        /**Create a stream from a baseline set*/
        public StreamWorkingCopy CreateStreamFromSnapshot(ITeamRepository repository, String workspaceName, String workspaceDescription, String ownerId,
            String ownerType, BaselineSet baselineSet, IProgressMonitor monitor)
        {
            // Collects the item ids of the set's baselines in array order and forwards to the
            // list-based path as a stream. A null baseline set throws when its Baselines are read.
            IBaselineHandle[] baselineHandles = baselineSet.Baselines;
            List<String> baselineIds = new List<String>();
            foreach (IBaselineHandle baseline in baselineHandles)
            {
                baselineIds.Add(baseline.ItemId);
            }
            return CreateStreamFromSnapshot(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, baselineIds, monitor);
        }

        /**Create a stream from a list of baseline UUIDs*/
        public StreamWorkingCopy CreateStreamFromSnapshot(ITeamRepository repository, String workspaceName, String workspaceDescription, String ownerId,
            String ownerType, List<String> baselineIds, IProgressMonitor monitor)
        {
            // Forwards with isStream set to true, so the owner id and type are sent as the
            // stream's process area.
            return CreateStreamFromSnapshot(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, baselineIds, monitor);
        }

        /// <summary>
        /// The monitor is passed directly, not as a sub-monitor, to the snapshot creation, whose
        /// own sub-monitors take 10, 30, 10 and 20 units. With baselines present the total is 10 +
        /// 70 + 10 + 10 = 100.
        /// </summary>
        private StreamWorkingCopy CreateStreamFromSnapshot(ITeamRepository repository, String workspaceName, String workspaceDescription, bool isStream,
            String ownerId, String ownerType, List<String> baselineIds, IProgressMonitor monitor)
        {

            String message = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                monitor.Worked(10);
                // Visibility is null on this path; the stream gets an owner instead of a read
                // scope.
                WorkspaceDetailsDTO newWorkspaceDTO = CreateWorkspaceDetailsFomSnapshot(repository, isStream,
                    workspaceName, workspaceDescription, ownerId, ownerType, null, baselineIds,
                    monitor);
                // The owner lookup resolves the project area from ownerId and ownerType and loads
                // the stream from it.
                return AddStreamVisibilityAndOwner(repository, newWorkspaceDTO, ownerId, ownerType, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /**Create a workspace from a baseline set*/
        public WorkspaceWorkingCopy CreateWorkspaceFromSnapshot(ITeamRepository repository, String workspaceName, String workspaceDescription, VisibilityData visibility,
            BaselineSet baselineSet, IProgressMonitor monitor)
        {
            // Same baseline-id collection as the stream variant, but the result is created as a
            // workspace with no owner.
            IBaselineHandle[] baselineHandles = baselineSet.Baselines;
            List<String> baselineIds = new List<String>();
            foreach (IBaselineHandle baseline in baselineHandles)
            {
                baselineIds.Add(baseline.ItemId);
            }
            // isStream is false, and owner id and type are null, so only visibility shapes the
            // post request.
            return CreateWorkspaceFromSnapshot(repository, workspaceName, workspaceDescription, false, null, null, visibility, baselineIds, monitor);
        }

        /**Create a workspace from a list of baseline UUIDs*/
        public WorkspaceWorkingCopy CreateWorkspaceFromSnapshot(ITeamRepository repository, String workspaceName, String workspaceDescription, VisibilityData visibility,
            List<String> baselineIds, IProgressMonitor monitor)
        {
            return CreateWorkspaceFromSnapshot(repository, workspaceName, workspaceDescription, false, null, null, visibility, baselineIds, monitor);
        }

        /// <summary>
        /// Progress accounting matches the stream variant: 10 up front, up to 70 inside the
        /// snapshot creation through the shared monitor, 10 for loading the workspace and 10 in the
        /// finally block.
        /// </summary>
        private WorkspaceWorkingCopy CreateWorkspaceFromSnapshot(ITeamRepository repository, String workspaceName, String workspaceDescription, bool isStream,
            String ownerId, String ownerType, VisibilityData visibility, List<String> baselineIds,
            IProgressMonitor monitor)
        {

            String message = string.Format(FilesystemClientResources.FilesystemClient_operation_create_workspace, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 100);
            try
            {
                monitor.Worked(10);
                WorkspaceDetailsDTO newWorkspaceDTO = CreateWorkspaceDetailsFomSnapshot(repository, isStream,
                    workspaceName, workspaceDescription, ownerId, ownerType, visibility, baselineIds,
                    monitor);
                // The workspace is loaded by the item id the server returned after the post and
                // any put.
                return GetWorkspace(repository, newWorkspaceDTO.ItemId, true, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Posts a new workspace or stream, then adds one component per baseline, each seeded from
        /// that baseline. It has no BeginWork or finally block of its own and reports work through
        /// sub-monitors of the caller's monitor. Unlike CreateWorkspaceDetails, a stream never gets
        /// a read scope here, because visibility is only checked when isStream is false.
        /// </summary>
        private WorkspaceDetailsDTO CreateWorkspaceDetailsFomSnapshot(ITeamRepository repository, bool isStream, String workspaceName, String workspaceDescription,
            string ownerId, String ownerType, VisibilityData visibility, List<String> baselineIds,
            IProgressMonitor monitor)
        {
            IFilesystemRestClient webClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                new SubProgressMonitor(monitor, 10));
            ParmsPostWorkspace postWorkspace = new ParmsPostWorkspace();
            postWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            postWorkspace.name = workspaceName;
            if (workspaceDescription != null)
            {
                postWorkspace.description = workspaceDescription;
            }
            postWorkspace.isStream = isStream;
            if (isStream)
            {
                postWorkspace.processAreaId = ownerId;
                postWorkspace.processAreaType = ownerType;
            }
            else if (visibility != null)
            {
                // defer_to is added only for the contributor-owned project scope and the access
                // group scope, as on the seed path.
                postWorkspace.readScope = new ParmsReadScope() { scope = visibility.Visibility };
                if (postWorkspace.readScope.scope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) ||
                    postWorkspace.readScope.scope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                {
                    postWorkspace.readScope.defer_to = visibility.DefersToItemId;
                }
            }

            // First round trip, which creates the item. Without baseline ids this result is
            // returned as is.
            WorkspaceDetailsDTO createdWorkspace = webClient.postWorkspace(postWorkspace, new SubProgressMonitor(monitor, 30));
            // A null or empty baseline list skips the put request entirely.
            if (baselineIds != null && baselineIds.Count > 0)
            {
                ParmsPutWorkspace putWorkspace = new ParmsPutWorkspace();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.workspaceItemId = createdWorkspace.ItemId;
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                putWorkspace.workspace = parmsWorkspace;
                // Baseline ids are resolved against the target repository. Only the baselines
                // reported in the repository are used, so the number of components can be smaller
                // than the number of ids passed in.
                BaselineDTO[] baselines = GetBaselines(repository, baselineIds,
                    new SubProgressMonitor(monitor, 10)).BaselinesInRepository;
                // With no resolved baselines the put request is still sent, but it carries only
                // the workspace reference and no configuration changes.
                if (baselines.Length > 0)
                {
                    ParmsConfigurationChanges changesDTO = new ParmsConfigurationChanges();
                    List<ParmsComponentChange> componentList = new List<ParmsComponentChange>();
                    foreach (BaselineDTO baseline in baselines)
                    {
                        ParmsComponentChange componentChangesDTO = new ParmsComponentChange();
                        componentChangesDTO.cmd = ADD_COMPONENT;
                        // The component comes from the baseline itself, so two baselines of the
                        // same component produce two add changes for that component.
                        componentChangesDTO.componentItemId = baseline.ComponentItemId;
                        ParmsComponentSeed seedDTO = new ParmsComponentSeed();
                        seedDTO.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                        seedDTO.itemId = baseline.ItemId;
                        // The seed is typed as a baseline in the target repository, unlike the
                        // seed path, which seeds from a workspace in the source repository.
                        seedDTO.itemTypeId = BASELINE;
                        componentChangesDTO.seed = seedDTO;
                        componentList.Add(componentChangesDTO);
                    }
                    changesDTO.components = componentList.ToArray();
                    changesDTO.hierarchicalOperation = true;
                    putWorkspace.configurationChanges = changesDTO;
                }
                // The put result replaces the post result so the returned DTO reflects the added
                // components.
                createdWorkspace = webClient.postPutWorkspace(putWorkspace,
                    new SubProgressMonitor(monitor, 20)).Workspace;
            }
            return createdWorkspace;
        }


        /// <summary>
        /// Overload without the component hierarchy flag; it forwards through the repository-based
        /// overload, which also turns off the sandbox subfolder.
        /// </summary>
        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, String workspaceID, bool includeComponents,
            bool includeFlowTargets, IProgressMonitor monitor)
        {
            return GetWorkspaceDetails(repository, workspaceID, includeComponents, false, includeFlowTargets, monitor);
        }

        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, String workspaceID, bool includeComponents,
                                                       bool includeComponentHierarchy, bool includeFlowTargets, IProgressMonitor monitor)
        {
            // Converts the repository to its URL so every overload reaches the URL-based method.
            return GetWorkspaceDetails(repository.ConnectionInfo.RepositoryURI, workspaceID, includeComponents, includeComponentHierarchy, includeFlowTargets, false, monitor);
        }

        public WorkspaceDetailsDTO GetWorkspaceDetails(String repositoryUrl, String workspaceID, bool includeComponents,
         bool includeFlowTargets, IProgressMonitor monitor)
        {
            // URL-based shortcut with both the component hierarchy and the sandbox subfolder
            // turned off.
            return GetWorkspaceDetails(repositoryUrl, workspaceID, includeComponents, false, includeFlowTargets, false, monitor);
        }

        /// <summary>
        /// Queries one workspace by repository URL and item id. It reports 20 units: 1 at the
        /// start, 2 for the client, 8 for the request, 8 more for a retry and 1 in the finally
        /// block, so all 20 are used only when a retry happens.
        /// </summary>
        public WorkspaceDetailsDTO GetWorkspaceDetails(String repositoryUrl, String workspaceID, bool includeComponents,
                                                       bool includeComponentHierarchy, bool includeFlowTargets, bool includeSandboxSubfolder, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 20);
            try
            {
                monitor.Worked(1);
                // The request always holds exactly one workspace entry, so at most one details
                // result is expected back.
                ParmsGetWorkspace workspace = new ParmsGetWorkspace();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repositoryUrl;
                parmsWorkspace.workspaceItemId = workspaceID;
                workspace.workspace = parmsWorkspace;
                workspace.includeComponents = includeComponents;
                workspace.includeComponentHierarchy = includeComponentHierarchy;
                workspace.includeFlowTargets = includeFlowTargets;
                if (includeComponents)
                {
                    workspace.includeComponentOwner = true;
                    workspace.includeComponentReadScope = true;
                }

                // refresh is set to true on every call, whatever flags the caller passes.
                workspace.refresh = true;
                // Owner and read-scope inclusion end up equal to includeComponents: both true when
                // components are requested and both false otherwise.
                workspace.includeComponentOwner = includeComponents;
                workspace.includeComponentReadScope = includeComponents;
                workspace.includeSandboxSubfolder = includeSandboxSubfolder;

                ParmsGetWorkspaceDetails details = new ParmsGetWorkspaceDetails();
                details.workspaces = new ParmsGetWorkspace[1];
                details.workspaces[0] = workspace;

                IFilesystemRestClient webClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                GetWorkspaceDetailsResultDTO workspaceDetailsResult = webClient.postGetWorkspaceDetails(details,
                    new SubProgressMonitor(monitor, 8));
                // Only the first error is inspected and traced. If it names a repository URL, that
                // repository is looked up and re-authenticated when possible, and then the whole
                // request is sent once more, even when the repository was not found or could not
                // re-authenticate.
                if (workspaceDetailsResult.Errors != null && workspaceDetailsResult.Errors.Length > 0)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error fetching workspace " + workspaceID + " from repository " + repositoryUrl +
                        " " + workspaceDetailsResult.Errors[0].Message);
                    String errorURL = workspaceDetailsResult.Errors[0].RepositoryUrl;
                    if (!(string.IsNullOrEmpty(errorURL)))
                    {
                        //Try to reauthenticate
                        ITeamRepository errorRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(errorURL);
                        if (errorRepo != null && errorRepo.CanReauthenticate())
                        {
                            errorRepo.ReAuthenticate();
                        }
                        workspaceDetailsResult = webClient.postGetWorkspaceDetails(details,
                                                                                   new SubProgressMonitor(monitor, 8));
                    }
                }
                // Errors that remain after the possible retry, or errors without a repository URL,
                // are turned into a TeamRepositoryException with the first error's message.
                if (workspaceDetailsResult.Errors != null && workspaceDetailsResult.Errors.Length > 0)
                {
                    throw new TeamRepositoryException(workspaceDetailsResult.Errors[0].Message);
                }
                // A result is returned only when exactly one details entry came back; a null
                // array, zero entries or more than one entry all give null.
                if (workspaceDetailsResult.WorkspaceDetails != null && workspaceDetailsResult.WorkspaceDetails.Length == 1)
                {
                    return workspaceDetailsResult.WorkspaceDetails[0];
                }
                return null;
            }
            finally
            {
                // The final unit is reported in the finally block, so an exception still advances
                // and closes the monitor.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Requests only the sandbox subfolder option, with components, hierarchy and flow targets
        /// all turned off.
        /// </summary>
        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, String workspaceID, bool includeSandboxSubfolder, IProgressMonitor monitor)
        {
            return GetWorkspaceDetails(repository.ConnectionInfo.RepositoryURI, workspaceID, false, false, false, includeSandboxSubfolder, monitor);

        }
    }
}
