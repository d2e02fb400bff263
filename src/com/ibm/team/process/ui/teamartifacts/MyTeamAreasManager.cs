/*
 * Builds and maintains a "my team areas" branch of a tree. For each project area it finds the team
 * areas of the currently logged-in contributor, adds one tree item per team area under a shared
 * parent node, and removes those items when their project area goes away. Each team area item
 * starts with a placeholder child whose callback fetches the area's members only when asked,
 * turning them into sorted contributor items. The add and remove paths lock the parent node, and
 * callers reach the single shared instance through Instance.
 */
using System.Collections.Generic;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using System;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.teamartifacts
{
    class MyTeamAreasManager
    {
        /// <summary>
        /// Instance takes this lock on every read, not only the first, so two threads can never
        /// each create an instance.
        /// </summary>
        private static readonly object createLock = new object();
        private static MyTeamAreasManager instance = null;

        private MyTeamAreasManager(){}

        public static MyTeamAreasManager Instance
        {
            get
            {
                lock (createLock)
                {
                    if (instance == null)
                    {
                        instance = new MyTeamAreasManager();

                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns a new list that is empty when nobody is logged in, when the logged-in user is
        /// not a Contributor, or when no team area's ParentProjectId equals projectAreaUUID. Each
        /// match also gets its ViewHint set to Table on the wrapper returned by the process client.
        /// </summary>
        public List<TeamAreaWrapper> GetMyTeamAreasForProjectArea(ITeamRepository repository, String projectAreaUUID)
        {
            List<TeamAreaWrapper> returnedTeamAreas = new List<TeamAreaWrapper>();
            var currentlyLoggedInContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            if (currentlyLoggedInContributor != null && currentlyLoggedInContributor is Contributor)
            {
                List<TeamAreaWrapper> allTeamAreas = ProcessClient.DefaultInstance.GetTeamAreasForUser(repository, currentlyLoggedInContributor.UserId);

                if (allTeamAreas != null)
                {
                    foreach (var tArea in allTeamAreas)
                    {
                        if (tArea.ParentProjectId.Equals(projectAreaUUID))
                        {
                            returnedTeamAreas.Add(tArea);
                            tArea.ViewHint = WrapperViewContext.Table;
                        }
                    }

                }
            }

            return returnedTeamAreas;
        }

        public void AddMyTeamAreas(TreeItem myTeamAreas, ProjectAreaOperationEventArgs e)
        {
            if (myTeamAreas != null && e != null)
            {

                lock (myTeamAreas)
                {
                    // A lone placeholder child means the children are not yet resolved. It is
                    // removed before real team areas go in, so it does not stay beside them.
                    if (myTeamAreas.Count == 1 && myTeamAreas[0] is UnresolvedChildrenPlaceholderItem)
                    {
                        myTeamAreas.Clear();
                    }

                    List<ProjectAreaWorkingCopy> paWorkingCopyList = e.GetProjectAreas();
                    if (paWorkingCopyList != null)
                    {
                        List<TeamAreaWrapper> finalTeamAreaList = new List<TeamAreaWrapper>(1);

                        foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in paWorkingCopyList)
                        {
                            // Parent supplies the repository and DTO.ItemId supplies the project
                            // area id used as the filter. Results from all project areas are
                            // merged into one list.
                            finalTeamAreaList.AddRange(GetMyTeamAreasForProjectArea(projectAreaWorkingCopy.Parent, projectAreaWorkingCopy.DTO.ItemId));
                            
                        }

                        // This overload locks the same node again on the same thread, which a C#
                        // lock allows because Monitor is reentrant.
                        AddMyTeamAreas(myTeamAreas, finalTeamAreaList);
                    }
                   
                }
            }
        }

        public void AddMyTeamAreas(TreeItem myTeamAreas, List<TeamAreaWrapper> tAreas)
        {
            if (myTeamAreas != null && tAreas != null)
            {
                lock (myTeamAreas)
                {
                    foreach (var tArea in tAreas)
                    {
                        // The wrapper becomes the item's handle, which TeamArea_ChildrenProviders
                        // and RemoveMyTeamAreas later read back.
                        var rootItem = new TATreeItem(tArea.Name, TATreeItemType.TEAM_AREA_OBJECT, myTeamAreas, tArea);
                        AddTeamAreaItemChildren(rootItem);
                        TreeItem.InsertByName(myTeamAreas, rootItem);

                      
                    }
                }
            }
        }

        /// <summary>
        /// Members are not fetched here. The placeholder child holds TeamArea_ChildrenProviders as
        /// the callback that supplies the real children later.
        /// </summary>
        public void AddTeamAreaItemChildren(TATreeItem rootItem)
        {
            UnresolvedChildrenPlaceholderItem item = new UnresolvedChildrenPlaceholderItem(rootItem);
            item.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(TeamArea_ChildrenProviders);
            rootItem.Add(item);
        }

        private List<TreeItem> TeamArea_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                // Progress runs out of 100 units: 10 after reading the handle, 10 after resolving
                // the repository, and 50 handed to the team area lookup. The finally block calls
                // Done even when a step throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, TeamArtifactsResources.FetchingTeamMebers, 100);
                monitor.Worked(10);
                // If the parent's handle is not a TeamAreaWrapper, an empty list is returned.
                TeamAreaWrapper teamArea = parent.Handle as TeamAreaWrapper;
                List<TreeItem> items = new List<TreeItem>();
                if (teamArea != null)
                {
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(teamArea.RepositoryURL);
                    monitor.Worked(10);
                    TeamAreaDTO ta = ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, teamArea.ItemId,
                        new SubProgressMonitor(monitor, 50));
                    if (ta != null && ta.Members != null)
                    {
                        foreach (ContributorDTO contributor in ta.Members)
                        {
                            // Each member becomes a contributor item under the same parent. Its
                            // ContributorWrapper handle combines the team area's repository URL
                            // with the member's name, user id, item id and email.
                            TATreeItem item = new TATreeItem(contributor.Name, TATreeItemType.CONTRIBUTOR_OBJECT,parent);
                            items.Add(item);
                            item.Handle = new ContributorWrapper(teamArea.RepositoryURL,
                                                                 contributor.Name,
                                                                 contributor.UserId, contributor.ItemId, contributor.EmailAddress);
                        }

                    }
                }

                // Sorting makes the member order independent of the order the lookup returned.
                items.Sort(new TreeItemComparator());
                return items;
            }
            finally
            {
                monitor.Done();
            }
        }

        public void RemoveMyTeamAreas(TreeItem myTeamAreas, ProjectAreaOperationEventArgs e)
        {
            if (myTeamAreas != null && e != null)
            {
                lock (myTeamAreas)
                {
                    List<ProjectAreaWorkingCopy> paWorkingCopyList = e.GetProjectAreas();
                    if (paWorkingCopyList != null)
                    {
                        // Matches are collected first and removed in a second pass, so myTeamAreas
                        // is not changed while it is being enumerated.
                        List<TreeItem> teamAreasToRemove = new List<TreeItem>(1);

                        foreach (ProjectAreaWorkingCopy projectAreaWorkingCopy in paWorkingCopyList)
                        {
                            foreach (TreeItem myTA in myTeamAreas)
                            {
                                // Children without a TeamAreaWrapper handle, such as a
                                // placeholder, are never removed here.
                                TeamAreaWrapper wrapper = myTA.Handle as TeamAreaWrapper;
                                if (wrapper != null)
                                {
                                    if (wrapper.ParentProjectId.Equals(projectAreaWorkingCopy.DTO.ItemId))
                                    {
                                        teamAreasToRemove.Add(myTA);
                                   
                                    }
                                }
                            }
                        }


                        foreach (var treeItem in teamAreasToRemove)
                        {
                            myTeamAreas.Remove(treeItem);
                        }
                   
                    }
                   
                }
            }
        }
    }
}
