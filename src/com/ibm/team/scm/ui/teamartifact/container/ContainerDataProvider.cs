/*
 * Manages user-created folders (item containers) in the Team Artifacts tree, and loads what they
 * hold back into tree nodes. It resolves the root container id for a project area's Source Control
 * node or for the logged-in contributor's My Workspaces node, then creates, renames, moves, adds
 * and removes container children through IItemContainerRestService. Loading pages through child or
 * container ids first, groups them by server item type, fetches each group in bulk, and turns the
 * results into ScmTreeItem nodes that carry placeholder children. Two registries map project area
 * ids and repository URIs to registered tree roots. After a change, callers use them to find every
 * root or node that shows an affected item, so roots must be registered before those lookups
 * return anything.
 */
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.containers.rest.dto;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.teamartifact.changeset;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.scm.ui.teamartifact.snapshot;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.process;

namespace com.ibm.team.scm.ui.teamartifact.container
{
    /// <summary>
    /// Usually reached through DefaultInstance, but the constructor is public, so other instances
    /// can exist. Each instance has its own separate registries.
    /// </summary>
    public class ContainerDataProvider
    {
        #region public members

        /// <summary>
        /// This context string is sent with every root-container lookup. Together with the owner
        /// id, type and namespace, it selects which root container the server returns.
        /// getContributorRootId and getProcessAreaRootId both use it.
        /// </summary>
        public const string CONTEXT_ROOT = "com.ibm.team.scm.container.root";

        public const string ItemContainerHasChildrenException = "com.ibm.team.containers.common.ItemContainerHasChildrenException";

        /// <summary>
        /// Created lazily on first access; the lock makes sure only one instance is ever built.
        /// </summary>
        private static ContainerDataProvider instance = null;
        /// <summary>
        /// Guards only the null check and the creation in DefaultInstance. The registries and the
        /// server calls made through the instance are not covered by this lock.
        /// </summary>
        private static object lockInstance = new object();

