using System;
using System.Collections.Generic;

using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.process;
using com.ibm.team.process.common;

namespace com.ibm.team.filesystem.client.registry
{
    /// <summary>
    /// Note: This regsitry is a singleton
    /// </summary>
    public class WorkspaceRegistry
    {
        // keep a single instance
        private static WorkspaceRegistry instance;

        // storage of workspace working copies
        private MyWorkspacesData myworkspaceData = null;

        /// <summary>
        /// Holds one StreamData per project area per repository, keyed by GetStreamDataProviderKey.
        /// It is guarded by lockInstance.
        /// </summary>
        private Dictionary<String, StreamData> streamDataByProjectArea = new Dictionary<String, StreamData>();

        /// <summary>
        /// Guards the stream dictionary and the one-time creation of myworkspaceData.
        /// </summary>
        private object lockInstance = new object();
        /// <summary>
        /// Guards every call into myworkspaceData once it exists.
        /// </summary>
        private object lockData = new object();
        /// <summary>
        /// Static, so it serialises creation of the single instance across all threads.
        /// </summary>
        private static object lockClass = new object();

        /// <summary>
        // keep private so a singleton instance gets created on a need basis
        /// </summary>
        private WorkspaceRegistry()
        {
        }

        /// <summary>
        /// Property that provides the default instance of the registry
        /// </summary>
        public static WorkspaceRegistry DefaultInstance
        {
            get
            {
                // Taking the class lock on every read ensures only one registry is ever created,
                // even when the first accesses come from several threads at once.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new WorkspaceRegistry();
                    }
                }
                // Once assigned, instance is never reset, so returning it outside the lock hands
                // back the same object every time.
                return instance;
            }
        }

        /// <summary>
        /// Gets the list of loaded workspaces
        /// </summary>
        /// <returns></returns>
        public List<WorkspaceWrapper> GetLoadedWorkspaces()
        {
            return SyncCache.Instance.GetLoadedWorkspaces();
        }

        /// <summary>
        /// A method to create a new StreamData object and put it in the registry
        /// </summary>
        /// <param name="projectArea">The project area associated with the new StreamData object</param>
        /// <param name="monitor">A progress monitor</param>
        public void AddProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Adding is idempotent: a second call for an already known project area keeps the
            // existing StreamData and ignores the new monitor.
            lock (lockInstance)
            {
                String providerKey = GetStreamDataProviderKey(projectArea);
                if (!this.streamDataByProjectArea.ContainsKey(providerKey))
                {
                    // Building StreamData happens inside the lock, so any work done by its
                    // constructor blocks other stream lookups until it finishes.
                    StreamData sD = new StreamData(projectArea, monitor);
                    this.streamDataByProjectArea.Add(providerKey, sD);
                }
            }
        }

        /// <summary>
        /// A method to remove an entry from the registry for a project area when disconnecting
        /// </summary>
        /// <param name="projectArea">The project area of the StreamData object that needs to be removed</param>
        public void RemoveProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            lock (lockInstance)
            {
                String providerKey = GetStreamDataProviderKey(projectArea);
                // The presence check means disconnecting a project area that was never added does
                // nothing instead of failing.
                if (this.streamDataByProjectArea.ContainsKey(providerKey))
                {
                    this.streamDataByProjectArea.Remove(providerKey);
                }
            }
        }

        /// <summary>
        /// A method to get the streamData associated with the project area in the given stream working copy
        /// </summary>
        /// <param name="streamWorkingCopy">A stream working copy</param>
        /// <returns>The StreamData object associated with the given project area in the stream working copy</returns>
        private StreamData GetStreamData(StreamWorkingCopy streamWorkingCopy)
        {
            // Streams are routed by their parent project area, so the stream must already carry a
            // project area.
            ProjectAreaWorkingCopy projectArea = streamWorkingCopy.ParentProjectArea;
            return GetStreamData(projectArea);
        }

        /// <summary>
        /// A method to get the streamData associated with the given project area
        /// </summary>
        /// <param name="projectArea">A project area working copy</param>
        /// <returns>The StreamData object associated with the given project area</returns>
        private StreamData GetStreamData(ProjectAreaWorkingCopy projectArea)
        {
            // The lookup and any fallback add run under one lock, so two threads asking for the
            // same project area get the same StreamData object.
            lock (lockInstance)
            {
                String providerKey = GetStreamDataProviderKey(projectArea);
                if (streamDataByProjectArea.ContainsKey(providerKey))
                {
                    return streamDataByProjectArea[providerKey];
                }
                else
                {   // A last ditch effort - if the project area hasn't been added we'll add it now

                    // C# locks are re-entrant, so AddProjectArea can take lockInstance again on
                    // this thread without blocking. A null monitor is passed because this path has
                    // no monitor of its own.
                    AddProjectArea(projectArea, null);
                    if (streamDataByProjectArea.ContainsKey(providerKey))
                    {
                        return streamDataByProjectArea[providerKey];
                    }
                }
            }

            // This is reached only if the entry is still absent after the add attempt. Callers of
            // every stream and project-area method can see this exception.
            throw new TeamRepositoryException(String.Format(FilesystemClientResources.MISSING_PROJECTAREA_IN_WORKSPACE_REGISTRY, projectArea.DTO.Name));
        }

        /// <summary>
        /// A method to get the provider key based on the repository and project area
        /// </summary>
        /// <param name="projectArea">The project area on which we should key off</param>
        /// <returns>A composite key of the project area and the repository</returns>
        private String GetStreamDataProviderKey(ProjectAreaWorkingCopy projectArea)
        {
            // The key is the repository URI followed directly by the project area item id, with no
            // separator, so the same project area id in two repositories gives two distinct
            // entries.
            return projectArea.Parent.ConnectionInfo.RepositoryURI + projectArea.DTO.ItemId;
        }

        /// <summary>
        /// A method to get a list of ComponentWorkingCopy objects for the given stream working copy
        /// </summary>
        /// <param name="stream">The stream working copy for which to retrieve the components</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A list of ComponentWorkingCopy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            List<ComponentWorkingCopy> comps;
            comps = GetStreamData(stream).GetComponentList(stream, monitor);
            // The list returned by StreamData is sorted in place, so the caller and StreamData may
            // see the same reordered list. Sorting uses string.CompareTo, which compares by the
            // current culture, and a null Name would throw.
            comps.Sort(delegate(ComponentWorkingCopy p1, ComponentWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
            return comps;
        }

        /// <summary>
        /// A Method that fetches the StreamData object associated with the project area working copy and refresh the state for the streams only
        /// </summary>
        /// <param name="projectArea">the project area working copy</param>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>the list of refreshed StreamWorkingCopy objects</returns>
        public List<StreamWorkingCopy> RefreshStreams(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            return GetStreamData(projectArea).RefreshStreams(monitor);
        }

        /// <summary>
        /// A method to add a new stream to the existing StreamData object in the registry
        /// </summary>
        /// <param name="projectArea">The project area in the StreamData object to which the stream should be added</param>
        /// <param name="stream">The stream that should be added</param>
        /// <param name="components">All of the components associated with the new stream</param>
        public void AddNewStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream, List<ComponentWorkingCopy> components)
        {
            GetStreamData(projectArea).AddNewStream(stream, components);
        }

        /// <summary>
        /// A method to get the stream working copy object identified by the given working copy for a stream object
        /// </summary>
        /// <param name="projectArea">The project area white identifies the stream data</param>
        /// <param name="stream">The stream working copy that identifies the stream</param>
        /// <returns>The stream working copy in the StreamData corresponding to the id of the passed in stream working copy</returns>
        public StreamWorkingCopy GetStreamInProjectArea(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream)
        {
            return GetStreamData(projectArea).GetStreamWorkingCopy(stream.DTO.ItemId);
        }

        /// <summary>
        /// A method to get the stream working copy object identified by the given stream id
        /// </summary>
        /// <param name="projectArea">The project area white identifies the stream data</param>
        /// <param name="streamId">The item id of the stream working copy</param>
        /// <returns>The stream working copy in the StreamData corresponding to the given id</returns>
        public StreamWorkingCopy GetStreamInProjectArea(ProjectAreaWorkingCopy projectArea, String streamId)
        {
            return GetStreamData(projectArea).GetStreamWorkingCopy(streamId);
        }

        /// <summary>
        /// A method to get a list of StreamWorkingCopy objects in the given project area
        /// </summary>
        /// <param name="projectArea">The project area containing the streams</param>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>A list of StreamWorkingCopy objects</returns>
        public List<StreamWorkingCopy> GetStreamsInProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            List<StreamWorkingCopy> strms;
            strms = GetStreamData(projectArea).GetStreamList(monitor);
            // The sort is in place and by DTO name with culture-sensitive comparison. Equal names
            // keep no guaranteed order, because List.Sort is not stable.
            strms.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return strms;
        }

        /// <summary>
        /// A method to get the current list of stream working copy objects in the given project area
        /// </summary>
        /// <param name="projectArea">The project area in which to find the stream list</param>
        /// <returns>A List of StreamWorkingCopy objects</returns>
        public List<StreamWorkingCopy> GetCachedStreamsInProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            List<StreamWorkingCopy> strms;
            strms = GetStreamData(projectArea).GetCachedStreamList();
            strms.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return strms;
        }

        /// <summary>
        /// A method to get a list of all streams across all connected project areas
        /// </summary>
        /// <returns>the list of streams</returns>
        public List<StreamWorkingCopy> GetAllStreams()
        {
            // Every connected project area is visited. GetStreamData adds any that are not yet
            // registered, so this call can create entries as a side effect.
            List<ProjectAreaWorkingCopy> projects = ProcessFactory.GetProcessClient().GetConnectedProjectAreas();
            List<StreamWorkingCopy> streams = new List<StreamWorkingCopy>();

            foreach (ProjectAreaWorkingCopy project in projects)
            {
                StreamData sd = GetStreamData(project);
                // A null monitor is passed, so no progress is reported while each project area
                // loads its streams.
                streams.AddRange(sd.GetStreamList(null));
            }

            // Sort the list by stream name
            streams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return streams;
        }

        /// <summary>
        /// A method to get a list of all the cached streams across all connected project areas
        /// </summary>
        /// <returns>the list of cached streams</returns>
        public List<StreamWorkingCopy> GetCachedStreams()
        {
            List<ProjectAreaWorkingCopy> projects = ProcessFactory.GetProcessClient().GetConnectedProjectAreas();
            List<StreamWorkingCopy> streams = new List<StreamWorkingCopy>();

            foreach (ProjectAreaWorkingCopy project in projects)
            {
                StreamData sd = GetStreamData(project);
                // This reads only what each StreamData already holds and passes no monitor.
                streams.AddRange(sd.GetCachedStreamList());
            }

            // Sort the list by stream name
            streams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return streams;
        }

        /// <summary>
        /// A method to get a list of all the cached streams in a given repository
        /// </summary>
        /// <returns>the list of cached streams in a given repository</returns>
        public List<StreamWorkingCopy> GetCachedStreamsInRepository(ITeamRepository repository)
        {
            // Only project areas connected through the given repository are considered. If it has
            // none, the result is an empty list.
            List<ProjectAreaWorkingCopy> projects = ProcessFactory.GetProcessClient().GetConnectedProjectAreas(repository);
            List<StreamWorkingCopy> streams = new List<StreamWorkingCopy>();

            foreach (ProjectAreaWorkingCopy project in projects)
            {
                StreamData sd = GetStreamData(project);
                streams.AddRange(sd.GetCachedStreamList());
            }

            // Sort the list by stream name
            streams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return streams;
        }

        /// <summary>
        /// A method that refresh the componentes for the given stream working copy
        /// </summary>
        /// <param name="stream">A stream working copy</param>
        /// <param name="monitor">a progress monitor</param>
        public void RefreshComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            GetStreamData(stream).RefreshComponentsForStream(stream, monitor);
        }

        /// <summary>
        /// A method that refreshes the stream working copy in the project area working copy that matches the id of the passed in stream id
        /// </summary>
        /// <param name="projectArea">A project area</param>
        /// <param name="streamId">the item id of the stream</param>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>the refreshed stream working copy</returns>
        public StreamWorkingCopy RefreshSteam(ProjectAreaWorkingCopy projectArea, String streamId, IProgressMonitor monitor)
        {
            return GetStreamData(projectArea).RefreshStream(projectArea, streamId, monitor);
        }

        /// <summary>
        /// A method to update the stream in the StreamData object
        /// </summary>
        /// <param name="stream">The stream to be updated</param>
        public void UpdateStream(StreamWorkingCopy stream)
        {
            GetStreamData(stream).UpdateStream(stream);
        }

        /// <summary>
        /// A method to remove a stream from the StreamData object
        /// </summary>
        /// <param name="projectArea">The project area in the StreamData object in which the stream should be removed</param>
        /// <param name="stream">The stream should be removed</param>
        public void RemoveStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream)
        {
            GetStreamData(projectArea).RemoveStream(stream);
        }

        /// <summary>
        /// A method to set all components for the StreamData object - after a refresh all
        /// </summary>
        /// <param name="stream">Used to identify the StreamData object</param>
        /// <param name="hComponents">All of the components to set</param>
        public void SetAllComponentsForStream(StreamWorkingCopy stream, List<IHierarchicalComponentWorkingCopy> hComponents)
        {
            GetStreamData(stream).SetAllComponentsForStream(stream, hComponents);
        }

        /// <summary>
        /// A method to update components that are present in multiple streams
        /// </summary>
        /// <param name="components">the list of components to update</param>
        public void UpdateComponentsInAllStreams(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> components)
        {
            GetStreamData(projectArea).UpdateComponentsInAllStreams(components);
        }

        /// <summary>
        /// A method to get a list of ComponentWorkingCopy objects for a contributor and project area
        /// </summary>
        /// <param name="projectArea">The project area for which to get the list of components</param>
        /// <returns>A list of ComponentWorkingCopy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            return GetStreamData(projectArea).GetComponentsForFolder(monitor);
        }

        /// <summary>
        /// A method to remove a list of components from the project area working copy
        /// </summary>
        /// <param name="projectArea">The project area for which to remove the list of components</param>
        /// <param name="comps">The list of component working copies to remove</param>
        public void RemoveComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> comps)
        {
            GetStreamData(projectArea).RemoveComponentsFromFolder(comps);
        }

        /// <summary>
        /// A method to add a list of components to the project area working copy
        /// </summary>
        /// <param name="projectArea">The project area to which to add a list of components</param>
        /// <param name="comps">The list of component working copies to add</param>
        public void AddComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> comps)
        {
            GetStreamData(projectArea).AddComponentsToFolder(comps);
        }

        /// <summary>
        /// A method to refresh the components in a project area working copy
        /// </summary>
        /// <param name="projectArea">The project area working copy to check for new components</param>
        /// <param name="monitor">A progress monitor</param>
        public List<ComponentWorkingCopy> RefreshComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            return GetStreamData(projectArea).GetComponentsForFolder(true, monitor);
        }

        /// <summary>
        /// A method to update components in the project area working copy
        /// </summary>
        /// <param name="projectArea">The project area working copy in which to update the components</param>
        /// <param name="components">the list of components to update</param>
        public void UpdateComponentInProjectArea(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> components)
        {
            foreach (ComponentWorkingCopy component in components)
            {
                // GetStreamData is looked up again for every component; each lookup takes
                // lockInstance. An empty list does nothing.
                GetStreamData(projectArea).UpdateComponentInFolder(component);
            }
        }

        /// <summary>
        /// A method that refreshed the component hierarchy list for the given project area in the stream working copy
        /// </summary>
        /// <param name="projectArea">A project area</param>
        /// <param name="stream">a stream working copy</param>
        /// <param name="monitor">a progress monitor</param>
        public void RefreshComponentHierarchyForStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            // The returned hierarchy is discarded; this call is used only for its refresh side
            // effect on the cache.
            this.GetComponentHierarchyForStream(projectArea, stream, true, monitor);
        }

        /// <summary>
        /// A method to get a list of hierarchical components for the given project area and stream working copy
        /// </summary>
        /// <param name="projectArea">A project area</param>
        /// <param name="stream">The stream working copy</param>
        /// <returns>the list of hierarchical components</returns>
        public List<IHierarchicalComponentWorkingCopy> GetComponentHierarchyForStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream, bool refresh, IProgressMonitor monitor)
        {
            return GetStreamData(projectArea).GetHierarchicalComponentList(stream, refresh, monitor);
        }

        /// <summary>
        /// A method to initialize the workspaces data
        /// </summary>
        /// <param name="monitor">a progress monitor</param>
        public void InitializeWorkspaces(IProgressMonitor monitor)
        {
            // Shares lockInstance with the stream dictionary, so creating the workspace data waits
            // on, and blocks, stream lookups.
            lock (lockInstance)
            {
                // find the project areas and components
                if (myworkspaceData == null)
                {
                    // This is created once, with the monitor of whichever caller gets here first.
                    // Later calls do nothing, so their monitors never see this work.
                    myworkspaceData = new MyWorkspacesData(monitor);
                }
            }
        }

        /// <summary>
        /// A method to get the current contributor repository workspaces
        /// </summary>
        /// <param name="repository">The repository to which the contributor is connected</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> GetCurrentContributorRepositoryWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Passing false keeps this overload reading from the cache rather than the server.
            return GetCurrentContributorRepositoryWorkspaces(repository, false /*do not refresh cache first*/, monitor);
        }

        /// <summary>
        /// A method to get the current contributor repository workspaces
        /// </summary>
        /// <param name="repository">The repository to which the contributor is connected</param>
        /// <param name="refreshFlag">An indicator if we should reload the list from source</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A sorted list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> GetCurrentContributorRepositoryWorkspaces(ITeamRepository repository, bool refreshFlag, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(monitor);

            List<WorkspaceWorkingCopy> allWrkspcs = new List<WorkspaceWorkingCopy>();

            // If we've been asked to refresh, then do that
            if (refreshFlag)
            {
                // FetchWorkspacesForRepository takes lockData itself, so this branch is not
                // wrapped in a second lock here.
                allWrkspcs = FetchWorkspacesForRepository(repository, false, monitor); // Don't automatically refresh children
                // if not, fetch from cached list
            }
            else
            {
                lock (lockData)
                {
                    // The cached lookup is made under lockData, while the filtering below runs
                    // outside it on the returned list.
                    allWrkspcs = myworkspaceData.GetWorkspacesForRepository(repository, monitor);
                }
            }

            // Now, we need to go through the full list of workspaces known and find only those that are associated with the current repository and if we're connected to it
            List<WorkspaceWorkingCopy> wrkspcs = new List<WorkspaceWorkingCopy>();
            // Even the per-repository result is filtered again, so only workspaces whose parent
            // matches the repository under RepositoryComparer are returned.
            foreach (WorkspaceWorkingCopy wrkspc in allWrkspcs)
            {
                // See if we're connected to it
                if ((new RepositoryComparer()).Equals(wrkspc.Parent, repository))
                {
                    wrkspcs.Add(wrkspc);
                }
            }

            // The filtered list is a new one, so sorting it leaves the list returned by the cache
            // untouched.
            wrkspcs.Sort(delegate(WorkspaceWorkingCopy p1, WorkspaceWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return wrkspcs;
        }

        /// <summary>
        /// A method to get the current cached repository workspaces 
        /// </summary>
        /// <returns>A list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> GetCachedWorkspacesForCurrentContributor(ITeamRepository repository)
        {
            List<WorkspaceWorkingCopy> allWrkspcs = new List<WorkspaceWorkingCopy>();
            lock (lockData)
            {
                // This method does not create the workspace data. Before initialisation it returns
                // an empty list rather than failing.
                if (myworkspaceData != null)
                {
                    allWrkspcs = myworkspaceData.GetWorkspaceList();
                }
            }

            // Now, we need to go through the full list of workspaces known and find only those that are associated with the repository and if we're connected to it
            List<WorkspaceWorkingCopy> wrkspcs = new List<WorkspaceWorkingCopy>();
            foreach (WorkspaceWorkingCopy wrkspc in allWrkspcs)
            {
                // See if we're connected to it
                if ((new RepositoryComparer()).Equals(wrkspc.Parent, repository))
                {
                    wrkspcs.Add(wrkspc);
                }
            }

            wrkspcs.Sort(delegate(WorkspaceWorkingCopy p1, WorkspaceWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return wrkspcs;
        }

        /// <summary>
        /// A method to get cached workspaces
        /// </summary>
        /// <returns> list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> GetCachedWorkspacesForCurrentContributor()
        {
            // A fresh empty list is the fallback when the workspace data has not been created yet.
            List<WorkspaceWorkingCopy> allWrkspcs = new List<WorkspaceWorkingCopy>();
            lock (lockData)
            {
                if (myworkspaceData != null)
                {
                    allWrkspcs = myworkspaceData.GetWorkspaceList();
                }
            }

            // When the data exists, this sorts the list returned by GetWorkspaceList in place, not
            // a copy made here.
            allWrkspcs.Sort(delegate(WorkspaceWorkingCopy p1, WorkspaceWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return allWrkspcs;
        }

        /// <summary>
        /// A method to get a list of ComponentWorkingCopy objects for a contributor and repository
        /// </summary>
        /// <param name="workspaceWorkingCopy">The workspace working copy to use to get the list of components</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A sorted list of ComponentWorkingCopy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // The component list is fetched and sorted while lockData is still held, so no
                // other registry call can touch the workspace data during the sort.
                List<ComponentWorkingCopy> comps = myworkspaceData.GetComponentList(workspaceWorkingCopy, monitor);
                comps.Sort(delegate(ComponentWorkingCopy p1, ComponentWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
                return comps;
            }
        }

        /// <summary>
        /// A method to get a list of ComponentWorkingCopy objects for a contributor and repository
        /// </summary>
        /// <param name="workspaceWorkingCopy">The workspace working copy to use to get the list of components</param>
        /// <param name="refresh">An indicator as to whether we should reload the cache</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A sorted list of ComponentWorkingCopy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy, bool refresh, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                List<ComponentWorkingCopy> comps = myworkspaceData.GetComponentList(workspaceWorkingCopy, refresh, monitor);
                comps.Sort(delegate(ComponentWorkingCopy p1, ComponentWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
                return comps;
            }
        }

        /// <summary>
        /// A method to get a list of ComponentWorkingCopy objects for a contributor and repository from the cache only
        /// </summary>
        /// <param name="workspaceWorkingCopy">The workspace working copy to find the components in</param>
        /// <returns>A list of ComponentWorkingCopy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForWorkspaceFromCache(WorkspaceWorkingCopy workspaceWorkingCopy)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Unlike the other component getters, this result is returned unsorted.
                return myworkspaceData.GetComponentListFromCache(workspaceWorkingCopy);
            }
        }

        /// <summary>
        /// A method to get a list of IHierarchicalComponentWorkingCopy objects that represent the component hierarchy
        /// </summary>
        /// <param name="workspaceWorkingCopy">The workspace working copy to use to get the list of components</param>
        /// <returns>A list of IHierarchicalComponentWorkingCopy objects</returns>
        public List<IHierarchicalComponentWorkingCopy> GetHierarchicalComponentsForWorkspaceFromCache(WorkspaceWorkingCopy workspaceWorkingCopy)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                return myworkspaceData.GetComponentHierarchyFromCache(workspaceWorkingCopy);
            }
        }

        /// <summary>
        /// A method to fetch workspaces for a repository
        /// </summary>
        /// <param name="repository">The repository for which to fetch the workspaces</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> FetchWorkspacesForRepository(ITeamRepository repository, bool fetchChildren, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // A fetch from the server runs entirely under lockData, so every other workspace
                // call waits until it completes.
                return myworkspaceData.FetchWorkspacesForRepository(repository, fetchChildren, monitor);
            }
        }

        /// <summary>
        /// A method to remove the workspaces for a repository
        /// </summary>
        /// <param name="repository">The repository to remove from the list</param>
        public List<WorkspaceWorkingCopy> RemoveWorkspacesForRepository(ITeamRepository repository)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Returns whatever the workspace data reports as removed for the repository.
                return myworkspaceData.RemoveWorkspacesForRepository(repository);
            }
        }

        /// <summary>
        /// A method to remove the given workspace from the project registry
        /// </summary>
        /// <param name="workspaceWorkingCopy">The workspace working copy representing the workspace to be removed</param>
        public void RemoveWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);
            lock (lockData)
            {
                myworkspaceData.RemoveWorkspace(workspaceWorkingCopy);
            }
        }

        /// <summary>
        /// A method to update the given workspace in the workspace registry
        /// </summary>
        /// <param name="workspace">The workspace working copy representing the new workspace</param>
        public void UpdateWorkspace(WorkspaceWorkingCopy workspace)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // InitializeWorkspaces has run above, so myworkspaceData exists here.
                myworkspaceData.UpdateWorkspace(workspace);
            }
        }

        /// <summary>
        /// A method to add a new workspace to the project registry
        /// </summary>
        /// <param name="workspaceWorkingCopy">The workspace working copy representing the new workspace</param>
        public void AddNewWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                myworkspaceData.AddNewWorkspace(workspaceWorkingCopy);
            }
        }

        /// <summary>
        /// Get the cached repository working copy that matches the given repository and workspace object
        /// </summary>
        /// <param name="repository">The repository in the workspace working copy object</param>
        /// <param name="workspace">The Workspace object in the workspace working copy</param>
        /// <returns>A WorkspaceWorkingCopy if it exists in the cache</returns>
        public WorkspaceWorkingCopy GetWorkspace(ITeamRepository repository, Workspace workspace)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                return myworkspaceData.GetWorkspaceWorkingCopy(repository, workspace);
            }
        }

        /// <summary>
        /// Get the cached repository working copy that matches the given repository URI string and workspace ID
        /// </summary>
        /// <param name="repositoryURI">The repository URI</param>
        /// <param name="workspaceId">The itemId of the workspace to find</param>
        /// <returns>A WorkspaceWorkingCopy if it exists in the cache</returns>
        public WorkspaceWorkingCopy GetWorkspace(String repositoryURI, String workspaceId)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                return myworkspaceData.GetWorkspaceWorkingCopy(repositoryURI, workspaceId);
            }
        }

        /// <summary>
        /// Get the cached repository working copy that matches the given working copy workspace
        /// </summary>
        /// <param name="workspace">A workspace working copy</param>
        /// <returns>A WorkspaceWorkingCopy if it exists in the cache</returns>
        public WorkspaceWorkingCopy GetWorkspace(WorkspaceWorkingCopy workspace)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Looks up by the copy's parent repository and DTO, so a copy that is not the
                // cached one still finds the cached instance.
                return myworkspaceData.GetWorkspaceWorkingCopy(workspace.Parent, workspace.DTO);
            }
        }

        /// <summary>
        /// A method that refresh the componentes for the given workspace working copy
        /// </summary>
        /// <param name="workspace">A workspace working copy</param>
        /// <param name="monitor">a progress monitor</param>
        public void RefreshComponentsForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                myworkspaceData.RefreshComponentsForWorkspace(workspace, monitor);
            }
        }

        /// <summary>
        /// A method that refreshes the workspace working copy that matches the parent of the workspace given as a parameter and the
        /// item id finf of the passed in workspace copy
        /// </summary>
        /// <param name="workspace">The workspace working copy that represents the workspace to refresh</param>
        /// <param name="monitor">A monitor</param>
        /// <returns></returns>
        public WorkspaceWorkingCopy RefreshWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Only the parent repository and item id of the given copy are used to find what
                // to refresh.
                return myworkspaceData.RefreshWorkspace(workspace.Parent, workspace.DTO.ItemId, monitor);
            }
        }

        /// <summary>
        /// A method that refreshes all of the workspaces within the registry regardless of the repository to which they belong
        /// </summary>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>the list of refreshed WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> RefreshWorkspaces(IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Refreshes workspaces in every repository under a single hold of lockData.
                return myworkspaceData.RefreshWorkspaces(monitor);
            }
        }

        /// <summary>
        /// Refresh the existing workspace working copies with the latest from the server for the given repository
        /// </summary>
        /// <param name="repository">The repository to which the contributor is connected</param>
        /// <param name="monitor">A monitor</param>
        /// <returns>A list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> RefreshWorkspacesForRepository(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                return myworkspaceData.RefreshWorkspacesForRepository(repository, monitor);
            }
        }

        /// <summary>
        /// A method to set all hierarchical components for a given workspace working copy
        /// </summary>
        /// <param name="workspace">A workspace working copy</param>
        /// <param name="hComponents">A list of IHierarchicalComponentWorkingCopy objects</param>
        public void SetAllComponentsForWorkspace(WorkspaceWorkingCopy workspace, List<IHierarchicalComponentWorkingCopy> hComponents)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);
            lock (lockData)
            {
                // The given hierarchy is stored for the workspace as a whole set.
                myworkspaceData.SetAllComponentsForWorkspace(workspace, hComponents);
            }
        }

        /// <summary>
        /// A method to update components in all of the workspace working copies
        /// </summary>
        /// <param name="components">A list of ComponentWorkingCopy objects</param>
        public void UpdateComponentsInAllWorkspaces(List<ComponentWorkingCopy> components)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                myworkspaceData.UpdateComponentsInAllWorkspaces(components);
            }
        }

        /// <summary>
        /// A method that refreshed the component hierarchy list for the given workspace object
        /// </summary>
        /// <param name="workspace">A workspace</param>
        /// <param name="monitor">a progress monitor</param>
        public void RefreshComponentHierarchyForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            // The hierarchy is fetched with refresh set to true and the result is dropped; only
            // the cache update matters.
            this.GetComponentHierarchyForWorkspace(workspace, true, monitor);
        }

        /// <summary>
        /// A method to get a list of hierarchical components for the given workspace working copy
        /// </summary>
        /// <param name="workspace">The workspace working copy</param>
        /// <returns>the list of hierarchical components</returns>
        public List<IHierarchicalComponentWorkingCopy> GetComponentHierarchyForWorkspace(WorkspaceWorkingCopy workspace, bool refresh, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                return myworkspaceData.GetHierarchicalComponentList(workspace, refresh, monitor);
            }
        }

        /// <summary>
        /// A method to get a list of all the known workspaces from the cache
        /// </summary>
        /// <returns>A list of WorkspaceWorkingCopy objects</returns>
        public List<WorkspaceWorkingCopy> GetWorkspaces()
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Returns the list from GetWorkspaceList without sorting it.
                return myworkspaceData.GetWorkspaceList();
            }
        }

        /// <summary>
        /// A method called with the differences of a sync view; it only makes sure that the workspace data has been created
        /// </summary>
        /// <param name="syncViewDto">The sync view dto containing the differences</param>
        /// <param name="monitor">A progress monitor</param>
        public void SyncronizeComponentHierarchyInWorkspace(SyncViewDTO syncViewDto, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);
        }

        /// <summary>
        /// A method to get a list of ComponentWorkingCopy objects for a contributor and repository
        /// </summary>
        /// <param name="repository">The repository for which to get the components</param>
        /// <param name="refreshFlag">An indicator as to whether we should reload the list</param>
        /// <param name="monitor">A progress monitor</param>
        /// <returns>A list of ComponentWorkingCopy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository, bool refreshFlag, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Refreshes or reads the contributor component folder for the repository,
                // depending on refreshFlag.
                return myworkspaceData.GetComponentsForFolder(repository, refreshFlag, monitor);
            }
        }

        /// <summary>
        /// A method to remove a list of components from the contributor folders in the cache
        /// </summary>
        /// <param name="repository">The repository to which to remove a list of components</param>
        /// <param name="comps">The list of component working copies to remove</param>
        public void RemoveComponentsForContributor(ITeamRepository repository, List<ComponentWorkingCopy> comps)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                myworkspaceData.RemoveComponentsFromFolder(repository, comps);
            }
        }

        /// <summary>
        /// A method to add a list of components to the contributor folders in the cache
        /// </summary>
        /// <param name="repository">The repository to which to add a list of components</param>
        /// <param name="comps">The list of component working copies to add</param>
        public void AddComponentsForContributor(ITeamRepository repository, List<ComponentWorkingCopy> comps)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                myworkspaceData.AddComponentsToFolder(repository, comps);
            }
        }
        
        /// <summary>
        /// A method to update components in the cache for a repository - only touches the repository, doesn't update anything anywhere else
        /// </summary>
        /// <param name="repository">The repository in which to update the component</param>
        /// <param name="componentWorkingCopy">The component to update</param>
        public void UpdateComponentForContributor(ITeamRepository repository, ComponentWorkingCopy componentWorkingCopy)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                myworkspaceData.UpdateComponentInFolder(repository, componentWorkingCopy);
            }
        }

        /// <summary>
        /// A method to get components from the cache for a repository
        /// </summary>
        /// <param name="repository">the repository to use to get to the component list</param>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>A list of Component Working Copy objects</returns>
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                return myworkspaceData.GetComponentsForFolder(repository, monitor);
            }
        }

        /// <summary>
        /// A method to refresh the list of components associated with a repository
        /// </summary>
        /// <param name="repository">the repository to use to get to the component list</param>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>A list of Component Working Copy objects</returns>
        public List<ComponentWorkingCopy> RefreshComponentsForRepository(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);
            lock (lockData)
            {
                // Same as GetComponentsForContributor with the refresh flag forced to true.
                return myworkspaceData.GetComponentsForFolder(repository, true /*Refresh*/, monitor);
            }
        }

        /// <summary>
        /// Remove the component folder data for a repository
        /// </summary>
        /// <param name="repository">A repository</param>
        public void RemoveComponentFolderRepository(ITeamRepository repository)
        {
            // Call initialize workspace just to be sure that we've created the object
            InitializeWorkspaces(null);

            lock (lockData)
            {
                // Drops only the component folder data for the repository; workspaces for it are
                // removed separately by RemoveWorkspacesForRepository.
                myworkspaceData.RemoveFolderDataForRepository(repository);
            }
        }
    }
}
