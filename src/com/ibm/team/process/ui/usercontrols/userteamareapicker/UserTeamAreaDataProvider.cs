/*
 * Builds the tree of project areas, team areas and users for the picker. Refresh clears the shared
 * items collection and adds one node for each connected project area in every logged-in
 * repository, giving each node a placeholder child. The real children are fetched later by
 * PopulateChildrenTeamAreas, which returns sub team areas followed by members. GetItems runs
 * Refresh again whenever repositories are known, so every call queries the server. Each fetch
 * opens its monitor with ProgressMonitorUtil.BeginWork and closes it with Done in a finally block,
 * passing slices of work to SubProgressMonitors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.process;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.repository;
using com.ibm.team.process.ui.resources;



namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    public class UserTeamAreaDataProvider
    {
        /// <summary>
        /// Used for the project area and team area hierarchy queries. Team area members come from
        /// ProcessClient.DefaultInstance instead.
        /// </summary>
        private com.ibm.team.process.client.IProcessClient processClient = com.ibm.team.process.ProcessFactory.GetProcessClient();

        /// <summary>
        /// Stays null until a constructor argument or SetRepositories supplies it, and GetItems
        /// refreshes only when it is set.
        /// </summary>
        private List<ITeamRepository> myRepositories;

        Dictionary<ProjectAreaWorkingCopy, List<TeamAreaWorkingCopy>> teamAreaMap = new Dictionary<ProjectAreaWorkingCopy, List<TeamAreaWorkingCopy>>();

        // Assume that this list of tree items only consists of "real" tree items w/o any other artificial items

        private TreeItems items;
        /// <summary>
        /// With repositories set, each call clears and rebuilds items before returning it. Without
        /// them, it returns the collection as last built, which is empty after the parameterless
        /// constructor.
        /// </summary>
        public TreeItems GetItems()
        {
            if (myRepositories != null)
            {
                Refresh(myRepositories, null);
            }
            return this.items;
        }

        public UserTeamAreaDataProvider(List<ITeamRepository> repos)
            : this()
        {
            myRepositories = repos;
        }


        
        public UserTeamAreaDataProvider()
        {
            this.items = new TreeItems();
            this.items.Clear();
        }

        /// <summary>
        /// Stores the list so that later GetItems calls refresh against the same repositories, then
        /// loads the tree immediately.
        /// </summary>
        public void SetRepositories(List<ITeamRepository> repos, IProgressMonitor monitor)
        {
            this.myRepositories = repos;
            Refresh(repos, monitor);
        }

        internal void Refresh(List<ITeamRepository> repositories, IProgressMonitor monitor)
        {
            try
            {
                // There are 120 units in all: 10 now, 100 split across repositories and 10 in
                // finally. With 3 repositories each gets 100/3 = 33, so 99 units are used; an
                // empty list skips the loop, so nothing divides by zero.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 120);
                this.items.Clear();
                monitor.Worked(10);
                foreach (ITeamRepository repo in repositories)
                {
                    SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, (100/repositories.Count));
                    // A repository that is not logged in adds no nodes; its sub-monitor slice is
                    // simply never used.
                    if (repo.State == TeamRepositoryState.LOGGED_IN)
                    {

                        // Half of each repository's share goes to fetching its project areas.
                        SubProgressMonitor localMonitor = new SubProgressMonitor(subMonitor, 50);
                        List<ProjectAreaWorkingCopy> projectAreas = GetProjectAreas(repo, localMonitor);

                        int localObjectCount = -1;
                        if (projectAreas.Count > 0)
                        {
                            localObjectCount = 50 / projectAreas.Count;
                            if (localObjectCount == 0)
                            {
                                localObjectCount = 1;
                            }

                        }


                        foreach (ProjectAreaWorkingCopy pa in projectAreas)
                        {


                            UserTeamAreaTreeItem projectAreaItem = new UserTeamAreaTreeItem(pa.DTO.Name, UserTeamAreaTreeItemType.PROJECTAREA, null, pa);
                            // The placeholder marks the node as having children that are not yet
                            // fetched; PopulateChildrenTeamAreas supplies them through the picker.
                            projectAreaItem.Add(new UnresolvedChildrenPlaceholderItem(projectAreaItem));
                            // Project areas from all repositories go into one flat top-level list,
                            // in repository order.
                            items.Add(projectAreaItem);
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Get the list of project areas for the given repo
        /// </summary>
        /// <param name="selectedRepository"> the selected repo</param>
        private List<ProjectAreaWorkingCopy> GetProjectAreas(ITeamRepository selectedRepository, IProgressMonitor monitor)
        {
            // A repository that is not logged in yields an empty list instead of a server call.
            if (selectedRepository.State == TeamRepositoryState.LOGGED_IN)
            {
                return processClient.GetConnectedProjectAreas(selectedRepository,true);
            }else{
                return new List<ProjectAreaWorkingCopy>();
                    }  
        }

        // add children for nodes
        internal List<TreeItem> PopulateChildrenTeamAreas(UserTeamAreaTreeItem projectOrTeamAreaItem, IProgressMonitor monitor)
        {
            // Returns sub team areas, then members, for a project area or team area node.
            try
            {
                // There are 100 units: 10 up front, 80 for fetching (the team area path splits it
                // 40 and 40) and 10 in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
                monitor.Worked(10);
                List<TreeItem> children = new List<TreeItem>();
                List<TeamAreaWorkingCopy> childItems = new List<TeamAreaWorkingCopy>();
                ContributorDTO[] Contributors;
                // A project area's members come from the DTO it already holds, while any other
                // handle is treated as a team area and its members are fetched from the server.
                if (projectOrTeamAreaItem.Handle is ProjectAreaWorkingCopy)
                {
                    childItems = GetChildrenItemsForProjectArea(projectOrTeamAreaItem.Handle as ProjectAreaWorkingCopy,new SubProgressMonitor(monitor,80));
                    Contributors = (projectOrTeamAreaItem.Handle as ProjectAreaWorkingCopy).DTO.Members;
                }
                else{
                    childItems = GetChildrenItemsForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy,new SubProgressMonitor(monitor,40));
                    Contributors = GetContributorsForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor(monitor,40));
                }

                foreach (TeamAreaWorkingCopy ta in childItems)
                {

                    UserTeamAreaTreeItem childItem = new UserTeamAreaTreeItem(ta.Name, UserTeamAreaTreeItemType.TEAMAREA, projectOrTeamAreaItem, ta);
                    // Each team area child gets its own placeholder, so deeper levels are also
                    // loaded one expansion at a time.
                    childItem.Add(new UnresolvedChildrenPlaceholderItem(childItem));

                    TreeItem.InsertByName(children, childItem);
                }
                
                // A null or empty member array adds no user nodes.
                if((Contributors != null) && (Contributors.Length >0))
                {
                    foreach (ContributorDTO ui in Contributors)
                    {
                        UserTeamAreaTreeItem userItem = new UserTeamAreaTreeItem(ui.Name, UserTeamAreaTreeItemType.USER, projectOrTeamAreaItem, ui);
                        // Users are inserted with childItems.Count as an extra argument, the
                        // number of team area entries already in children.
                        TreeItem.InsertByName(children, userItem, childItems.Count);
                    }
                }
                return children;

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the team area by UUID on every call, only to read its Members; nothing is
        /// cached.
        /// </summary>
        private ContributorDTO[] GetContributorsForTeamArea(TeamAreaWorkingCopy teamAreaWorkingCopy, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
                monitor.Worked(10);
                TeamAreaDTO teamarea = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetTeamAreaByUUID(teamAreaWorkingCopy.Repository, teamAreaWorkingCopy.ItemId, new SubProgressMonitor(monitor, 80));
                
                ContributorDTO[] cfts = teamarea.Members;
                return cfts;

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// A TeamRepositoryException is traced and turned into an empty list, so expanding the node
        /// shows no sub team areas instead of failing. Other exceptions propagate.
        /// </summary>
        private List<TeamAreaWorkingCopy> GetChildrenItemsForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetTeamAreaHierarchyForTeamArea(teamArea, monitor); 
            }
            catch (com.ibm.team.repository.TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return new List<TeamAreaWorkingCopy>();

        }

        /// <summary>
        /// Like the team area variant, this swallows only TeamRepositoryException, which leaves the
        /// project area without team area children.
        /// </summary>
        internal List<TeamAreaWorkingCopy> GetChildrenItemsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetTeamAreaHierarchyForProjectArea(projectArea, monitor);
            }
            catch (com.ibm.team.repository.TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return new List<TeamAreaWorkingCopy>();
        }
    }
}
