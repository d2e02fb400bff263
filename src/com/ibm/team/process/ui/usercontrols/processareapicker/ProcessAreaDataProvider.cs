using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.usercontrols.userteamareapicker;
using com.ibm.team.process.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;



namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    /// <summary>Provides Process Area hierarchy</summary>
    public partial class ProcessAreaDataProvider
    {
        private IProcessClient processClient = ProcessFactory.GetProcessClient();
        internal TreeItems items;
        private List<ITeamRepository> myRepositories;
        private bool isCheckable;
        private List<string> selectedProcessAreas = new List<string>();
        public bool ShowTeamAreas { get; set; }
        public bool ShowUsers { get; set; }
        public event EventHandler CheckStateChanged;

        /// <summary>
        /// return the tree items (i.e. the process areas)
        /// </summary>
        /// <remarks>Refreshes all items from base data types</remarks>

        public TreeItems GetItems()
        {        
           
            // Every GetItems call refetches all project areas, once repositories have been set.
            if (myRepositories != null)
                this.Refresh(myRepositories, null);
            return items;
        }
        public ProcessAreaDataProvider(bool IsCheckable)
            : this()
        {
            this.isCheckable = IsCheckable;
        }

        public ProcessAreaDataProvider()
        {
            items = new TreeItems();           
            items.Clear();
        }

        public void SetRepositories(List<ITeamRepository> repos, IProgressMonitor monitor)
        {
            SetRepositories(repos, null, monitor);
        }

        public void SetRepositories(List<ITeamRepository> repos, List<string> _selectedProcessAreas, IProgressMonitor monitor)
        {
            myRepositories = repos;
            selectedProcessAreas = _selectedProcessAreas;
            Refresh(myRepositories, monitor);
        }

        internal void Refresh(List<ITeamRepository> repositories, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 120);

                // Existing roots are removed first, so a second refresh does not duplicate project
                // areas.
                items.Clear();
                monitor.Worked(10);

                //for each of the repositories
                foreach (ITeamRepository repository in repositories)
                {
                    // Each repository gets an equal share of 100 units, using integer division.
                    // With 3 repositories each gets 33.
                    SubProgressMonitor repoMonitor = new SubProgressMonitor(monitor, (100 / repositories.Count));

                    if (repository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        //fetch a list of connected project areas
                        SubProgressMonitor projectAreaMonitor = new SubProgressMonitor(repoMonitor, 50);
                        List<ProjectAreaWorkingCopy> projectAreas = GetProjectAreas(repository, projectAreaMonitor);

                        // Each project area gets a share of 50 units, but never less than 1. With
                        // 80 areas, 50/80 is 0 and is raised to 1. The value is computed here but
                        // not used below.
                        int pawork = -1;
                        if (projectAreas.Count != 0)
                        {
                            pawork = 50 / projectAreas.Count;
                            if (pawork == 0)
                            {
                                pawork = 1;
                            }
                        }
                        //for each connected project area
                        foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                        {
                            //create Tree item for project area
                            ProcessAreaTreeItem item = new ProcessAreaTreeItem(projectArea.DTO.Name, ProcessAreaTreeItemType.PROJECTAREA, null, projectArea);

                            if (isCheckable)
                            {
                                item.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                                // Without an exclusion list, every area starts checked.
                                item.IsChecked = selectedProcessAreas != null ? !selectedProcessAreas.Contains(projectArea.DTO.ItemId) : true;
                            }

                            // A placeholder gives the node an expander without querying the server
                            // for team areas in advance.
                            if (this.ShowTeamAreas)
                            {
                                item.Add(new UnresolvedChildrenPlaceholderItem(item));
                            }

                            //add the item to the root collection                       
                            items.Add(item);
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

        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            if (CheckStateChanged != null)
            {
                CheckStateChanged(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Retrieves a list of process areas from repository
        /// </summary>
        /// <param name="selectedRepository">repository to query</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>connected project areas</returns>
        private List<ProjectAreaWorkingCopy> GetProjectAreas(ITeamRepository selectedRepository, IProgressMonitor monitor)
        {
            //fetch a list of connected project areas
            if (selectedRepository.State == TeamRepositoryState.LOGGED_IN)
            {
                return processClient.GetConnectedProjectAreas(selectedRepository, true);
            }
            return new List<ProjectAreaWorkingCopy>();
        }

        /// <summary>
        /// Retrieves a list of child Team Areas.
        /// A placeholder item is inserted as a sub item into each resultant team area item
        /// so that its children can be loaded lazily.
        /// </summary>
        /// <param name="projectOrTeamAreaItem">item to find children of</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>found child items</returns>
        internal List<TreeItem> PopulateChildrenTeamAreas(ProcessAreaTreeItem projectOrTeamAreaItem, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
                List<TreeItem> result = new List<TreeItem>();
                List<TeamAreaWorkingCopy> teamAreas = new List<TeamAreaWorkingCopy>();
                List<ContributorWorkingCopy> users = new List<ContributorWorkingCopy>();

                monitor.Worked(10);
                if (projectOrTeamAreaItem.Handle is ProjectAreaWorkingCopy)
                {
                    teamAreas = GetChildrenItemsForProjectArea(projectOrTeamAreaItem.Handle as ProjectAreaWorkingCopy, new SubProgressMonitor(monitor, 30));
                }
                else
                {
                    teamAreas = GetChildrenItemsForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor(monitor, 30));
                    if (this.ShowUsers)
                        users = GetUsersForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor(monitor, 20));
                }

                foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                {

                    ProcessAreaTreeItem teamAreaItem = new ProcessAreaTreeItem(teamArea.Name, ProcessAreaTreeItemType.TEAMAREA, null, teamArea);

                    teamAreaItem.CheckStateChanged += new EventHandler(this.OnCheckStateChanged);
                    // Team areas are always subscribed and given a check state, even when the
                    // provider was created as not checkable.
                    teamAreaItem.IsChecked = selectedProcessAreas != null ? !selectedProcessAreas.Contains(teamArea.ItemId) : true;

                    // Inserting a placeholder item to decide whether to display the expander sign 
                    // on the treeview nodes, other wise we'll have to query the server for children
                    // eagerly, which defeats the purpose of lazy loading. 

                    teamAreaItem.Add(new UnresolvedChildrenPlaceholderItem(teamAreaItem));

                    //Add to result, sorted by name
                    TreeItem.InsertByName(result, teamAreaItem);
                }

                // Users follow the team areas, sorted by name among themselves.
                foreach (ContributorWorkingCopy user in users)
                {
                    TreeItem.InsertByName(result, new ProcessAreaTreeItem(user.Name, ProcessAreaTreeItemType.CONTRIBUTOR, null, user), teamAreas.Count);
                }
                return result;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Retrieves all the child team areas for the selected team area
        /// </summary>
        /// <param name="teamArea">item to find children of</param>
        /// <returns>found child items</returns>
        private List<TeamAreaWorkingCopy> GetChildrenItemsForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetTeamAreaHierarchyForTeamArea(teamArea, monitor);
            }
            catch (com.ibm.team.repository.TeamRepositoryException teamRepositoryException)
            {
                // A repository failure is traced and treated as having no children, so the node
                // simply expands to nothing.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, teamRepositoryException.ToString());
            }

            return new List<TeamAreaWorkingCopy>();
        }

        /// <summary>
        /// Retrieves all the child team areas for the selected project area
        /// </summary>
        /// <param name="projectArea">item to find children of</param>
        /// <returns>found child items</returns>
        internal List<TeamAreaWorkingCopy> GetChildrenItemsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            try
            {
                return processClient.GetTeamAreaHierarchyForProjectArea(projectArea, monitor);
            }
            catch (com.ibm.team.repository.TeamRepositoryException teamRepositoryException)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, teamRepositoryException.ToString());
            }

            return new List<TeamAreaWorkingCopy>();
        }
    }
}
