/*
 * Keeps, for each logged-in repository, the current contributor's workspaces, each workspace's
 * component hierarchy and a component folder object, so that views can read them without going
 * back to the server. Workspace lists are keyed by repository URI, hierarchies by workspace item
 * id, and folder objects by repository URI. The fetch and refresh methods ask FilesystemClient for
 * fresh data and replace the cache entries. The get methods return cached entries when present and
 * fetch only when an entry is missing or a refresh is requested. Removing a workspace or a
 * repository also drops the matching component hierarchies. Most changes to the workspace and
 * component dictionaries happen under instanceLock, and every long operation splits its progress
 * monitor into SubProgressMonitor slices for the nested calls.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.registry
{
    /// <summary>
    /// Three dictionaries form the whole state, and the lists stored in them are handed to callers
    /// directly, so a caller holding one sees later in-place changes.
    /// </summary>
    class MyWorkspacesData
    {
        /// <summary>
        /// Repository URI to that repository's workspace list; GetWorkspacesForRepository and
        /// FetchWorkspacesForRepository return this stored list object itself, not a copy.
        /// </summary>
        private Dictionary<string, List<WorkspaceWorkingCopy>> workspaceListByRepository = new Dictionary<string, List<WorkspaceWorkingCopy>>();
        /// <summary>
        /// Workspace ItemId to the root nodes of its component tree; a present key means "cached",
        /// and an absent key makes GetComponentList fetch from the server.
        /// </summary>
        private Dictionary<string, List<IHierarchicalComponentWorkingCopy>> componentsByWorkspace = new Dictionary<string, List<IHierarchicalComponentWorkingCopy>>();
        /// <summary>
        /// Repository URI to its component folder object; entries are added on first need and are
        /// never replaced while present.
        /// </summary>
        private Dictionary<string, ComponentFolderData> folderData = new Dictionary<string, ComponentFolderData>();
        /// <summary>
        /// Monitor locks are re-entrant, so methods that already hold this lock can call
        /// RemoveAllComponentsFromWorkspace, which takes it again.
        /// </summary>
        private object instanceLock = new object();
        private ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        private ScmClient scmClient = ScmClient.DefaultInstance;

        /// <summary>
        /// Builds folder objects only; workspaces are not fetched here. Only repositories that are
        /// not logged in report a tick, so with 3 repositories and 1 logged in, 2 of 3 units are
        /// reported before Done.
        /// </summary>
        internal MyWorkspacesData(IProgressMonitor monitor)
        {
            // Taking a snapshot list gives the count for the monitor total and a stable sequence
            // to iterate.
            List<ITeamRepository> repoList = new List<ITeamRepository>(repositoryClient.GetTeamRepositories());
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, repoList.Count);
            foreach (ITeamRepository repository in repoList)
            {
                if (repository.State == TeamRepositoryState.LoggedIn)
                {
                    Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                    folderData.Add(repository.ConnectionInfo.RepositoryURI, new ComponentFolderData(repository, currentUser));
                }
                else // not logged in
                {
                    monitor.Worked(1);
                }
            }
            ProgressMonitorUtil.Done(monitor);
        }

        /// <summary>
        /// Refills the existing list in place rather than storing the given one, so earlier holders
        /// of the list see the new contents; a workspace with no cached entry is ignored, not
        /// added.
        /// </summary>
        public void SetAllComponentsForWorkspace(WorkspaceWorkingCopy workspace, List<IHierarchicalComponentWorkingCopy> components)
        {
            lock (instanceLock)
            {
                string wsId = workspace.DTO.ItemId;
                List<IHierarchicalComponentWorkingCopy> compList;
                
                if (componentsByWorkspace.TryGetValue(wsId, out compList))
                {
                    if (compList != null)
                    {
                        compList.Clear();
                        compList.AddRange(components);
                    }
                }
            }
        }

        /// <summary>
        /// Applies every updated component to the cached tree of every known workspace; workspaces
        /// whose components were never loaded are skipped. Both dictionaries are enumerated under
        /// the lock so other locked methods cannot change them mid-loop.
        /// </summary>
        public void UpdateComponentsInAllWorkspaces(List<ComponentWorkingCopy> compList)
        {
            lock (instanceLock)
            {
                foreach (string repoUri in workspaceListByRepository.Keys)
                {
                    foreach (WorkspaceWorkingCopy wk in workspaceListByRepository[repoUri])
                    {
                        if (componentsByWorkspace.ContainsKey(wk.DTO.ItemId))
                        {
                            List<IHierarchicalComponentWorkingCopy> hierarchy = componentsByWorkspace[wk.DTO.ItemId];
                            foreach (ComponentWorkingCopy comp in compList)
                            {
                                SubcomponentsUtil.UpdateAllAffectedNodesInTree(hierarchy, comp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Progress total is 100: 10 up front, 80 for the server call and 10 in finally. The server
        /// fetch runs while the lock is held, so other locked methods wait for it to finish.
        /// </summary>
        private void RefreshComponentsCacheForWorkspace(WorkspaceWorkingCopy wsObj, ITeamRepository repository, IProgressMonitor thisMonitor)
        {
            thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, string.Format(FilesystemClientResources.FilesystemClient_operation_fetching_components, wsObj.DTO.Name), 100);
            try
            {
                thisMonitor.Worked(10);
                lock (instanceLock)
                {
                    string workspaceId = wsObj.DTO.ItemId;
                    // Creating the entry first guarantees that TryGetValue below finds it.
                    if (!componentsByWorkspace.ContainsKey(workspaceId)) // add the workspace to the dictionary if doesn't exist already
                    {
                        componentsByWorkspace.Add(workspaceId, new List<IHierarchicalComponentWorkingCopy>());
                    }
                    List<IHierarchicalComponentWorkingCopy> fullHierarchy;
                    if (componentsByWorkspace.TryGetValue(workspaceId, out fullHierarchy) && fullHierarchy != null) // if workspace is not available as key, do nothing
                    {
                        // The list is cleared before the fetch, so if the fetch throws, the key
                        // stays with an empty list, and a later non-refresh GetComponentList
                        // returns that empty list.
                        fullHierarchy.Clear();
                        List<ComponentHierarchyDTO> roots;
                        // roots comes back through the out parameter and, together with the flat
                        // component list, is turned into the tree that fills the cached list.
                        List<WorkspaceComponentDTO> wsComponents = FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(repository, wsObj.DTO.ItemId,
                            out roots, new SubProgressMonitor(thisMonitor, 80));
                        fullHierarchy.AddRange(SubcomponentsUtil.CreateComponentHierarchy(repository, wsObj.DTO, wsComponents, roots));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged and rethrown, so callers still see the failure; finally
                // still completes the monitor.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex);
                throw;
            }
            finally
            {
                thisMonitor.Worked(10);
                thisMonitor.Done();
            }
        }

        /// <summary>
        /// Clears the list before removing the key, so any caller still holding it from
        /// GetHierarchicalComponentList or GetComponentHierarchyFromCache sees it empty.
        /// </summary>
        public void RemoveAllComponentsFromWorkspace(WorkspaceWorkingCopy wsObj)
        {
            string workspaceId = wsObj.DTO.ItemId;
            lock (instanceLock)
            {
                if (componentsByWorkspace.ContainsKey(workspaceId))
                {
                    componentsByWorkspace[workspaceId].Clear();
                    componentsByWorkspace.Remove(workspaceId);
                }
            }
        }

        /// <summary>
        /// Uses the cached tree when one exists; it fetches only for a workspace never loaded.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentList(WorkspaceWorkingCopy wsObj, IProgressMonitor monitor)
        {
            return GetComponentList(wsObj, false, monitor);
        }

        /// <summary>
        /// Refreshes when asked or when nothing is cached; otherwise it finishes the monitor
        /// without reporting work. The tree is then flattened, and null is returned if the key
        /// vanished between the refresh and the check.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentList(WorkspaceWorkingCopy wsObj, bool refreshFlag, IProgressMonitor monitor)
        {
            if (refreshFlag || !this.componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId))
            {
                RefreshComponentsCacheForWorkspace(wsObj, wsObj.Parent, monitor);
            }
            else
            {
                ProgressMonitorUtil.Done(monitor);
            }
            if (componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId))
            {
                List<IHierarchicalComponentWorkingCopy> fullComponents = componentsByWorkspace[wsObj.DTO.ItemId];
                return SubcomponentsUtil.ConvertComponentTreeToFlatList(fullComponents);
            }
            else
            {
                return null; // workspace not known, or removed since
            }
        }

        /// <summary>
        /// Same refresh rule as GetComponentList, but returns the cached root list itself, so later
        /// SetAllComponentsForWorkspace or removal calls change what the caller holds.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> GetHierarchicalComponentList(WorkspaceWorkingCopy wsObj, bool refreshFlag, IProgressMonitor monitor)
        {
            if (refreshFlag || !this.componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId))
            {
                RefreshComponentsCacheForWorkspace(wsObj, wsObj.Parent, monitor);
            }
            else
            {
                ProgressMonitorUtil.Done(monitor);
            }
            if (componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId))
            {
                return componentsByWorkspace[wsObj.DTO.ItemId];
            }
            else
            {
                return null; // workspace not known, or removed since
            }
        }

        /// <summary>
        /// Never contacts the server; null means nothing is cached, which differs from an empty
        /// list meaning a cached workspace with no components.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentListFromCache(WorkspaceWorkingCopy wsObj)
        {
            string workspaceId = wsObj.DTO.ItemId;
            if (!componentsByWorkspace.ContainsKey(workspaceId))
            {
                return null;
            }
            return SubcomponentsUtil.ConvertComponentTreeToFlatList(componentsByWorkspace[workspaceId]);
        }

        /// <summary>
        /// Cache-only counterpart returning the live root list, or null when the workspace is not
        /// cached.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> GetComponentHierarchyFromCache(WorkspaceWorkingCopy wsObj)
        {
            string workspaceId = wsObj.DTO.ItemId;
            if (!componentsByWorkspace.ContainsKey(workspaceId))
            {
                return null;
            }
            return componentsByWorkspace[workspaceId];
        }

        /// <summary>
        /// A cached entry is returned even when empty, and the monitor is left untouched in that
        /// case. Otherwise it fetches workspaces without their components (fetchChildren false).
        /// </summary>
        public List<WorkspaceWorkingCopy> GetWorkspacesForRepository(ITeamRepository repository, IProgressMonitor monitor)
        {
            if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
            {
                return workspaceListByRepository[repository.ConnectionInfo.RepositoryURI];
            }
            return FetchWorkspacesForRepository(repository, false, monitor);
        }

        /// <summary>
        /// Linear search of the cached list by ItemId; returns null when the repository has no
        /// cached list or the workspace is not in it, and never fetches.
        /// </summary>
        public WorkspaceWorkingCopy GetWorkspaceWorkingCopy(ITeamRepository repository, Workspace workspace)
        {
            if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
            {
                foreach (WorkspaceWorkingCopy wsObj in workspaceListByRepository[repository.ConnectionInfo.RepositoryURI])
                {
                    if (wsObj.DTO.ItemId.Equals(workspace.ItemId))
                    {
                        return wsObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search keyed by raw strings, so the URI must match the dictionary key exactly.
        /// </summary>
        public WorkspaceWorkingCopy GetWorkspaceWorkingCopy(string repositoryURI, string workspaceId)
        {
            if (workspaceListByRepository.ContainsKey(repositoryURI))
            {
                foreach (WorkspaceWorkingCopy wsObj in workspaceListByRepository[repositoryURI])
                {
                    if (wsObj.DTO.ItemId.Equals(workspaceId))
                    {
                        return wsObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Total is repository count plus 10: 5 at start, 5 in finally, and one unit per
        /// repository. With 2 repositories the total is 12. Repositories not logged in keep
        /// whatever cache entries they already had.
        /// </summary>
        public List<WorkspaceWorkingCopy> RefreshWorkspaces(IProgressMonitor thisMonitor)
        {
            List<ITeamRepository> repoList = new List<ITeamRepository>(repositoryClient.GetTeamRepositories());
            thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, FilesystemClientResources.FilesystemClient_operation_refreshing_workspaces, repoList.Count + 10);
            try
            {
                thisMonitor.Worked(5);
                List<WorkspaceWorkingCopy> refreshedWorkspaces = new List<WorkspaceWorkingCopy>();
                if (repoList.Count != 0)
                {
                    foreach (ITeamRepository repository in repoList)
                    {
                        if (repository.State == TeamRepositoryState.LoggedIn)
                        {
                            Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                            // An existing folder object is kept, so its cached components survive
                            // a workspace refresh.
                            if (!folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
                            {
                                folderData.Add(repository.ConnectionInfo.RepositoryURI, new ComponentFolderData(repository, currentUser));
                            }
                            // Each call replaces that repository's cached list; the returned list
                            // concatenates the fresh lists of all logged-in repositories.
                            refreshedWorkspaces.AddRange(FetchWorkspacesForRepository(repository, false, new SubProgressMonitor(thisMonitor, 1)));
                        }
                        else // repository not logged in, so skip it
                        {
                            thisMonitor.Worked(1);
                        }
                    }
                }
                return refreshedWorkspaces;
            }
            finally
            {
                thisMonitor.Worked(5);
                thisMonitor.Done();
            }
        }

        /// <summary>
        /// For a repository that is not logged in, returns an empty list and leaves its existing
        /// cache entry untouched.
        /// </summary>
        public List<WorkspaceWorkingCopy> RefreshWorkspacesForRepository(ITeamRepository repository, IProgressMonitor thisMonitor)
        {
            thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, FilesystemClientResources.FilesystemClient_operation_refreshing_workspaces, 10);
            try
            {
                thisMonitor.Worked(5);
                List<WorkspaceWorkingCopy> refreshedWorkspaces = new List<WorkspaceWorkingCopy>();
                if (repository.State == TeamRepositoryState.LoggedIn)
                {
                    Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                    if (!folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
                    {
                        folderData.Add(repository.ConnectionInfo.RepositoryURI, new ComponentFolderData(repository, currentUser));
                    }
                    refreshedWorkspaces.AddRange(FetchWorkspacesForRepository(repository, false, new SubProgressMonitor(thisMonitor, 8)));
                }
                else // repository not logged in, so skip it
                {
                    thisMonitor.Worked(1);
                }
                return refreshedWorkspaces;
            }
            finally
            {
                thisMonitor.Worked(5);
                thisMonitor.Done();
            }
        }

        /// <summary>
        /// Removing the entry first means the tree is rebuilt from scratch rather than merged. The
        /// refresh re-creates the key even when the workspace had no entry before.
        /// </summary>
        public void RefreshComponentsForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor thisMonitor)
        {
            thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, FilesystemClientResources.FilesystemClient_operation_refreshing_workspace, 100);
            try
            {
                thisMonitor.Worked(10);
                RemoveAllComponentsFromWorkspace(workspace);
                RefreshComponentsCacheForWorkspace(workspace, workspace.Parent, new SubProgressMonitor(thisMonitor, 80));
            }
            finally
            {
                thisMonitor.Worked(10);
                thisMonitor.Done();
            }
        }

        /// <summary>
        /// The fetched workspace is not stored; UpdateWorkspace copies its DTO and visibility into
        /// the cached instance and returns that instance, or null if the workspace is not cached.
        /// </summary>
        public WorkspaceWorkingCopy RefreshWorkspace(ITeamRepository repository, string workspaceId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);
            monitor.Worked(10);
            try
            {
                WorkspaceWorkingCopy wk = FilesystemClient.DefaultInstance.GetWorkspace(repository, workspaceId, true, new SubProgressMonitor(monitor, 95));
                return UpdateWorkspace(wk);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Progress splits 10 + 50 + 30 + 10 = 100. The repository's old list and component trees
        /// are dropped before the server call, so while fetching, and after a failure, the
        /// repository appears uncached. The same list object is stored and returned.
        /// </summary>
        public List<WorkspaceWorkingCopy> FetchWorkspacesForRepository(ITeamRepository repository, bool fetchChildren, IProgressMonitor thisMonitor)
        {
            thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);
            RemoveWorkspacesForRepository(repository);
            thisMonitor.Worked(10);
            List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
            try
            {
                workspaces = FilesystemClient.DefaultInstance.GetCurrentContributorWorkspaces(repository, new SubProgressMonitor(thisMonitor, 50));
                thisMonitor.Subtask = FilesystemClientResources.FilesystemClient_operation_fetching_components;
                // This 30-unit slice is split one unit per workspace; with fetchChildren false it
                // is begun and finished without loading anything.
                SubProgressMonitor subMonitor = new SubProgressMonitor(thisMonitor, 30);
                if (workspaces.Count != 0)
                {
                    subMonitor.BeginWork(string.Empty, workspaces.Count);
                    foreach (WorkspaceWorkingCopy wsObj in workspaces)
                    {
                        if (fetchChildren)
                        {
                            RefreshComponentsCacheForWorkspace(wsObj, repository, new SubProgressMonitor(subMonitor, 1));
                        }
                    }
                    subMonitor.Done();
                }
                lock (instanceLock)
                {
                    // Another call may have stored a list since the removal above, and
                    // Dictionary.Add throws on an existing key, so any entry is removed before the
                    // new list is added.
                    if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI)) // remove existing properties
                    {
                        workspaceListByRepository.Remove(repository.ConnectionInfo.RepositoryURI);
                    }
                    workspaceListByRepository.Add(repository.ConnectionInfo.RepositoryURI, workspaces);
                }
            }
            catch (System.Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.ToString());
                throw;
            }
            finally
            {
                thisMonitor.Worked(10);
                thisMonitor.Done();
            }
            return workspaces;
        }

        /// <summary>
        /// Returns the removed list, or a new empty list when nothing was cached. Each workspace's
        /// component tree is cleared and dropped before the repository key is removed.
        /// </summary>
        public List<WorkspaceWorkingCopy> RemoveWorkspacesForRepository(ITeamRepository repository)
        {
            List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
            if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
            {
                workspaces = workspaceListByRepository[repository.ConnectionInfo.RepositoryURI];
                try
                {
                    lock (instanceLock)
                    {
                        foreach (WorkspaceWorkingCopy ws in workspaces)
                        {
                            RemoveAllComponentsFromWorkspace(ws);
                        }
                        workspaceListByRepository.Remove(repository.ConnectionInfo.RepositoryURI);
                    }
                }
                catch (TeamRepositoryException tre)
                {
                    // A TeamRepositoryException is logged and swallowed, and the list is still
                    // returned.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, tre.ToString());
                }
            }
            return workspaces;
        }

        /// <summary>
        /// Matches by ItemId, so a different instance with the same id still removes the cached
        /// one; only the first match is removed.
        /// </summary>
        private void RemoveWorkspace(List<WorkspaceWorkingCopy> wsList, WorkspaceWorkingCopy workspace)
        {
            WorkspaceWorkingCopy wsFound = null;
            foreach (WorkspaceWorkingCopy currWs in wsList)
            {
                if (currWs.DTO.ItemId.Equals(workspace.DTO.ItemId))
                {
                    wsFound = currWs;
                    break;
                }
            }
            if (wsFound != null)
            {
                wsList.Remove(wsFound);
            }
        }

        /// <summary>
        /// The lock is taken once per workspace, so other locked calls can run between workspaces.
        /// The component tree is dropped even when the repository has no cached workspace list.
        /// </summary>
        public void RemoveWorkspaces(List<WorkspaceWorkingCopy> workspaces)
        {
            try
            {
                foreach (WorkspaceWorkingCopy workspace in workspaces)
                {
                    lock (instanceLock)
                    {
                        RemoveAllComponentsFromWorkspace(workspace);
                        if (workspaceListByRepository.ContainsKey(workspace.Parent.ConnectionInfo.RepositoryURI))
                        {
                            List<WorkspaceWorkingCopy> wsList = workspaceListByRepository[workspace.Parent.ConnectionInfo.RepositoryURI];
                            RemoveWorkspace(wsList, workspace);
                        }
                    }
                }
            }
            catch (TeamRepositoryException tre)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, tre.ToString());
            }
        }

        /// <summary>
        /// Wraps a single workspace in a list so it shares the logic of RemoveWorkspaces.
        /// </summary>
        public void RemoveWorkspace(WorkspaceWorkingCopy workspace)
        {
            List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
            workspaces.Add(workspace);
            RemoveWorkspaces(workspaces);
        }

        /// <summary>
        /// Creates the repository's list if it is missing. There is no duplicate check, so adding
        /// the same workspace twice stores it twice.
        /// </summary>
        public void AddNewWorkspace(WorkspaceWorkingCopy workspace)
        {
            lock (instanceLock)
            {
                List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
                if (workspaceListByRepository.ContainsKey(workspace.Parent.ConnectionInfo.RepositoryURI))
                {
                    wsList = workspaceListByRepository[workspace.Parent.ConnectionInfo.RepositoryURI];
                }
                else
                {
                    workspaceListByRepository.Add(workspace.Parent.ConnectionInfo.RepositoryURI, wsList);
                }
                wsList.Add(workspace);
            }
        }

        /// <summary>
        /// Looks up the cached copy by repository and DTO id. The argument itself never enters the
        /// cache; only its DTO and visibility are copied into the cached copy.
        /// </summary>
        public WorkspaceWorkingCopy UpdateWorkspace(WorkspaceWorkingCopy workspace)
        {
            WorkspaceWorkingCopy existingWorkspaceWC = GetWorkspaceWorkingCopy(workspace.Parent, workspace.DTO);
            if (existingWorkspaceWC != null)
            {
                // update the cache with the new information
                existingWorkspaceWC.DTO = workspace.DTO;
                existingWorkspaceWC.WorkspaceVisibility = workspace.WorkspaceVisibility;
            }
            return existingWorkspaceWC;
        }

        /// <summary>
        /// Builds a new combined list, so changes to it do not touch the cache, though the
        /// workspace objects in it are the cached ones.
        /// </summary>
        internal List<WorkspaceWorkingCopy> GetWorkspaceList()
        {
            List<WorkspaceWorkingCopy> workspaceList = new List<WorkspaceWorkingCopy>();
            foreach (string key in workspaceListByRepository.Keys)
            {
                List<WorkspaceWorkingCopy> wsList = workspaceListByRepository[key];
                workspaceList.AddRange(wsList);
            }
            return workspaceList;
        }

        // methods used for components folder
        internal List<ComponentWorkingCopy> GetComponentsForFolder(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Progress: 10 up front and 80 to the folder object, then Done closes out the rest. A
            // repository that is not logged in yields an empty list, and its folder object is not
            // created.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);
            monitor.Worked(10);
            try
            {
                if (repository.State == TeamRepositoryState.LoggedIn)
                {
                    return GetFolderDataForRepository(repository).GetComponents(new SubProgressMonitor(monitor, 80));
                }
                return new List<ComponentWorkingCopy>();
            }
            finally
            {
                monitor.Done();
            }
        }

        internal List<ComponentWorkingCopy> GetComponentsForFolder(ITeamRepository repository, bool refreshFlag, IProgressMonitor monitor)
        {
            // Same as the overload above, except that refreshFlag is passed on to the folder
            // object's GetComponents.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);
            monitor.Worked(10);
            try
            {
                if (repository.State == TeamRepositoryState.LoggedIn)
                {
                    return GetFolderDataForRepository(repository).GetComponents(refreshFlag, new SubProgressMonitor(monitor, 80));
                }
                return new List<ComponentWorkingCopy>();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Creates the folder object on first use with the currently logged-in contributor, so
        /// callers get one even when the constructor or a refresh skipped this repository.
        /// </summary>
        private ComponentFolderData GetFolderDataForRepository(ITeamRepository repository)
        {
            if (!folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
            {
                Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                ComponentFolderData compFolder = new ComponentFolderData(repository, currentUser);
                folderData.Add(repository.ConnectionInfo.RepositoryURI, compFolder);
            }
            return folderData[repository.ConnectionInfo.RepositoryURI];
        }

        /// <summary>
        /// The next folder call for this repository creates a new object from scratch.
        /// </summary>
        public void RemoveFolderDataForRepository(ITeamRepository repository)
        {
            if (folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
            {
                folderData.Remove(repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Does nothing unless the repository is logged in; each component is removed from the
        /// repository's folder object.
        /// </summary>
        internal void RemoveComponentsFromFolder(ITeamRepository repository, List<ComponentWorkingCopy> comps)
        {
            if (repository.State == TeamRepositoryState.LoggedIn)
            {
                ComponentFolderData compFolderData = GetFolderDataForRepository(repository);
                if (compFolderData != null)
                {
                    foreach (ComponentWorkingCopy compObj in comps)
                    {
                        compFolderData.RemoveComponent(compObj);
                    }
                }
            }
        }

        /// <summary>
        /// The Contains check keeps a component from being added to the folder twice.
        /// </summary>
        internal void AddComponentsToFolder(ITeamRepository repository, List<ComponentWorkingCopy> comps)
        {
            if (repository.State == TeamRepositoryState.LoggedIn)
            {
                ComponentFolderData compFolderData = GetFolderDataForRepository(repository);
                if (compFolderData != null)
                {
                    foreach (ComponentWorkingCopy compObj in comps)
                    {
                        if (!compFolderData.Contains(compObj))
                        {
                            compFolderData.AddComponent(compObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove then add replaces the stored entry with the given component; if it was not
        /// present, it is simply added.
        /// </summary>
        internal void UpdateComponentInFolder(ITeamRepository repository, ComponentWorkingCopy comp)
        {
            if (repository.State == TeamRepositoryState.LoggedIn)
            {
                ComponentFolderData compFolderData = GetFolderDataForRepository(repository);
                if (compFolderData != null)
                {
                    compFolderData.RemoveComponent(comp);
                    compFolderData.AddComponent(comp);
                }
            }
        }
    }
}
