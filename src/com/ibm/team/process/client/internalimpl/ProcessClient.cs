/*
 * Keeps a single process client that tracks which project areas the user has connected, answers
 * queries over them, and fetches project areas, team areas, contributors, development lines and
 * iterations from the server through ProcessClientProxy. Connected project areas live in a
 * ConnectedProjectAreaRegistry, and the connect, disconnect, refresh and repository event handlers
 * update it and then raise matching events on ProcessEventMediator. Team areas fetched for a
 * project area are cached on its working copy and reused until a refresh asks for them again. Most
 * fetching methods follow the same pattern: start the monitor, check their arguments and throw
 * TeamRepositoryException on missing ones, call the proxy, and report the remaining work and Done
 * in a finally block so the monitor is closed even when the call throws.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.client.resources;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository;
using com.ibm.team.vs.@internal.service.dto;


namespace com.ibm.team.process.client.internalimpl
{
    public class ProcessClient : IProcessClient
    {

        /// <summary>
        /// Guards lazy creation of the single instance, shared by GetInstance and DefaultInstance
        /// so both hand back the same object.
        /// </summary>
        private static object createLock = new object();

        /// <summary>
        /// The lazily created single instance; once set it is never replaced.
        /// </summary>
        private static ProcessClient instance;

        /// <summary>
        /// Holds the connected project areas; every connected-area query below reads from it rather
        /// than from the server.
        /// </summary>
        private ConnectedProjectAreaRegistry registry;

        /// <summary>
        /// Creates the instance on first call under the lock, so two threads calling at once still
        /// get one client and one set of event subscriptions.
        /// </summary>
        public static IProcessClient GetInstance()
        {
            lock (createLock)
            {
                if (instance == null)
                {
                    instance = new ProcessClient();
                }
            }
            return instance;
        }

        /// <summary>
        /// Same lazy creation as GetInstance under the same lock, exposed as a property; either
        /// entry point may run first.
        /// </summary>
        public static IProcessClient DefaultInstance
        {
            get
            {
                lock (createLock)
                {
                    if (instance == null)
                    {
                        instance = new ProcessClient();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Runs as a field initializer, so the repository client is obtained before the constructor
        /// body subscribes to events.
        /// </summary>
        private ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();

        /// <summary>
        /// Private so instances only come from the two lazy accessors above.
        /// </summary>
        private ProcessClient()
        {
            // The registry receives this client, so it must be created before any handler below
            // can fire and reach it.
            registry = new ConnectedProjectAreaRegistry(this);
            // Subscribing here ties the registry to repository lifecycle: logout, login and
            // removal each update the stored project areas and raise process events, as the
            // handlers near the end show.
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedOut += this.OnRepositoryLoggedOut;
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += this.OnRepositoryLoggedIn;
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryRemoved += this.OnRepositoryRemoved;
        }

        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas()
        {
            // Returns every connected project area, archived ones included.
            return GetConnectedProjectAreas(false);
        }

        /// <summary>
        /// With hideArchived false the registry's list is handed back as is; with true a new list
        /// holds only areas whose DTO is not archived, keeping registry order.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(bool hideArchived)
        {
            List<ProjectAreaWorkingCopy> connectedProjectAreas = registry.GetProjectAreas();

            if (!hideArchived)
            {
                return connectedProjectAreas;
            }

            List<ProjectAreaWorkingCopy> connectedNonArchivedProjectAreas = new List<ProjectAreaWorkingCopy>();
            foreach(ProjectAreaWorkingCopy projectAreaWorkingCopy in connectedProjectAreas)
            {
                if (!projectAreaWorkingCopy.DTO.Archived)
                {
                    connectedNonArchivedProjectAreas.Add(projectAreaWorkingCopy);
                }
            }

            return connectedNonArchivedProjectAreas;
        }

        /// <summary>
        /// Archived project areas are kept; use the two-argument overload to drop them.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository)
        {
            return GetConnectedProjectAreas(selectedRepository, false);
        }

        /// <summary>
        /// Filters the registry's areas to those whose parent repository RepositoryComparer treats
        /// as equal to the given one, and, when hideArchived is true, also drops archived areas; an
        /// area is added at most once.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository, bool hideArchived)
        {
            List<ProjectAreaWorkingCopy> connectedProjectAreas = registry.GetProjectAreas();

            List<ProjectAreaWorkingCopy> connectedProjectAreasForSelectedRepository = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in connectedProjectAreas)
            {
                // A new comparer is made for each area; it only decides equality here, so no state
                // carries between iterations.
                if (new RepositoryComparer().Equals(projectAreaWorkingCopy.Parent, selectedRepository))
                {
                    if (!hideArchived)
                    {
                        connectedProjectAreasForSelectedRepository.Add(projectAreaWorkingCopy);
                    } else
                    {
                        if (!projectAreaWorkingCopy.DTO.Archived)
                        {
                            connectedProjectAreasForSelectedRepository.Add(projectAreaWorkingCopy);
                        }
                    }
                }
            }
            return connectedProjectAreasForSelectedRepository;
        }

        /// <summary>
        /// Searches only connected areas of the given repository, archived ones included, and
        /// returns the first whose ItemId equals the given UUID exactly, or null when none matches.
        /// </summary>
        public ProjectAreaWorkingCopy GetConnectedProjectArea(ITeamRepository selectedRepository, String projectAreaUuid)
        {
            List<ProjectAreaWorkingCopy> projectAreas = GetConnectedProjectAreas(selectedRepository);
            if (projectAreas != null)
            {
                foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                {
                    if (projectArea.DTO.ItemId.Equals(projectAreaUuid))
                    {
                        return projectArea;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists connected areas in the logged-in state, whether archived or not.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas()
        {
            List<ProjectAreaWorkingCopy> projectAreas = GetConnectedProjectAreas();
            List<ProjectAreaWorkingCopy> loggedInProjectAreas = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                if (projectArea.State == ProjectAreaState.STATE_LOGGED_IN)
                {
                    loggedInProjectAreas.Add(projectArea);
                }
            }
            return loggedInProjectAreas;
        }

        /// <summary>
        /// Same as the parameterless overload, but with hideArchived true a logged-in area is also
        /// kept only if its DTO is not archived.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas(bool hideArchived)
        {
            List<ProjectAreaWorkingCopy> projectAreas = GetConnectedProjectAreas();
            List<ProjectAreaWorkingCopy> loggedInProjectAreas = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                if (projectArea.State == ProjectAreaState.STATE_LOGGED_IN)
                {

                    if (!hideArchived)
                    {
                        loggedInProjectAreas.Add(projectArea);
                    } else
                    {
                        if (!projectArea.DTO.Archived)
                        {
                            loggedInProjectAreas.Add(projectArea);
                        }
                    }
                   
                }
            }
            return loggedInProjectAreas;
        }



        /// <summary>
        /// Each area is marked logged in before it is added to the registry, then both events are
        /// raised once for the whole batch, connected first and then logged in, with the same list.
        /// </summary>
        public void ConnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas)
        {
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                projectArea.State = ProjectAreaState.STATE_LOGGED_IN;
                registry.AddProjectArea(projectArea);
            }
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasConnected(new ProjectAreaOperationEventArgs(projectAreas));
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(projectAreas));
        }

        /// <summary>
        /// Removes each area from the registry and then raises a single disconnected event for the
        /// whole list, even if some areas were not registered.
        /// </summary>
        public void DisconnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas)
        {
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                registry.RemoveProjectArea(projectArea);
            }
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasDisconnected(new ProjectAreaOperationEventArgs(projectAreas));
        }

        /// <summary>
        /// Matches the project area ID exactly but the repository URI ignoring case; only the first
        /// match is disconnected, through DisconnectProjectAreas so the disconnected event is
        /// raised, and no event is raised when nothing matches.
        /// </summary>
        public void DisconnectProjectArea(String repositoryURI, String projectAreaId)
        {
            List<ProjectAreaWorkingCopy> projectAreas = registry.GetProjectAreas();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                if (projectArea.DTO.ItemId.Equals(projectAreaId) &&
                    projectArea.Parent.ConnectionInfo.RepositoryURI.Equals(repositoryURI, StringComparison.OrdinalIgnoreCase))
                {
                    List<ProjectAreaWorkingCopy> projectAreasList = new List<ProjectAreaWorkingCopy>();
                    projectAreasList.Add(projectArea);
                    DisconnectProjectAreas(projectAreasList);
                    // Stops the scan so the registry list is not iterated after
                    // DisconnectProjectAreas has changed the registry.
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same rule as DisconnectProjectArea, an exact ID match and a case-insensitive
        /// repository URI match, so anything this reports as connected can be disconnected by the
        /// same pair of strings.
        /// </summary>
        public bool IsProjectAreaConnected(String repositoryUri, String projectAreaId)
        {
            List<ProjectAreaWorkingCopy> projectAreas = registry.GetProjectAreas();
            bool isProjectAreaConnected = false;

            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                if (projectArea.DTO.ItemId.Equals(projectAreaId) &&
                    projectArea.Parent.ConnectionInfo.RepositoryURI.Equals(repositoryUri, StringComparison.OrdinalIgnoreCase))
                {
                    isProjectAreaConnected = true;
                    break;
                }

            }

            return isProjectAreaConnected;
        }

        /// <summary>
        /// Defaults to hiding archived project areas and not restricting the result to archived
        /// ones.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository,IProgressMonitor monitor)
        {
            return GetAllProjectAreas(repository, true, false, monitor);
        }

        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchivedProjects, IProgressMonitor monitor)
        {
            return GetAllProjectAreas(repository, hideArchivedProjects, false, monitor);
        }

        /// <summary>
        /// Fetches the repository's project areas from the server, wraps each as a logged-in
        /// working copy tied to that repository, and returns them sorted by name; the list is new
        /// and not added to the registry. Progress is split 10 before the call, 70 for the server
        /// call and 20 in the finally block, totalling the 100 declared.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchivedProjects,
            bool onlyArchivedProjects, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                // Checked after the first Worked call but before the server is contacted, so a
                // null repository throws while the finally block still closes the monitor.
                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
                }

                List<ProjectAreaWorkingCopy> projectAreas = null;

                ProjectAreaDTO[] projectAreaDtos = ProcessClientProxy.DefaultInstance.GetAllProjectAreas(repository, hideArchivedProjects, onlyArchivedProjects,
                            new SubProgressMonitor(monitor, 70));

                projectAreas = new List<ProjectAreaWorkingCopy>();

                for (int index = 0; index < projectAreaDtos.Length; index++)
                {
                    ProjectAreaWorkingCopy processArea = new ProjectAreaWorkingCopy(repository, projectAreaDtos[index], ProjectAreaState.STATE_LOGGED_IN);
                    projectAreas.Add(processArea);
                }

                // Orders by DTO name using string CompareTo, which compares with the current
                // culture, so the same names may sort differently under another culture.
                projectAreas.Sort((p1,p2) => {
                        return p1.DTO.Name.CompareTo(p2.DTO.Name);
                    });
                return projectAreas;
            }
            finally
            {
                monitor.Worked(20);
                monitor.Done();
            }
        }


        /// <summary>
        /// Defaults refresh to true, so this overload always asks the server and never returns a
        /// working copy from the registry.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID,
            IProgressMonitor monitor)
        {

            return GetProjectAreaByUUID(repository, strUUID, true, monitor);
        }

        /// <summary>
        /// With refresh false, a connected area of the repository whose ItemId matches is returned
        /// without contacting the server; if none matches, the method goes on to fetch from the
        /// server as if refresh were true.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, bool refresh,
            IProgressMonitor monitor)
        {

            if (!refresh)
            {
                List<ProjectAreaWorkingCopy> projectAreas = GetConnectedProjectAreas(repository);
                foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                {
                    if (projectArea.DTO.ItemId.Equals(strUUID))
                    {
                        return projectArea;
                    }
                }
            }


            // The monitor is only started once the cached lookup has missed, so a cache hit
            // reports no progress.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREA_UUID_MESSAGE, 120);
            try
            {
                monitor.Worked(10);
                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
                }
                if (strUUID == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_PROJECT_AREA_ID);
                }

                ProjectAreaDTO projectAreaDto = ProcessClientProxy.DefaultInstance.GetProjectAreaByUUID(repository, strUUID);

                // A found DTO becomes a new logged-in working copy; it is not the registry's
                // object and is not added to the registry.
                if (projectAreaDto != null)
                {
                    return new ProjectAreaWorkingCopy(repository, projectAreaDto, ProjectAreaState.STATE_LOGGED_IN);
                }

                // A missing project area is reported with the same invalid-repository message used
                // for a null repository, so callers cannot tell the two apart by message.
                throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Try and find the project area for a given team area.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="teamAreaId"></param>
        /// <param name="monitor"></param>
        /// <returns>A project area containing the team area or null if it can't be found</returns>
        public ProjectAreaWorkingCopy GetProjectAreaForTeamArea(ITeamRepository repository, String teamAreaId,
            IProgressMonitor monitor)
        {
            //First check if the teamArea is in an already connected project area (fast)
            //If no project areas are connected, then fetch the project area from the server (slow)
            List<ProjectAreaWorkingCopy> allProjectAreas = GetConnectedProjectAreas(repository);

            // Progress totals 120: 10 up front, then either 100 for a direct fetch or 50 for the
            // connected search plus 50 for the fallback fetch.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE, 120);
            try
            {
                monitor.Worked(10);
                // With no connected areas in this repository there is nothing to search locally,
                // so the server path is taken at once.
                if (allProjectAreas.Count == 0)
                {
                    return FetchProjectAreaForTeamArea(repository, teamAreaId, new SubProgressMonitor(monitor, 100));
                }

                //Go through the connected projects
                ProjectAreaWorkingCopy ret = GetConnectedProjectAreaForTeamArea(allProjectAreas, teamAreaId, new SubProgressMonitor(monitor, 50));
                // A null result means no connected area holds the team area, so every project area
                // in the repository is searched through the server instead.
                if (ret == null)
                {
                    //Go through connected projects didn't work, so try fetching.
                    ret = FetchProjectAreaForTeamArea(repository, teamAreaId, new SubProgressMonitor(monitor, 50));
                }
                return ret;
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// Try and find the project area for a given team area. Uses connected project areas to find the project area if they exist.
        /// </summary>
        /// <param name="allProjectAreas">The project areas to consider</param>
        /// <param name="teamAreaId">The ID of the team area to find</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>The project area containing the team area or null if it couldn't be found</returns>
        private ProjectAreaWorkingCopy GetConnectedProjectAreaForTeamArea(List<ProjectAreaWorkingCopy> allProjectAreas, String teamAreaId,
            IProgressMonitor monitor)
        {
            // The total is one unit per project area plus 5 at the start and 5 in the finally
            // block, so each project area searched advances the monitor by one.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE,
                                allProjectAreas.Count + 10);

            try
            {
                monitor.Worked(5);
                ProjectAreaWorkingCopy matchingProject = null;
                foreach (ProjectAreaWorkingCopy projectArea in allProjectAreas)
                {
                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 1);
                    // May reuse each project area's cached team areas, so repeated lookups only
                    // reach the server for areas whose team areas have not been loaded yet.
                    List<TeamAreaWorkingCopy> teamAreas = GetTeamAreasForProjectArea(projectArea, subMonitor);
                    foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                    {
                        // Team area IDs are compared with exact string equality; the flattened
                        // list holds nested team areas too, so a team area at any depth is found.
                        if (teamArea.ItemId.Equals(teamAreaId))
                        {
                            matchingProject = projectArea;
                            break;
                        }
                    }
                    // The inner break only leaves the team area loop; this second check stops
                    // scanning further project areas once a match exists.
                    if (matchingProject != null)
                    {
                        break;
                    }
                }
                return matchingProject;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Try and ind the project area for a given team area by querying the server for each connected project
        /// </summary>
        /// <param name="repository">Repository to consider</param>
        /// <param name="teamAreaId">Team Area ID</param>
        /// <param name="monitor">Progress Monitor</param>
        /// <returns>The project area for the team area, or null if not found</returns>
        public ProjectAreaWorkingCopy FetchProjectAreaForTeamArea(ITeamRepository repository, String teamAreaId,
            IProgressMonitor monitor)
        {
            // Progress totals 120: 10 at the start, 50 for listing project areas, 50 for scanning
            // team areas and 10 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE,
                                120);
            try
            {
                monitor.Worked(10);
                // Uses the overload that hides archived project areas, so team areas of archived
                // project areas are never found on this path.
                List<ProjectAreaWorkingCopy> allProjectAreasInRepo = GetAllProjectAreas(repository, new SubProgressMonitor(monitor, 50));
                IProgressMonitor teamMonitor = new SubProgressMonitor(monitor, 50);
                ProjectAreaWorkingCopy matchingProject = null;

                foreach (ProjectAreaWorkingCopy projectArea in allProjectAreasInRepo)
                {
                    // The team-area share of 50 is split evenly by integer division; with 3
                    // project areas each gets 16, and with more than 50 each gets 0.
                    List<TeamAreaWorkingCopy> teamAreas = GetTeamAreasForProjectArea(projectArea, new SubProgressMonitor(teamMonitor, 50 / allProjectAreasInRepo.Count));
                    foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                    {
                        // First matching project area wins, in the name order GetAllProjectAreas
                        // returns.
                        if (teamArea.ItemId.Equals(teamAreaId))
                        {
                            matchingProject = projectArea;
                            break;
                        }
                    }
                    if (matchingProject != null)
                    {
                        break;
                    }
                }
                return matchingProject;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fill in the team area children for a ProjectAreaWorkingCopy
        /// </summary>
        /// <param name="monitor"></param>
        public List<TeamAreaWorkingCopy> GetTeamAreasForProjectArea(ProjectAreaWorkingCopy projectArea,
            IProgressMonitor monitor, bool refreshFlag = false)
        {
            // Progress totals 120: 10 at the start, 75 after the server call and 10 in the finally
            // block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE, 120);
            try
            {
                monitor.Worked(10);
                if (projectArea == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_PROJECT_AREA_FOR_TEAM_AREA);
                }

                // A non-empty cached list is returned as is, the same list object held by the
                // working copy, unless refreshFlag asks for a new fetch.
                if (projectArea.teamAreas.Count != 0 && !refreshFlag)
                {
                    return projectArea.teamAreas;
                }


                // The server returns the whole process-area tree under the project area, which
                // GetAllTeamAreas flattens.
                ITeamRepository repository = projectArea.Parent;
                ProcessAreaDTO projectTree = ProcessClientProxy.DefaultInstance.GetProjectHierarchy(repository, projectArea.DTO.ItemId);

                monitor.Worked(75);

                List<TeamAreaWorkingCopy> teamAreas = GetAllTeamAreas(projectArea, projectTree, monitor);

                // The cache is only replaced when the fetch found team areas, so a project area
                // without team areas keeps an empty cache and is fetched again on every call.
                if (teamAreas.Count != 0)
                {
                    // Cleared and refilled in place rather than reassigned, so other holders of
                    // the same list see the new contents.
                    projectArea.teamAreas.Clear();
                    projectArea.teamAreas.AddRange(teamAreas);
                }
                return teamAreas;

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

        }

        /// <summary>
        /// Flattens the tree under processArea depth-first into working copies, each child followed
        /// by all its descendants, and links parents to children along the way. Top-level team
        /// areas keep a null ParentTeamArea, which the hierarchy methods below use to tell roots
        /// apart.
        /// </summary>
        private List<TeamAreaWorkingCopy> GetAllTeamAreas(ProjectAreaWorkingCopy projectArea, ProcessAreaDTO processArea, IProgressMonitor monitor)
        {
            ProcessAreaDTO[] childs = processArea.Children;

            List<TeamAreaWorkingCopy> processAreas = new List<TeamAreaWorkingCopy>();

            // A node with no children returns an empty list, ending the recursion.
            if (childs != null)
            {
                for (int index = 0; index < childs.Length; index++)
                {
                    TeamAreaWorkingCopy processArea2 = new TeamAreaWorkingCopy(projectArea, childs[index].ItemId, childs[index].Name, childs[index].Archived);
                    processAreas.Add(processArea2);
                    // The recursive call returns the child's whole subtree flattened and already
                    // linked among itself.
                    List<TeamAreaWorkingCopy> childTeamAreas = GetAllTeamAreas(projectArea, childs[index], monitor);
                    processAreas.AddRange(childTeamAreas);

                    foreach (TeamAreaWorkingCopy childArea in childTeamAreas)
                    {
                        // In the returned subtree only the child's direct children still have a
                        // null parent, since deeper ones were linked by the recursive calls, so
                        // only direct children are attached here.
                        if (childArea.ParentTeamArea == null)
                        {
                            childArea.ParentTeamArea = processArea2;
                            processArea2.AddChild(childArea);
                        }
                    }
                }
            }

            // Each level sorts its combined list by name, so the final list is ordered by name
            // across all depths and not grouped by branch.
            processAreas.Sort((p1, p2) => {
                return p1.Name.CompareTo(p2.Name);
            });

            return processAreas;
        }


        /// <summary>
        /// Loads or reuses the flattened team areas and keeps only those with no parent team area,
        /// the direct children of the project area, each carrying its own child links.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForProjectArea(ProjectAreaWorkingCopy projectArea,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE,
                     120);
            try
            {
                monitor.Worked(10);
                // Passes this method's monitor straight through instead of a sub-monitor, so the
                // nested call begins its own work on the same monitor.
                List<TeamAreaWorkingCopy> projectUnderUs = GetTeamAreasForProjectArea(projectArea, monitor);
                List<TeamAreaWorkingCopy> answer = new List<TeamAreaWorkingCopy>();
                foreach (TeamAreaWorkingCopy projectChild in projectUnderUs)
                {
                    if (projectChild.ParentTeamArea == null)
                    {
                        answer.Add(projectChild);
                    }
                }
                return answer;

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns only the direct children of the given team area, found by matching each team
        /// area's parent ItemId against it within the parent project area's flattened list.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForTeamArea(TeamAreaWorkingCopy teamArea,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE,
                     120);
            try
            {
                monitor.Worked(10);
                // Uses the team area's project area, so the project's cached team areas are reused
                // when already loaded.
                List<TeamAreaWorkingCopy> projectUnderUs = GetTeamAreasForProjectArea(teamArea.Parent, monitor);
                List<TeamAreaWorkingCopy> answer = new List<TeamAreaWorkingCopy>();
                foreach (TeamAreaWorkingCopy projectChild in projectUnderUs)
                {
                    if (projectChild.ParentTeamArea != null && projectChild.ParentTeamArea.ItemId.Equals(teamArea.ItemId))
                    {
                        answer.Add(projectChild);
                    }
                }
                return answer;

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Checks the repository first and then the UUID, each with its own message, before asking
        /// the server; what comes back, including null, is returned unchanged.
        /// </summary>
        public TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_BY_UUID_MESSAGE,
                     120);
            try
            {
                monitor.Worked(10);
                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_TEAM_AREA);
                }
                if (strUUID == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_TEAM_AREA_ID);
                }

                return ProcessClientProxy.DefaultInstance.GetTeamAreaByUUID(repository, strUUID);
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        public List<ContributorWorkingCopy> GetContributorsForTeamArea(ITeamRepository repository, String strUUID, IProgressMonitor monitor)
        {
            // A team area the server does not return leads to an empty list, since GetMembers
            // treats a null area as having no members.
            return GetMembers(GetTeamAreaByUUID(repository, strUUID, monitor), repository);
        }

        public List<ContributorWorkingCopy> GetContributorsForProjectAea(ITeamRepository repository, String strUUID, IProgressMonitor monitor)
        {
            // Always asks the server, and GetProjectAreaByUUID throws when the project area is
            // missing, so a null DTO does not reach GetMembers from here.
            return GetMembers(GetProjectAreaByUUID(repository, strUUID, monitor).DTO, repository);
        }

        /// <summary>
        /// The members the server lists on a process area, as working copies of that repository.
        /// </summary>
        private static List<ContributorWorkingCopy> GetMembers(ProcessAreaDTO processArea, ITeamRepository repository)
        {
            List<ContributorWorkingCopy> members = new List<ContributorWorkingCopy>();
            // A null area or null member array gives an empty list rather than null.
            if (processArea != null && processArea.Members != null)
            {
                foreach (ContributorDTO dto in processArea.Members)
                {
                    members.Add(new ContributorWorkingCopy(dto.ItemId, repository)
                    {
                        UserId = dto.UserId, Name = dto.Name, EmailAddress = dto.EmailAddress, Archived = dto.Archived
                    });
                }
            }
            return members;
        }

        /// <summary>
        /// Answers project areas that are already connected from the registry and sends only the
        /// remaining project IDs and all team IDs to the server; the result holds registry DTOs
        /// first and then server DTOs. For IDs [A, B] with A connected, A's DTO comes from memory
        /// and only B is queried.
        /// </summary>
        public com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO[] GetProcessAreasByUUID(
            ITeamRepository repository, List<string> projectAreaItemIds, List<string> teamAreaItemsIds,
            IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROCESS_AREAS_MESSAGE,
                     10);
            try
            {

                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
                }

                List<ProcessAreaDTO> areasFromMemory = new List<ProcessAreaDTO>();

                // A null project list becomes empty, so the cached lookup is skipped and only team
                // areas can be queried.
                if (projectAreaItemIds == null)
                {
                    projectAreaItemIds = new List<string>(0);
                }
                else
                {

                    List<ProjectAreaWorkingCopy> projectAreas = GetConnectedProjectAreas(repository);
                    // A copy is edited so the caller's list is left as it was; only the first
                    // occurrence of each matched ID is removed, so an ID listed twice is still
                    // queried once.
                    List<string> projectsToQuery = new List<string>(projectAreaItemIds);
                    foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                    {
                        if (projectAreaItemIds.Contains(projectArea.DTO.ItemId))
                        {
                            areasFromMemory.Add(projectArea.DTO);
                            projectsToQuery.Remove(projectArea.DTO.ItemId);
                        }
                    }
                    projectAreaItemIds = projectsToQuery;
                }

                if (teamAreaItemsIds == null)
                {
                    teamAreaItemsIds = new List<string>(0);
                }

                // When every project area was found in memory and no team areas were asked for,
                // the server is not contacted at all.
                if (projectAreaItemIds.Count == 0 && teamAreaItemsIds.Count == 0)
                {
                    if (areasFromMemory.Count > 0)
                    {
                        return areasFromMemory.ToArray();
                    }
                    return new ProcessAreaDTO[0];
                }

                // Passes this monitor straight to the proxy, which is why only Done is called on
                // it here.
                ProcessAreaDTO[] areasFromDTO = ProcessClientProxy.DefaultInstance.GetProcessAreasByUUID(repository,
                    projectAreaItemIds.ToArray(), teamAreaItemsIds.ToArray(), monitor);

                // With nothing from memory the server's array is returned directly without
                // copying.
                if (areasFromMemory.Count == 0)
                {
                    return areasFromDTO;
                }

                List<ProcessAreaDTO> combinedList = new List<ProcessAreaDTO>(areasFromMemory);
                foreach (ProcessAreaDTO processArea in areasFromDTO)
                {
                    combinedList.Add(processArea);
                }
                return combinedList.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Equality is decided by ProjectAreaComparer rather than by ID and URI strings as in the
        /// overload above.
        /// </summary>
        public bool IsProjectAreaConnected(ProjectAreaWorkingCopy projectArea)
        {
            List<ProjectAreaWorkingCopy> connectedProjectAreas = registry.GetProjectAreas();
            bool isProjectAreaConnected = false;

            foreach (ProjectAreaWorkingCopy connectedProjectArea in connectedProjectAreas)
            {
                if (new ProjectAreaComparer().Equals(connectedProjectArea, projectArea))
                {
                    isProjectAreaConnected = true;
                    break;
                }

            }

            return isProjectAreaConnected;
        }


        /// <summary>
        /// Turns wildcard characters into SQL LIKE patterns, queries the server with paging and
        /// filters, and converts each ContributorDTO in the result to a working copy holding its
        /// process areas by ID and name. Elements of any other type are skipped, and a null or
        /// empty result set gives an empty list.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(
            String searchTerm,
            ContributorSearchField searchField, int? pageNum, int? pageSize, bool hideAdminGuest, bool hideUnassigned, bool hideArchivedUsers, String filterOutUsers, ITeamRepository repository,
            IProgressMonitor monitor)
        {

            // Progress totals 1100: 50 at the start, 800 after the server call, and 50 in the
            // finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 1100);

            List<ContributorWorkingCopy> results = new List<ContributorWorkingCopy>();
            try
            {
                monitor.Worked(50);
                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_FETCHING_CONTRIBUTORS);
                }

                String searchField2 = null;
                // Maps the search field to the server's field name; ALL_FIELDS leaves it null.
                switch (searchField)
                {
                    case ContributorSearchField.NAME: searchField2 = "name"; break;
                    case ContributorSearchField.USER_ID: searchField2 = "userId"; break;
                    case ContributorSearchField.EMAIL_ID: searchField2 = "emailaddress"; break;
                    case ContributorSearchField.ALL_FIELDS: searchField2 = null; break;
                }

                // "*" becomes "%" and "?" becomes "_", and the term is then wrapped in "%" on both
                // sides, so "ab*c?" is sent as "%ab%c_%" and matches the term anywhere in the
                // field.
                if (searchTerm.Contains("*"))
                {
                    searchTerm = searchTerm.Replace("*", "%");
                }
                if (searchTerm.Contains("?"))
                {
                    searchTerm = searchTerm.Replace("?", "_");
                }
                searchTerm = "%" + searchTerm + "%";

                ResultSetDTO resultSet = ProcessClientProxy.DefaultInstance.getContributors(searchTerm, searchField2, pageNum, pageSize, hideAdminGuest,
                    hideUnassigned, hideArchivedUsers, filterOutUsers, repository);
                monitor.Worked(800);

                if (resultSet != null && resultSet.Count > 0)
                {
                    foreach (Object element in resultSet.Elements)
                    {
                        if (element is ContributorDTO)
                        {

                            ContributorDTO dto = (ContributorDTO)element;

                            ContributorWorkingCopy wc = new ContributorWorkingCopy(dto.ItemId, repository);

                            wc.UserId = dto.UserId;
                            wc.Name = dto.Name;
                            wc.EmailAddress = dto.EmailAddress;
                            wc.Archived = dto.Archived;

                            // A contributor with no process areas still gets an empty list, never
                            // null.
                            List<ProcessAreaWorkingCopy> pas = new List<ProcessAreaWorkingCopy>();

                            if (dto.ProcessAreas != null && dto.ProcessAreas.Length != 0)
                            {
                                foreach (ProcessAreaDTO processAreaDto in dto.ProcessAreas)
                                {
                                    ProcessAreaWorkingCopy pawc = new ProcessAreaWorkingCopy(processAreaDto.ItemId, repository);
                                    pawc.Name = processAreaDto.Name;
                                    pas.Add(pawc);
                                }
                            }

                            wc.ProcessAreas = pas;

                            results.Add(wc);
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(50);
                monitor.Done();
            }
            return results;
        }

        public List<ContributorWorkingCopy> GetContributors(String searchTerm, ContributorSearchField searchField, bool hideAdminGuest, bool hideUnassigned, bool hideArchivedUsers, String filterOutUsers, ITeamRepository repository,
            IProgressMonitor monitor)
        {
            // Asks for no particular page with a page size of 250.
            return GetContributors(searchTerm, searchField, null, 250, hideAdminGuest, hideUnassigned, hideArchivedUsers, filterOutUsers, repository, monitor);
        }

        /// <summary>
        /// Re-fetches each project area from the server, replaces it in the registry, clears and
        /// reloads its team areas, and raises one refreshed event listing only the areas that
        /// refreshed successfully. An empty input list raises the event with an empty list.
        /// </summary>
        public void RefreshProjectAreas(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.REFRESHING_PROJECT_AREA, 120);
            try
            {
                monitor.Worked(10);
                List<ProjectAreaWorkingCopy> refreshedProjectAreas = new List<ProjectAreaWorkingCopy>();
                foreach (ProjectAreaWorkingCopy pac in projectAreas)
                {
                    // Each area's share of 100 comes from integer division, so with 3 areas each
                    // gets 33 and with more than 100 each gets 0.
                    IProgressMonitor subMonitor = ProgressMonitorUtil.BeginWork(new SubProgressMonitor(monitor, 100 / projectAreas.Count), ProcessClientResources.REFRESHING_PROJECT_AREA, 100);
                    try
                    {
                        ProjectAreaWorkingCopy refreshedArea = GetProjectAreaByUUID(pac.Parent, pac.DTO.ItemId, new SubProgressMonitor(subMonitor, 30));
                        // The registry is updated with the refreshed copy and its returned object
                        // is the one used from here on, not the fetched copy.
                        ProjectAreaWorkingCopy updatedInRegistry = registry.UpdateProjectAreaInRegistry(refreshedArea);
                        if (updatedInRegistry != null)
                        {
                            // Clearing the cache first makes the next call fetch team areas from
                            // the server instead of returning the old cached list.
                            updatedInRegistry.teamAreas.Clear();
                        }
                        // If the registry returned null, this call throws TeamRepositoryException
                        // for the null project area, which the catch below logs, so that area is
                        // left out of the event.
                        GetTeamAreasForProjectArea(updatedInRegistry, new SubProgressMonitor(subMonitor, 70));
                        refreshedProjectAreas.Add(updatedInRegistry);
                    }
                    catch (TeamRepositoryException)
                    {
                        // A failure for one area is logged and the loop carries on with the next,
                        // so one stale ID does not stop the others refreshing.
                        RTCTrace.Msg(TraceLevel.Error, "Could not refresh project area with name " + pac.DisplayName + ", and UUID " + pac.DTO.ItemId + ", possibly old preference data.");
                    }
                    finally
                    {
                        subMonitor.Done();
                    }
                }
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasRefreshed(new ProjectAreaOperationEventArgs(refreshedProjectAreas));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Collects, for each process area the server lists for the user, every team area beneath
        /// it as a wrapper tagged with that top-level area's ItemId; the top-level areas themselves
        /// are not included.
        /// </summary>
        public List<TeamAreaWrapper> GetTeamAreasForUser(ITeamRepository repository, String userID)
        {
            ProcessAreaDTO[] processAreaDTOs = ProcessClientProxy.DefaultInstance.GetProcessAreasForUser(repository, userID);
            List<TeamAreaWrapper> teamAreaWrappers = new List<TeamAreaWrapper>();

            if (processAreaDTOs != null)
            {
                String repoURI = repository.ConnectionInfo.RepositoryURI;
                foreach (ProcessAreaDTO processAreaDTO in processAreaDTOs)
                {
                    if (processAreaDTO.Children != null)
                    {
                        foreach (ProcessAreaDTO childTeamAreaDTO in processAreaDTO.Children)
                        {
                            teamAreaWrappers.AddRange(GetAllTeamAreas(childTeamAreaDTO, repoURI, processAreaDTO.ItemId));
                        }
                    }
                }
            }
            return teamAreaWrappers;
        }

        /// <summary>
        /// Only project-area DTOs are used: the project area is added when one of its members has
        /// exactly the given user ID, and all team areas beneath it are added whether or not the
        /// user is among their members. Other DTO types are skipped.
        /// </summary>
        public List<Wrapper> GetProcessAreasForUser(ITeamRepository repository, String userID)
        {
            ProcessAreaDTO[] processAreaDTOs = ProcessClientProxy.DefaultInstance.GetProcessAreasForUser(repository, userID);
            List<Wrapper> processAreaWrappers = new List<Wrapper>();

            if (processAreaDTOs != null)
            {
                String repoURI = repository.ConnectionInfo.RepositoryURI;
                foreach (ProcessAreaDTO processAreaDTO in processAreaDTOs)
                {
                    if (processAreaDTO is ProjectAreaDTO)
                    {
                        foreach (ContributorDTO dto in ((ProjectAreaDTO)(processAreaDTO)).Members)
                        {
                            // Stops at the first matching member so a project area is added at
                            // most once.
                            if (dto.UserId.Equals(userID))
                            {
                                processAreaWrappers.Add(new ProjectAreaWrapper(repoURI, processAreaDTO.ItemId, null));
                                break;
                            }
                        }
                        if (processAreaDTO.Children != null)
                        {
                            foreach (ProcessAreaDTO childTeamAreaDTO in processAreaDTO.Children)
                            {
                                processAreaWrappers.AddRange(GetAllTeamAreas(childTeamAreaDTO, repoURI, processAreaDTO.ItemId));
                            }
                        }
                    }
                }
            }
            return processAreaWrappers;
        }

        /// <summary>
        /// Walks the tree pre-order, each team area before its descendants, all tagged with the
        /// same repository URI and project area ID; a null node gives an empty list.
        /// </summary>
        private List<TeamAreaWrapper> GetAllTeamAreas(ProcessAreaDTO processDTO, String repoURI, String projectAreaId)
        {
            List<TeamAreaWrapper> teamAreaWrappers = new List<TeamAreaWrapper>();
            if (processDTO != null)
            {
                teamAreaWrappers.Add(new TeamAreaWrapper(repoURI, processDTO.Name, processDTO.ItemId, projectAreaId));
                if (processDTO.Children != null)
                {
                    foreach (ProcessAreaDTO childProcessDTO in processDTO.Children)
                    {
                        teamAreaWrappers.AddRange(GetAllTeamAreas(childProcessDTO, repoURI, projectAreaId));
                    }
                }
            }
            return teamAreaWrappers;
        }

        public com.ibm.team.vs.@internal.service.dto.DevelopmentLineDTO[] GetProjectDevLines(ITeamRepository repository,
            string paUUID, bool includeArchive, IProgressMonitor monitor)
        {
            // These three fetchers start the monitor with an empty message and a total of 100,
            // report 10 and then close it, so progress jumps from 10 to done when the server call
            // returns.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                monitor.Worked(10);
                return ProcessClientProxy.DefaultInstance
                    .GetDevLinesForProjectArea(repository, paUUID, includeArchive);
            }
            finally
            {
                monitor.Done();
            }
        }

        public com.ibm.team.vs.@internal.service.dto.IterationDTO[] GetDevLineIterations(ITeamRepository repository,
            string devLineUUID, bool includeArchive, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                monitor.Worked(10);
                return ProcessClientProxy.DefaultInstance
                    .GetIterationsForDevLines(repository, devLineUUID, includeArchive);
            }
            finally
            {
                monitor.Done();
            }
        }

        public com.ibm.team.vs.@internal.service.dto.IterationDTO[] GetTeamAreaIterations(ITeamRepository repository,
            string teamAreaUUID, bool includeArchive, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                monitor.Worked(10);
                return ProcessClientProxy.DefaultInstance.GetIterationsForTeamArea(repository,
                    teamAreaUUID, includeArchive);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Drops every registered project area of the removed repository and raises a disconnected
        /// event with whatever the registry returned, even if that is empty.
        /// </summary>
        private void OnRepositoryRemoved(System.Object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;
            List<ProjectAreaWorkingCopy> deRegisteredProjectAreas = registry.RemoveProjectAreas(repository);
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasDisconnected(new ProjectAreaOperationEventArgs(deRegisteredProjectAreas));
        }

        /// <summary>
        /// Acts only if the repository is actually in the logged-out state when the event arrives;
        /// the registry marks its project areas as logged out and the event is raised even for an
        /// empty list.
        /// </summary>
        private void OnRepositoryLoggedOut(System.Object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;
            if (repository.State == TeamRepositoryState.LOGGED_OUT)
            {
                List<ProjectAreaWorkingCopy> loggedOutProjectAreas = registry.LogOutProjectAreas(repository);
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedOut(new ProjectAreaOperationEventArgs(loggedOutProjectAreas));
            }
        }

        /// <summary>
        /// Acts only if the repository is logged in when the event arrives, and raises the
        /// logged-in event only when the registry reports at least one project area, unlike the
        /// logout handler.
        /// </summary>
        private void OnRepositoryLoggedIn(System.Object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "ProcessClient : Entering OnRepositoryLoggedIn event handler");
            ITeamRepository repository = e.repository;
            if (e.repository.State == TeamRepositoryState.LOGGED_IN)
            {
                List<ProjectAreaWorkingCopy> loggedInProjectAreas = registry.LogInProjectAreas(repository);
                if (loggedInProjectAreas != null && loggedInProjectAreas.Count > 0)
                {
                    ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(loggedInProjectAreas));
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessClient : Exiting OnRepositoryLoggedIn event handler");
        }
    }
}
