/*
 * Builds and maintains the tree nodes for saved source control queries: fetching the queries owned
 * by a project area or by the logged-in contributor, running a query when its node is expanded,
 * and deleting, renaming or refreshing query nodes. Data flows from the rich-client REST service
 * into ScmQueryItem objects, which are wrapped in ScmQueryItemWrapper (item id, state id,
 * repository URL, criteria, owner) and turned into ScmFolderOrQueryTreeItem nodes. Each new query
 * node gets a placeholder child, so its results are fetched only on expansion, through
 * queryNodeExpanded, by the container, snapshot and baseline providers. The wrapper's criteria
 * type decides the node type, the REST result type string and the criteria class used to serialize
 * it.
 */
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.baseline;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.snapshot;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.scmQuery
{
    public class AllScmQueriesNode
    {
        /// <summary>
        /// Only stores the flag passed to the constructor; nothing in this class reads it.
        /// </summary>
        private bool forProjectArea;

        public AllScmQueriesNode(bool forProjectArea)
        {
            this.forProjectArea = forProjectArea;
        }
    }

    public partial class ScmQueryDataProvider
    {
        /// <summary>
        /// Lazily created shared instance; lockInstance guards creation so concurrent first calls
        /// still get a single object.
        /// </summary>
        private static ScmQueryDataProvider instance = null;
        private static Object lockInstance = new Object();
        public static ScmQueryDataProvider DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ScmQueryDataProvider();
                    }
                }
                return instance;
            }
        }

        public ScmQueryDataProvider()
        {          
        }

        /// <summary>
        /// Replaces a query node with a freshly fetched one: the node is removed, the query is
        /// re-read by item id, and the new node is inserted by sort attribute so a changed name
        /// lands in the right place. The new node starts with a placeholder child, so its results
        /// are fetched again on the next expansion. Nodes whose handle is not a query wrapper are
        /// left alone.
        /// </summary>
        public void Refresh_ScmQuery(ScmTreeItem queryNode, IProgressMonitor monitor)
        {
            if (queryNode.Handle is ScmQueryItemWrapper)
            {
                ScmTreeItem parentFolder = queryNode.Parent as ScmTreeItem;
                ScmQueryItemWrapper wrapper = queryNode.Handle as ScmQueryItemWrapper;
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

                // Removal happens before the fetch, so the old node and the new one never sit side
                // by side under the folder.
                parentFolder.Remove(queryNode);
                parentFolder.InsertBySortAttribute(this.createQueryItemNodes(new List<String> { wrapper.ItemId }, parentFolder, repo, monitor)[0]);
            }
        }

        /// <summary>
        /// Saves the query again under the new name, reusing the wrapper's item id and state id and
        /// re-serializing its existing criteria, so only the name changes. Returns the saved item
        /// from the server, or null when the node is not a query.
        /// </summary>
        public ScmQueryItem Rename_ScmQuery(ScmTreeItem queryNode, String name, IProgressMonitor monitor)
        {
            ScmQueryItem renamedItem = null;
            if (queryNode.Handle is ScmQueryItemWrapper)
            {
                ScmQueryItemWrapper wrapper = queryNode.Handle as ScmQueryItemWrapper;
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                ParmsSaveQuery p = new ParmsSaveQuery()
                {
                    name = name,
                    itemId = wrapper.ItemId,
                    stateId = wrapper.StateId,
                };

                // The criteria type picks both the search-criteria class that produces the
                // criteria string and the result type string; these three strings are the same
                // ones listed as allowed result types when queries are fetched.
                AbstractSearchCriteria criteriaSearchCriteria = null;
                if (wrapper.Criteria is ScmWorkspaceQueryCriteria)
                {
                    criteriaSearchCriteria = new WorkspaceSearchCriteria(wrapper.Criteria as ScmWorkspaceQueryCriteria);
                    p.resultType = "com.ibm.team.scm.Workspace";
                }
                else if (wrapper.Criteria is ScmSnapshotQueryCriteria)
                {
                    criteriaSearchCriteria = new SnapshotSearchCriteria(wrapper.Criteria as ScmSnapshotQueryCriteria);
                    p.resultType = "com.ibm.team.scm.BaselineSet";
                }
                else if (wrapper.Criteria is ScmBaselineQueryCriteria)
                {
                    criteriaSearchCriteria = new BaselineSearchCriteria(wrapper.Criteria as ScmBaselineQueryCriteria);
                    p.resultType = "com.ibm.team.scm.Baseline";
                }
                p.criteria = criteriaSearchCriteria.GetCriteriaString();                

                renamedItem = ScmClient.DefaultInstance.SaveQuery(repo, p, monitor);
            }
            return renamedItem;
        }

        /// <summary>
        /// Fills a queries folder with query nodes. The folder's dummy handle decides the owner:
        /// the project area two levels up for the project's queries, or the current logged-in
        /// contributor for the user's queries. Other node types get an empty list. Progress is
        /// split 80 for the fetch and 20 for building nodes.
        /// </summary>
        public List<TreeItem> populateAllSourceControlQueriesFolder(ScmTreeItem parent, IProgressMonitor monitor)
        {
            if (parent.Type != com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_QUERIES_FOLDER)
            {
                return new List<TreeItem>();
            }

            ITeamRepository repo = null;
            String ownerItemId = null, ownerType = null;
            if (parent.Handle == ScmTreeItem.AllScmQueriesContainerDummyHandle)
            {
                //The parent is the ALL SCM   Queries Node
                ProjectAreaWorkingCopy copy = parent.Parent.Parent.Handle as ProjectAreaWorkingCopy;
                repo = copy.Parent;
                ownerItemId = copy.DTO.ItemId;
                ownerType = "projectarea";
            }
            else if (parent.Handle == ScmTreeItem.MyScmQueriesContainerDummyHandle)
            {
                //The parent is the ALL SCM   Queries Node for the User/Contributor
                repo = parent.Parent.Handle as ITeamRepository;
                ownerItemId = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo).ItemId;
                ownerType = "contributor";
            }

            // Populate All 
            ParmsFetchQueryItems queryParms = new ParmsFetchQueryItems();
            queryParms.ownerItemId = ownerItemId;
            queryParms.ownerType = ownerType;
            queryParms.allowedResultTypes = new string[] { "com.ibm.team.scm.Workspace", "com.ibm.team.scm.BaselineSet", "com.ibm.team.scm.Baseline" };
            List<Object> fetchResults = this.fetchQueryItemsHelper(queryParms, repo, new SubProgressMonitor(monitor, 80));

            // The fetch returns plain objects, so only ScmQueryItem entries are kept before nodes
            // are built.
            List<ScmQueryItem> queryItems = new List<ScmQueryItem>();
            foreach (Object obj in fetchResults)
            {
                if (obj is ScmQueryItem)
                {
                    queryItems.Add(obj as ScmQueryItem);
                }
            }
            
            return createQueryItemNodesHelper(queryItems.ToArray(), parent, repo, new SubProgressMonitor(monitor, 20));
        }

        /// <summary>
        /// Runs the query behind an expanded query node and returns its result nodes. The node type
        /// set by GetQueryItemType picks the runner; any other type, or a handle that is not a
        /// query wrapper, yields an empty list.
        /// </summary>
        public List<TreeItem> queryNodeExpanded(ScmTreeItem queryItem, IProgressMonitor monitor)
        {
            List<TreeItem> queryResults = new List<TreeItem>();

            if (!(queryItem.Handle is ScmQueryItemWrapper))
            {
                return queryResults;
            }

            switch (queryItem.Type)
            {
                case com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_QUERY_STREAM_ITEM:
                    queryResults = getWorkspacesForQuery(queryItem, monitor);
                    break;

                case com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM:
                    queryResults = getSnapshotsForQuery(queryItem, monitor);
                    break;

                case com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_BASELINE_QUERY_ITEM:
                    queryResults = getBaselinesForQuery(queryItem, monitor);
                    break;
            }

            return queryResults;
        }

        /// <summary>
        /// Runs a stream query (at most 1024 results, as for snapshots and baselines) and builds
        /// stream nodes for the workspaces it returns, with an info node when the cap was reached.
        /// </summary>
        private List<TreeItem> getWorkspacesForQuery(ScmTreeItem queryItem, IProgressMonitor monitor)
        {
            List<TreeItem> queries = new List<TreeItem>();
            ScmQueryItemWrapper queryItemWrapper = queryItem.Handle as ScmQueryItemWrapper;
            WorkspaceSearchCriteria searchCriteria = new WorkspaceSearchCriteria(queryItemWrapper.Criteria as ScmWorkspaceQueryCriteria);
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(queryItemWrapper.RepositoryURL);

            // Setting maxResultSize makes runQueryHelper stop paging once this many distinct items
            // are collected.
            ParmsRunQuery queryParms = new ParmsRunQuery();
            queryParms.criteria = searchCriteria.GetCriteriaString();
            queryParms.resultType = "com.ibm.team.scm.Workspace";
            queryParms.maxResultSize = 1024;
            List<Object> results = runQueryHelper(queryParms, repo, new SubProgressMonitor(monitor, 30));
            List<string> streams = results.OfType<ScmWorkspace>().Select(w => w.ItemId).ToList();
            queries.AddRange(ContainerDataProvider.DefaultInstance.createStreamNodesHelper(streams, queryItem, repo, new SubProgressMonitor(monitor, 70)));

            // A full page can push the list past the cap, since runQueryHelper checks the size
            // only after adding a page; for example two pages of 600 give 1200 streams, all of
            // which get nodes, and the info node is added as well.
            if (streams.Count >= 1024)
            {
                queries.Add(createMoreItemsInfoNode(queryItem));
            }
            return queries;
        }

        /// <summary>
        /// Fetches at most 1024 baselines matching the query's criteria and builds their nodes,
        /// splitting progress 30 for the fetch and 70 for node creation. Reaching the cap adds an
        /// info node saying more results exist.
        /// </summary>
        private List<TreeItem> getBaselinesForQuery(ScmTreeItem queryItem, IProgressMonitor monitor)
        {
            List<TreeItem> queries = new List<TreeItem>();
            ScmQueryItemWrapper queryItemWrapper = queryItem.Handle as ScmQueryItemWrapper;
            BaselineSearchCriteria searchCriteria = new BaselineSearchCriteria(queryItemWrapper.Criteria as ScmBaselineQueryCriteria);
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(queryItemWrapper.RepositoryURL);
            List<ScmBaseline> resultBaselines = ScmClient.DefaultInstance.GetBaselines(searchCriteria.GetCriteriaString(), 1024, repo, new SubProgressMonitor(monitor, 30));
            queries.AddRange(BaselineDataProvider.DefaultInstance.createBaselineNodes(resultBaselines, queryItem, repo, new SubProgressMonitor(monitor, 70)));

            if (resultBaselines.Count >= 1024)
            {
              queries.Add(createMoreItemsInfoNode(queryItem));
            }
            return queries;
        }

        /// <summary>
        /// Same flow as baselines, for snapshots: up to 1024 results, their nodes, and an info node
        /// when the cap is reached.
        /// </summary>
        private List<TreeItem> getSnapshotsForQuery(ScmTreeItem queryItem, IProgressMonitor monitor)
        {
            List<TreeItem> queries = new List<TreeItem>();
            ScmQueryItemWrapper queryItemWrapper = queryItem.Handle as ScmQueryItemWrapper;
            SnapshotSearchCriteria searchCriteria = new SnapshotSearchCriteria(queryItemWrapper.Criteria as ScmSnapshotQueryCriteria);
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(queryItemWrapper.RepositoryURL);
            List<ScmSnapshot> resultSnapshots = ScmClient.DefaultInstance.GetSnapshots(searchCriteria.GetCriteriaString(), 1024, repo, new SubProgressMonitor(monitor, 30));
            
            queries.AddRange(SnapshotDataProvider.DefaultInstance.createSnapshotNodesHelper(resultSnapshots, queryItem, repo, new SubProgressMonitor(monitor, 70)));
            
            if (resultSnapshots.Count >= 1024)
            {
              queries.Add(createMoreItemsInfoNode(queryItem));
            }
            return queries;
        }

        /// <summary>
        /// Fetches the query items with the given ids, in chunks, and builds their sorted nodes
        /// under parent. An empty or null id list gives an empty node list.
        /// </summary>
        public List<TreeItem> createQueryItemNodes(List<String> queryItemIds, ScmTreeItem parent, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<ScmQueryItem> queryItems = this.fetchQueryItemsHelper(queryItemIds, repo);
            return createQueryItemNodesHelper(queryItems.ToArray(), parent, repo, monitor);
        }

        /// <summary>
        /// Info node with no handle telling the user that results stopped at 1024. Its Parent is
        /// set, but it is not added to the parent's children; the caller adds it to the returned
        /// list.
        /// </summary>
        private ScmTreeItem createMoreItemsInfoNode(ScmTreeItem parentNode)
        {
            ScmTreeItem node = new ScmTreeItem(string.Format(SCMUILibraryResources.Query_Has_More_Results_Info, 1024),
                                               com.ibm.team.scm.ui.util.ScmTreeItemType.INFO, null);
            node.Parent = parentNode;
            return node;
        }

        /// <summary>
        /// Deletes the queries behind the selected nodes in one service call. Items that are not
        /// query nodes are skipped, and the repository URL of the first query node is used for the
        /// whole batch.
        /// </summary>
        public void deleteQueryItems(List<Object> items, IProgressMonitor monitor)
        {
            String repoURL = null;
            List<String> ids = new List<string>();

            foreach (object item in items)
            {
                if (item is ScmTreeItem)
                {
                    ScmTreeItem node = item as ScmTreeItem;
                    if (node.Handle is ScmQueryItemWrapper)
                    {
                        ids.Add((node.Handle as ScmQueryItemWrapper).ItemId);
                        if (repoURL == null)
                        {
                            repoURL = (node.Handle as ScmQueryItemWrapper).RepositoryURL;
                        }
                    }
                }
            }
                        
            deleteQueryItemsHelper(ids, repoURL, monitor);
        }

        /// <summary>
        /// Resolves the repository from its URL and posts all ids in a single delete request.
        /// </summary>
        private void deleteQueryItemsHelper(List<string> queryItemIds, String repoURL, IProgressMonitor monitor)
        {
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();

            ParmsQueryItemIds queryParms = new ParmsQueryItemIds();
            queryParms.queryItemIds = queryItemIds.ToArray();

            service.postDeleteQueryItems(queryParms, monitor);
        }

        /// <summary>
        /// After deletion, finds every node in the Team Artifacts view that shows each deleted
        /// query and removes it from its parent.
        /// </summary>
        public void UpdateTANViewAfterDeleteQuery(List<ScmTreeItem> queryNodes)
        {
            foreach (ScmTreeItem queryNode in queryNodes)
            {
                List<ScmTreeItem> resultNodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(queryNode);                
                foreach (ScmTreeItem item in resultNodes)
                {
                    item.Parent.Remove(item);
                }
            }
        }

        /// <summary>
        /// Pushes an edited or renamed query into every view node that shows it: the wrapper is
        /// updated in place, the node is renamed and reinserted when its name differs, and for
        /// edits the node is refreshed so its results match the new criteria. Progress is split 30
        /// for name resolution and 70 for the refresh.
        /// </summary>
        public void UpdateTANViewAfterEditOrRenameQuery(ScmTreeItem queryNode, ScmQueryItem editedQueryItem, bool isEditAction, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, 100);
            try
            {
                List<ScmTreeItem> resultNodes = ContainerDataProvider.DefaultInstance.FetchNodesFromTANViewUtil(queryNode);
                
                foreach (ScmTreeItem item in resultNodes)
                {
                    ScmQueryItemWrapper wrapper = item.Handle as ScmQueryItemWrapper;
                    ScmQueryItemWrapper.updateWrapper(wrapper, editedQueryItem);

                    //Update name if required
                    if (item.Name != editedQueryItem.Name)
                    {
                        // Remove, rename, then reinsert, so the sorted insert places the node by
                        // its new name; the tooltip is reset afterwards to reflect it.
                        ScmTreeItem parent = item.Parent as ScmTreeItem;
                        parent.Remove(item);
                        item.Name = GetQueryNodeName(new ScmQueryItemWrapper(editedQueryItem, wrapper.RepositoryURL), new SubProgressMonitor(monitor, 30));
                        parent.InsertBySortAttribute(item);
                        item.SetTooltip();
                    }

                    // Nodes still holding their placeholder child have never been expanded, so
                    // there are no stale results to refresh and they are skipped.
                    if (isEditAction && !PendingChildrenComputer.HasUnresolvedChildren(item))
                    {
                        Refresh_ScmQuery(item, new SubProgressMonitor(monitor, 70));
                    }
                }
            }
            finally
            {                
                // Done runs in finally so the monitor is closed even when a fetch or refresh
                // throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Picks the top-level queries node for the query's owner: project and team area queries go
        /// to the stream provider's node, contributor queries to the MW provider's folder. Any
        /// other owner type returns null.
        /// </summary>
        public TreeItem getAllSourceControlQueriesNode(ScmQueryItem queryItem)
        {
            if (queryItem.Owner.ItemType.Equals("ProjectArea") || queryItem.Owner.ItemType.Equals("TeamArea"))
            {
                return StreamDataProvider.getAllSourceControlQueriesNode();
            }
            else if (queryItem.Owner.ItemType.Equals("Contributor"))
            {
                return MWDataProvider.getAllSourcecontrolQueriesFolder();
            }

            return null;
        }

        /// <summary>
        /// Wraps each item with the repository URI and the project area id of the parent node,
        /// builds the nodes and sorts them with TreeItemComparator.
        /// </summary>
        private List<TreeItem> createQueryItemNodesHelper(ScmQueryItem[] queryItems, ScmTreeItem parent, ITeamRepository repo, IProgressMonitor monitor) 
        {
            List<TreeItem> queries = new List<TreeItem>();

            String parentItemId = getParentPAItemId(parent);

            //If the query owner item and the parent node container item ids are not the same, it means user has searched for queries, so show owner as well
            List<ScmQueryItemWrapper> queryWrappers = new List<ScmQueryItemWrapper>();
            foreach(ScmQueryItem queryItem in queryItems)
            {
                queryWrappers.Add(new ScmQueryItemWrapper(queryItem, repo.ConnectionInfo.RepositoryURI, parentItemId));
            }

            queries.AddRange(createQueryItemNodesHelper(queryWrappers, parent, monitor));
            queries.Sort(new TreeItemComparator());
                        
            return queries;
        }

        /// <summary>
        /// Builds one node per wrapper, in input order, without sorting. Workspace queries whose
        /// kind filter is exactly "workspaces" get a workspace icon; other stream queries keep the
        /// default one.
        /// </summary>
        public List<ScmTreeItem> createQueryItemNodesHelper(List<ScmQueryItemWrapper> wrappers, ScmTreeItem parentNode, IProgressMonitor monitor)
        {
            List<ScmTreeItem> queries = new List<ScmTreeItem>();

            foreach (ScmQueryItemWrapper wrapper in wrappers)
            {
                com.ibm.team.scm.ui.util.ScmTreeItemType type = GetQueryItemType(wrapper);
                string queryName = GetQueryNodeName(wrapper, monitor);

                ScmTreeItem node = new ScmFolderOrQueryTreeItem(queryName, type, parentNode, wrapper);
                if (wrapper.Criteria is ScmWorkspaceQueryCriteria && (wrapper.Criteria as ScmWorkspaceQueryCriteria).KindFilter.Equals("workspaces"))
                {
                    node.Icon = SCMImageCollection.GetImageUri("scm_query_workspace_obj.gif");
                }
                // The placeholder child marks the node as expandable while its results are still
                // unresolved; PendingChildrenComputer checks for it before refreshing.
                node.Add(new UnresolvedChildrenPlaceholderItem(node));
                queries.Add(node);
            }
                        
            return queries;
        }

        /// <summary>
        /// Snapshot and baseline criteria map to their own node types; every other criteria falls
        /// back to the stream query type.
        /// </summary>
        private com.ibm.team.scm.ui.util.ScmTreeItemType GetQueryItemType(ScmQueryItemWrapper wrapper)
        {
            var type = com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_QUERY_STREAM_ITEM;
            if (wrapper.Criteria is ScmSnapshotQueryCriteria)
            {
                type = com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM;
            }
            else if (wrapper.Criteria is ScmBaselineQueryCriteria)
            {
                type = com.ibm.team.scm.ui.util.ScmTreeItemType.SCM_BASELINE_QUERY_ITEM;
            }

            return type;
        }

        /// <summary>
        /// Display name of a query: only project area and team area owners are resolved by UUID,
        /// and their name is combined with the query name through the NameOwner format. Any other
        /// owner type, such as a contributor, gives the bare query name.
        /// </summary>
        private string GetQueryNodeName(ScmQueryItemWrapper wrapper, IProgressMonitor monitor)
        {
            //Resolve Owner name
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            String nameOwnerStr = null;
            if (wrapper.OwnerItemType == "ProjectArea")
            {
                ProjectAreaWorkingCopy pacopy = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetProjectAreaByUUID(repo, wrapper.OwnerItemId, monitor);
                nameOwnerStr = pacopy.DTO.Name;
            }
            
            if (wrapper.OwnerItemType == "TeamArea")
            {
                TeamAreaDTO teamArea = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetTeamAreaByUUID(repo, wrapper.OwnerItemId, monitor);
                nameOwnerStr = teamArea.Name;
            }

            if (nameOwnerStr == null)
            {
                return wrapper.Name;
            }

            return string.Format(SCMUILibraryResources.NameOwner, wrapper.Name, nameOwnerStr);
        }

        /// <summary>
        /// Fetches query items by id in requests of at most 512 ids; for example 1100 ids give
        /// requests of 512, 512 and 76. Results are appended in request order.
        /// </summary>
        public List<ScmQueryItem> fetchQueryItemsHelper(List<String> queryItemIds, ITeamRepository repo)
        {
            List<ScmQueryItem> itemList = new List<ScmQueryItem>();
            if (queryItemIds == null || queryItemIds.Count <= 0)
            {
                return itemList;
            }

            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IScmRichClientRestService clientService = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
            
            itemList = new List<ScmQueryItem>(queryItemIds.Count);
            int chunksize;

            // chunksize is assigned before the first increment runs, so the loop advances by each
            // request's actual size and the last chunk never reads past the end.
            for (int i = 0; i < queryItemIds.Count; i += chunksize)
            {
                chunksize = Math.Min(512, queryItemIds.Count - i);
                
                ScmQueryItemList results = clientService.postGetQueryItems( new ParmsQueryItemIds()
                {
                    queryItemIds = queryItemIds.GetRange(i, chunksize).ToArray(),
                    allowedResultTypes = new string[] { "com.ibm.team.scm.Workspace", "com.ibm.team.scm.BaselineSet", "com.ibm.team.scm.Baseline" }
                }, monitor: null);
                itemList.AddRange(results.QueryItems);
            }
            return itemList;
        }

        /// <summary>
        /// Runs a query page by page and returns the distinct items. Each page's items are added if
        /// not already present. Paging stops when the count reaches maxResultSize (when positive),
        /// when there is no next page, when a page adds nothing new, or when nothing has been
        /// collected. The next request is keyed by the last timestamp of the previous page.
        /// queryParms is changed in place.
        /// </summary>
        private List<Object> runQueryHelper(ParmsRunQuery queryParms, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<Object> fetchResults = new List<Object>();
            int loopCounter = 0;
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();

            ScmItemQueryResult results = null;
            do
            {
                results = service.postRunQuery(queryParms, monitor);

                // The count before this page's items are added; the loop condition compares
                // against it to end when a page brings only duplicates.
                loopCounter = fetchResults.Count;
                if (results.Items != null)
                {
                    foreach (Object obj in results.Items)
                    {
                        if (!fetchResults.Contains(obj))
                        {
                            fetchResults.Add(obj);
                        }
                    }
                }

                if ((queryParms.maxResultSize > 0) && (fetchResults.Count >= queryParms.maxResultSize))
                {
                    break;
                }

                if (results.NextPage != null && results.NextPage.LastTimestamp != null)
                {
                    queryParms.pageTimestamp = DateUtils.GetTotalMilliseconds(results.NextPage.LastTimestamp);
                }
            } while ((results.NextPage != null) && (fetchResults.Count > loopCounter) && (fetchResults.Count != 0));

            return fetchResults;
        }

        /// <summary>
        /// Single request for the queries of an owner, without paging; duplicate entries in the
        /// reply are dropped while keeping the first occurrence's order.
        /// </summary>
        private List<Object> fetchQueryItemsHelper(ParmsFetchQueryItems queryParms, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<Object> queryItems = new List<Object>();
            
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();

            ScmQueryItemList results = service.postFetchQueryItems(queryParms, monitor);

            if (results.QueryItems != null)
            {
                foreach (Object obj in results.QueryItems)
                {
                    if (!queryItems.Contains(obj))
                    {
                        queryItems.Add(obj);
                    }
                }
            }
            
            return queryItems;
        }

        /// <summary>
        /// Finds the project area id behind a folder node, for the streams folder, the all-queries
        /// folder, or a container owned by a project area. Any other parent gives null, which is
        /// then stored in each query wrapper built under it.
        /// </summary>
        private String getParentPAItemId(ScmTreeItem parentNode)
        {
            String parentItemId = null;
            //For top level folder, parent would be the stream folder object/ Team Artifact nav view pa node
            object handle = parentNode.Handle;
            if (handle == ScmTreeItem.StreamsDummyHandle)
            {
                parentItemId = (parentNode.Parent.Handle as ProjectAreaWorkingCopy).DTO.ItemId;
            }
            //For query folder inside a query, parent would be the AllScmQueries node
            else if (handle == ScmTreeItem.AllScmQueriesContainerDummyHandle)
            {
                parentItemId = (parentNode.Parent.Parent.Handle as ProjectAreaWorkingCopy).DTO.ItemId;
            }
            //For other query folders
            else if (handle is ContainerWrapper && (handle as ContainerWrapper).OwnerItemType == "ProjectArea")
            {
                parentItemId = (handle as ContainerWrapper).OwnerItemId;
            }           
            return parentItemId;
        }
      }
}
