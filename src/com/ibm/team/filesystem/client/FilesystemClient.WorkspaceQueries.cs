/*
 * Fetches workspaces and streams from a repository and wraps them in working copies that carry
 * their read-scope visibility. The fetchers first get the base workspace records from ScmClient,
 * then build one QueryWorkspace per item and batch them through GetWorkspaceDetails, which posts a
 * single REST request and lines the returned details up with the query order. The read scope's
 * defers-to handle is then turned into a display name: process areas through
 * GetProjectAreaDetails, access groups through GetAccessGroups, and for streams the owning project
 * or team area names already in hand. Progress goes through a monitor started with BeginWork, with
 * sub-monitors carved out for each remote call and Done called in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using ParmsGetWorkspace = com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspace;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.process;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.service.rest;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {

        /// <summary>
        /// Returns null when ScmClient finds no workspace, and a working copy without visibility
        /// when the details query yields nothing for it; otherwise the working copy gets a
        /// SourceArtifactVisibility whose defer-to name is filled in when the lookup resolves it.
        /// </summary>
        public WorkspaceWorkingCopy GetWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string workspaceItemId, bool refresh, IProgressMonitor monitor)
        {
            // BeginWork hands back the monitor that all later Worked calls and SubProgressMonitor
            // slices must use, so the parameter is reassigned here.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);

            try
            {
                monitor.Worked(10);

                WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 40));
                // Returning here still runs the finally block, so the monitor is completed even on
                // the not-found path.
                if (workspaceDTO == null)
                {
                    return null;
                }
                Workspace workspace = workspaceDTO.Workspace;

                List<QueryWorkspace> queryList = new List<QueryWorkspace>();
                QueryWorkspace q = new QueryWorkspace(repository.ConnectionInfo.RepositoryURI, workspace.ItemId, false, false);
                queryList.Add(q);

                WorkspaceWorkingCopy wwc = new WorkspaceWorkingCopy(repository, workspace);

                // The batch method returns one slot per query, so with a single query the result
                // has exactly one element.
                WorkspaceDetailsDTO[] details = this.GetWorkspaceDetails(queryList, refresh, new SubProgressMonitor(monitor, 5));

                List<string> itemIds = new List<string>();
                List<string> accessGroupIds = new List<string>();
                // A null slot means the server reported an error for this workspace or sent no
                // matching detail; the working copy is then returned with its visibility left
                // unset.
                WorkspaceDetailsDTO dto = details[0];
                if (dto == null)
                {
                    return wwc;
                }

                // The read scope is dereferenced without a null check here, unlike in GetStream,
                // so the details DTO is expected to always carry one.
                ReadScopeDTO readScopeDTO = dto.ReadScope;
                IAuditableHandle defersTo = readScopeDTO.DefersTo;
                if (defersTo != null)
                {

                    // The handle's runtime type decides which remote lookup resolves its name; a
                    // handle that is neither a process area nor an access group is left without a
                    // name.
                    if (defersTo is IProcessAreaHandle && !itemIds.Contains(defersTo.ItemId))
                    {
                        itemIds.Add(defersTo.ItemId);
                    }
                    else if (defersTo is IAccessGroupHandle && !accessGroupIds.Contains(defersTo.ItemId))
                    {
                        accessGroupIds.Add(defersTo.ItemId);
                    }
                }
                // Despite its name, the map is keyed by item id and holds display names; the
                // visibility step below looks names up by the defers-to item id.
                Dictionary<String, String> nameIdMap = new Dictionary<string, string>();
                if (itemIds.Count > 0)
                {
                    ScmProcessAreaResult paDetails = ScmClient.DefaultInstance.GetProjectAreaDetails(repository, itemIds, new SubProgressMonitor(monitor, 20));
                    if (paDetails != null && paDetails.ProcessAreas != null && paDetails.ProcessAreas.Length > 0)
                    {
                        foreach (ScmProcessArea area in paDetails.ProcessAreas)
                        {
                            // The ContainsKey guard keeps Dictionary.Add from throwing when the
                            // response repeats an id.
                            if (!nameIdMap.ContainsKey(area.ItemId))
                            {
                                nameIdMap.Add(area.ItemId, area.Name);
                            }
                        }
                    }
                }

                if (accessGroupIds.Count > 0)
                {
                    // Access groups are keyed by GroupContextId, so a name is found later only
                    // when that context id equals the handle's ItemId.
                    ScmAccessGroupList agDetails = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupIds, null, new SubProgressMonitor(monitor, 60));
                    if (agDetails != null && agDetails.AccessGroups != null && agDetails.AccessGroups.Length > 0)
                    {
                        foreach (ScmAccessGroup group in agDetails.AccessGroups)
                        {
                            if (!nameIdMap.ContainsKey(group.GroupContextId))
                            {
                                nameIdMap.Add(group.GroupContextId, group.Name);
                            }
                        }
                    }

                }

                // The visibility always gets the read scope and, when present, the defer-to id;
                // the name is added only if one of the lookups above produced it.
                SourceArtifactVisibility sav = new SourceArtifactVisibility(readScopeDTO.ReadScope, (readScopeDTO.DefersTo == null) ? null : readScopeDTO.DefersTo.ItemId);

                if ((readScopeDTO.DefersTo != null) && nameIdMap.ContainsKey(readScopeDTO.DefersTo.ItemId))
                {
                    sav.OptionalDeferToName = nameIdMap[readScopeDTO.DefersTo.ItemId];
                }
                wwc.WorkspaceVisibility = sav;
                return wwc;

            }

            finally
            {
                // Runs on every exit path, including the early null returns, so the monitor is
                // always closed.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Progress budget is 12 units: 1 up front, 5 for the workspace list, 5 for the detail pass
        /// and 1 in the finally block. An empty or null result from ScmClient yields an empty list
        /// without any details request.
        /// </summary>
        public List<WorkspaceWorkingCopy> GetCurrentContributorWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 12);
            try
            {
                List<WorkspaceWorkingCopy> list = new List<WorkspaceWorkingCopy>();
                monitor.Worked(1);

                Workspace[] currentUserWorkspaces = ScmClient.DefaultInstance.GetCurrentContributorWorkspaces(repository, new SubProgressMonitor(monitor, 5));
                if (currentUserWorkspaces == null || currentUserWorkspaces.Length == 0)
                {
                    return list;
                }
                // The detail pass receives a 5-unit sub-monitor and carves its own slices from it.
                return this.getWorkspacesWithDetails(currentUserWorkspaces, repository, new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }


        }

        /// <summary>
        /// Builds one working copy per input workspace, in input order, after a single batched
        /// details request and at most one process-area lookup and one access-group lookup for the
        /// whole set. It does not call BeginWork; its sub-monitors are sliced directly from the
        /// monitor passed in.
        /// </summary>
        public List<WorkspaceWorkingCopy> getWorkspacesWithDetails(Workspace[] workspaces, ITeamRepository repository, IProgressMonitor monitor)
        {
            List<WorkspaceWorkingCopy> list = new List<WorkspaceWorkingCopy>();
            List<QueryWorkspace> queryList = new List<QueryWorkspace>();

            foreach (Workspace currentUserWorkspace in workspaces)
            {

                QueryWorkspace q = new QueryWorkspace(repository.ConnectionInfo.RepositoryURI, currentUserWorkspace.ItemId, false, false);
                queryList.Add(q);
            }

            // Refresh is false here, unlike the one-argument overload of GetWorkspaceDetails,
            // which passes true.
            WorkspaceDetailsDTO[] details = this.GetWorkspaceDetails(queryList, false, new SubProgressMonitor(monitor, 5));

            // Keyed by workspace item id; on duplicate ids the first detail wins, and null slots
            // from errored queries are skipped.
            Dictionary<string, WorkspaceDetailsDTO> detailsMap = new Dictionary<string, WorkspaceDetailsDTO>();

            foreach (WorkspaceDetailsDTO dto in details)
            {
                if (dto != null && !detailsMap.ContainsKey(dto.ItemId))
                {
                    detailsMap.Add(dto.ItemId, dto);
                }
            }

            List<string> itemIds = new List<string>();
            List<string> accessGroupIds = new List<string>();
            // Collects distinct defer-to ids across all workspaces so each kind needs only one
            // remote call, however many workspaces share a process area or access group.
            for (int i = 0; i < workspaces.Length; i++)
            {
                Workspace workspace = workspaces[i];
                WorkspaceDetailsDTO dto = details[i];
                // Relies on GetWorkspaceDetails placing the detail for query i at index i; the
                // ItemId comparison confirms that pairing before the read scope is used.
                if (dto != null && details[i].ItemId.Equals(workspace.ItemId))
                {
                    IAuditableHandle defersTo = dto.ReadScope.DefersTo;
                    if (defersTo != null)
                    {

                        if (defersTo is IProcessAreaHandle && !itemIds.Contains(defersTo.ItemId))
                        {
                            itemIds.Add(defersTo.ItemId);
                        }
                        else if (defersTo is IAccessGroupHandle && !accessGroupIds.Contains(defersTo.ItemId))
                        {
                            accessGroupIds.Add(defersTo.ItemId);
                        }
                    }
                }
            }
            Dictionary<String, String> nameIdMap = new Dictionary<string, string>();
            if (itemIds.Count > 0)
            {
                ScmProcessAreaResult paDetails = ScmClient.DefaultInstance.GetProjectAreaDetails(repository, itemIds, new SubProgressMonitor(monitor, 60));
                if (paDetails != null && paDetails.ProcessAreas != null && paDetails.ProcessAreas.Length > 0)
                {
                    foreach (ScmProcessArea area in paDetails.ProcessAreas)
                    {
                        if (!nameIdMap.ContainsKey(area.ItemId))
                        {
                            nameIdMap.Add(area.ItemId, area.Name);
                        }
                    }
                }
            }
            if (accessGroupIds.Count > 0)
            {
                // Both lookups feed the same map; if a process area and an access group shared an
                // id, the process-area name would be kept because it is added first.
                ScmAccessGroupList agDetails = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupIds, null, new SubProgressMonitor(monitor, 60));
                if (agDetails != null && agDetails.AccessGroups != null && agDetails.AccessGroups.Length > 0)
                {
                    foreach (ScmAccessGroup group in agDetails.AccessGroups)
                    {
                        if (!nameIdMap.ContainsKey(group.GroupContextId))
                        {
                            nameIdMap.Add(group.GroupContextId, group.Name);
                        }
                    }
                }

            }

            // Second pass over the input so the result keeps input order and includes workspaces
            // whose details failed, which simply carry no visibility.
            for (int i = 0; i < workspaces.Length; i++)
            {
                Workspace currentUserWorkspace = workspaces[i];
                WorkspaceWorkingCopy wwc = new WorkspaceWorkingCopy(repository, currentUserWorkspace);

                WorkspaceDetailsDTO detailsDTO;
                // TryGetValue leaves detailsDTO null when the workspace had no detail, which is
                // what the null check below depends on.
                detailsMap.TryGetValue(currentUserWorkspace.ItemId, out detailsDTO);
                if (detailsDTO != null)
                {
                    ReadScopeDTO readScopeDTO = detailsDTO.ReadScope;
                    SourceArtifactVisibility sav = new SourceArtifactVisibility(readScopeDTO.ReadScope, (readScopeDTO.DefersTo == null) ? null : readScopeDTO.DefersTo.ItemId);

                    if ((readScopeDTO.DefersTo != null) && nameIdMap.ContainsKey(readScopeDTO.DefersTo.ItemId))
                    {
                        sav.OptionalDeferToName = nameIdMap[readScopeDTO.DefersTo.ItemId];
                    }
                    wwc.WorkspaceVisibility = sav;
                }
                list.Add(wwc);
            }
            return list;
        }

        /// <summary>
        /// Returns null when ScmClient finds no workspace. The stream's owner must be the given
        /// project area or one of its team areas; otherwise no working copy is built and null is
        /// returned even though details were fetched.
        /// </summary>
        public StreamWorkingCopy GetStream(ProjectAreaWorkingCopy projectArea, string workspaceItemId, bool refresh, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);
            try
            {
                monitor.Worked(10);

                // The project area's Parent is the repository passed to ScmClient and also the
                // source of the repository URI for the query.
                WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(projectArea.Parent, workspaceItemId, new SubProgressMonitor(monitor, 30));
                if (workspaceDTO == null)
                {
                    return null;
                }

                Workspace workspace = workspaceDTO.Workspace;

                List<TeamAreaWorkingCopy> teamAreas = ProcessClient.DefaultInstance.GetTeamAreasForProjectArea(projectArea, new SubProgressMonitor(monitor, 20), false);

                List<QueryWorkspace> queryList = new List<QueryWorkspace>();
                QueryWorkspace q = new QueryWorkspace(projectArea.Parent.ConnectionInfo.RepositoryURI, workspace.ItemId, false, false);
                queryList.Add(q);

                WorkspaceDetailsDTO[] details = this.GetWorkspaceDetails(queryList, refresh, new SubProgressMonitor(monitor, 5));

                StreamWorkingCopy swc = null;
                Dictionary<String, String> nameIdMap = new Dictionary<string, string>();
                // Example: if the owner id equals the project area's id, the stream is parented to
                // the project area and the map is seeded with that area's name, so a read scope
                // deferring to the same area gets its name without another remote call.
                if (workspace.Owner.ItemId.Equals(projectArea.DTO.ItemId))
                {
                    swc = new StreamWorkingCopy(projectArea, workspace);
                    nameIdMap.Add(projectArea.DTO.ItemId, projectArea.DTO.Name);
                }
                else
                {
                    // Team areas are scanned in list order and the first whose id matches the
                    // owner wins.
                    foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                    {
                        if (workspace.Owner.ItemId.Equals(teamArea.ItemId))
                        {
                            swc = new StreamWorkingCopy(teamArea, workspace);
                            nameIdMap.Add(teamArea.ItemId, teamArea.Name);
                            break;
                        }
                    }
                }


                // Each level is checked in turn so a missing details array, slot or read scope
                // leaves the stream's visibility unset instead of failing.
                if (details != null && details.Length > 0)
                {
                    WorkspaceDetailsDTO dto = details[0];
                    if (dto != null)
                    {
                        if (dto.ReadScope != null)
                        {
                            ReadScopeDTO readScopeDTO = dto.ReadScope;
                            String defersToId = null;
                            String defersToName = null;
                            IAuditableHandle defersTo = readScopeDTO.DefersTo;
                            
                            if (defersTo != null)
                            {
                                defersToId = defersTo.ItemId;
                                // Only an access-group handle triggers a remote lookup, with a
                                // single id; the first returned group's name is stored under the
                                // handle's ItemId.
                                if (defersTo is IAccessGroupHandle)
                                {
                                    List<string> accessGroupIds = new List<string>();
                                    accessGroupIds.Add(defersTo.ItemId);
                                    ScmAccessGroupList agDetails = ScmClient.DefaultInstance.GetAccessGroups(projectArea.Parent, accessGroupIds, null, new SubProgressMonitor(monitor, 20));
                                    if (agDetails != null && agDetails.AccessGroups != null && agDetails.AccessGroups.Length > 0)
                                    {
                                        nameIdMap.Add(defersTo.ItemId, agDetails.AccessGroups[0].Name);
                                    }

                                }
                                // A process-area handle gets a name only if it is the owner seeded
                                // above; any other process area leaves defersToName null while
                                // defersToId is still set.
                                if (nameIdMap.ContainsKey(defersToId))
                                {
                                    defersToName = nameIdMap[defersToId];
                                }
                            }                            

                            // The three-argument constructor takes the resolved name directly
                            // instead of setting OptionalDeferToName afterwards.
                            SourceArtifactVisibility sav = new SourceArtifactVisibility(readScopeDTO.ReadScope, defersToId, defersToName);

                            // With no matching owner found above, swc is still null at this point
                            // and no visibility is set.
                            if (swc != null)
                            {
                                swc.StreamVisibility = sav;
                            }
                        }
                    }

                }

                return swc;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Progress budget is 100 units: 5 up front, 20 for team areas, 25 for the stream list, 25
        /// for details, 20 for access groups and 5 in the finally block. An empty or null stream
        /// list returns an empty list after only the first three steps.
        /// </summary>
        public List<StreamWorkingCopy> GetStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_streams, 100);
            try
            {
                List<StreamWorkingCopy> list = new List<StreamWorkingCopy>();
                monitor.Worked(5);
                List<TeamAreaWorkingCopy> teamAreas = ProcessClient.DefaultInstance.GetTeamAreasForProjectArea(projectArea, new SubProgressMonitor(monitor, 20), true);
                Workspace[] workspaces = ScmClient.DefaultInstance.GetStreamsForProjectArea(projectArea, new SubProgressMonitor(monitor, 25));

                if (workspaces == null || workspaces.Length == 0)
                {
                    return list;
                }

                List<QueryWorkspace> queryList = new List<QueryWorkspace>();
                foreach (Workspace currentUserWorkspace in workspaces)
                {

                    QueryWorkspace q = new QueryWorkspace(projectArea.Parent.ConnectionInfo.RepositoryURI, currentUserWorkspace.ItemId, false, false);
                    queryList.Add(q);
                }

                // Refresh is false, so cached details may be returned for each stream.
                WorkspaceDetailsDTO[] details = this.GetWorkspaceDetails(queryList, false, new SubProgressMonitor(monitor, 25));

                Dictionary<string, WorkspaceDetailsDTO> detailsMap = new Dictionary<string, WorkspaceDetailsDTO>();

                List<string> accessGroupIds = new List<string>();
                Dictionary<String, String> nameIdMap = new Dictionary<string, string>();

                // One pass both indexes details by item id and collects distinct access-group ids;
                // process-area defers-to handles are not looked up remotely because owner names
                // are used for them below.
                foreach (WorkspaceDetailsDTO dto in details)
                {
                    if (dto != null && !detailsMap.ContainsKey(dto.ItemId))
                    {
                        detailsMap.Add(dto.ItemId, dto);

                        IAuditableHandle defersTo = dto.ReadScope.DefersTo;

                        if (defersTo is IAccessGroupHandle && !accessGroupIds.Contains(defersTo.ItemId))
                        {
                            accessGroupIds.Add(defersTo.ItemId);
                        }
                    }
                }

                // Access groups are keyed by GroupContextId here, so the later lookup by the
                // handle's ItemId finds a name only when the two ids are equal.
                if (accessGroupIds.Count > 0)
                {
                    ScmAccessGroupList agDetails = ScmClient.DefaultInstance.GetAccessGroups(projectArea.Parent, accessGroupIds, null, new SubProgressMonitor(monitor, 20));
                    if (agDetails != null && agDetails.AccessGroups != null && agDetails.AccessGroups.Length > 0)
                    {
                        foreach (ScmAccessGroup group in agDetails.AccessGroups)
                        {
                            if (!nameIdMap.ContainsKey(group.GroupContextId))
                            {
                                nameIdMap.Add(group.GroupContextId, group.Name);
                            }
                        }
                    }

                }

                for (int i = 0; i < workspaces.Length; i++)
                {
                    Workspace workspace = workspaces[i];
                    StreamWorkingCopy swc = null;
                    String defersToId = null;
                    String defersToName = null;
                    // The defer-to id and name default to the owning project or team area.
                    // Example: a stream owned by team area T whose read scope defers to access
                    // group G ends up with G's id and the name looked up for G; if the read scope
                    // defers to anything other than an access group, the visibility carries T's id
                    // and name instead.
                    if (workspace.Owner.ItemId.Equals(projectArea.DTO.ItemId))
                    {
                        swc = new StreamWorkingCopy(projectArea, workspace);
                        defersToId = projectArea.DTO.ItemId;
                        defersToName = projectArea.DTO.Name;
                    }
                    else
                    {
                        foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                        {
                            if (workspace.Owner.ItemId.Equals(teamArea.ItemId))
                            {
                                swc = new StreamWorkingCopy(teamArea, workspace);
                                defersToId = teamArea.ItemId;
                                defersToName = teamArea.Name;
                                break;
                            }
                        }
                    }
                    WorkspaceDetailsDTO detailsDTO;
                    // TryGetValue leaves detailsDTO null for a stream whose detail was missing or
                    // errored, and its visibility is then not set.
                    detailsMap.TryGetValue(workspace.ItemId, out detailsDTO);
                    if (detailsDTO != null)
                    {
                        if (detailsDTO.ReadScope != null)
                        {
                            ReadScopeDTO readScopeDTO = detailsDTO.ReadScope;

                            IAuditableHandle defersTo = readScopeDTO.DefersTo;

                            if (defersTo is IAccessGroupHandle)
                            {
                                defersToId = defersTo.ItemId;
                                // An access group missing from the lookup result gets a null name
                                // while keeping its id.
                                defersToName = nameIdMap.ContainsKey(defersToId) ? nameIdMap[defersToId] : null;
                            }

                            SourceArtifactVisibility sav = new SourceArtifactVisibility(readScopeDTO.ReadScope, defersToId, defersToName);

                            swc.StreamVisibility = sav;
                        }
                    }
                    // The list has one entry per stream returned by ScmClient, in that order.
                    list.Add(swc);
                }

                return list;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Convenience overload that always asks the server to refresh.
        /// </summary>
        public WorkspaceDetailsDTO[] GetWorkspaceDetails(List<QueryWorkspace> workspaces, IProgressMonitor monitor)
        {
            return this.GetWorkspaceDetails(workspaces, true, monitor);
        }




        /// <summary>
        /// Returns an array the same length as the input in which slot i holds the detail for query
        /// i, or null when the server reported an error for that workspace or sent no matching
        /// detail. An empty input returns an empty array without contacting the server. Progress
        /// budget is 12 units: 1 before, 2 to get the REST client, 8 per request and 1 in the
        /// finally block.
        /// </summary>
        public WorkspaceDetailsDTO[] GetWorkspaceDetails(List<QueryWorkspace> workspaces, bool refresh, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 12);
            // Allocated before the try so its length always matches the query list, whatever the
            // server returns.
            WorkspaceDetailsDTO[] rtVal = new WorkspaceDetailsDTO[workspaces.Count];

            try
            {
                monitor.Worked(1);
                // Write index for the parameter array, kept in step with the foreach so parameters
                // follow the query order.
                int x = 0;
                if (workspaces.Count > 0)
                {
                    ParmsGetWorkspaceDetails wsDetailsParams = new ParmsGetWorkspaceDetails();
                    wsDetailsParams.workspaces = new ParmsGetWorkspace[workspaces.Count];
                    foreach (QueryWorkspace workspace in workspaces)
                    {
                        ParmsGetWorkspace parmsWs = new ParmsGetWorkspace();
                        ParmsWorkspace parmsW = new ParmsWorkspace();
                        parmsW.repositoryUrl = workspace.RepositoryUrl;
                        parmsW.workspaceItemId = workspace.WorkspaceId;
                        parmsWs.workspace = parmsW;
                        parmsWs.includeComponents = workspace.IncludeComponents;
                        parmsWs.includeFlowTargets = workspace.IncludeFlowTargets;
                        // Asking for components also asks for each component's owner and read
                        // scope; without components those flags keep their defaults.
                        if (parmsWs.includeComponents == true)
                        {
                            parmsWs.includeComponentOwner = true;
                            parmsWs.includeComponentReadScope = true;
                        }
                        // The same refresh flag applies to every workspace in the batch.
                        parmsWs.refresh = refresh;
                        wsDetailsParams.workspaces[x++] = parmsWs;
                    }

                    IFilesystemRestClient mrc = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                    {
                        GetWorkspaceDetailsResultDTO details = mrc.postGetWorkspaceDetails(wsDetailsParams, new SubProgressMonitor(monitor, 8));

                        // Each error is traced, and the distinct non-empty repository URLs among
                        // them are collected so every affected repository is handled once.
                        if (details.Errors != null && details.Errors.Length > 0)
                        {

                            List<String> uriList = new List<string>();
                            foreach (GetWorkspaceDetailsErrorDTO error in details.Errors)
                            {
                                RTCTrace.Msg(TraceLevel.Error, "Error fetching workspace " + error.WorkspaceId + " from repository " + error.RepositoryUrl + " " + error.Message);
                                if (!String.IsNullOrEmpty(error.RepositoryUrl) && !uriList.Contains(error.RepositoryUrl))
                                {
                                    uriList.Add(error.RepositoryUrl);
                                }
                            }

                            if (uriList.Count > 0)
                            {
                                foreach (String uri in uriList)
                                {
                                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(uri);
                                    if (repo != null)
                                    {

                                        // Repositories that can re-authenticate do so before the
                                        // retry; those that cannot, or are not known to
                                        // TeamRepositoryClient, are skipped.
                                        if (repo.CanReauthenticate())
                                        {
                                            repo.ReAuthenticate();
                                        }

                                    }
                                }
                                // The whole batch is posted once more with a fresh 8-unit slice;
                                // errors in this second result are not retried and mark their
                                // slots as failed below.
                                details = mrc.postGetWorkspaceDetails(wsDetailsParams, new SubProgressMonitor(monitor, 8));

                            }
                        }


                        // With no details in the result every slot stays null, including for
                        // workspaces that did not error.
                        if (details.WorkspaceDetails != null && details.WorkspaceDetails.Length > 0)
                        {

                            for (int i = 0; i < workspaces.Count; i++)
                            {
                                QueryWorkspace q = workspaces[i];
                                bool errored = false;
                                // A workspace listed in the errors gets a null slot even if a
                                // detail for it was also returned.
                                if(details.Errors != null && details.Errors.Length > 0)
                                {
                                    foreach ( com.ibm.team.filesystem.rest.client.workspace.GetWorkspaceDetailsErrorDTO error in details.Errors)
                                    {
                                        // The static String.Equals tolerates a null repository URL
                                        // on either side, while the workspace id comparison calls
                                        // Equals on the error's id.
                                        if (String.Equals(error.RepositoryUrl, q.RepositoryUrl) && error.WorkspaceId.Equals(q.WorkspaceId))
                                        {
                                            errored = true;
                                            rtVal[i] = null;
                                            break;
                                        }
                                    }
                                }
                                if (!errored)
                                {
                                    foreach (WorkspaceDetailsDTO detail in details.WorkspaceDetails)
                                    {
                                        // Both comparisons are exact, case-sensitive string
                                        // matches, so the URL in the detail must equal the query's
                                        // URL character for character to fill the slot.
                                        if (detail.RepositoryURL.Equals(q.RepositoryUrl) && detail.ItemId.Equals(q.WorkspaceId))
                                        {
                                            rtVal[i] = detail;
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                return rtVal;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }

        }

        /// <summary>
        /// Returns just the Workspace record, with no details, visibility or progress bracketing of
        /// its own; the monitor goes straight to ScmClient.
        /// </summary>
        public Workspace GetWorkspace(ITeamRepository repository, String workspaceItemId, IProgressMonitor monitor)
        {
            return ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, monitor).Workspace;
        }



        /// <summary>
        /// Forwards to the six-argument overload with null as the fifth argument, keeping the same
        /// monitor.
        /// </summary>
        public LoadEvaluationDTO ValidateLoadWorkspace(String copyFileArea, ITeamRepository repository, String workspaceItemId, FoldersInComponent[] foldersToLoad, IProgressMonitor monitor)
        {
            return this.ValidateLoadWorkspace(copyFileArea, repository, workspaceItemId, foldersToLoad, null, monitor);
        }

    }
}
