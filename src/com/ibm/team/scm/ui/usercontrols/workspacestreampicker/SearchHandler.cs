using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{

    // Although I named this object with the noun "Search", it has things that are not related to searching. Completely separate from
    // searching, it collects workspace item handles and resolves items, and for each item it creates a separate DTO that has both
    // the item handle and the owner name. On completely locally scenarios it resolves these faster than the new implementation since
    // the new implementation is totally online based.
    class SearchHandler
    {
        /// <summary>
        /// Owner type names, compared with the owner handle's TypeName to pick which batch lookup
        /// resolves the name.
        /// </summary>
        private const string TEAM_AREA = "com.ibm.team.process.TeamArea";
        private const string PROJECT_AREA = "com.ibm.team.process.ProjectArea";
        private const string CONTRIBUTOR = "com.ibm.team.repository.Contributor";

        // we use this to map workspace handles to owner names.
        IDictionary<string, string> ownerMap = new Dictionary<string, string>(1);

        private ScmClient scmclient = ScmClient.DefaultInstance;

       
        /// <summary>
        /// Merges cache hits with server hits. The cache search always runs and gets 25 of the 100
        /// ticks. The server search gets 75 and runs only when searchText is not null or empty, so
        /// an empty box shows only cached targets.
        /// </summary>
        public List<WorkspaceStreamItem> PerformSearch(string searchText, ITeamRepository repository, SearchInputData searchInputData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);

            try
            {
                List<WorkspaceStreamItem> localMatches = new List<WorkspaceStreamItem>();
                List<WorkspaceStreamItem> repositoryMatches = new List<WorkspaceStreamItem>();

                // localMatches is filled in place; the returned list is the same object.
                PerformLocalSearch(searchText, localMatches, repository, searchInputData.CachedStreamTargets, searchInputData.CachedWorkspaceTargets, searchInputData.SelectionType, new SubProgressMonitor(monitor, 25));

                if (!string.IsNullOrEmpty(searchText))
                {
                    PerformRepositorySearch(searchText, repository, repositoryMatches, searchInputData.SelectionType, new SubProgressMonitor(monitor, 75));
                }

                // remove any duplicates and then merge
                repositoryMatches.RemoveAll(new Predicate(localMatches).condition);

                return MergeSearchResults(localMatches, repositoryMatches);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Searches the cached flow targets. Only the current selection type's lists are read, and
        /// COMMON reads both.
        /// </summary>
        private List<WorkspaceStreamItem> PerformLocalSearch(string searchText, List<WorkspaceStreamItem> localMatches, ITeamRepository repository, 
            List<BasicWorkspaceDetails> cachedStreamTargets, List<BasicWorkspaceDetails> cachedWorkspaceTargets, SelectionType type,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);
			monitor.Worked(10);

			try {

			   // A null search text becomes empty, and an empty text matches every cached item.
			   searchText = searchText ?? string.Empty;

			   // replace wildcards for local cache search; workspace objects are pojos and hence contain is always a substring search
			   searchText = searchText.Replace("?", string.Empty).Replace("*", string.Empty);

			   // Each branch takes a 35-tick share for owner resolution. In COMMON both run, so 10
			   // + 35 + 35 of 100 are used.
			   if (type == SelectionType.WORKSPACE || type == SelectionType.COMMON) {
                    //streams are the new workspace, so if they don't know what they're looking for then display both workspaces and streams.
                    
                        // create a TEMP map of the workspace handle -> owner name, we need a bulk fetch for performance
                        // note: on some large flow maps this can be slow; for example om eclipse could be several 1000 objects, its competent though
                        CreateOnwerMap(repository, cachedWorkspaceTargets, new SubProgressMonitor(monitor, 35));
                        // The owner names must be in the map before this loop, because GetOwner
                        // only looks in the map and never fetches.
                        foreach (BasicWorkspaceDetails curWs in cachedWorkspaceTargets)
                        {
                            WorkspaceStreamItem item = new WorkspaceStreamItem(curWs, GetOwner(curWs.Owner));
                            if (item.NameContainsText(searchText) || item.OwnerContainsText(searchText))
                            {
                                localMatches.Add(item);

                            }
                        }
                    }

                    if (type == SelectionType.STREAM || type == SelectionType.COMMON) 
                    {
                        // create a TEMP map of the workspace handle -> owner name, we need a bulk fetch for performance
                        // note: on some large flow maps this can be slow; for example om eclipse could be several 1000 objects, its competent though
                        CreateOnwerMap(repository, cachedStreamTargets, new SubProgressMonitor(monitor, 35));
                        foreach (BasicWorkspaceDetails curWs in cachedStreamTargets)
                        {
                            WorkspaceStreamItem item = new WorkspaceStreamItem(curWs, GetOwner(curWs.Owner));
                            if (item.NameContainsText(searchText) || item.OwnerContainsText(searchText) )
                            {
                                localMatches.Add(item);
                            }
                        }
                    }

                    // Sorted by name with the default culture-sensitive string compare; a null
                    // Name on the left side throws here.
                    SortItems(localMatches);
                    return localMatches;
            
			} finally {
				monitor.Done();
			}
		}

        /// <summary>
        /// Runs a prefix search on the server, capped at 256 results for each call.
        /// </summary>
        private List<WorkspaceStreamItem> PerformRepositorySearch(string searchText, ITeamRepository repository, List<WorkspaceStreamItem> repositoryMatches, SelectionType selectionType, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);
            monitor.Worked(10);

            try
            {
			     searchText = searchText ?? string.Empty;
			     
			         // if the search ends with a wild card, then its like... "user*" and indicates to continue the search. The engine already does the wild card search so
			         // no need to alter string. But if the string does not end with a wildcard char, add one so the engine does a "user*" search rather than "user".
				     if (!searchText.EndsWith("*") && !searchText.EndsWith("?")) {
					     searchText += "*";
				     }
			
				     WorkspaceListDTO result;
                    // Any type other than STREAM or WORKSPACE, COMMON included, runs the combined
                    // search.
                    switch(selectionType) {
                        case SelectionType.STREAM:
                            result = this.scmclient.GetStreamsBasedOnCriteria(repository, searchText, 256, new SubProgressMonitor(monitor, 50));
                            break;
                        case SelectionType.WORKSPACE:
                            result = this.scmclient.GetWorkspacesBasedOnCriteria(repository, searchText, 256, new SubProgressMonitor(monitor, 50));
                            break;
                        default:
                            result = this.scmclient.GetWorkspacesAndStreamsBasedOnCriteria(repository, searchText, 256, new SubProgressMonitor(monitor, 50));
                            break;
                    }

					monitor.Worked(50);
                    if (result != null)
                    {
                        
                        // A result with no Items returns the empty list unsorted; a null result
                        // falls through to the sort below.
                        if (result.Items == null)
                        {
                            return repositoryMatches;
                        }
                        WorkspaceListItemDTO[] workspaces = result.Items;

                        CreateOnwerMap(repository, workspaces, new SubProgressMonitor(monitor, 25));
                        for (int i = 0; i < workspaces.Length; i++)
                        {
                            com.ibm.team.scm.Workspace ws = workspaces[i].Workspace;
                            // Built with the searched repository's URI, so later matching against
                            // the cache compares the same URI form.
                            BasicWorkspaceDetails details = new BasicWorkspaceDetails(ws.ItemId, repository.ConnectionInfo.RepositoryURI, ws.Name, ws.Stream, ws.Owner);
                            repositoryMatches.Add(new WorkspaceStreamItem(details, GetOwner(workspaces[i].Workspace.Owner)));
                        }
                    }
                    SortItems(repositoryMatches);
                    return repositoryMatches;
            } finally {
				monitor.Done();
			}
		}
        /// <summary>
        /// Adds dummy obj if there are match from the repo.
        /// </summary>
        /// <param name="localMatches"></param>
        /// <param name="repositoryMatches"></param>
        /// <returns></returns>
        private List<WorkspaceStreamItem> MergeSearchResults(List<WorkspaceStreamItem> localMatches, List<WorkspaceStreamItem> repositoryMatches)
        {
            // this _should_ be an effectively immutable static, but there's the pagination click
            // event where it is reset to null to stop loading the next N items, so we're going to do some minimal defensive coding
            // here for possible null pointers later where we set the width of the details pane on data bind 
            WorkspaceStreamItem DUMMY_WORKSPACE = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;

            // The result order is local hits, then the dummy separator, then server hits. The
            // separator is added only when the server returned something, and with no server hits
            // the local list is returned on its own.
            if (repositoryMatches.Count > 0)
            {
                repositoryMatches.Insert(0, DUMMY_WORKSPACE);
                // Inserting at 0 while walking backwards keeps the local items in their sorted
                // order ahead of the separator.
                for (int i = (localMatches.Count - 1); i >= 0; --i)
                {
                    repositoryMatches.Insert(0, localMatches[i]);
                }
                return repositoryMatches;
            }
            return localMatches;
        }

        private static void SortItems(List<WorkspaceStreamItem> itemsCollection)
        {
            itemsCollection.Sort(delegate(WorkspaceStreamItem p1, WorkspaceStreamItem p2)
            {
                return p1.Name.CompareTo(p2.Name);
            }
            );
        }

        /// <summary>
        /// Adds the stream items and the separator to allStreams and returns that same list. A null
        /// input adds nothing.
        /// </summary>
        public List<WorkspaceStreamItem> GetStream(List<WorkspaceStreamItem> itemsCollection, List<WorkspaceStreamItem> allStreams)
        {
            WorkspaceStreamItem DUMMY_WORKSPACE = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
            if (itemsCollection != null)
            {
                foreach (WorkspaceStreamItem item in itemsCollection)
                {
                    // The separator is checked by reference, and only after its Workspace has been
                    // read.
                    if (item.Workspace.Stream || item == DUMMY_WORKSPACE)
                    {
                        allStreams.Add(item);
                    }
                }
            }
            return allStreams;
        }

        /// <summary>
        /// Mirror of GetStream for non-stream items. The separator is kept in both lists.
        /// </summary>
        public List<WorkspaceStreamItem> GetWorkspace(List<WorkspaceStreamItem> itemsCollection, List<WorkspaceStreamItem> allWorkspaces)
        {
            WorkspaceStreamItem DUMMY_WORKSPACE = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
            if (itemsCollection != null)
            {
                foreach (WorkspaceStreamItem item in itemsCollection)
                {
                    if (!item.Workspace.Stream || item == DUMMY_WORKSPACE)
                    {
                        allWorkspaces.Add(item);
                    }
                }
            }
            return allWorkspaces;
        }

        /// <summary>
        /// For each workspace, if its owner exists in the owner map already then skip. Else pass it to the server bulk resolve
        /// operation. We cache the results in a map of workspace to owner names.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaces"></param>
        /// <param name="monitor"></param>
        private void CreateOnwerMap(ITeamRepository repository, WorkspaceListItemDTO[] workspaces, IProgressMonitor monitor)
        {
            // 20 ticks go at once, and the bulk fetch gets the other 80.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 100);
            monitor.Worked(20);

            try
            {
                if (workspaces != null)
                {
                   
                    // a list of userItems to pass to the server
                    List<string> userList = new List<string>(1);
                    List<string> paList = new List<string>(1);
                    List<string> taList = new List<string>(1);

                    foreach (WorkspaceListItemDTO wsDto in workspaces)
                    {
                        com.ibm.team.scm.Workspace ws = wsDto.Workspace;
                        // Workspaces with no owner are left out and later show no owner name.
                        if (ws.Owner != null)
                        {
                            this.AddToMap(ws.Owner.ItemId, ws.Owner.TypeName, userList, paList, taList);
                        }
                    }
                    FetchAndUpdateUserInfo(repository, userList, paList, taList, new SubProgressMonitor(monitor, 80));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// For each workspace, if its owner exists in the owner map already then skip. Else pass it to the server bulk resolve
        /// operation. We cache the results in a map of workspace to owner names.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaces"></param>
        /// <param name="monitor"></param>
        private void CreateOnwerMap(ITeamRepository repository, List<BasicWorkspaceDetails> workspaces, IProgressMonitor monitor)
        {
            // Unlike the DTO overload, a cached entry may lack its owner, so that owner is fetched
            // workspace by workspace first.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 100);
            monitor.Worked(20);

            try
            {
                if (workspaces != null)
                {
                    // a list of userItems to pass to the server
                    List<string> userList = new List<string>(1);
                    List<string> paList = new List<string>(1);
                    List<string> taList = new List<string>(1);

                    // Special pass, workspace-search doesn't bring back owner.
                    if (workspaces.Count != 0)
                    {
                        SubProgressMonitor workspaceDetailsMonitor = new SubProgressMonitor(monitor,30);
                        // One tick for each workspace, so each details call below costs one step
                        // of this 30-tick share.
                        workspaceDetailsMonitor.BeginWork(SCMUILibraryResources.FETCHING, workspaces.Count);

                        foreach (BasicWorkspaceDetails curWs in workspaces)
                        {
                            if (curWs.Owner != null)
                            {
                                this.AddToMap(curWs.Owner.ItemId, curWs.Owner.TypeName, userList, paList, taList);
                            }
                            else
                            {
                                // The repository comes from the entry's own URL, not from the
                                // repository parameter, because a cached entry may belong to
                                // another server.
                                ITeamRepository newRepository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(curWs.repositoryUrl);
                                com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO wsDets = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetWorkspaceDetails(newRepository, curWs.ItemId, false, false, new SubProgressMonitor(workspaceDetailsMonitor, 1));
                                // The fetched owner is written back to the cached entry so later
                                // searches skip this call.
                                curWs.Owner = wsDets.Owner;
                                // A null Owner in the details is skipped and later shows no owner
                                // name.
                                if (wsDets.Owner != null)
                                {
                                    this.AddToMap(wsDets.Owner.ItemId, wsDets.Owner.TypeName, userList, paList, taList);
                                }
                            }
                        }
                    }
                    FetchAndUpdateUserInfo(repository, userList, paList, taList, new SubProgressMonitor(monitor, 40));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// If the item is not already inthe map, determine its type and add it to the appropriate list. Also,we do some duplicate checking. PA- Project area, TA-Team area 
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="typeName"></param>
        /// <param name="userList"></param>
        /// <param name="paList"></param>
        /// <param name="taList"></param>
        private void AddToMap(string itemId, string typeName, List<string> userList, List<string> paList, List<string> taList)
        {
            // Ids already in ownerMap are skipped, so each owner is fetched at most once per
            // handler. Types other than the three constants are dropped and show no owner.
            if (!ownerMap.ContainsKey(itemId))
            {
                if (typeName == CONTRIBUTOR)
                {
                    if (!userList.Contains(itemId))
                    {
                        userList.Add(itemId);
                    }
                }
                else if (typeName == TEAM_AREA)
                {
                    if (!taList.Contains(itemId))
                    {
                        taList.Add(itemId);
                    }
                }
                else if (typeName == PROJECT_AREA)
                {
                    if (!paList.Contains(itemId))
                    {
                        paList.Add(itemId);
                    }
                }
            }
        }
        /// <summary>
        /// In   this method we make network calls to the server to resolve project areas and user names. If null we check the owner map to see if we have already resolved it locally. 
        /// For each project areas, and user handles for each project in the list we check if the item exists in the ownermap. If it does we take a note of it and continue.
        /// if not we fetch the project area/ team area from server. The following searches are carried out: PA->TA->User.
        /// Also we extend the progress monitor for this call so we can gauge it to the feedback for entire search
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="userIds"></param>
        /// <param name="paIds"></param>
        /// <param name="taIDs"></param>
        /// <param name="monitor"></param>
        private void FetchAndUpdateUserInfo(ITeamRepository repository, List<string> userIds, List<string> paIds, List<string> taIDs, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 100);
            monitor.Worked(20);

            try
            {
                if (userIds != null && userIds.Count >= 1)
                {
                    ScmContributorList userDetails = null;

                    try
                    {
                        userDetails = ScmClient.DefaultInstance.GetUserDetails(repository, userIds, new SubProgressMonitor(monitor, 20));
                    }
                    catch (Exception e)
                    {
                        RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error fetching user data in workspacestream picker " + e);
                    }
                    if (userDetails != null)
                    {
                        foreach (ScmContributor contributor in userDetails.Contributors)
                        {
                            // The first name stored for an id wins and is never overwritten.
                            if (!ownerMap.ContainsKey(contributor.ItemId))
                            {
                                ownerMap[contributor.ItemId] = contributor.Name;
                            }
                        }
                    }
                    monitor.Worked(20);
                }

                if (paIds != null && paIds.Count >= 1)
                {
                    ScmProcessAreaResult paDetails = null;

                    try
                    {
                        paDetails = ScmClient.DefaultInstance.GetProjectAreaDetails(repository, paIds, new SubProgressMonitor(monitor, 20));
                    }
                    catch (Exception e)
                    {
                        RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error fetching project area data in workspacestream picker " + e);
                    }
                    if (paDetails != null && paDetails.ProcessAreas != null)
                    {
                        foreach (ScmProcessArea pa in paDetails.ProcessAreas)
                        {
                            if (!ownerMap.ContainsKey(pa.ItemId))
                            {
                                ownerMap[pa.ItemId] = pa.Name;
                            }
                        }
                    }
                    monitor.Worked(20);
                }

                if (taIDs != null && taIDs.Count >= 1)
                {
                    ScmProcessAreaResult taDetails = null;

                    try
                    {
                        taDetails = ScmClient.DefaultInstance.GetTeamAreaDetails(repository, taIDs, new SubProgressMonitor(monitor, 20));
                    }
                    catch (Exception e)
                    {
                        RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error fetching team area data in workspacestream picker " + e);
                    }
                    if (taDetails != null && taDetails.ProcessAreas != null)
                    {
                        foreach (ScmProcessArea ta in taDetails.ProcessAreas)
                        {
                            if (!ownerMap.ContainsKey(ta.ItemId))
                            {
                                ownerMap[ta.ItemId] = ta.Name;
                            }
                        }
                    }
                    monitor.Worked(20);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Method to get the owner for a given item handle.
        /// NOTE: some workspaces do not have an owner, in such a case we return null and the displayed string will be "" in the UI.
        /// </summary>
        /// <param name="ownerHandle">The item handle for which we want the owner</param>
        /// <returns> the name of the owner</returns>
        private string GetOwner(com.ibm.team.repository.IItemHandle ownerHandle)
        {
            // Returns null for a missing handle or an unresolved id; callers pass it straight to
            // the item.
            string owner = null;
            if (ownerHandle != null)
            {
                ownerMap.TryGetValue(ownerHandle.ItemId, out owner);
            }
            return owner;
        }

        /// <summary>
        /// Holds a list so its methods can be passed as RemoveAll predicates.
        /// </summary>
        private class Predicate
        {
            private List<WorkspaceStreamItem> sublist;

            public Predicate(List<WorkspaceStreamItem> sublist)
            {
                this.sublist = sublist;
            }

            /// <summary>
            /// Linear scan, so a RemoveAll with it costs server hits times local hits.
            /// </summary>
            public bool condition(WorkspaceStreamItem match)
            {
                foreach (WorkspaceStreamItem curItem in sublist)
                {
                    if (curItem.Workspace.ItemId.Equals(match.Workspace.ItemId))
                        return true;
                }
                return false;
            }

			/// <summary>
			/// Returns true, meaning remove, unless some item in the list has the same id and the
			/// same name.
			/// </summary>
			public bool removeNonCurrentRepoItems(WorkspaceStreamItem match)
            {
                bool remove = true;
                foreach (WorkspaceStreamItem curItem in sublist)
                {
                    if (curItem.Workspace.ItemId.Equals(match.Workspace.ItemId) && curItem.Workspace.Name.Equals(match.Workspace.Name))
                    {
                        remove = false;
                    }
                }
                return remove;
            }
        }

    }
}