        /// <summary>
        /// Returns one shared instance. The first call creates it under the lock, and every later
        /// call returns the same object with the same registries.
        /// </summary>
        public static ContainerDataProvider DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    // The check and the assignment both sit inside the lock. Without it, two
                    // threads could each build an instance, and roots registered on the discarded
                    // one would be lost.
                    if (instance == null)
                    {
                        instance = new ContainerDataProvider();
                    }
                }
                return instance;
            }
        }

        #endregion public members

        #region private members

        

        /// <summary>
        /// Keyed by project area item id. Neither registry is locked, so both must be used from one
        /// thread.
        /// </summary>
        private Dictionary<string, TreeItem> PARootItemRegistry = new Dictionary<string, TreeItem>();

        /// <summary>
        /// Keyed by repository URI, not item id; getRootItemForOwnerIdUtil checks this map first
        /// and then falls back to the project area map.
        /// </summary>
        private Dictionary<string, TreeItem> repoRootItemRegistry = new Dictionary<string, TreeItem>();

        #endregion private members

        /**
         * Source Control Data Provider
         */
        public ContainerDataProvider()
        { }

        #region Refresh registry

        /// <summary>
        /// Adds or replaces the entry; a null project area is ignored.
        /// </summary>
        public void setRootItemForPA(ProjectAreaWorkingCopy pa, TreeItem rootItem)
        {
            if (pa != null)
            {
                // ContainsKey picks Add for a new id and the indexer for a known one, so the
                // latest root always wins. Example: registering the same project area with root A
                // and then root B leaves B.
                if (!PARootItemRegistry.ContainsKey(pa.DTO.ItemId))
                {
                    PARootItemRegistry.Add(pa.DTO.ItemId, rootItem);
                }
                else
                {
                    PARootItemRegistry[pa.DTO.ItemId] = rootItem;
                }
            }
        }

        /// <summary>
        /// Removing an id that was never registered changes nothing. Afterwards
        /// getSourceControlNodeFromPANode returns null for that project area, so getOwnerNodes and
        /// getRootItemForOwnerIdUtil leave it out.
        /// </summary>
        public void removePARootItem(ProjectAreaWorkingCopy pa)
        {
            if (pa != null)
            {
                if (PARootItemRegistry.ContainsKey(pa.DTO.ItemId))
                {
                    PARootItemRegistry.Remove(pa.DTO.ItemId);
                }
            }
        }

        /// <summary>
        /// Adds or replaces the entry keyed by repository URI; a null repository is ignored.
        /// </summary>
        public void setRootItemForRepository(ITeamRepository repo, TreeItem rootItem)
        {
            if (repo != null)
            {
                // The key is ConnectionInfo.RepositoryURI. getOwnerItemIdForNodeUtil returns the
                // wrapper's RepositoryURL for contributor-owned items, and that string is looked
                // up here, so both must use the same URI text.
                if (!repoRootItemRegistry.ContainsKey(repo.ConnectionInfo.RepositoryURI))
                {
                    repoRootItemRegistry.Add(repo.ConnectionInfo.RepositoryURI, rootItem);
                }
                else
                {
                    repoRootItemRegistry[repo.ConnectionInfo.RepositoryURI] = rootItem;
                }
            }
        }

        /// <summary>
        /// Mirrors removePARootItem for the repository registry. A null or unregistered repository
        /// leaves the map unchanged.
        /// </summary>
        public void removeRepositoryRootItem(ITeamRepository repo)
        {
            if (repo != null)
            {
                if (repoRootItemRegistry.ContainsKey(repo.ConnectionInfo.RepositoryURI))
                {
                    repoRootItemRegistry.Remove(repo.ConnectionInfo.RepositoryURI);
                }
            }
        }

        #endregion Refresh registry

        /// <summary>
        /// Returns null when no contributor is logged in. The root container is keyed by the fixed
        /// context together with the contributor as owner.
        /// </summary>
        private string getContributorRootId(string repoUri, IProgressMonitor monitor)
        {
            // On every call the repository is looked up by URI, and the container REST service is
            // obtained through that repository's service interface manager.
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUri);
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

            // Only the current logged-in contributor's root can be resolved; there is no parameter
            // to pass another contributor.
            Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo);
            if (contributor != null)
            {
                // The returned id is the parent container for folders under My Workspaces.
                // AddContainer, removeFromContainer, getContainers, populateContainerChildrenNodes
                // and getItemIdFromNodeUtil all use it that way.
                return itemContainerService.getRootContainerItemId(new ParamsGetRootContainerItemId()
                {
                    context = CONTEXT_ROOT
                    ,
                    ownerItemId = contributor.ItemId
                    ,
                    ownerItemType = "Contributor"
                    ,
                    ownerItemNamespace = "com.ibm.team.repository"
                }, monitor);
            }
            return null;
        }

        /// <summary>
        /// Same lookup as for a contributor, keyed by the project area as owner.
        /// </summary>
        private string getProcessAreaRootId(ProjectAreaWorkingCopy paWorkingCopy, IProgressMonitor monitor)
        {
            // paWorkingCopy is dereferenced at once, so callers must pass a non-null project area.
            // Its repository is resolved by the URI of the working copy's parent connection.
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(paWorkingCopy.Parent.ConnectionInfo.RepositoryURI);
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();
            // Same request shape as the contributor lookup. The owner triple here is the project
            // area id with type ProjectArea in the com.ibm.team.process namespace, which is the
            // owner AddContainer later gives to new folders.
            return itemContainerService.getRootContainerItemId(new ParamsGetRootContainerItemId()
            {
                context = CONTEXT_ROOT
                ,
                ownerItemId = paWorkingCopy.DTO.ItemId
                ,
                ownerItemType = "ProjectArea"
                ,
                ownerItemNamespace = "com.ibm.team.process"
            }, monitor);
        }

        /// <summary>
        /// Creates one folder per name in args.names, in a single server call, under a parent
        /// chosen by node type. The parent is the project area root for a Source Control node, the
        /// contributor root for My Workspaces, or the selected folder itself. Any other parent
        /// creates nothing, but the monitor is still begun and closed. The DTO list returned by
        /// addContainerHelper is not kept.
        /// </summary>
        public void AddContainer(object sender, ContainerOperationEventArgs args, IProgressMonitor monitor)
        {
            try
            {
                // Ten units in total: 5 to resolve the root container id and 5 to create, or all
                // 10 when the parent is already a container.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_TO_CONTAINER, 10);

                TreeItem parentItem = args.parentItem;
                string[] names = args.names;

                ITeamRepository repo = null;
                string parentId = null;
                string ownerItemId = null;

                // A parent that is not an ScmTreeItem goes straight to finally, and no server call
                // is made.
                if (parentItem is ScmTreeItem)
                {
                    ScmTreeItem scmParentItem = parentItem as ScmTreeItem;

                    // The Source Control node under a project area is a STREAMS item whose handle
                    // is the shared StreamsDummyHandle; other STREAMS items are not folder
                    // parents.
                    if (scmParentItem.Type == ScmTreeItemType.STREAMS && scmParentItem.Handle == ScmTreeItem.StreamsDummyHandle)
                    {
                        //this is scm container node
                        ProjectAreaWorkingCopy wc = scmParentItem.Parent.Handle as ProjectAreaWorkingCopy;
                        ownerItemId = wc.DTO.ItemId;
                        // New folders are created under a container id, not a tree node, so the
                        // root id must be resolved first. This lookup takes 5 of the 10 units.
                        parentId = getProcessAreaRootId(wc, new SubProgressMonitor(monitor, 5));

                        // The repository is looked up again from the working copy's URI, because
                        // getProcessAreaRootId keeps the repository it resolves to itself.
                        string PAUri = wc.Parent.ConnectionInfo.RepositoryURI;
                        repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(PAUri);

                        // New folders here are owned by the project area and placed under its root
                        // container.
                        addContainerHelper(names, parentId, ownerItemId, "com.ibm.team.process", "ProjectArea", repo, new SubProgressMonitor(monitor, 5));
                    }
                    else if (scmParentItem.Type == ScmTreeItemType.WORKSPACE_GROUP)
                    { //this is workspace node so the parent container is under Contributor UUID
                        // For a WORKSPACE_GROUP node the handle is the repository itself, and it
                        // supplies both the URI and the logged-in contributor.
                        repo = scmParentItem.Handle as ITeamRepository;

                        // Throws NullReferenceException if no contributor is logged in, since the
                        // result is dereferenced directly.
                        ownerItemId = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo).ItemId;
                        parentId = getContributorRootId(repo.ConnectionInfo.RepositoryURI, new SubProgressMonitor(monitor, 5));

                        // Under My Workspaces the folders are owned by the logged-in contributor.
                        addContainerHelper(names, parentId, ownerItemId, "com.ibm.team.repository", "Contributor", repo, new SubProgressMonitor(monitor, 5));
                    }
                    else if (scmParentItem.Type == ScmTreeItemType.CONTAINER)
                    {
                        //user has created Container within a container
                        ContainerWrapper wrapper = scmParentItem.Handle as ContainerWrapper;
                        // The folder's repository comes from the URL stored on its wrapper.
                        // createContainerNodesHelper set that URL when it built the node.
                        repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

                        // Nested folders inherit owner id, namespace and type from the parent
                        // folder, so the whole subtree keeps one owner.
                        addContainerHelper(names, wrapper.ItemId, wrapper.OwnerItemId, wrapper.OwnerItemNameSpace, wrapper.OwnerItemType, repo, new SubProgressMonitor(monitor, 10));
                    }
                }
            }
            finally
            {
                // Done runs even when a server call throws. The progress display is closed, and
                // the exception still reaches the caller.
                monitor.Done();
            }
        }

        /// <summary>
        /// Rebuilds a node's children in place according to its type. Source Control nodes go
        /// through StreamDataProvider, My Workspaces through MWDataProvider, the queries folder
        /// through ScmQueryDataProvider, and folders through populateContainerChildrenNodes. If a
        /// loader throws, the placeholder added below stays and the exception propagates after
        /// Done.
        /// </summary>
        public void refresh_container(TreeItem parentItem, IProgressMonitor monitor)
        {
            try
            {
                // The 100 units leave room for the STREAMS case to split its work 25/75 between
                // building the provider and repopulating.
                monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);


                if (parentItem is ScmTreeItem)
                {
                    ScmTreeItem item = parentItem as ScmTreeItem;

                    List<TreeItem> childNodes = null;
                    // The children are swapped for a placeholder first, so the tree shows a
                    // pending node while the server calls run.
                    item.Clear();
                    item.Add(new UnresolvedChildrenPlaceholderItem(item));


                    switch (item.Type)
                    {
                        case ScmTreeItemType.STREAMS:
                            // A STREAMS node with any other handle leaves childNodes null. Such a
                            // node keeps only the placeholder.
                            if (item.Handle == ScmTreeItem.StreamsDummyHandle)
                            {
                                // The data provider is built with the parent project area node and
                                // uses 25 of the 100 units; repopulating takes the other 75.
                                StreamDataProvider dp = new StreamDataProvider(item.Parent as TATreeItem, new SubProgressMonitor(monitor, 25));

                                childNodes = dp.RepopulateFoldersAndComponents(item, true, new SubProgressMonitor(monitor, 75));
                            }
                            break;
                        case ScmTreeItemType.WORKSPACE_GROUP:
                            // These two calls get the whole monitor without a SubProgressMonitor.
                            childNodes = MWDataProvider.PopulateWorkspacesAndComponentsForRepository(item, true, monitor);
                            break;
                        case ScmTreeItemType.SCM_QUERIES_FOLDER:
                            childNodes = ScmQueryDataProvider.DefaultInstance.populateAllSourceControlQueriesFolder(item, monitor);
                            break;
                        case ScmTreeItemType.CONTAINER:
                            // This class's own loader handles folders. It returns nodes that
                            // already carry placeholders for their own children.
                            childNodes = populateContainerChildrenNodes(item, monitor);
                            break;
                        default:
                            break;
                    }

                    // A null result, such as an unhandled node type, leaves the placeholder in
                    // place.
                    if (childNodes != null)
                    {
                        // Clears the placeholder before inserting the real children in sort order.
                        item.Clear();
                        // Children are inserted one at a time, so the node's sort attribute
                        // decides each position. The order the loaders returned is not kept.
                        foreach (TreeItem i in childNodes)
                        {
                            item.InsertBySortAttribute(i);
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Lists the Team Artifacts roots that may show the selected node, so each can be
        /// refreshed.
        /// </summary>
        public List<ScmTreeItem> getOwnerNodesToUpdateTAN(ScmTreeItem selectedNode)
        {
            // The result lists owner roots, not matching nodes. Roots that are not registered are
            // left out, and the list can be empty.
            List<ScmTreeItem> rootNodes = new List<ScmTreeItem>();
            ITeamRepository repo = null;

            // For a stream, every connected project area's Source Control node is collected, not
            // only the node of its owning project area.
            if (selectedNode.Type == ScmTreeItemType.STREAM)
            { //stream handle
                StreamWorkingCopy wrapper = selectedNode.Handle as StreamWorkingCopy;
                repo = wrapper.Repository;

                // A null list from GetConnectedProjectAreas is treated as no connected project
                // areas, and only the repository root can be added.
                List<ProjectAreaWorkingCopy> paWCList = ProcessClient.DefaultInstance.GetConnectedProjectAreas(repo);
                if (paWCList != null)
                {
                    foreach (ProjectAreaWorkingCopy wc in paWCList)
                    {
                        ScmTreeItem scmNode = getSourceControlNodeFromPANode(wc.DTO.ItemId);
                        if (scmNode != null)
                        {
                            rootNodes.Add(scmNode);
                        }
                    }
                }

                // Streams can also show under the repository root, so that root is added after
                // every connected project area's Source Control node.
                if (repoRootItemRegistry.ContainsKey(repo.ConnectionInfo.RepositoryURI))
                {
                    // The as cast gives null if the registered root is not an ScmTreeItem, and
                    // that null is added to the list as it is.
                    ScmTreeItem repoNode = repoRootItemRegistry[repo.ConnectionInfo.RepositoryURI] as ScmTreeItem;
                    rootNodes.Add(repoNode);
                }

            }
            else if (selectedNode.Handle is ScmQueryItemWrapper && (selectedNode.Handle as ScmQueryItemWrapper).OwnerItemType == "ProjectArea")
            {
                // Project-area-owned queries give their owner's Source Control node and the
                // repository root. Contributor-owned queries fall to the getOwnerNodes branch
                // below.
                ScmQueryItemWrapper wrapper = selectedNode.Handle as ScmQueryItemWrapper;
                repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

                ScmTreeItem node = getSourceControlNodeFromPANode(wrapper.OwnerItemId);
                if (node != null)
                {
                    rootNodes.Add(node);
                }
                if (repoRootItemRegistry.ContainsKey(repo.ConnectionInfo.RepositoryURI))
                {
                    ScmTreeItem repoNode = repoRootItemRegistry[repo.ConnectionInfo.RepositoryURI] as ScmTreeItem;
                    rootNodes.Add(repoNode);
                }
            }
            else
            {
                // Everything else goes to getOwnerNodes with isMoveOperation false: folders,
                // workspaces, snapshots, change sets and contributor-owned queries. For these the
                // repository root is kept whenever the handle type allows it.
                rootNodes = getOwnerNodes(selectedNode.Handle, false);
            }
            return rootNodes;
        }

        /// <summary>
        /// For a move, a node that has a project area root skips the repository root. A
        /// project-area-owned folder never checks the repository root.
        /// </summary>
        public List<ScmTreeItem> getOwnerNodes(object handle, bool isMoveOperation)
        {
            List<ScmTreeItem> rootNodes = new List<ScmTreeItem>();

            // checkRoot decides whether the repository root joins the list. It starts true and is
            // turned off for project-area-owned folders and, during a move, for any item with a
            // project area id.
            bool checkRoot = true;
            string paItemId = null;
            ITeamRepository repo = null;

            if (handle is ContainerWrapper)
            {
                ContainerWrapper wrapper = handle as ContainerWrapper;
                repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);


                // Example: a folder owned by project area P gives paItemId P and never the
                // repository root. A contributor-owned folder has no paItemId, so it gives only
                // the repository root, if that root is registered.
                if (wrapper.OwnerItemType == "ProjectArea")
                {
                    paItemId = wrapper.OwnerItemId;
                    checkRoot = false;
                }
            }
            else if (handle is ScmQueryItemWrapper)
            {
                ScmQueryItemWrapper wrapper = handle as ScmQueryItemWrapper;
                repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                // Queries, streams and snapshots take paItemId from ParentProjectAreaItemId, not
                // from their owner. Outside a move, they can therefore list both a Source Control
                // node and the repository root.
                paItemId = wrapper.ParentProjectAreaItemId;
            }
            else if (handle is StreamWorkingCopy)
            {
                StreamWorkingCopy wrapper = handle as StreamWorkingCopy;
                paItemId = wrapper.ParentProjectAreaItemId;
                repo = wrapper.Repository;
            }
            else if (handle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy wrapper = handle as WorkspaceWorkingCopy;
                // Workspaces and change sets set no paItemId, so they can only ever return the
                // repository root.
                repo = wrapper.Parent;
            }
            else if (handle is SnapshotWrapper)
            {
                SnapshotWrapper wrapper = handle as SnapshotWrapper;
                paItemId = wrapper.ParentProjectAreaItemId;
                repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            }
            else if (handle is ChangeSetWrapper)
            {
                ChangeSetWrapper wrapper = handle as ChangeSetWrapper;
                repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            }
            else
            {
                // Unknown handle types give an empty list.
                return rootNodes;
            }

            if (paItemId != null)
            {
                ScmTreeItem node = getSourceControlNodeFromPANode(paItemId);

                if (node != null)
                {
                    rootNodes.Add(node);
                }

                // Example: a stream with parent project area P returns at most P's Source Control
                // node when isMoveOperation is true. When it is false, the result can also hold
                // the repository root. checkRoot is cleared even when P has no registered root.
                if (isMoveOperation)
                {
                    checkRoot = false;
                }
            }

            // repo is set on every branch that reaches here, since unknown handles returned early.
            if (checkRoot && repoRootItemRegistry.ContainsKey(repo.ConnectionInfo.RepositoryURI))
            {
                ScmTreeItem repoNode = repoRootItemRegistry[repo.ConnectionInfo.RepositoryURI] as ScmTreeItem;
                rootNodes.Add(repoNode);
            }

            return rootNodes;
        }

        //fetch the parent project area item id for destination parent
        public string getPAItemId(ScmTreeItem parentNode)
        {
            // Gives the project area id for a destination parent node. It returns null for
            // contributor-owned queries and folders, for My Workspaces and repository nodes, for
            // unknown handles, and for a null handle.
            string parentPAItemId = null;
            if (parentNode.Handle != null)
            {
                Object handle = parentNode.Handle;
                // The shared dummy handles are compared by reference. That is how the Source
                // Control and sandbox nodes are recognised, since they carry no item of their own.
                if (handle == ScmTreeItem.StreamsDummyHandle) //destination is source control node
                {
                    // The parent of a Source Control node is cast to ProjectAreaWorkingCopy and
                    // dereferenced, so the parent node must hold a project area.
                    parentPAItemId = (parentNode.Parent.Handle as ProjectAreaWorkingCopy).DTO.ItemId;
                }
                else if (handle == ScmTreeItem.AllStreamsDummyHandle)
                { //destination is sandbox node
                    // The sandbox node sits one level below Source Control, so the project area is
                    // two parents up.
                    parentPAItemId = (parentNode.Parent.Parent.Handle as ProjectAreaWorkingCopy).DTO.ItemId;
                }
                else if (handle is ScmQueryItemWrapper)
                {
                    // Contributor-owned queries and folders have no project area, so null is
                    // returned.
                    if ((parentNode.Handle as ScmQueryItemWrapper).OwnerItemType != "Contributor")
                    {
                        // For a query owned by anything other than a contributor, the owner id is
                        // returned as the project area id.
                        parentPAItemId = (parentNode.Handle as ScmQueryItemWrapper).OwnerItemId;
                    }
                }
                else if (parentNode.Handle is ContainerWrapper)
                {
                    if ((parentNode.Handle as ContainerWrapper).OwnerItemType != "Contributor")
                    {
                        // For folders the same rule applies. A project-area-owned folder gives its
                        // owner id, and that matches the owner AddContainer gave the folder when
                        // it was created.
                        parentPAItemId = (parentNode.Handle as ContainerWrapper).OwnerItemId;
                    }
                }
            }

            return parentPAItemId;
        }

        /// <summary>
        /// Returns the STREAMS child of the project area's registered root, or null when none is
        /// registered.
        /// </summary>
        private ScmTreeItem getSourceControlNodeFromPANode(string projectAreaItemId)
        {
            // Only registered project areas are searched. The search reads the tree as currently
            // loaded, so a root that has no STREAMS child yet gives null.
            if (PARootItemRegistry.ContainsKey(projectAreaItemId))
            {
                TreeItem paRootNode = PARootItemRegistry[projectAreaItemId];


                // Returns the first STREAMS child, on the assumption that a project area root has
                // only one.
                foreach (TreeItem subNode in paRootNode)
                {
                    ScmTreeItem source = subNode as ScmTreeItem;
                    if (source != null && source.Type == ScmTreeItemType.STREAMS)
                    {
                        return source;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sends only the container id and the new name. The tree node's label is not changed here.
        /// The monitor is handed to the server call without BeginWork or Done around it.
        /// </summary>
        public void renameContainer(ScmTreeItem selectedNode, string name, IProgressMonitor monitor)
        {
            // Only folder nodes can be renamed; any other type is ignored.
            if (selectedNode.Type != ScmTreeItemType.CONTAINER)
            {
                return;
            }

            ContainerWrapper wrapper = selectedNode.Handle as ContainerWrapper;
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

            itemContainerService.postRenameContainer(new ParamsRenameContainer()
            {
                containerItemId = wrapper.ItemId
                ,
                name = name
            }, monitor);
        }

        /// <summary>
        /// flag is passed straight to the server's remove request.
        /// </summary>
        public void removeFromContainer(ScmTreeItem parentNode, List<object> childNodes, int flag, IProgressMonitor monitor)
        {
            string parentItemId = null;
            ITeamRepository repo = null;
            List<string> childItemIds = new List<string>();
            List<string> childItemNamespaces = new List<string>();
            List<string> childItemTypes = new List<string>();

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);


                // The parent container id depends on the node type: a folder's own id, the
                // contributor root id, or the project area root id. For any other parent,
                // parentItemId and repo stay null and are passed on as they are.
                if (parentNode.Type == ScmTreeItemType.CONTAINER)
                { //remove from an existing container
                    parentItemId = (parentNode.Handle as ContainerWrapper).ItemId;


                    repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository((parentNode.Handle as ContainerWrapper).RepositoryURL);
                }
                else if (parentNode.Type == ScmTreeItemType.WORKSPACE_GROUP)
                { //remove from workspace section
                    repo = parentNode.Handle as ITeamRepository;

                    // Root ids come from the server; a 20-unit slice is reserved, and Worked(20)
                    // below counts it again.
                    parentItemId = getContributorRootId(repo.ConnectionInfo.RepositoryURI, new SubProgressMonitor(monitor, 20));
                }
                else if (parentNode.Handle == ScmTreeItem.StreamsDummyHandle)
                { //remove from source control section
                    ProjectAreaWorkingCopy wc = parentNode.Parent.Handle as ProjectAreaWorkingCopy;
                    repo = wc.Parent;

                    parentItemId = getProcessAreaRootId(wc, new SubProgressMonitor(monitor, 20));
                }

                monitor.Worked(20);


                // Child nodes must be ScmTreeItem; any type not handled by the switch is skipped.
                getChildrenInfoUtil(childNodes, childItemIds, childItemNamespaces, childItemTypes);

                // The server remove call gets 80 of the 100 units. Ids, types and namespaces go
                // out as three parallel arrays, where index k in each describes the same child.
                removeFromContainerHelper(parentItemId, childItemIds.ToArray(), childItemTypes.ToArray(), childItemNamespaces.ToArray(), flag, repo,
                    new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Moves the given children from SourceNode's container to DestinationNode's container in
        /// one postMoveChildren call. Of the 15 units, each id lookup and the move itself take 5.
        /// </summary>
        public void moveToContainer(TreeItem SourceNode, TreeItem DestinationNode, List<object> childNodes, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.MOVE_TO_CONTAINER, 15);

                List<string> childItemIds = new List<string>();
                List<string> childItemTypes = new List<string>();
                List<string> childItemNamespaces = new List<string>();
                ITeamRepository repo = null;
                // Both calls write repo; the destination's repository is the one used, so source
                // and destination are taken to be on one server.
                string sourceItemId = getItemIdFromNodeUtil(SourceNode, out repo, new SubProgressMonitor(monitor, 5));
                string destinationItemId = getItemIdFromNodeUtil(DestinationNode, out repo, new SubProgressMonitor(monitor, 5));

                // getChildrenInfoUtil fills the three lists in step. A child node of an unhandled
                // type adds no entry to any list, so the indexes stay aligned.
                getChildrenInfoUtil(childNodes, childItemIds, childItemNamespaces, childItemTypes);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

                itemContainerService.postMoveChildren(new ParamsMoveChildren()
                {
                    sourceItemId = sourceItemId
                    ,
                    targetItemId = destinationItemId
                    ,
                    childrenItemIds = childItemIds.ToArray()
                    ,
                    childrenItemNamespaces = childItemNamespaces.ToArray()
                    ,
                    childrenItemTypes = childItemTypes.ToArray()
                }, new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Takes raw handles rather than tree nodes, adds them under the destination container, and
        /// returns new tree nodes for them. Handles of unknown types are left out of the request,
        /// but they are still passed to createNodesAddedHelper.
        /// </summary>
        public List<ScmTreeItem> addToContainer(TreeItem DestinationNode, List<object> childNodeHandles, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_TO_CONTAINER, 15);

                List<string> childItemIds = new List<string>();
                List<string> childItemTypes = new List<string>();
                List<string> childItemNamespaces = new List<string>();
                ITeamRepository repo = null;
                string parentItemId = getItemIdFromNodeUtil(DestinationNode, out repo, new SubProgressMonitor(monitor, 5));

                // Each recognised handle adds exactly one entry to each of the three lists, which
                // keeps them parallel for postAddChildren.
                foreach (object childNodeHandle in childNodeHandles)
                {
                    if (childNodeHandle is StreamWorkingCopy)
                    {
                        StreamWorkingCopy wrapper = childNodeHandle as StreamWorkingCopy;

                        childItemIds.Add(wrapper.DTO.ItemId);
                        // Streams and workspaces share the server item type "Workspace".
                        childItemTypes.Add("Workspace");
                        childItemNamespaces.Add("com.ibm.team.scm");
                    }
                    else if (childNodeHandle is WorkspaceWorkingCopy)
                    {
                        WorkspaceWorkingCopy wrapper = childNodeHandle as WorkspaceWorkingCopy;
                        childItemIds.Add(wrapper.DTO.ItemId);
                        childItemTypes.Add("Workspace");
                        childItemNamespaces.Add("com.ibm.team.scm");
                    }
                    else if (childNodeHandle is ScmQueryItemWrapper)
                    {
                        ScmQueryItemWrapper wrapper = childNodeHandle as ScmQueryItemWrapper;

                        // A query item is sent by its wrapper's ItemId with type QueryItem.
                        childItemIds.Add(wrapper.ItemId);
                        childItemTypes.Add("QueryItem");
                        childItemNamespaces.Add("com.ibm.team.scm");
                    }
                    else if (childNodeHandle is SnapshotWrapper)
                    {
                        SnapshotWrapper wrapper = childNodeHandle as SnapshotWrapper;
                        childItemIds.Add(wrapper.ItemId);
                        // A snapshot is sent as a BaselineSet item by its wrapper ItemId.
                        childItemTypes.Add("BaselineSet");
                        childItemNamespaces.Add("com.ibm.team.scm");
                    }
                    else if (childNodeHandle is ChangeSetWrapper)
                    {
                        ChangeSetWrapper wrapper = childNodeHandle as ChangeSetWrapper;

                        // Change sets are sent by ChangeSetId, not by a wrapper item id.
                        childItemIds.Add(wrapper.ChangeSetId);
                        childItemTypes.Add("ChangeSet");
                        childItemNamespaces.Add("com.ibm.team.scm");
                    }
                }
                // The server add takes 5 units, and building nodes takes the last 5 of the 15.
                addToContainerHelper(parentItemId, childItemIds, childItemNamespaces, childItemTypes, repo, new SubProgressMonitor(monitor, 5));
                // Returned nodes are built from the handles, not reloaded from the server.
                return createNodesAddedHelper(childNodeHandles, DestinationNode as ScmTreeItem, new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Lists only the folders directly under a Source Control node, a My Workspaces node or a
        /// folder, as sorted nodes with placeholders. It pages through postFindContainers via
        /// getContainersHelper. populateContainerChildrenNodes, by contrast, lists every child
        /// type.
        /// </summary>
        public List<TreeItem> getContainers(ScmTreeItem parentNode, IProgressMonitor monitor)
        {
            List<TreeItem> containerList = new List<TreeItem>();

            ITeamRepository repo = null;
            string parentItemId = null;

            // Because this starts as a non-null empty DTO, the code after finally can read
            // ItemContainers without checking containers itself for null.
            ItemContainerListDTO containers = new ItemContainerListDTO();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_CONTAINER_CONTENT, 10);

                if (parentNode.Type == ScmTreeItemType.STREAMS && parentNode.Handle == ScmTreeItem.StreamsDummyHandle)
                {
                    ProjectAreaWorkingCopy wc = parentNode.Parent.Handle as ProjectAreaWorkingCopy;
                    string PAUri = wc.Parent.ConnectionInfo.RepositoryURI;
                    repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(PAUri);

                    parentItemId = getProcessAreaRootId(wc, new SubProgressMonitor(monitor, 5));
                    // The project area is the owner, and its root container is the search parent.
                    // These are the same fields AddContainer sends when it creates folders there.
                    ParamsFindContainers parms = new ParamsFindContainers()
                    {
                        ownerItemId = wc.DTO.ItemId
                        ,
                        containerItemId = parentItemId
                        ,
                        ownerItemNamespace = "com.ibm.team.process"
                        ,
                        ownerItemType = "ProjectArea"
                    };
                    containers = getContainersHelper(parms, repo, new SubProgressMonitor(monitor, 5));
                }
                else if (parentNode.Type == ScmTreeItemType.WORKSPACE_GROUP)
                {
                    repo = parentNode.Handle as ITeamRepository;
                    // Without full service the contributor's folders are not fetched and the list
                    // stays empty.
                    if (repo.State == TeamRepositoryState.STATE_LOGGED_IN)
                    {
                        parentItemId = getContributorRootId(repo.ConnectionInfo.RepositoryURI, new SubProgressMonitor(monitor, 5));

                        ParamsFindContainers parms = new ParamsFindContainers()
                        {
                            containerItemId = parentItemId
                            ,
                            ownerItemId = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo).ItemId
                            ,
                            ownerItemNamespace = "com.ibm.team.repository"
                            ,
                            ownerItemType = "Contributor"
                        };
                        containers = getContainersHelper(parms, repo, new SubProgressMonitor(monitor, 5));
                    }
                }
                else if (parentNode.Type == ScmTreeItemType.CONTAINER)
                {
                    ContainerWrapper wrapper = parentNode.Handle as ContainerWrapper;
                    repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);

                    parentItemId = wrapper.ItemId;

                    // A nested folder searches with its own id and the owner fields stored on its
                    // wrapper. Folders deeper in a subtree therefore keep matching the subtree's
                    // owner.
                    ParamsFindContainers parms = new ParamsFindContainers()
                    {
                        containerItemId = wrapper.ItemId
                        ,
                        ownerItemId = wrapper.OwnerItemId
                        ,
                        ownerItemType = wrapper.OwnerItemType
                        ,
                        ownerItemNamespace = wrapper.OwnerItemNameSpace
                    };
                    // No root lookup is needed for a folder, so all 10 units go to the find.
                    containers = getContainersHelper(parms, repo, new SubProgressMonitor(monitor, 10));
                }
            }
            catch (TeamRepositoryException e)
            {
                // Only TeamRepositoryException is shown in a dialog; it returns an empty list. Any
                // other exception reaches the caller.
                ErrorDialog dialog = new ErrorDialog(parentNode.Handle as DependencyObject, SCMUILibraryResources.Error_Title,
                    new Status(com.ibm.team.foundation.core.Severity.ERROR, e.Message));
                WPFUtil.ShowModalDialog(dialog);
                return containerList;
            }
            finally
            {
                monitor.Done();
            }
            // containers stays an empty DTO when no branch matched or the repository was not fully
            // available.
            if (containers.ItemContainers != null)
            {
                // The helper sorts its own list, and the combined list is sorted again here with
                // the same comparator. parentItemId is recorded on every new folder wrapper as its
                // parent.
                containerList.AddRange(createContainerNodesHelper(containers.ItemContainers, parentNode, parentItemId, repo));
                containerList.Sort(new TreeItemComparator());
            }
            return containerList;
        }

        /// <summary>
        /// Lists every immediate child of a Source Control node, a My Workspaces node or a folder.
        /// The ids are grouped by server item type, each group is fetched in bulk, and nodes are
        /// built from the results. The root id lookup takes 5 units and the child listing 5.
        /// Folders, queries and change sets take 5 each when present.
        /// </summary>
        public List<TreeItem> populateContainerChildrenNodes(ScmTreeItem selectedNode, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_CONTAINER_CONTENT, 20);

                List<TreeItem> childItems = new List<TreeItem>();
                string parentItemId = null;
                ITeamRepository repo = null;

                // Child handles are grouped by server item type so each kind is fetched in one
                // bulk call, not one per item.
                Dictionary<string, List<string>> itemWorkSpace = new Dictionary<string, List<string>>();
                // Only the STREAMS case needs the dummy-handle check. A STREAMS node with any
                // other handle leaves parentItemId and repo null, and both are then passed on as
                // they are.
                switch (selectedNode.Type)
                {
                    case ScmTreeItemType.STREAMS:
                        if (selectedNode.Handle == ScmTreeItem.StreamsDummyHandle)
                        {
                            ProjectAreaWorkingCopy wc = selectedNode.Parent.Handle as ProjectAreaWorkingCopy;
                            repo = wc.Parent;
                            parentItemId = getProcessAreaRootId(wc, new SubProgressMonitor(monitor, 5));
                        }
                        break;
                    case ScmTreeItemType.WORKSPACE_GROUP:
                        repo = selectedNode.Handle as ITeamRepository;
                        parentItemId = getContributorRootId(repo.ConnectionInfo.RepositoryURI, new SubProgressMonitor(monitor, 5));
                        break;
                    case ScmTreeItemType.CONTAINER:
                        ContainerWrapper wrapper = selectedNode.Handle as ContainerWrapper;
                        repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        parentItemId = wrapper.ItemId;
                        break;
                    default:
                        break;
                }


                // If the node type matched no case, parentItemId and repo stay null and are passed
                // as they are.
                ItemHandleDTO[] itemHandleList = getContainerChildrenHelper(parentItemId, repo, new SubProgressMonitor(monitor, 5));
                if (itemHandleList != null)
                {
                    foreach (ItemHandleDTO item in itemHandleList)
                    {
                        // Example: children ItemContainer a, Workspace b and ItemContainer c give
                        // itemWorkSpace {ItemContainer: [a, c], Workspace: [b]}. Within each group
                        // the ids keep their listing order.
                        switch (item.ItemType)
                        {
                            case "ItemContainer":
                                if (!itemWorkSpace.ContainsKey("ItemContainer"))
                                {
                                    itemWorkSpace["ItemContainer"] = new List<string>();
                                }
                                itemWorkSpace["ItemContainer"].Add(item.ItemId);
                                break;
                            case "Workspace":
                                if (!itemWorkSpace.ContainsKey("Workspace"))
                                {
                                    itemWorkSpace["Workspace"] = new List<string>();
                                }
                                itemWorkSpace["Workspace"].Add(item.ItemId);
                                break;
                            case "BaselineSet":
                                if (!itemWorkSpace.ContainsKey("BaselineSet"))
                                {
                                    itemWorkSpace["BaselineSet"] = new List<string>();
                                }
                                itemWorkSpace["BaselineSet"].Add(item.ItemId);
                                break;
                            case "QueryItem":
                                if (!itemWorkSpace.ContainsKey("QueryItem"))
                                {
                                    itemWorkSpace["QueryItem"] = new List<string>();
                                }
                                itemWorkSpace["QueryItem"].Add(item.ItemId);
                                break;
                            case "ChangeSet":
                                if (!itemWorkSpace.ContainsKey("ChangeSet"))
                                {
                                    itemWorkSpace["ChangeSet"] = new List<string>();
                                }
                                itemWorkSpace["ChangeSet"].Add(item.ItemId);
                                break;

                            // Item types other than these five are ignored and get no node.
                            default:
                                break;
                        }
                    }
                }

                // Folders go first in childItems, then queries, streams and workspaces, snapshots
                // and change sets; the caller re-sorts via InsertBySortAttribute.
                if (itemWorkSpace.ContainsKey("ItemContainer"))
                {
                    // The REST service is looked up only when there are folder ids to fetch.
                    ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                    IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

                    List<string> containerList = itemWorkSpace["ItemContainer"];
                    List<ItemContainerDTO> itemsContainerList = new List<ItemContainerDTO>();

                    //This is because the backend does not support more than 512 items, so breaking down the count
                    //for fetching items
                    for (int i = 0; i < containerList.Count;)
                    {
                        // The server takes at most 512 ids per fetch, so ids go out in slices.
                        // Example: 1100 ids gives slices of 512, 512 and 76, with i at 0, 512 and
                        // 1024.
                        int updateCount = Math.Min(containerList.Count - i, 512);

                        // The progress share is 5 / max(1, Count/512), using integer division.
                        // Example: 1100 ids give 1100/512 = 2, so each of the three slices gets
                        // 5/2 = 2 units. 300 ids give one slice of 5 units.
                        ItemContainerListDTO containerListDTO = itemContainerService.postFetchContainers(new ParamsFetchContainers()
                        {
                            itemIds = containerList.GetRange(i, updateCount).ToArray()
                        }, new SubProgressMonitor(monitor, 5 / Math.Max(1, containerList.Count / 512)));

                        // Throws if a batch returns null ItemContainers; AddRange does not accept
                        // null.
                        itemsContainerList.AddRange(containerListDTO.ItemContainers);

                        // i advances by the slice just fetched, so the loop ends exactly when
                        // every id has been sent once.
                        i = i + updateCount;
                    }

                    // Every folder built here records parentItemId, the selected node's container
                    // id, as its parent. removeFromContainer and moveToContainer later rely on
                    // that relation.
                    childItems.AddRange(createContainerNodesHelper(itemsContainerList.ToArray(), selectedNode, parentItemId, repo));
                }

                if (itemWorkSpace.ContainsKey("QueryItem"))
                {
                    // Queries are built by ScmQueryDataProvider from their ids and the selected
                    // node, using 5 units.
                    List<TreeItem> queryItems = ScmQueryDataProvider.DefaultInstance.createQueryItemNodes(itemWorkSpace["QueryItem"], selectedNode,
                        repo, new SubProgressMonitor(monitor, 5));
                    childItems.AddRange(queryItems);
                }

                if (itemWorkSpace.ContainsKey("Workspace"))
                {
                    // Uses NullProgressMonitor, so stream and snapshot loading adds no progress to
                    // this operation.
                    List<TreeItem> streamWCList = createStreamNodesHelper(itemWorkSpace["Workspace"], selectedNode, repo,
                        new NullProgressMonitor());
                    childItems.AddRange(streamWCList);
                }

                if (itemWorkSpace.ContainsKey("BaselineSet"))
                {
                    // SnapshotDataProvider builds snapshots from their BaselineSet ids.
                    List<ScmTreeItem> snapshotwcList = SnapshotDataProvider.DefaultInstance.createSnapshotNodesHelper(itemWorkSpace["BaselineSet"], selectedNode, repo,
                        new NullProgressMonitor());
                    childItems.AddRange(snapshotwcList);
                }

                if (itemWorkSpace.ContainsKey("ChangeSet"))
                {
                    // ChangeSetDataProvider's CreateSuspendedCSNodes builds the change set
                    // children from their ids.
                    List<ScmTreeItem> changesets = ChangeSetDataProvider.DefaultInstance.CreateSuspendedCSNodes(selectedNode,
                        itemWorkSpace["ChangeSet"], repo, new SubProgressMonitor(monitor, 5));
                    childItems.AddRange(changesets);
                }
                return childItems;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds one CONTAINER node for each DTO under parentNode. A null array gives an empty
        /// list. repo is read for every DTO, so it must be non-null whenever there is at least one.
        /// </summary>
        private List<TreeItem> createContainerNodesHelper(ItemContainerDTO[] itemContainers, ScmTreeItem parentNode, string parentItemId,
            ITeamRepository repo)
        {
            List<TreeItem> itemContainerWC = new List<TreeItem>();

            if (itemContainers != null)
            {
                foreach (ItemContainerDTO itemContainer in itemContainers)
                {
                    // Each wrapper records its parent id and repository URI, which later moves,
                    // removes and root lookups rely on.
                    ContainerWrapper wrapper = new ContainerWrapper(itemContainer, parentItemId, repo.ConnectionInfo.RepositoryURI);
                    ScmTreeItem node = new ScmFolderOrQueryTreeItem(itemContainer.Name, ScmTreeItemType.CONTAINER, parentNode, wrapper);
                    // The placeholder marks the node expandable before its children load.
                    node.Add(new UnresolvedChildrenPlaceholderItem(node));
                    itemContainerWC.Add(node);
                }
                itemContainerWC.Sort(new TreeItemComparator());
            }
            return itemContainerWC;
        }
        
        /// <summary>
        /// Fetches the Workspace items by id in slices of at most 512, then builds stream and
        /// workspace nodes from them through the overload below.
        /// </summary>
        public List<TreeItem> createStreamNodesHelper(List<string> itemIds, ScmTreeItem parentNode, ITeamRepository repo, IProgressMonitor monitor)
        {
            // The 30/70 split is relative to the caller's monitor; callers here pass
            // NullProgressMonitor, so the progress is not shown.
            List<com.ibm.team.scm.Workspace> workspacesList = getWorkspacesHelper(itemIds, repo, new SubProgressMonitor(monitor, 30));
            return createStreamNodesHelper(workspacesList, parentNode, repo, new SubProgressMonitor(monitor, 70));
        }

        /// <summary>
        /// Splits the items into streams and workspaces, resolves the process areas that own the
        /// streams, and builds one sorted list of nodes. Process areas take 75 units, stream
        /// details 15 and workspace details 10. The monitor is begun here but not marked done.
        /// </summary>
        public List<TreeItem> createStreamNodesHelper(List<com.ibm.team.scm.Workspace> workspaces, ScmTreeItem parentNode, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<TreeItem> childItems = new List<TreeItem>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);

            // These start empty and are replaced through the out parameters only when the lookup
            // runs. With no stream owners, getStreamWorkingCopyUtil receives the empty maps.
            Dictionary<string, ProjectAreaDTO> ownerItemIdProjectAreaDTOInfo = new Dictionary<string, ProjectAreaDTO>();
            Dictionary<string, TeamAreaDTO2> ownerItemIdTeamAreaDTOinfo = new Dictionary<string, TeamAreaDTO2>();

            List<string> projectAreaItemIds = new List<string>();
            List<string> teamAreaItemsIds = new List<string>();

            //initialize query workspaces array, used for fetching details
            List<com.ibm.team.scm.Workspace> _streams = new List<com.ibm.team.scm.Workspace>();
            List<com.ibm.team.scm.Workspace> _workspaces = new List<com.ibm.team.scm.Workspace>();

            //create query list, used for fetching workspace details
            foreach (com.ibm.team.scm.Workspace ws in workspaces)
            {
                // Streams and workspaces are both Workspace items; only streams carry a
                // process-area owner and need the extra lookup.
                if (ws.Stream)
                {
                    // Owner type names are compared case-insensitively, and each id is queued
                    // once.
                    if (ws.Owner.TypeName.Equals("com.ibm.team.process.ProjectArea", StringComparison.OrdinalIgnoreCase) && !projectAreaItemIds.Contains(ws.Owner.ItemId))
                    {
                        projectAreaItemIds.Add(ws.Owner.ItemId);
                    }
                    else if (ws.Owner.TypeName.Equals("com.ibm.team.process.TeamArea", StringComparison.OrdinalIgnoreCase) && !teamAreaItemsIds.Contains(ws.Owner.ItemId))
                    {
                        teamAreaItemsIds.Add(ws.Owner.ItemId);
                    }

                    // A stream owned by something other than a project or team area is still kept
                    // in _streams, but no owner id is queued for it.
                    _streams.Add(ws);
                }
                else
                {
                    _workspaces.Add(ws);
                }
            }

            // The process-area lookup only runs when a stream has a project or team area owner;
            // the 75 units are reported either way.
            if (projectAreaItemIds.Count > 0 || teamAreaItemsIds.Count > 0)
            {
                populateProcessAreaDTOInfosHelper(projectAreaItemIds, teamAreaItemsIds, out ownerItemIdProjectAreaDTOInfo, out ownerItemIdTeamAreaDTOinfo,
                    repo, new SubProgressMonitor(monitor, 75));
            }
            monitor.Worked(75);

            List<StreamWorkingCopy> streamWCList = getStreamWorkingCopyUtil(_streams.ToArray(), ownerItemIdProjectAreaDTOInfo, ownerItemIdTeamAreaDTOinfo,
                repo, parentNode, new SubProgressMonitor(monitor, 15));
            childItems.AddRange(createStreamNodes(streamWCList, parentNode));

            // Workspaces need no process area info; FilesystemClient fetches their details
            // directly.
            List<WorkspaceWorkingCopy> workspaceWCList = FilesystemClient.DefaultInstance.getWorkspacesWithDetails(_workspaces.ToArray(), repo,
                new SubProgressMonitor(monitor, 10));
            childItems.AddRange(createWorkspaceNodes(workspaceWCList, parentNode));

            // Stream and workspace nodes are merged into one list and sorted together with
            // TreeItemComparator.
            childItems.Sort(new TreeItemComparator());
            return childItems;
        }

        private List<ScmTreeItem> createStreamNodes(List<StreamWorkingCopy> streamWCList, ScmTreeItem parentNode)
        {
            List<ScmTreeItem> streamNodes = new List<ScmTreeItem>();
            foreach (StreamWorkingCopy wrapper in streamWCList)
            {
                // A stream's label is its DisplayName.
                ScmTreeItem streamNode = new ScmFolderOrQueryTreeItem(wrapper.DisplayName, ScmTreeItemType.STREAM, parentNode, wrapper);
                // The new node is cleared before the placeholder goes in, so it holds exactly one
                // child.
                streamNode.Clear();
                streamNode.Add(new UnresolvedChildrenPlaceholderItem(streamNode));
                streamNodes.Add(streamNode);
            }
            return streamNodes;
        }

        private List<ScmTreeItem> createWorkspaceNodes(List<WorkspaceWorkingCopy> workspaceWCList, ScmTreeItem parentNode)
        {
            List<ScmTreeItem> workspaceNodes = new List<ScmTreeItem>();
            foreach (WorkspaceWorkingCopy wrapper in workspaceWCList)
            {
                // A workspace's label is its DTO Name, not a DisplayName as for streams.
                ScmTreeItem workspaceNode = new ScmFolderOrQueryTreeItem(wrapper.DTO.Name, ScmTreeItemType.WORKSPACE, parentNode, wrapper);
                workspaceNode.Clear();
                workspaceNode.Add(new UnresolvedChildrenPlaceholderItem(workspaceNode));
                workspaceNodes.Add(workspaceNode);
            }
            return workspaceNodes;
        }

        /// <summary>
        /// Fills two maps keyed by item id, one for project areas and one for team areas. All
        /// queued ids go out in one call worth 70 units. A second call worth 30 units fetches any
        /// parent project area of a returned team area that is still missing.
        /// </summary>
        private void populateProcessAreaDTOInfosHelper(List<string> projectAreaItemIds, List<string> teamAreaItemsIds, out Dictionary<string, ProjectAreaDTO> projectAreaDTOInfo, out Dictionary<string, TeamAreaDTO2> teamAreaDTOinfo, ITeamRepository repo, IProgressMonitor monitor)
        {
            IProcessClient processClient = com.ibm.team.process.ProcessFactory.GetProcessClient();

            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);

            projectAreaDTOInfo = new Dictionary<string, ProjectAreaDTO>();
            teamAreaDTOinfo = new Dictionary<string, TeamAreaDTO2>();

            ProcessAreaDTO[] pas = processClient.GetProcessAreasByUUID(repo, projectAreaItemIds, teamAreaItemsIds,
                new SubProgressMonitor(monitor, 70));

            // pas may hold both project and team areas; duplicates by item id are dropped.
            foreach (ProcessAreaDTO processAreaDTO in pas)
            {
                // When a DTO's id is already in its map, the DTO is skipped, so the first one
                // returned for that id is kept.
                if (processAreaDTO is ProjectAreaDTO && !projectAreaDTOInfo.ContainsKey(processAreaDTO.ItemId))
                {
                    projectAreaDTOInfo.Add(processAreaDTO.ItemId, processAreaDTO as ProjectAreaDTO);
                }
                else if (processAreaDTO is TeamAreaDTO && !teamAreaDTOinfo.ContainsKey(processAreaDTO.ItemId))
                {
                    teamAreaDTOinfo.Add(processAreaDTO.ItemId, processAreaDTO as TeamAreaDTO2);
                }
            }

            // Team-area owned streams need their parent project area as well, so any project area
            // not returned by the first call is fetched in a second round.
            if (teamAreaDTOinfo.Count > 0)
            {
                List<string> projectAreaItemIdsList = new List<string>();
                foreach (string key in teamAreaDTOinfo.Keys)
                {
                    // Example: team area T with ProjectAreaItemId P, where P was not in the first
                    // result, puts P into projectAreaItemIdsList. If P was already returned,
                    // nothing is fetched for it again.
                    string PAItemId = teamAreaDTOinfo[key].ProjectAreaItemId;
                    if (!projectAreaDTOInfo.ContainsKey(PAItemId))
                    {
                        projectAreaItemIdsList.Add(PAItemId);
                    }
                }

                if (projectAreaItemIdsList.Count > 0)
                {
                    // The team area list is null here, so only the missing project areas are
                    // requested.
                    ProcessAreaDTO[] ids = processClient.GetProcessAreasByUUID(repo, projectAreaItemIdsList, null,
                    new SubProgressMonitor(monitor, 30));

                    foreach (ProcessAreaDTO processAreaDTO in ids)
                    { //populate only project areas info
                        if (processAreaDTO is ProjectAreaDTO && !projectAreaDTOInfo.ContainsKey(processAreaDTO.ItemId))
                        {
                            projectAreaDTOInfo.Add(processAreaDTO.ItemId, processAreaDTO as ProjectAreaDTO);
                        }
                    }
                }
                // Keeps the 30 units reported even when no second fetch was needed.
                monitor.Worked(30);
            }
        }
        
        /// <summary>
        /// Returns Workspace items in slice order. An empty id list makes no server call and gives
        /// an empty list.
        /// </summary>
        private List<com.ibm.team.scm.Workspace> getWorkspacesHelper(List<string> itemIds, ITeamRepository repo, IProgressMonitor monitor)
        {
            List<com.ibm.team.scm.Workspace> workspaces = new List<com.ibm.team.scm.Workspace>();
            if (itemIds.Count > 0)
            {
                // count is the start index of the current slice and grows by 512 on each pass.
                int count = 0;
                List<string> itemList = new List<string>();

                // This loop runs Count/512 + 1 times, so an exact multiple of 512 ends with an
                // empty slice that the Count check below skips. Example: 1024 ids gives slices
                // 0..511 and 512..1023, then a third, empty pass.
                for (int i = 0; i <= itemIds.Count / 512; ++i)
                {
                    // The slice length is clamped to what remains, so GetRange never reads past
                    // the end.
                    itemList = itemIds.GetRange(count, Math.Min(itemIds.Count - count, 512));

                    //fetch workspaces or streams if any with the name, as we might have pending changes in workspaces
                    if (itemList.Count > 0)
                    {
                        ParmsGetWorkspaces param1 = new ParmsGetWorkspaces();
                        param1.workspaceItemIds = itemList.ToArray();
                        // Every slice passes the same monitor on, not a separate sub-monitor per
                        // slice.
                        com.ibm.team.scm.Workspace[] worskpacesLocal = ScmClient.DefaultInstance.FetchWorkspaces(repo, param1, monitor);

                        foreach (com.ibm.team.scm.Workspace workspace in worskpacesLocal)
                        {
                            workspaces.Add(workspace);
                        }
                    }

                    count = count + 512;
                }
            }
            return workspaces;
        }

        /// <summary>
        /// Creates all names in one postCreateContainers call. The owner triple decides who owns
        /// the new folders, and getContainers later searches with that same triple.
        /// </summary>
        private ItemContainerListDTO addContainerHelper(string[] names, string parentItemId, string ownerItemId, string ownerItemNamespace,
            string ownerItemType, ITeamRepository repo, IProgressMonitor monitor)
        {

            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();
            return itemContainerService.postCreateContainers(new ParamsCreateContainers()
            {
                names = names
                ,
                parentItemId = parentItemId
                ,
                ownerItemId = ownerItemId
                ,
                ownerItemNamespace = ownerItemNamespace
                ,
                ownerItemType = ownerItemType
            }, monitor);
        }

        /// <summary>
        /// Ids, namespaces and types are sent as parallel arrays, so entry k in each list describes
        /// one child.
        /// </summary>
        public void addToContainerHelper(string parentItemId, List<string> childItemIds, List<string> childItemNamespaces,
            List<string> childItemTypes, ITeamRepository repo, IProgressMonitor monitor)
        {
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();
            itemContainerService.postAddChildren(new ParamsAddChildren()
            {
                parentItemId = parentItemId
                ,
                childrenItemIds = childItemIds.ToArray()
                ,
                childrenItemNamespaces = childItemNamespaces.ToArray()
                ,
                childrenItemTypes = childItemTypes.ToArray()
            }, monitor);
        }

        /// <summary>
        /// Pages through postFindContainers, collects the distinct container ids, and then fetches
        /// full details for all of them. parms is changed in place because nextPageToken is written
        /// onto it, so a parms object passed in again starts from the last page.
        /// </summary>
        private ItemContainerListDTO getContainersHelper(ParamsFindContainers parms, ITeamRepository repo, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_CONTAINER, 10);

                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

                int count = 0;
                ItemContainerQueryResultDTO containerDetails = null;
                List<string> idsList = new List<string>();

                do
                {
                    // Each page uses a 1-unit slice of the monitor's 10.
                    containerDetails = itemContainerService.postFindContainers(parms, new SubProgressMonitor(monitor, 1));
                    // count holds the number of distinct ids seen before this page, so the loop
                    // test can tell whether the page added anything.
                    count = idsList.Count;

                    if (containerDetails.Items != null)
                    {
                        foreach (ItemHandleDTO item in containerDetails.Items)
                        {
                            if (!idsList.Contains(item.ItemId))
                            {
                                idsList.Add(item.ItemId);
                            }
                        }
                    }

                    // Paging stops when there is no next token, when a page adds no new ids, or
                    // when nothing has been collected at all. Example: pages of 3 ids, then 2 new
                    // ones, then the same 2 again end after the third page, because idsList.Count
                    // stays at 5.
                    if (containerDetails.NextPageToken != null)
                    {
                        //get containers of next page
                        parms.nextPageToken = containerDetails.NextPageToken;
                    }
                }
                while (containerDetails.NextPageToken != null && idsList.Count > count && idsList.Count != 0); //fetch till we get all the containers

                // One fetch turns the gathered ids into full container DTOs; it sends all ids at
                // once, unlike the 512-id batches in populateContainerChildrenNodes.
                return itemContainerService.postFetchContainers(new ParamsFetchContainers()
                {
                    itemIds = idsList.ToArray()
                }, new SubProgressMonitor(monitor, 1));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Lists the immediate children of one container as handles carrying item type and id. It
        /// pages with the same stop rule as getContainersHelper. The parameters are built here, so
        /// every call starts from the first page.
        /// </summary>
        private ItemHandleDTO[] getContainerChildrenHelper(string containerItemId, ITeamRepository repo, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_CONTAINER_CONTENT, 10);

                List<ItemHandleDTO> itemHandleList = new List<ItemHandleDTO>();
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

                int count = 0;
                ItemContainerQueryResultDTO childrenContainerDetails = null;
                ParamsGetChildren parms = new ParamsGetChildren()
                {
                    containerItemId = containerItemId
                    ,
                    flags = 1 //get only immediate children
                };
                do
                {
                    childrenContainerDetails = itemContainerService.getChildren(parms, new SubProgressMonitor(monitor, 1));

                    count = itemHandleList.Count;

                    if (childrenContainerDetails.Items != null)
                    {
                        foreach (ItemHandleDTO item in childrenContainerDetails.Items)
                        {
                            // Contains uses the DTO's Equals, so duplicates are only filtered if
                            // ItemHandleDTO defines value equality.
                            if (!itemHandleList.Contains(item))
                            {
                                itemHandleList.Add(item);
                            }
                        }
                    }

                    if (childrenContainerDetails.NextPageToken != null)
                    {
                        //get children of next page
                        parms.nextPageToken = childrenContainerDetails.NextPageToken;
                    }
                }
                while (childrenContainerDetails.NextPageToken != null && itemHandleList.Count > count && itemHandleList.Count != 0); //fetch till we get all the children

                // The handles come back in the order first seen across pages.
                return itemHandleList.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Types come before namespaces in this signature, the reverse of addToContainerHelper.
        /// removeFromContainer passes them in this order.
        /// </summary>
        private void removeFromContainerHelper(string parentItemId, string[] childItemIds, string[] childItemTypes, string[] childItemNamespaces, int flags,
            ITeamRepository repo, IProgressMonitor monitor)
        {
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            IItemContainerRestService itemContainerService = serviceInterfaceManager.GetModeledRestServiceInterface<IItemContainerRestService>();

            itemContainerService.postRemoveChildren(new ParamsRemoveChildren()
            {
                parentItemId = parentItemId
                ,
                flags = flags
                ,
                childrenItemIds = childItemIds
                ,
                childrenItemTypes = childItemTypes
                ,
                childrenItemNamespaces = childItemNamespaces
            }, monitor);
        }

        private List<ScmTreeItem> createNodesAddedHelper(List<object> handles, ScmTreeItem parentNode, IProgressMonitor monitor)
        {
            // Five units. Only the query branch reports into them, through a sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 5);

            List<ScmTreeItem> addedNodes = new List<ScmTreeItem>();
            // An empty list returns before the monitor is marked done.
            if (handles.Count <= 0)
            {
                return addedNodes;
            }
            try
            {
                // The whole list is cast to the type of the first handle, so all handles must
                // share one type; a mixed list throws InvalidCastException.
                if (handles[0] is StreamWorkingCopy)
                {
                    // Each branch builds nodes locally from the handles already held, so the tree
                    // shows them without another server round trip.
                    return createStreamNodes(handles.ConvertAll<StreamWorkingCopy>(new Converter<object, StreamWorkingCopy>((item) =>
                    {
                        return (StreamWorkingCopy)item;
                    })), parentNode);
                }
                else if (handles[0] is WorkspaceWorkingCopy)
                {
                    return createWorkspaceNodes(handles.ConvertAll<WorkspaceWorkingCopy>(new Converter<object, WorkspaceWorkingCopy>((item) =>
                    {
                        return (WorkspaceWorkingCopy)item;
                    })), parentNode);
                }
                else if (handles[0] is ScmQueryItemWrapper)
                {
                    return ScmQueryDataProvider.DefaultInstance.createQueryItemNodesHelper(handles.ConvertAll<ScmQueryItemWrapper>(new Converter<object, ScmQueryItemWrapper>((item) =>
                    {
                        return (ScmQueryItemWrapper)item;
                    })), parentNode, new SubProgressMonitor(monitor, 5));
                }
                else if (handles[0] is SnapshotWrapper)
                {
                    return SnapshotDataProvider.DefaultInstance.createSnapshotNodesHelper(handles.ConvertAll<SnapshotWrapper>(new Converter<object, SnapshotWrapper>((item) =>
                    {
                        return (SnapshotWrapper)item;
                    })), parentNode);
                }
                else if (handles[0] is ChangeSetWrapper)
                {
                    // For change sets, the ChangeSetDataProvider overload that takes wrappers
                    // builds the nodes.
                    return ChangeSetDataProvider.DefaultInstance.CreateSuspendedCSNodes(parentNode, handles.ConvertAll<ChangeSetWrapper>(new Converter<object, ChangeSetWrapper>((item) =>
                    {
                        return (ChangeSetWrapper)item;
                    })));
                }
            }
            finally
            {
                monitor.Done();
            }
            // Reached only for a handle type none of the branches knows, leaving the list empty.
            return addedNodes;
        }

        /// <summary>
        /// Builds a StreamWorkingCopy for each stream, in input order. It fetches workspace details
        /// (25 units) and the names of access groups (20 units). It then attaches each stream's
        /// owning project or team area and a visibility built from the read scope.
        /// </summary>
        private List<StreamWorkingCopy> getStreamWorkingCopyUtil(com.ibm.team.scm.Workspace[] streams, Dictionary<string, ProjectAreaDTO> projectAreaDTOInfo, Dictionary<string, TeamAreaDTO2> teamAreaDTOinfo, ITeamRepository repo, ScmTreeItem parentNode,
            IProgressMonitor monitor)
        {
            List<StreamWorkingCopy> streamList = new List<StreamWorkingCopy>();
            List<QueryWorkspace> query = new List<QueryWorkspace>();

            //create query list, used for fetching workspace details
            foreach (com.ibm.team.scm.Workspace _stream in streams)
            {
                QueryWorkspace queryWorkspace = new QueryWorkspace(repo.ConnectionInfo.RepositoryURI, _stream.ItemId, false, false);
                query.Add(queryWorkspace);
            }

            WorkspaceDetailsDTO[] details = FilesystemClient.DefaultInstance.GetWorkspaceDetails(query, false, new SubProgressMonitor(monitor, 25));

            Dictionary<string, WorkspaceDetailsDTO> workspaceDetailsUtil = new Dictionary<string, WorkspaceDetailsDTO>();
            List<string> accessGroupItemIds = new List<string>();
            Dictionary<string, string> accessGroupItemIdNames = new Dictionary<string, string>();
            // Null details and repeated item ids are skipped, and the first detail for an id is
            // kept.
            foreach (WorkspaceDetailsDTO detail in details)
            {
                if (detail != null && !workspaceDetailsUtil.ContainsKey(detail.ItemId))
                {
                    workspaceDetailsUtil.Add(detail.ItemId, detail);
                    ReadScopeDTO readScopeDTO = detail.ReadScope;
                    IAuditableHandle visibility = readScopeDTO != null ? readScopeDTO.DefersTo : null;
                    // Only access-group read scopes need names fetched; project and team area
                    // scopes use the owner's name set below.
                    if (visibility is IAccessGroupHandle && !accessGroupItemIds.Contains(visibility.ItemId))
                    {
                        accessGroupItemIds.Add(visibility.ItemId);
                    }
                }
            }

            if (accessGroupItemIds.Count > 0)
            {
                ScmAccessGroupList accessGroupList = ScmClient.DefaultInstance.GetAccessGroups(repo, accessGroupItemIds, null, new SubProgressMonitor(monitor, 20));
                if (accessGroupList != null && accessGroupList.AccessGroups != null && accessGroupList.AccessGroups.Length > 0)
                {
                    foreach (ScmAccessGroup group in accessGroupList.AccessGroups)
                    {
                        // Names are keyed by GroupContextId. Below, they are matched against the
                        // read scope's DefersTo item id.
                        if (!accessGroupItemIdNames.ContainsKey(group.GroupContextId))
                        {
                            accessGroupItemIdNames.Add(group.GroupContextId, group.Name);
                        }
                    }
                }
            }

            for (int i = 0; i < streams.Length; ++i)
            {
                com.ibm.team.scm.Workspace stream = streams[i];
                StreamWorkingCopy streamWC = null;
                string visibilityId = null;
                string visibilityName = null;

                //Fetch the PA where this stream exists
                ProjectAreaWorkingCopy paWC = getProjectAreaWorkingCopyUtil(stream.Owner.ItemId, projectAreaDTOInfo, teamAreaDTOinfo, repo);

                // getProjectAreaWorkingCopyUtil returns null when neither the owner nor its team
                // area's project area was fetched, so this line depends on the process-area lookup
                // having covered every stream owner.
                if (stream.Owner.ItemId.Equals(paWC.DTO.ItemId))
                {
                    // The project area id stored on the stream comes from the tree parent through
                    // getPAItemId, not from the owner.
                    streamWC = new StreamWorkingCopy(paWC, stream, getPAItemId(parentNode));

                    visibilityId = paWC.DTO.ItemId;
                    visibilityName = paWC.DTO.Name;
                }
                else
                {
                    //Fetch the TA where this stream exists
                    TeamAreaWorkingCopy taWC = getTeamAreaWorkingCopyUtil(stream.Owner.ItemId, projectAreaDTOInfo, teamAreaDTOinfo, repo);
                    // Otherwise the owner is taken as a team area, and its id and name become the
                    // default visibility.
                    streamWC = new StreamWorkingCopy(taWC, stream, getPAItemId(parentNode));
                    visibilityId = taWC.ItemId;
                    visibilityName = taWC.Name;
                }

                // The indexer throws KeyNotFoundException if no detail came back for this stream,
                // since nulls and duplicates were skipped when the map was built.
                WorkspaceDetailsDTO ws = workspaceDetailsUtil[stream.ItemId];

                if (ws != null)
                {
                    if (ws.ReadScope != null)
                    {
                        ReadScopeDTO readScopeDTO = ws.ReadScope;
                        IAuditableHandle visibility = readScopeDTO.DefersTo;

                        if (visibility is IAccessGroupHandle)
                        {
                            visibilityId = visibility.ItemId;
                            // The name is left null when the access group did not come back from
                            // GetAccessGroups.
                            visibilityName = accessGroupItemIdNames.ContainsKey(visibilityId) ? accessGroupItemIdNames[visibilityId] : null;
                        }

                        // Visibility starts as the owning area's id and name. It is replaced by
                        // the access group when the read scope defers to one. Example: a stream
                        // owned by team area T with an access-group scope G gets visibility id G
                        // and G's fetched name.
                        SourceArtifactVisibility sav = new SourceArtifactVisibility(readScopeDTO.ReadScope, visibilityId, visibilityName);
                        streamWC.StreamVisibility = sav;
                    }
                }

                streamList.Add(streamWC);
            }
            return streamList;
        }

        /// <summary>
        /// Returns the owner's project area directly, or the parent project area when the owner is
        /// a team area. Each call builds a new working copy.
        /// </summary>
        private ProjectAreaWorkingCopy getProjectAreaWorkingCopyUtil(string ownerItemId, Dictionary<string, ProjectAreaDTO> projectAreaDTOInfo,
            Dictionary<string, TeamAreaDTO2> teamAreaDTOinfo, ITeamRepository repo)
        {
            if (projectAreaDTOInfo.ContainsKey(ownerItemId))
            {
                return new ProjectAreaWorkingCopy(repo, projectAreaDTOInfo[ownerItemId]);
            }
            else if (teamAreaDTOinfo.ContainsKey(ownerItemId))
            {
                string PAItemId = teamAreaDTOinfo[ownerItemId].ProjectAreaItemId;

                if (projectAreaDTOInfo.ContainsKey(PAItemId))
                {
                    return new ProjectAreaWorkingCopy(repo, projectAreaDTOInfo[PAItemId]);
                }
            }
            return null;
        }

        /// <summary>
        /// Needs both the team area and its parent project area in the maps. The new team area
        /// working copy gets a freshly built project area working copy as its parent.
        /// </summary>
        private TeamAreaWorkingCopy getTeamAreaWorkingCopyUtil(string ownerItemId, Dictionary<string, ProjectAreaDTO> projectAreaDTOInfo,
            Dictionary<string, TeamAreaDTO2> teamAreaDTOinfo, ITeamRepository repo)
        {
            if (teamAreaDTOinfo.ContainsKey(ownerItemId))
            {
                string PAItemId = teamAreaDTOinfo[ownerItemId].ProjectAreaItemId;

                if (projectAreaDTOInfo.ContainsKey(PAItemId))
                {
                    ProjectAreaWorkingCopy PAWC = new ProjectAreaWorkingCopy(repo, projectAreaDTOInfo[PAItemId]);

                    return new TeamAreaWorkingCopy(repo, teamAreaDTOinfo[ownerItemId], PAWC);
                }
            }
            return null;
        }

        /// <summary>
        /// Repository-level owners map to their URI in repoRootItemRegistry; project area owners
        /// map to the Source Control node.
        /// </summary>
        public TreeItem getRootItemForNodeUtil(ScmTreeItem selectedNode)
        {
            string ownerItemId = getOwnerItemIdForNodeUtil(selectedNode);

            return getRootItemForOwnerIdUtil(ownerItemId);
        }

        /// <summary>
        /// The owner id is tried first as a repository URI and then as a project area id. Example:
        /// a contributor folder gives its repository URL and finds the repository root. A project
        /// area folder misses the URI map and finds the Source Control node.
        /// </summary>
        public TreeItem getRootItemForOwnerIdUtil(string ownerItemId)
        {
            if (repoRootItemRegistry.ContainsKey(ownerItemId))
            {
                return repoRootItemRegistry[ownerItemId];
            }
            return getSourceControlNodeFromPANode(ownerItemId);
        }

        /// <summary>
        /// Contributor-owned items resolve to the repository URI, because the repository registry
        /// is keyed by URI. Unknown types give null.
        /// </summary>
        private string getOwnerItemIdForNodeUtil(ScmTreeItem node)
        {
            string ownerItemId = null;
            if (node.Type == ScmTreeItemType.STREAMS && node.Handle == ScmTreeItem.StreamsDummyHandle)
            {
                ownerItemId = (node.Parent.Handle as ProjectAreaWorkingCopy).DTO.ItemId;
            }
            else if (node.Type == ScmTreeItemType.CONTAINER)
            {
                ContainerWrapper wrapper = node.Handle as ContainerWrapper;

                if (wrapper.OwnerItemType.Equals("ProjectArea"))
                {
                    ownerItemId = wrapper.OwnerItemId;
                }
                else if (wrapper.OwnerItemType.Equals("Contributor"))
                {
                    ownerItemId = wrapper.RepositoryURL;
                }
            }
            else if (node.Type == ScmTreeItemType.SCM_QUERY_STREAM_ITEM)
            {
                ScmQueryItemWrapper wrapper = node.Handle as ScmQueryItemWrapper;

                if (wrapper.OwnerItemType.Equals("ProjectArea"))
                {
                    ownerItemId = wrapper.OwnerItemId;
                }
                else if (wrapper.OwnerItemType.Equals("Contributor"))
                {
                    ownerItemId = wrapper.RepositoryURL;
                }
            }
            else if (node.Type == ScmTreeItemType.WORKSPACE_GROUP)
            {
                ownerItemId = (node.Handle as ITeamRepository).ConnectionInfo.RepositoryURI;
            }
            else if (node.Type == ScmTreeItemType.CHANGESET)
            {
                // Change sets map to the repository URL, so they resolve to the repository root
                // whoever owns them.
                ownerItemId = (node.Handle as ChangeSetWrapper).RepositoryURL;
            }
            return ownerItemId;
        }

        /// <summary>
        /// Finds every node in the artifact tree that shows the same item as the selection. Returns
        /// null for unsupported node types.
        /// </summary>
        public List<ScmTreeItem> FetchNodesFromTANViewUtil(ScmTreeItem selectedNode)
        {
            // Source Control and My Workspaces nodes return only their registered root, in a
            // one-element list. That element is null when the root is not registered or is not an
            // ScmTreeItem.
            if (selectedNode.Handle == ScmTreeItem.StreamsDummyHandle || selectedNode.Type == ScmTreeItemType.WORKSPACE_GROUP)
            {
                TreeItem rootItem = getRootItemForNodeUtil(selectedNode);
                List<ScmTreeItem> nodes = new List<ScmTreeItem>();
                nodes.Add(rootItem as ScmTreeItem);
                return nodes;
            }
            else if (selectedNode.Type == ScmTreeItemType.CONTAINER || selectedNode.Type == ScmTreeItemType.WORKSPACE
                || selectedNode.Type == ScmTreeItemType.CHANGESET)
            {
                TreeItem rootItem = getRootItemForNodeUtil(selectedNode);

                string selectedNodeItemId = null;
                // Workspaces are matched by DTO item id. Folders and change sets are matched
                // through Wrapper.GetWrapperData.
                if (selectedNode.Handle is WorkspaceWorkingCopy)
                {
                    selectedNodeItemId = (selectedNode.Handle as WorkspaceWorkingCopy).DTO.ItemId;
                }
                else if (selectedNode.Handle is Wrapper)
                {
                    selectedNodeItemId = (selectedNode.Handle as Wrapper).GetWrapperData().ItemId;
                }
                // Walks only the tree under the item's one owner root.
                return FetchNodesFromTANViewUtil(rootItem as ScmTreeItem, selectedNodeItemId);
            }
            else if (selectedNode.Handle is ScmQueryItemWrapper || selectedNode.Type == ScmTreeItemType.STREAM)
            {
                // Streams and project-area queries can show under several roots, so each owner
                // root is searched.
                List<ScmTreeItem> ancerstorNodes = getOwnerNodesToUpdateTAN(selectedNode);

                string selectedNodeItemId = null;
                if (selectedNode.Handle is Wrapper)
                {
                    selectedNodeItemId = (selectedNode.Handle as Wrapper).GetWrapperData().ItemId;
                }
                else if (selectedNode.Handle is StreamWorkingCopy)
                {
                    selectedNodeItemId = (selectedNode.Handle as StreamWorkingCopy).DTO.ItemId;
                }

                List<ScmTreeItem> RootNodes = new List<ScmTreeItem>();
                // Each owner root is searched on its own, and the matches are joined in root
                // order.
                foreach (ScmTreeItem ancerstorNode in ancerstorNodes)
                {
                    RootNodes.AddRange(FetchNodesFromTANViewUtil(ancerstorNode, selectedNodeItemId));
                }
                return RootNodes;
            }
            return null;
        }

        /// <summary>
        /// Depth-first search matching by item id; it does not descend below a matching node.
        /// </summary>
        public List<ScmTreeItem> FetchNodesFromTANViewUtil(ScmTreeItem rootNode, string selectedNodeItemId)
        {
            List<ScmTreeItem> RootNodes = new List<ScmTreeItem>();

            if (rootNode != null)
            {
                string rootNodeItemId = null;
                if (rootNode.Handle is Wrapper)
                {
                    rootNodeItemId = (rootNode.Handle as Wrapper).GetWrapperData().ItemId;
                }
                else if (rootNode.Handle is StreamWorkingCopy)
                {
                    rootNodeItemId = (rootNode.Handle as StreamWorkingCopy).DTO.ItemId;
                }
                else if (rootNode.Handle is WorkspaceWorkingCopy)
                {
                    rootNodeItemId = (rootNode.Handle as WorkspaceWorkingCopy).DTO.ItemId;
                }

                // A null selectedNodeItemId never matches, because rootNodeItemId is non-null here
                // and Equals(null) is false.
                if (rootNodeItemId != null && rootNodeItemId.Equals(selectedNodeItemId))
                {
                    RootNodes.Add(rootNode);
                    return RootNodes;
                }

                // SubItems is walked in order, so matches come back in depth-first order.
                foreach (TreeItem subNode in rootNode.SubItems)
                {
                    // Children that are not ScmTreeItem come in as null and yield an empty list.
                    List<ScmTreeItem> subRootNodes = FetchNodesFromTANViewUtil(subNode as ScmTreeItem, selectedNodeItemId);
                    if (subRootNodes.Count > 0)
                    {
                        RootNodes.AddRange(subRootNodes);
                    }
                }
            }
            return RootNodes;
        }

        /// <summary>
        /// Appends an id, a type and a namespace to the three lists for each recognised child node,
        /// keeping them in step. The lists are filled as given and not cleared first.
        /// </summary>
        private void getChildrenInfoUtil(List<object> childNodes, List<string> childItemIds, List<string> childItemNamespaces, List<string> childItemTypes)
        {
            foreach (object childNode in childNodes)
            {
                ScmTreeItem node = childNode as ScmTreeItem;

                switch (node.Type)
                {
                    case ScmTreeItemType.STREAM:
                        StreamWorkingCopy wrapper = node.Handle as StreamWorkingCopy;
                        childItemIds.Add(wrapper.DTO.ItemId);
                        childItemTypes.Add("Workspace");
                        childItemNamespaces.Add("com.ibm.team.scm");
                        break;
                    case ScmTreeItemType.WORKSPACE:
                        WorkspaceWorkingCopy workspace = node.Handle as WorkspaceWorkingCopy;
                        childItemIds.Add(workspace.DTO.ItemId);
                        childItemTypes.Add("Workspace");
                        childItemNamespaces.Add("com.ibm.team.scm");
                        break;
                    case ScmTreeItemType.SNAPSHOT:
                        SnapshotWrapper snapshotWrapper = node.Handle as SnapshotWrapper;
                        childItemIds.Add(snapshotWrapper.ItemId);
                        childItemTypes.Add("BaselineSet");
                        childItemNamespaces.Add("com.ibm.team.scm");
                        break;
                    case ScmTreeItemType.CHANGESET:
                        ChangeSetWrapper changeSetWrapper = node.Handle as ChangeSetWrapper;
                        // Change sets are identified by ChangeSetId, the same as in
                        // addToContainer.
                        childItemIds.Add(changeSetWrapper.ChangeSetId);
                        childItemTypes.Add("ChangeSet");
                        childItemNamespaces.Add("com.ibm.team.scm");
                        break;
                    case ScmTreeItemType.CONTAINER:
                        ContainerWrapper containerWrapper = node.Handle as ContainerWrapper;
                        childItemIds.Add(containerWrapper.ItemId);
                        // Folders send their own item type and namespace, since they are not SCM
                        // items.
                        childItemTypes.Add(containerWrapper.ItemType);
                        childItemNamespaces.Add(containerWrapper.ItemNamespace);
                        break;
                    // All three query item kinds are sent with type QueryItem.
                    case ScmTreeItemType.SCM_QUERY_STREAM_ITEM:
                    case ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM:
                    case ScmTreeItemType.SCM_BASELINE_QUERY_ITEM:
                        ScmQueryItemWrapper queryItemWrapper = node.Handle as ScmQueryItemWrapper;
                        childItemIds.Add(queryItemWrapper.ItemId);
                        childItemTypes.Add("QueryItem");
                        childItemNamespaces.Add("com.ibm.team.scm");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// repo stays null and null is returned when the handle matches no known parent.
        /// </summary>
        private string getItemIdFromNodeUtil(TreeItem selectedNode, out ITeamRepository repo, IProgressMonitor monitor)
        {
            // Maps a target node to the container id that holds its children, plus the node's
            // repository. That is the project area root for Source Control and sandbox nodes, the
            // contributor root for a node whose handle is a repository, or the folder's own id.
            string itemId = null;
            repo = null;

            if (selectedNode.Handle == ScmTreeItem.StreamsDummyHandle)
            { //repo team area
                itemId = getProcessAreaRootId(selectedNode.Parent.Handle as ProjectAreaWorkingCopy, monitor);
                repo = (selectedNode.Parent.Handle as ProjectAreaWorkingCopy).Parent;
            }
            else if (selectedNode.Handle == ScmTreeItem.AllStreamsDummyHandle)
            {//sandbox
                // A sandbox node resolves through its grandparent, so it shares the project area
                // root container of its Source Control node.
                itemId = getProcessAreaRootId(selectedNode.Parent.Parent.Handle as ProjectAreaWorkingCopy, monitor);
                repo = (selectedNode.Parent.Parent.Handle as ProjectAreaWorkingCopy).Parent;
            }
            else if (selectedNode.Handle is ITeamRepository)
            {//workspaces
                itemId = getContributorRootId((selectedNode.Handle as ITeamRepository).ConnectionInfo.RepositoryURI, monitor);
                repo = selectedNode.Handle as ITeamRepository;
            }
            else if (selectedNode.Handle is ContainerWrapper)
            {//container
                itemId = (selectedNode.Handle as ContainerWrapper).ItemId;
                repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository((selectedNode.Handle as ContainerWrapper).RepositoryURL);
            }
            return itemId;
        }


    }
}
