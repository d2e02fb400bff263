/*
 * Builds and maintains the SCM explorer tree of repositories with their workspaces, components and
 * extra folders, in one of two layouts chosen by populateComponentFolderData: the full set of
 * repository children with folders, or only the workspace list the shell uses for loading. Lazy
 * nodes start with an UnresolvedChildrenPlaceholderItem and are filled by PopulateInBackground,
 * which picks what to build from the parent node's handle type and reads from the shared
 * WorkspaceRegistry. After construction the instance listens to repository, workspace, component,
 * sync and baseline events. Each handler updates the registry first, then edits or rebuilds the
 * affected nodes it finds below rootItem, mostly inside OperationRunner jobs with a hidden
 * progress viewer. Cleanup must be called to detach the handlers from the shared mediators.
 */
namespace com.ibm.team.scm.ui.teamartifact.workspace
{

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Controls;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.registry;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.process.client.internalimpl;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.internalimpl;
    using com.ibm.team.repository;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.events;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.teamartifact.baseline;
    using com.ibm.team.scm.ui.teamartifact.changeset;
    using com.ibm.team.scm.ui.teamartifact.container;
    using com.ibm.team.scm.ui.util;


    public class MWDataProvider
    {
        /// <summary>
        /// Shared by every instance. It raises the workspace, component, baseline and refresh
        /// events that SetupSubscriptions attaches to, so a provider stays reachable from it until
        /// RemoveSubscriptions detaches the same handlers.
        /// </summary>
        private static ScmEventMediator scmEventMediator = ScmEventMediator.DefaultInstance;

        /// <summary>
        /// Static registry shared by all instances and by the static population methods. It holds
        /// the cached workspaces, components and contributor lists that the handlers update before
        /// they touch the tree, so rebuilt nodes read the updated data.
        /// </summary>
        private static WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;

        private static object lockPopulateChildren = new object();

        /// <summary>
        /// Reports whether workspaces and components are loaded, which drives the loaded suffixes
        /// on workspace names and the component icons. SetupSubscriptions and RemoveSubscriptions
        /// attach the sync events only when it is non-null.
        /// </summary>
        private static SyncCache syncCache = SyncCache.Instance;

        /// <summary>
        /// Per-instance source of the repository login, logout, add and remove events.
        /// </summary>
        private readonly ITeamRepositoryEventMediator repositoryEventMediator = TeamPlatform.GetTeamRepositoryEventMediator();

        // The following items are the top level items for class
        private TreeItem rootItem;
       
        /// <summary>
        /// Created in the constructor and used again only by Cleanup, which asks it to unregister
        /// its events.
        /// </summary>
        private readonly ComponentHierarchySynchronizationHelper synchronizationHelper;

        /// <summary>
        /// Static, so each call to CreateAllSourceControlQueriesFolder, from any instance and for
        /// any repository, replaces it. getAllSourcecontrolQueriesFolder returns the folder created
        /// most recently.
        /// </summary>
        private static ScmTreeItem allSourceControlQueriesFolder = null;

        /// <summary>
        /// Static like the queries folder: each call to CreateAllSuspendedChangeSetsFolder replaces
        /// it, and GetMySuspendedChangesetsFolder returns the latest one.
        /// </summary>
        private static ScmTreeItem mySuspendedChangeSetsFolder = null;

        /// <summary>
        /// Chooses how repository nodes are filled in PopulateInBackground. True gives the
        /// components folder, workspaces folder, queries, suspended change sets and containers.
        /// False gives only the workspace list from PopulateWorkspacesForRepositoryForShell. It
        /// therefore also decides whether a components folder exists for GetComponentFolder to
        /// find.
        /// </summary>
        private bool populateComponentFolderData = true;

        public MWDataProvider(TreeItem myWorkspaceTreeItem, bool populateComponentFolders, IProgressMonitor monitor)
        {
            // The registry is initialized with the caller's monitor before any handler is
            // attached, so no handler of this instance can run before this call has returned.
            registry.InitializeWorkspaces(monitor);
            this.rootItem = myWorkspaceTreeItem;
            this.populateComponentFolderData = populateComponentFolders;
            this.synchronizationHelper = new ComponentHierarchySynchronizationHelper();
            // Attaching the handlers makes the shared mediators hold delegates to this instance.
            // Cleanup must be called when the tree is discarded, or the instance keeps reacting to
            // events.
            SetupSubscriptions();
        }

        /// <summary>
        /// Convenience overload that always builds the full layout with the components folder.
        /// </summary>
        public MWDataProvider(TreeItem myWorkspaceTreeItem, IProgressMonitor monitor) :
            this(myWorkspaceTreeItem, true, monitor)
        {
        }

        /**
         * Set ups the subscriptions
         **/
        private void SetupSubscriptions()
        {
            // Every handler attached here is detached by RemoveSubscriptions. A handler added in
            // one method has to be removed in the other, or the mediators keep calling a discarded
            // provider.
            this.repositoryEventMediator.RepositoryLoggedIn += Repository_LoggedIn;
            this.repositoryEventMediator.RepositoryLoggedOut += Repository_LoggedOut;
            this.repositoryEventMediator.RepositoryAdded += Repository_Added;
            this.repositoryEventMediator.RepositoryRemoved += Repository_Removed;

            scmEventMediator.WorkspaceCreated += Workspace_Added;
            scmEventMediator.WorkspaceDeleted += Workspace_Deleted;
            scmEventMediator.WorkspaceRenamed += Workspace_Renamed;

            // The sync events are attached only when a sync cache exists, and RemoveSubscriptions
            // uses the same test, so attaching and detaching stay paired.
            if (syncCache != null)
            {
                SyncEventsMediator.DefaultInstance.LoadedComponentsEvent += Components_LoadedUnloaded;
                SyncEventsMediator.DefaultInstance.DirtyComponentsEvent += Components_DirtyBaseline;
            }

            scmEventMediator.ComponentAdded += Component_Added;
            scmEventMediator.ComponentCreated += Component_Created;
            scmEventMediator.ComponentDeleted += Component_Deleted;
            scmEventMediator.ComponentRenamed += Component_Updated;
            scmEventMediator.ComponentOwnerChanged += Component_OwnerChanged;
            scmEventMediator.ComponentAccessChanged += Component_AccessChanged;
            scmEventMediator.ComponentHierarchyChanged += Component_HierarchyChanged;
            scmEventMediator.RefreshComponentsForWorkspace += RefreshComponentsForWorkspace;

            scmEventMediator.WorkspaceRefreshed += Workspace_Refreshed;
            scmEventMediator.WorkspaceGroupRefreshed += WorkspaceGroup_Refreshed;
            scmEventMediator.WorkspaceGroupsRefreshed += WorkspaceGroups_Refreshed;
            scmEventMediator.AllRepoWorkspacesNodeRefreshed += AllRepositoryWorkspaces_Refreshed;
            scmEventMediator.WorkspaceOwnerChanged += Workspace_OwnerChanged;

            scmEventMediator.BaselineUpdated += Baseline_Updated;
        }

        /**
         * Removes the subscriptions
         **/
        public void RemoveSubscriptions()
        {

            // Mirrors SetupSubscriptions handler for handler. Removing a delegate that is not
            // attached has no effect on a C# event, so a second call changes nothing.
            this.repositoryEventMediator.RepositoryLoggedIn -= Repository_LoggedIn;
            this.repositoryEventMediator.RepositoryLoggedOut -= Repository_LoggedOut;
            this.repositoryEventMediator.RepositoryAdded -= Repository_Added;
            this.repositoryEventMediator.RepositoryRemoved -= Repository_Removed;

            scmEventMediator.WorkspaceCreated -= Workspace_Added;
            scmEventMediator.WorkspaceDeleted -= Workspace_Deleted;
            scmEventMediator.WorkspaceRenamed -= Workspace_Renamed;

            if (syncCache != null)
            {
                SyncEventsMediator.DefaultInstance.LoadedComponentsEvent -= Components_LoadedUnloaded;
                SyncEventsMediator.DefaultInstance.DirtyComponentsEvent -= Components_DirtyBaseline;
            }
            scmEventMediator.ComponentAdded -= Component_Added;
            scmEventMediator.ComponentCreated -= Component_Created;
            scmEventMediator.ComponentDeleted -= Component_Deleted;
            scmEventMediator.ComponentRenamed -= Component_Updated;
            scmEventMediator.ComponentOwnerChanged -= Component_OwnerChanged;
            scmEventMediator.ComponentAccessChanged -= Component_AccessChanged;
            scmEventMediator.ComponentHierarchyChanged -= Component_HierarchyChanged;
            scmEventMediator.RefreshComponentsForWorkspace -= RefreshComponentsForWorkspace;

            scmEventMediator.WorkspaceRefreshed -= Workspace_Refreshed;
            scmEventMediator.WorkspaceGroupRefreshed -= WorkspaceGroup_Refreshed;
            scmEventMediator.WorkspaceGroupsRefreshed -= WorkspaceGroups_Refreshed;
            scmEventMediator.AllRepoWorkspacesNodeRefreshed -= AllRepositoryWorkspaces_Refreshed;
            scmEventMediator.WorkspaceOwnerChanged -= Workspace_OwnerChanged;
            scmEventMediator.BaselineUpdated -= Baseline_Updated;

        }

        /*
         * This method will get all the repositories to which the current user is
         * connected. For each "Repository", it will create list of "workspaces" that
         * are owned by the contributor user.
         */
        public List<TreeItem> PopulateAllWorkspaceGroups( IProgressMonitor monitor )
        {
            // Builds one group node per repository known to the client, logged in or not. Each
            // node holds only a placeholder, so its children are fetched lazily. The budget is 120
            // ticks, of which 10 are reported at the start and 10 in the finally block. On a
            // TeamRepositoryException the nodes built so far are still returned, sorted.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
            List<TreeItem> myTreeItemsForRepoWorkSpace = new List<TreeItem>();
            myTreeItemsForRepoWorkSpace.Clear();
            try
            {
                monitor.Worked(10);
                ITeamRepository[] teamRepositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();

                foreach( ITeamRepository repository in teamRepositories )
                {
                    String name = repository.ConnectionInfo.ShortName;
                    // A repository that is not logged in still gets a node, but its name is
                    // wrapped in the offline tag. Repository_LoggedOut applies the same tag, and
                    // RefreshWorkspaceGroupOnRepositoryLogin restores the plain short name.
                    if (repository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        name = String.Format(SCMUILibraryResources.OFFLINE_WORKSPACE_GROUP_TAG, repository.ConnectionInfo.ShortName);
                    }
                    ScmTreeItem repoTreeItem = new ScmTreeItem(name, ScmTreeItemType.WORKSPACE_GROUP, rootItem, repository);
                    repoTreeItem.Clear();
                    // The placeholder marks the children as unresolved, the state
                    // PendingChildrenComputer.HasUnresolvedChildren tests. PopulateInBackground
                    // builds the real children for a node whose handle is an ITeamRepository.
                    repoTreeItem.Add( new UnresolvedChildrenPlaceholderItem( repoTreeItem ) );
                    myTreeItemsForRepoWorkSpace.Add(repoTreeItem);

                    // Registers the node as the repository's root with ContainerDataProvider, so
                    // container nodes for this repository have a parent. The logout and remove
                    // handlers unregister it.
                    ContainerDataProvider.DefaultInstance.setRootItemForRepository(repository, repoTreeItem);
                }
            }
            catch (TeamRepositoryException exce)
            {
                RTCTrace.Msg(TraceLevel.Warning, exce.ToString());
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

            // Sorting happens after the finally block, so the list is ordered even when the loop
            // stopped early on an exception.
            myTreeItemsForRepoWorkSpace.Sort(new TreeItemComparator());
            return myTreeItemsForRepoWorkSpace;
        }


        /// <summary>
        /// Instance overload that passes this provider's populateComponentFolderData to the static
        /// method below.
        /// </summary>
        public List<TreeItem> PopulateWorkspacesAndComponentsForRepository(ScmTreeItem workspaceGroupItem, IProgressMonitor monitor)
        {
            return PopulateWorkspacesAndComponentsForRepository(workspaceGroupItem, populateComponentFolderData, monitor);
        }

        /**
         * This method will populate the children for the given My Team Workspace tree item.
         */
        public static List<TreeItem> PopulateWorkspacesAndComponentsForRepository(ScmTreeItem repoNodeItem, bool populateComponentFolderData, IProgressMonitor monitor)
        {
            // Returns the fixed folders first, in this order: components (only when requested),
            // repository workspaces, source control queries and suspended change sets. The
            // container nodes from ContainerDataProvider follow. The list is not sorted here. The
            // whole 10-tick budget goes to the container population.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 10);
            try
            {
                List<TreeItem> ret = new List<TreeItem>();

                if (populateComponentFolderData)
                {
                    // add folder of all components before the all workspaces node
                    ret.Add(CreateComponentsFolder(repoNodeItem));
                }
                // next after the "My Components" folder is the "My Repository Workspaces" folder
                ret.Add(CreateAllRepoWorkspacesFolder(repoNodeItem));
                ret.Add(CreateAllSourceControlQueriesFolder(repoNodeItem));
                ret.Add(CreateAllSuspendedChangeSetsFolder(repoNodeItem));

                // The node is registered again as the repository root just before its container
                // children are built from it.
                ContainerDataProvider.DefaultInstance.setRootItemForRepository(repoNodeItem.Handle as ITeamRepository, repoNodeItem);
                ret.AddRange(ContainerDataProvider.DefaultInstance.populateContainerChildrenNodes(repoNodeItem, new SubProgressMonitor(monitor, 10)));

                return ret;
            }
            finally
            {
                monitor.Done();
            }
        }

        /**
         * This method will populate the children for the given workspace group workspaces node item
         * as used by the shell for loading.
         */
        public static List<TreeItem> PopulateWorkspacesForRepositoryForShell(ScmTreeItem workspaceGroupItem, IProgressMonitor monitor)
        {
            // Returns only the workspace nodes of the group, with no folders or containers, and
            // does not ask the registry to refresh. Of the 120 ticks, 10 are reported at the
            // start, 80 go to the workspace fetch and 10 are reported at the end.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
            try
            {
                monitor.Worked(10);
                List<TreeItem> ret = new List<TreeItem>();

                List<TreeItem> workspaceItems = GetWorkspacesForWorkspaceGroup(workspaceGroupItem, false, new SubProgressMonitor(monitor, 80));
                ret.AddRange(workspaceItems);

                return ret;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /**
         * This method will get workspaces from the point of view of the contributor that is connected to the given worksapce group
         **/
        public static List<TreeItem> GetWorkspacesForWorkspaceGroup(ScmTreeItem workspaceGroupItem, bool refreshFlag, IProgressMonitor monitor)
        {
            // Builds a sorted list of workspace nodes owned by the current contributor, each
            // holding a placeholder for its components. The monitor is used directly, without
            // BeginWork. Registry errors are logged as warnings and leave an empty or partial
            // list.
            List<TreeItem> ret = new List<TreeItem>();
            try
            {
                monitor.Worked(10);
                List<WorkspaceWorkingCopy> myWorkspaces;
                // The group node may carry the repository itself, or it may be a folder whose
                // parent carries it, such as the AllWorkspacesDummyHandle folder under a
                // repository node. If neither handle is a repository, the result is empty.
                ITeamRepository repository = workspaceGroupItem.Handle as ITeamRepository;
                if (repository == null)
                {
                    //if the handle is not repo, then parent must be a repoonly
                    repository = workspaceGroupItem.Parent.Handle as ITeamRepository;
                }
                if (repository != null)
                {
                    myWorkspaces = registry.GetCurrentContributorRepositoryWorkspaces(repository, refreshFlag, new SubProgressMonitor(monitor, 70));
                    monitor.Worked(50);
                    SubProgressMonitor workspacesProgress = new SubProgressMonitor(monitor, 50);

                    // The sub-monitor gets two ticks per workspace, and only a loaded workspace
                    // uses one of them, for its component fetch. An empty list skips BeginWork
                    // entirely.
                    if (myWorkspaces.Count > 0)
                    {
                        workspacesProgress.BeginWork(SCMUILibraryResources.FETCHING, myWorkspaces.Count * 2);
                        foreach (WorkspaceWorkingCopy workspace in myWorkspaces)
                        {
                            // Loaded state is keyed by repository URI and workspace item id. For a
                            // loaded workspace named Dev, a partial load gives Dev, a space and
                            // SOME_COMPONENTS_LOADED; otherwise it gives Dev, a space and
                            // WORKSPACE_LOADED. GetDisplayNameForWorkspace builds the same names
                            // and GetWorkspaceName strips them off again.
                            bool loadedWorkspace = syncCache.IsWorkspaceLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId);
                            String name = workspace.DTO.Name;
                            if (loadedWorkspace)
                            {
                                List<ComponentWorkingCopy> comps = registry.GetComponentsForWorkspace(workspace, new SubProgressMonitor(workspacesProgress, 1));
                                List<String> allCompArray = new List<String>();
                                foreach (ComponentWorkingCopy comp in comps)
                                {
                                    allCompArray.Add(comp.ItemId);
                                }
                                // Partial loading is judged against the item ids of every
                                // component the registry lists for the workspace.
                                bool partialWorkspace = syncCache.IsWorkspacePartiallyLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId, allCompArray);
                                if (partialWorkspace)
                                {
                                    name = name + " " + SCMUILibraryResources.SOME_COMPONENTS_LOADED;
                                }
                                else
                                {
                                    name = name + " " + SCMUILibraryResources.WORKSPACE_LOADED;
                                }
                            }
                            ScmTreeItem workspaceTreeItem = new ScmTreeItem(name, ScmTreeItemType.WORKSPACE, workspaceGroupItem, workspace);
                            // The node is cleared before the placeholder is added, so the
                            // placeholder is its only child.
                            workspaceTreeItem.Clear();
                            workspaceTreeItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceTreeItem));
                            ret.Add(workspaceTreeItem);
                        }
                    }
                }
            }
            catch (TeamRepositoryException exce)
            {
                RTCTrace.Msg(TraceLevel.Warning, exce.ToString());
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

            ret.Sort(new TreeItemComparator());
            return ret;
        }

        /**
         * This method will populate the component data for the given workspace tree item and update the tree to reflect new list of components
         */
        private void PopulateChildrenComponentItems(ScmTreeItem myWorkspaceTreeItem, IProgressMonitor monitor)
        {
            // Locks the workspace tree item so two repopulations of the same node cannot
            // interleave, then delegates without a registry refresh. C# locks are reentrant, so a
            // caller on the same thread that already holds this item's lock does not block.
            lock (myWorkspaceTreeItem)
            {
                PopulateChildrenComponentItems(myWorkspaceTreeItem, false, monitor);
            }
        }

        /**
         * This method will populate the component data for the given workspace tree item and update the tree to reflect new list of components,
         * will also refresh the associated baseline and changeset data
         */
        private void PopulateChildrenComponentItems(ScmTreeItem myWorkspaceTreeItem, bool refresh, IProgressMonitor monitor)
        {
            // Rebuilds a workspace node's components. It fetches the component hierarchy, asking
            // the registry to refresh when refresh is true, and builds new component nodes under a
            // detached copy of the workspace node. It then merges that copy into the live node and
            // recomputes the workspace name with its loaded suffix. Ticks: 10 at the start, 50 for
            // the hierarchy, 30 for the name, 10 at the end.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
            try
            {
                monitor.Worked(10);
                // A null node or a null handle returns early; the finally block still completes
                // the monitor.
                if (myWorkspaceTreeItem == null || myWorkspaceTreeItem.Handle == null)
                {
                    return;
                }
                // The handle must be a WorkspaceWorkingCopy; the cast throws for any other type.
                List<IHierarchicalComponentWorkingCopy> streamComponents  = registry.GetComponentHierarchyForWorkspace((WorkspaceWorkingCopy)myWorkspaceTreeItem.Handle, refresh, new SubProgressMonitor(monitor, 50));

                // The copy is built with the three-argument constructor, which takes no parent, so
                // the new component nodes are created outside the live tree.
                ScmTreeItem tempWorkspaceTreeItem = new ScmTreeItem(myWorkspaceTreeItem.Name, myWorkspaceTreeItem.Type, myWorkspaceTreeItem.Handle);

                CreateComponentTree(streamComponents, tempWorkspaceTreeItem);

                // Merging instead of clearing means the live node changes only through
                // DataProviderUtil.SyncExistingComponentTreeWithNewTree, which decides which of
                // the existing children stay.
                DataProviderUtil.SyncExistingComponentTreeWithNewTree(myWorkspaceTreeItem, tempWorkspaceTreeItem, false);

                // The name is recomputed last because the new component list may change the loaded
                // state that the suffix shows.
                myWorkspaceTreeItem.Name = GetDisplayNameForWorkspace((WorkspaceWorkingCopy)myWorkspaceTreeItem.Handle, new SubProgressMonitor(monitor, 30));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /**
         * This method will populate the given component tree item.
         */
        public static List<TreeItem> PopulateSubcomponents( ScmTreeItem componentTreeItem, IProgressMonitor monitor )
        {
            // Returns the sorted child component nodes of a component node whose handle is a
            // HierarchicalComponentWorkingCopy with sub-items. Any other case, including a null
            // node, yields an empty list. The nodes come from CreateComponentTree with the
            // component node as parent. The monitor reports 90 ticks after building and 10 at the
            // end.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
            try
            {
                List<ScmTreeItem> streamComponents = null;

                if (componentTreeItem != null)
                {
                    if (componentTreeItem.Handle is HierarchicalComponentWorkingCopy)
                    {
                        HierarchicalComponentWorkingCopy component = componentTreeItem.Handle as HierarchicalComponentWorkingCopy;
                        if (component.HasSubItems)
                        {
                            streamComponents = CreateComponentTree(component.SubItems.Select(s => s as IHierarchicalComponentWorkingCopy).ToList(), componentTreeItem);
                        }
                    }
                }

                monitor.Worked(90);

                // The capacity is the number of nodes built, or zero when nothing was built.
                List<TreeItem> ret = new List<TreeItem>(streamComponents != null ? streamComponents.Count : 0);
                if (streamComponents != null)
                    ret.AddRange(streamComponents);

                ret.Sort(new TreeItemComparator());

                return ret;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /**
         * Repository Login event handler.
         */
        private void Repository_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Entering Repository_LoggedIn event handler");
            // Only a repository whose state is already LOGGED_IN is handled. Its existing group
            // node below rootItem is renamed and repopulated in the background. When no node is
            // found, null is passed on and the refresh does nothing.
            if (e.repository != null &&
                e.repository.State == TeamRepositoryState.LOGGED_IN)
            {

                ScmTreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(this.rootItem, e.repository);
                RefreshWorkspaceGroupOnRepositoryLogin(e.repository, workspaceGroupItem);
            }
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Exiting Repository_LoggedIn event handler");
        }

        private void RefreshWorkspaceGroupOnRepositoryLogin(ITeamRepository repository, ScmTreeItem workspaceGroupItem)
        {
            // Runs the repopulation through an OperationRunner with a hidden progress viewer and
            // no completion callback. Inside the job, the group gets its plain short name back in
            // place of the offline tag. Its children are then cleared and rebuilt by
            // PopulateInBackground, and each new child is inserted by its sort attribute.
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES, 100);
                try
                {
                    if (workspaceGroupItem != null)
                    {
                        workspaceGroupItem.Name = repository.ConnectionInfo.ShortName;
                        workspaceGroupItem.Clear();
                        List<TreeItem> workspaceTreeItems = PopulateInBackground(workspaceGroupItem, new SubProgressMonitor(monitor, 100));
                        foreach (TreeItem treeItem in workspaceTreeItems)
                        {
                            workspaceGroupItem.InsertBySortAttribute(treeItem);
                        }
                    }
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            }, new object(), null);
        }

        /**
         * Repository Logout event handler.
         */
        private void Repository_LoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Entering Repository_LoggedOut event handler");
            // The cleanup runs only once the repository is back in STATE_INITIAL. It drops the
            // registry's workspaces and component folder data, the container root, and the
            // suspended change set list for the repository URI. The group node keeps its place but
            // gets the offline tag and is emptied.
            if (e.repository != null &&
                e.repository.State == TeamRepositoryState.STATE_INITIAL)
            {
                registry.RemoveWorkspacesForRepository(e.repository);
                registry.RemoveComponentFolderRepository(e.repository);
                ContainerDataProvider.DefaultInstance.removeRepositoryRootItem(e.repository);
                ChangeSetDataProvider.DefaultInstance.RemoveSuspendedChangeSetList(e.repository.ConnectionInfo.RepositoryURI);
                TreeItem treeItem = ScmTreeItemUtil.FindWorkspaceGroup(this.rootItem, e.repository);
                if (treeItem != null)
                {
                    // No placeholder is added after Clear, so the offline node shows no children
                    // until RefreshWorkspaceGroupOnRepositoryLogin rebuilds it.
                    treeItem.Name = String.Format(SCMUILibraryResources.OFFLINE_WORKSPACE_GROUP_TAG, e.repository.ConnectionInfo.ShortName);
                    treeItem.Clear();
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "MWDataProvider: Exiting Repository_LoggedOut event handler");
        }

        /**
         * Repository Removed event handler.
         */
        private void Repository_Removed(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // Same cleanup as on logout, but the group node is then removed from rootItem
                // instead of being tagged offline.
                List<WorkspaceWorkingCopy> removedWorkspaces = registry.RemoveWorkspacesForRepository(e.repository);
                registry.RemoveComponentFolderRepository(e.repository);
                ContainerDataProvider.DefaultInstance.removeRepositoryRootItem(e.repository);
                ChangeSetDataProvider.DefaultInstance.RemoveSuspendedChangeSetList(e.repository.ConnectionInfo.RepositoryURI);
                TreeItem treeItem = ScmTreeItemUtil.FindWorkspaceGroup(this.rootItem, e.repository);
                if (treeItem != null)
                {
                    treeItem.Clear();
                    rootItem.Remove(treeItem);
                }
            }
        }

        /**
         * Repository Added event handler.
         */
        private void Repository_Added(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                ITeamRepository addedRepository = e.repository;
                String name = addedRepository.ConnectionInfo.ShortName;
                // The new group node is named and filled exactly as in PopulateAllWorkspaceGroups,
                // placeholder included.
                if (addedRepository.State != TeamRepositoryState.LOGGED_IN)
                {
                    name = String.Format(SCMUILibraryResources.OFFLINE_WORKSPACE_GROUP_TAG, addedRepository.ConnectionInfo.ShortName);
                }
                ScmTreeItem repoTreeItem = new ScmTreeItem(name, ScmTreeItemType.WORKSPACE_GROUP, rootItem, addedRepository);
                repoTreeItem.Clear();
                repoTreeItem.Add(new UnresolvedChildrenPlaceholderItem(repoTreeItem));

                // The node goes into rootItem through TreeItem.InsertByName rather than being
                // appended at the end.
                TreeItem.InsertByName(rootItem, repoTreeItem);

                // A repository added while logged in is filled right away. Otherwise it keeps the
                // placeholder and the offline tag until a login event.
                if (e.repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    RefreshWorkspaceGroupOnRepositoryLogin(addedRepository, repoTreeItem);
                }
            }
        }



        /// <summary>
        /// Needs both the workspace and the old contributor, and acts only when the current user's
        /// ownership changed. Losing ownership (was the old owner, is not the new one) removes the
        /// workspace from registry and tree. Gaining it (was not the old owner, is the new one)
        /// adds it with an empty component list and refreshHierarchy true, so its hierarchy is
        /// fetched in the background. In every other case nothing happens.
        /// </summary>
        private void Workspace_OwnerChanged(object sender, WorkspaceOwnerChangedEventArgs e)
        {
            if (e.workspace != null && e.oldContributor != null)
            {
                Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.workspace.Parent);

                // old owner is the contributor, new owner isn't remove workspace
                if (currentContributor.ItemId.Equals(e.oldContributor.ItemId) &&
                    !currentContributor.ItemId.Equals(e.workspace.DTO.Owner.ItemId))
                {
                    RemoveWorkspace(e.workspace);
                }
                else if (!currentContributor.ItemId.Equals(e.oldContributor.ItemId) &&
                          currentContributor.ItemId.Equals(e.workspace.DTO.Owner.ItemId))
                {
                    AddWorkspace(e.workspace, new List<ComponentWorkingCopy>(), true);
                }
            }
        }

        /**
         * Workspace Added event handler.
         */
        private void Workspace_Added(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                AddWorkspace(e.workspace, e.components, false);
            }
        }

        /// <summary>
        /// Registers the workspace, may refresh its component hierarchy in the background, and then
        /// adds one node to the repository's workspaces folder if that folder is already resolved.
        /// The hierarchy refresh runs when refreshHierarchy is set or the event supplied
        /// components; its completion callback is empty. An exception from these registry steps is
        /// logged as a warning, and the tree step still runs.
        /// </summary>
        private void AddWorkspace(WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components, bool refreshHierarchy)
        {
            try
            {
                registry.AddNewWorkspace(workspace);

                if (refreshHierarchy || components.Count > 0)
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor.BeginWork(SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 10);
                        try
                        {
                            registry.RefreshComponentHierarchyForWorkspace(workspace, new SubProgressMonitor(monitor, 8));
                            return null;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }, null, delegate(object input, object output, bool canceled, Exception exception)
                    {
                    });
                }
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Could not add workspace " + workspace.DTO.Name + " : " + e);
            }

            // If FindWorkspaceTreeItem already returns a node for this item id, nothing is added.
            // That search looks only at the direct children of each top-level group, which is
            // where shell-layout workspace nodes sit.
            ScmTreeItem existingItem = FindWorkspaceTreeItem(workspace.DTO.ItemId);
            if (existingItem != null)
            {
                return;
            }

            // A repository without a group node in this tree has nowhere to show the workspace.
            ScmTreeItem repoWorkspacesNode = ScmTreeItemUtil.FindWorkspaceGroup(this.rootItem, workspace.Parent); // the repository workspaces (the node nested under the repo url)
            if (repoWorkspacesNode == null)
            {
                return;
            }

            // The workspaces folder is recognised by AllWorkspacesDummyHandle, the handle
            // CreateAllRepoWorkspacesFolder gives it.
            System.Collections.IEnumerator enumRep = repoWorkspacesNode.GetEnumerator();
            ScmTreeItem allReposWorkspacesNode = null; // the "my repositories" node (second child of the repo url node)
            while (enumRep.MoveNext())
            {
                ScmTreeItem child = enumRep.Current as ScmTreeItem;
                if (child.Handle == ScmTreeItem.AllWorkspacesDummyHandle)
                {
                    allReposWorkspacesNode = child;
                    break;
                }
            }
            // A folder that still holds its placeholder is left alone: PopulateInBackground builds
            // its children from RefreshWorkspacesForRepository when they are resolved, and
            // inserting now would put a real node beside the placeholder. The new node gets the
            // plain workspace name, with no loaded suffix.
            if (allReposWorkspacesNode != null && !PendingChildrenComputer.HasUnresolvedChildren(allReposWorkspacesNode))
            {
                ScmTreeItem newTreeItem = new ScmTreeItem(workspace.DTO.Name, ScmTreeItemType.WORKSPACE, allReposWorkspacesNode, workspace);
                newTreeItem.Clear();
                newTreeItem.Add(new UnresolvedChildrenPlaceholderItem(newTreeItem));
                allReposWorkspacesNode.InsertBySortAttribute(newTreeItem);
            }
        }

        /**
         * Workspace Deleted event handler.
         */
        private void Workspace_Deleted(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                RemoveWorkspace(e.workspace);
            }
        }

        private void RemoveWorkspace(WorkspaceWorkingCopy workspace)
        {
            // The registry entry is removed first, then every node below rootItem that shows the
            // workspace is detached from its parent. A workspace with no node only changes the
            // registry.
            registry.RemoveWorkspace(workspace);
            List<ScmTreeItem> matchingItems = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(this.rootItem, workspace);

            // for each matching workspace, remove it
            foreach (ScmTreeItem workspaceTreeItem in matchingItems)
            {
                if (workspaceTreeItem != null)
                {
                    workspaceTreeItem.Parent.Remove(workspaceTreeItem);
                }
            }
        }

        /**
         * Workspace Refreshed event handler.
         */
        private void Workspace_Refreshed(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                // only refresh the workspace if it is owned by the current logged-in user
                Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.workspace.Parent);
                // The event is ignored unless the current contributor owns the workspace. The
                // refresh runs in the background in this order: the workspace in the registry (20
                // ticks), then its components (20). After that, each matching node may be renamed,
                // gets the new handle and has its components repopulated.
                if (contributor.ItemId.Equals(e.workspace.DTO.Owner.ItemId))
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);
                        try
                        {
                            monitor.Worked(10);
                            // A null result from the registry skips the tree update entirely.
                            WorkspaceWorkingCopy refreshedWorkspace = registry.RefreshWorkspace(e.workspace, new SubProgressMonitor(monitor, 20));
                            if (refreshedWorkspace != null)
                            {
                                lock (refreshedWorkspace)
                                {
                                    // The refreshed working copy stays locked while its component
                                    // data and every node showing it are updated.
                                    registry.RefreshComponentsForWorkspace(refreshedWorkspace, new SubProgressMonitor(monitor, 20));
                                    List<ScmTreeItem> workspaces = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(this.rootItem, refreshedWorkspace);

                                    foreach (ScmTreeItem workspaceTreeItem in workspaces)
                                    {
                                        if (workspaceTreeItem != null)
                                        {
                                            // Node names may carry a loaded suffix, so the suffix
                                            // is stripped before the comparison with the event's
                                            // name. Only a changed name triggers the remove,
                                            // rename and reinsert, which keeps the parent's sort
                                            // order.
                                            String workspaceName = GetWorkspaceName(workspaceTreeItem.Name);
                                            if (!workspaceName.Equals(e.workspace.DTO.Name))
                                            {
                                                TreeItem parent = workspaceTreeItem.Parent;
                                                parent.Remove(workspaceTreeItem);
                                                // The 20-tick share is split among the matching
                                                // nodes by integer division: 3 nodes get 6 ticks
                                                // each. The loop only runs when there is at least
                                                // one node, so the count is never zero here.
                                                workspaceTreeItem.Name = GetDisplayNameForWorkspace(refreshedWorkspace, new SubProgressMonitor(monitor, 20 / workspaces.Count));
                                                parent.InsertBySortAttribute(workspaceTreeItem);
                                            }
                                            // Every node gets the refreshed working copy as its
                                            // handle before its components are rebuilt, so
                                            // PopulateChildrenComponentItems reads the new data.
                                            workspaceTreeItem.Handle = refreshedWorkspace;
                                            workspaceTreeItem.SetTooltip();
                                            PopulateChildrenComponentItems(workspaceTreeItem, new SubProgressMonitor(monitor, 20 / workspaces.Count));
                                        }
                                    }
                                }
                            }
                            return null;
                        }
                        finally
                        {
                            monitor.Worked(10);
                            monitor.Done();
                        }
                    }, new object(), null);
                }
            }
        }

        /**
         * Workspace Renamed event handler.
         */
        private void Workspace_Renamed(object sender, WorkspaceOperationEventArgs e)
        {
            // Runs in the background even for a null workspace, which then only opens and closes
            // the monitor. For each node showing the workspace, the registry copy is updated and
            // the node is taken out. It is then renamed with a recomputed loaded suffix and put
            // back by its sort attribute.
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 10);
                try
                {
                    // Next, find all the nodes that need to be updated, and update them...
                    if (e.workspace != null)
                    {
                        List<ScmTreeItem> workspaces = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(this.rootItem, e.workspace);

                        foreach (ScmTreeItem workspaceTreeItem in workspaces)
                        {
                            if (workspaceTreeItem != null)
                            {
                                // UpdateWorkspace runs once per matching node, not once per event,
                                // so with no matching node the registry is not updated here.
                                registry.UpdateWorkspace(e.workspace);
                                TreeItem parent = workspaceTreeItem.Parent;
                                parent.Remove(workspaceTreeItem);
                                // Integer share of 8 ticks: 2 nodes get 4 each, 3 nodes get 2
                                // each, and more than 8 nodes get 0.
                                workspaceTreeItem.Name = GetDisplayNameForWorkspace(e.workspace, new SubProgressMonitor(monitor, 8 / workspaces.Count));
                                parent.InsertBySortAttribute(workspaceTreeItem);
                                workspaceTreeItem.SetTooltip();
                            }
                        }
                    }
                    return null;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            }, new object(), null);
        }


        /**
         * All Repository Workspaces Node Refreshed event handler.
         */
        private void AllRepositoryWorkspaces_Refreshed(object sender, EventArgs e)
        {
            // The sender is the workspaces folder node itself. It is reset to a single placeholder
            // at once and refetched in the background. The placeholder is replaced only when the
            // sorted list is ready.
            ScmTreeItem allRepoWorkspacesNode = sender as ScmTreeItem;
            allRepoWorkspacesNode.Clear();
            allRepoWorkspacesNode.Add(new UnresolvedChildrenPlaceholderItem(allRepoWorkspacesNode));
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);

                try
                {
                    // PopulateInBackground recognises the folder by AllWorkspacesDummyHandle and
                    // has the registry refresh the repository's workspaces.
                    List<TreeItem> workSpaceChildrenItems = PopulateInBackground(allRepoWorkspacesNode, new SubProgressMonitor(monitor, 90));
                    workSpaceChildrenItems.Sort(new TreeItemComparator());

                    allRepoWorkspacesNode.Clear();
                    foreach (TreeItem item in workSpaceChildrenItems)
                    {
                        allRepoWorkspacesNode.Add(item);
                    }
                    return null;
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
            }, new object(), null);
        }

        /**
         * Workspace Group Refreshed event handler.
         */
        private void WorkspaceGroup_Refreshed(object sender, WorkspaceRepositoryEventArgs e)
        {
            // Refreshes one repository group below rootItem; a repository without a group node
            // here is ignored. The handler holds the group node's lock while it clears the node
            // and starts the rebuild.
            ScmTreeItem workspaceGroupItem = ScmTreeItemUtil.FindWorkspaceGroup(this.rootItem, e.repository);
            if (workspaceGroupItem == null)
            {
                return;
            }
            lock (workspaceGroupItem)
            {
                // With a TreeView as sender, the rebuild goes through a PendingChildrenComputer on
                // that view's dispatcher, with PopulateInBackground as the children provider. The
                // node is first emptied and given a placeholder, so the computer treats it as
                // pending.
                if (sender is TreeView)
                {
                    TreeView treeView = sender as TreeView;
                    // A view that does not show this provider's rootItem among its top-level items
                    // must not trigger a rebuild of this tree.
                    if (!ContainsRootItem(treeView))
                    {
                        return;
                    }

                    workspaceGroupItem.Clear();
                    PendingChildrenComputer computer = new PendingChildrenComputer(treeView.Dispatcher);
                    computer.ChildrenProviders += PopulateInBackground;
                    workspaceGroupItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceGroupItem));
                    computer.StartPendingChildrenComputation(workspaceGroupItem, null);
                    return;
                }

                // Without a view as sender, an OperationRunner rebuilds the children directly.
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);

                    try
                    {
                        // The group is cleared after the fetch and before the items are added.
                        List<TreeItem> workspaceTreeItems = PopulateInBackground(workspaceGroupItem, new SubProgressMonitor(monitor, 80));
                        workspaceTreeItems.Sort(new TreeItemComparator());
                        workspaceGroupItem.Clear();
                        foreach (TreeItem treeItem in workspaceTreeItems)
                        {
                            workspaceGroupItem.Add(treeItem);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                }, new object(), null);
            }
        }

        /**
         * Workspace Groups Refreshed event handler.
         */
        private void WorkspaceGroups_Refreshed(object sender, EventArgs e)
        {
            // Same pattern as WorkspaceGroup_Refreshed, applied to the whole tree. rootItem is
            // locked, and a TreeView sender that shows rootItem gets a placeholder root filled by
            // a PendingChildrenComputer on its dispatcher.
            lock (this.rootItem)
            {
                if (sender is TreeView)
                {
                    TreeView treeView = sender as TreeView;
                    if (!ContainsRootItem(treeView))
                    {
                        return;
                    }
                    PendingChildrenComputer computer = new PendingChildrenComputer(treeView.Dispatcher);
                    computer.ChildrenProviders += PopulateInBackground;
                    RTCTrace.Msg(TraceLevel.Info, "WorkspaceGroups_Refreshed : Clearing root item");
                    rootItem.Clear();
                    rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
                    RTCTrace.Msg(TraceLevel.Info, "WorkspaceGroups_Refreshed : Starting pending children computer");
                    computer.StartPendingChildrenComputation(rootItem, null);
                    return;
                }

                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_WORKSPACES, 100);

                    try
                    {
                        monitor.Worked(10);
                        // Here the root is cleared before the fetch, unlike in
                        // WorkspaceGroup_Refreshed, so the tree stays empty while
                        // PopulateInBackground runs.
                        rootItem.Clear();
                        List<TreeItem> repos = PopulateInBackground(rootItem, new SubProgressMonitor(monitor, 80));
                        repos.Sort(new TreeItemComparator());
                        foreach (TreeItem treeItem in repos)
                        {
                            rootItem.Add(treeItem);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                }, new object(), null);
            }
        }

        /**
         * Populates the list of children to the given parent in the background. This method is called when the tree requests
         * children for the a lazily populated node ( node with children == null).
         */
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            // Children provider for lazily populated nodes; it chooses what to build from the
            // parent's handle. A DummyHandle parent is the root and gets repository groups. An
            // ITeamRepository parent gets the full folder layout or the shell workspace list. The
            // AllWorkspacesDummyHandle folder gets workspace nodes, and a WorkspaceWorkingCopy
            // parent gets its components. Any other handle yields an empty list. Every result
            // except the root case is sorted at the end, including the folder list, so the
            // comparator's order wins.
            List<TreeItem> ret = new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
            try
            {
                monitor.Worked(10);
                Object parentHandle = parent.Handle;
                if (parentHandle is DummyHandle)
                {
                    // The root case refreshes every workspace in the registry (60 ticks) before
                    // rebuilding the groups. The same monitor is then handed to
                    // PopulateAllWorkspaceGroups, which begins its own work on it and returns an
                    // already sorted list.
                    registry.RefreshWorkspaces(new SubProgressMonitor(monitor, 60));
                    return PopulateAllWorkspaceGroups(monitor);
                }
                else if (parentHandle is ITeamRepository)
                {
                    // In the full layout, the repository's component data is refreshed first (40
                    // ticks), then the folders and containers are built (40 ticks).
                    if (populateComponentFolderData)
                    {
                        registry.RefreshComponentsForRepository(parentHandle as ITeamRepository, new SubProgressMonitor(monitor, 40));
                        // populate request for a repository workspace group which means populate all children of the repository including its ancillary items
                        List<TreeItem> streamComponents = this.PopulateWorkspacesAndComponentsForRepository( parent as ScmTreeItem, new SubProgressMonitor( monitor, 40 ) );
                        foreach (TreeItem ti in streamComponents)
                        {
                            ret.Add(ti);
                        }
                    }
                    else
                    {
                        // populate request for a repository "load..." node which means populate only the loadable items
                        List<TreeItem> workspaces = PopulateWorkspacesForRepositoryForShell(parent as ScmTreeItem, new SubProgressMonitor(monitor, 40));
                        foreach (TreeItem ti in workspaces)
                        {
                            ret.Add(ti);
                        }
                    }
                }
                else if (parentHandle == ScmTreeItem.AllWorkspacesDummyHandle)
                {
                    // refresh all workspaces data of a repository
                    List<WorkspaceWorkingCopy> rootWorkspaceElements = registry.RefreshWorkspacesForRepository(parent.Parent.Handle as ITeamRepository, new SubProgressMonitor(monitor, 40));
                    foreach (WorkspaceWorkingCopy ww in rootWorkspaceElements)
                    {
                        ScmTreeItem workspaceTreeItem = new ScmTreeItem(ww.DTO.Name, ScmTreeItemType.WORKSPACE, parent, ww);
                        workspaceTreeItem.Add(new UnresolvedChildrenPlaceholderItem(workspaceTreeItem));
                        ret.Add(workspaceTreeItem);
                    }
                }
                else if (parentHandle is WorkspaceWorkingCopy)
                {
                    // refresh all components data of a workspace
                    WorkspaceWorkingCopy workspace = parentHandle as WorkspaceWorkingCopy;
                    // The registry's current copy is used instead of the handle's copy; a
                    // workspace the registry no longer knows yields no children.
                    WorkspaceWorkingCopy refreshedWorkspace = registry.GetWorkspace(workspace);
                    if (refreshedWorkspace != null)
                    {
                        // The flat component list is fetched with its flag set to true and most of
                        // the budget (80 ticks). The hierarchy is then read with refresh false (20
                        // ticks).
                        List<ComponentWorkingCopy> cs = registry.GetComponentsForWorkspace(refreshedWorkspace, true, new SubProgressMonitor(monitor, 80));
                        List<IHierarchicalComponentWorkingCopy> streamComponents = registry.GetComponentHierarchyForWorkspace(refreshedWorkspace, false, new SubProgressMonitor(monitor, 20));
                        List<ScmTreeItem> treeComponents = CreateComponentTree(streamComponents, parent);
                        foreach (ScmTreeItem subTreeComponent in treeComponents)
                        {
                            ret.Add(subTreeComponent);
                        }

                        // Flat component items are added only when the hierarchy gave none, so
                        // a component never appears both in the hierarchy and in this flat list.
                        if (treeComponents.Count == 0 && cs.Count != 0)
                        {
                            foreach (ComponentWorkingCopy ww in cs)
                            {
                                ScmTreeItem subTreeItem = new ScmTreeItem(ww.DisplayName, ScmTreeItemType.COMPONENT, parent, ww);
                                // A flat component node gets the loaded icon only when the sync
                                // cache reports it loaded for this repository URI, workspace and
                                // component; otherwise it keeps its default icon.
                                if (syncCache != null && syncCache.IsLoadedComponent(ww.Repository.ConnectionInfo.RepositoryURI, ww.Parent.ItemId, ww.ItemId))
                                {
                                    subTreeItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                                }
                                ret.Add(subTreeItem);
                            }
                        }
                    }
                }
                ret.Sort(new TreeItemComparator());
                return ret;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds component nodes under parent through DataProviderUtil, with the third argument
        /// fixed to false, and returns the list of nodes built.
        /// </summary>
        private static List<ScmTreeItem> CreateComponentTree(List<IHierarchicalComponentWorkingCopy> componentWorkingCopies, TreeItem parent)
        {
            return DataProviderUtil.CreateComponentTree(componentWorkingCopies, parent, false);
        }

        /// <summary>
        /// The folder's handle is a ComponentFolderWorkingCopy for the repository and its current
        /// contributor. PopulateComponentsForFolder reads it back to list that contributor's
        /// components, and GetComponentFolder finds the folder by its type.
        /// </summary>
        private static TreeItem CreateComponentsFolder(TreeItem parent)
        {
            ITeamRepository repo = parent.Handle as ITeamRepository;
            Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo);
            ScmTreeItem newTreeItem = new ScmTreeItem(SCMUILibraryResources.My_Components, ScmTreeItemType.COMPONENT_FOLDER, parent, new ComponentFolderWorkingCopy(repo, contributor));
            newTreeItem.Clear();
            newTreeItem.Add(new UnresolvedChildrenPlaceholderItem(newTreeItem));

            return newTreeItem;
        }

        /// <summary>
        /// AllWorkspacesDummyHandle is the marker that AddWorkspace, PopulateInBackground and
        /// RepopulateWorkspace use to recognise this folder.
        /// </summary>
        private static TreeItem CreateAllRepoWorkspacesFolder(TreeItem parent)
        {
            ScmTreeItem allRepoWorkspacesNode = new ScmFolderOrQueryTreeItem(SCMUILibraryResources.My_Repository_Workspaces, ScmTreeItemType.WORKSPACE_GROUP, parent, ScmTreeItem.AllWorkspacesDummyHandle);
            allRepoWorkspacesNode.Clear();
            allRepoWorkspacesNode.Add(new UnresolvedChildrenPlaceholderItem(allRepoWorkspacesNode));

            return allRepoWorkspacesNode;
        }

        /// <summary>
        /// Each call replaces the static field, so getAllSourcecontrolQueriesFolder returns the
        /// folder built for the repository that was populated most recently.
        /// </summary>
        private static TreeItem CreateAllSourceControlQueriesFolder(TreeItem parent)
        {
            allSourceControlQueriesFolder = new ScmFolderOrQueryTreeItem(SCMUILibraryResources.My_Source_Control_Queries_Folder, ScmTreeItemType.SCM_QUERIES_FOLDER, parent, ScmTreeItem.MyScmQueriesContainerDummyHandle);
            allSourceControlQueriesFolder.Clear();
            allSourceControlQueriesFolder.Add(new UnresolvedChildrenPlaceholderItem(allSourceControlQueriesFolder));

            return allSourceControlQueriesFolder;
        }

        private static TreeItem CreateAllSuspendedChangeSetsFolder(TreeItem parent)
        {
            mySuspendedChangeSetsFolder = new ScmFolderOrQueryTreeItem(SCMUILibraryResources.My_Suspended_Change_Sets_Folder, ScmTreeItemType.SCM_SUSPENDED_CS_FOLDER, parent, ScmTreeItem.MySuspendedChangeSetsDummyHandle);
            mySuspendedChangeSetsFolder.Clear();
            mySuspendedChangeSetsFolder.Add(new UnresolvedChildrenPlaceholderItem(mySuspendedChangeSetsFolder));

            return mySuspendedChangeSetsFolder;
        }

        public static TreeItem getAllSourcecontrolQueriesFolder()
        {
            return allSourceControlQueriesFolder;
        }

        public static TreeItem GetMySuspendedChangesetsFolder()
        {
            return mySuspendedChangeSetsFolder;
        }

        /**
         * This method will populate the components owned by the current user for the given component folder tree item
         */
        public static List<TreeItem> PopulateComponentsForFolder(ScmTreeItem parentItem, IProgressMonitor monitor)
        {
            // Lists the components the registry records for the current contributor of the
            // folder's repository. Each becomes a component node with the component icon, an
            // ownership overlay and its name with visibility. A node whose handle is not a
            // ComponentFolderWorkingCopy, or has no repository, yields an empty list. Ticks: 10,
            // then 80 for the fetch, then 10.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 120);
            try
            {
                monitor.Worked(10);
                List<TreeItem> ret = new List<TreeItem>();
                ComponentFolderWorkingCopy folderWC = parentItem.Handle as ComponentFolderWorkingCopy;
                if (folderWC != null)
                {
                    ITeamRepository repo = folderWC.Repository;
                    if (repo != null)
                    {
                        List<ComponentWorkingCopy> myOwnedComponents = registry.GetComponentsForContributor( repo, new SubProgressMonitor( monitor, 80 ) );
                        foreach (ComponentWorkingCopy wc in myOwnedComponents)
                        {
                            ScmTreeItem newTreeItem = new ScmTreeItem(wc.DisplayNameWithVisibility, ScmTreeItemType.COMPONENT, parentItem, wc);
                            newTreeItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                            newTreeItem.Overlay2 = ScmTreeItemUtil.GetIconUri("mycompnt_ovr.gif");
                            newTreeItem.SetTooltip();
                            ret.Add(newTreeItem);
                        }
                    }
                }
                ret.Sort(new TreeItemComparator());
                return ret;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /**
         * Component Created event handler.
         */
        private void Component_Created(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null && !e.optionalEditorContext)
            {
                // Runs only when the event names a workspace and has optionalEditorContext unset.
                // That workspace's stored component list is replaced by the event's hierarchy, and
                // its nodes are repopulated without a registry refresh. The created components go
                // to the components folder in every case.
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    // The working copy stays locked while its components are replaced and the
                    // repopulation is started.
                    lock (workspace)
                    {
                        registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                        PopulateChildrenComponentsInBackground(workspace, false);
                    }
                }
            }

            // Also, For CREATE of Component, always update component cache ( which is used by the wizard to display
            // component names in the wizard )
            AddNewComponentsToFolder(e.repository, e.components);
        }

        /// <summary>
        /// Keeps only the components owned by the current contributor: of three created components
        /// of which one is the user's, only that one joins the registry's contributor list. The
        /// folder is then emptied and rebuilt from the registry in the background. Without a
        /// components folder, as in the shell layout, only the registry changes.
        /// </summary>
        private void AddNewComponentsToFolder(ITeamRepository repository, List<ComponentWorkingCopy> comps)
        {
            List<ComponentWorkingCopy> newComps = new List<ComponentWorkingCopy>();
            Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
            foreach (ComponentWorkingCopy comp in comps)
            {
                if (comp.OwnerId.Equals(currentUser.ItemId))
                {
                    newComps.Add(comp);
                }
            }
            registry.AddComponentsForContributor(repository, newComps);
            ScmTreeItem folderItem = GetComponentFolder(repository);
            if (folderItem != null)
            {
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                // Full refresh all in folder.
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_STREAMS, 100);

                    try
                    {
                        // Clear comes before the fetch, so the folder stays empty until the
                        // rebuilt list is added.
                        folderItem.Clear();
                        List<TreeItem> repos = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                        repos.Sort(new TreeItemComparator());
                        foreach (TreeItem treeItem in repos)
                        {
                            folderItem.Add(treeItem);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                }, new object(), null);
            }
        }

        /**
         * Component Added event handler.
        */
        private void Component_Added(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    lock (workspace)
                    {
                        // The event's hierarchy is stored first, so the repopulation, which does
                        // not refresh, reads these components.
                        registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                        PopulateChildrenComponentsInBackground(workspace, false);
                    }
                }
            }
        }

        /**
         * Component Deleted event handler.
         */
        private void Component_Deleted(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    lock (workspace)
                    {
                        // When the event carries only ids there is no hierarchy to store, so the
                        // repopulation passes refresh true and the first matching node has the
                        // registry fetch again.
                        if (!e.IdsOnly)
                        {
                            registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                            PopulateChildrenComponentsInBackground(workspace, false);
                        }
                        else
                        {
                            PopulateChildrenComponentsInBackground(workspace, true);
                        }
                    }
                }
            }
        }

        /**
         * Component Updated event handler.
         */
        private void Component_Updated(object sender, ComponentOperationEventArgs e)
        {
            // Handles renames. The registry copies in all workspaces are updated, then
            // UpdateComponent renames and re-sorts each component's nodes. A null component list
            // does nothing.
            if (e.components != null)
            {
                registry.UpdateComponentsInAllWorkspaces(e.components);
                foreach (ComponentWorkingCopy component in e.components)
                {
                    UpdateComponent(e.repository, component);
                }
            }
        }

        /**
         * Component Hierarchy Changed event handler.
         */
        private void Component_HierarchyChanged(object sender, ComponentOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = registry.GetWorkspace(e.repository, e.workspace);
                if (workspace != null)
                {
                    lock (workspace)
                    {
                        registry.SetAllComponentsForWorkspace(workspace, e.componentsWithHierarchy);
                        PopulateChildrenComponentsInBackground(workspace, false);
                    }
                }
            }
        }

        /**
         * Perform a full refresh on a workspace (including components).
         */
        private void RefreshComponentsForWorkspace(object sender, WorkspaceOperationEventArgs e)
        {
            if (e.workspace != null)
            {
                WorkspaceWorkingCopy workspace = e.workspace;
                // Locks the event's working copy while the refresh is started. With refresh true,
                // the first matching node fetches new data.
                lock (workspace)
                {
                    PopulateChildrenComponentsInBackground(workspace, true);
                }
            }
        }

        /**
         * Asynchronously repopulate the components of the tree nodes showing the given workspace.  Typically this method
         * will be called after performing an action that changes the components in a workspace.
         */
        private void PopulateChildrenComponentsInBackground(WorkspaceWorkingCopy workspace, bool refresh)
        {
            // Finds every node below rootItem that shows the workspace and repopulates each one's
            // components in the background, locking each node in turn. Only the first node gets
            // the caller's refresh flag; it is cleared afterwards, so later nodes read the
            // hierarchy without another refresh. Each node gets 80 divided by the node count in
            // ticks, for example 4 ticks each for 20 nodes.
            List<ScmTreeItem> items = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(this.rootItem, workspace);
            if (items != null)
            {
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);

                    try
                    {
                        // The enumerator is advanced once before the do-while, so the body starts
                        // on the first node; the loop condition then moves to the next one.
                        IEnumerator<ScmTreeItem> ie = items.GetEnumerator();
                        ie.MoveNext();
                        do
                        {
                            if (ie.Current != null)
                            {
                                lock (ie.Current)
                                {
                                    PopulateChildrenComponentItems(ie.Current, refresh, new SubProgressMonitor(monitor, 80 / items.Count));
                                    refresh = false;
                                }
                            }
                        } while (ie.MoveNext());
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                }, new object(), null);
            }
        }

        /**
         * Ensure that the SCM explorer tree reflects the updated component name
         */
        private void UpdateComponent(ITeamRepository repository, ComponentWorkingCopy component)
        {
            // Walks rootItem's groups, skipping other repositories (compared with
            // RepositoryComparer) and including groups whose handle is not a repository. Inside
            // each child of a group, every node for the component's item id is renamed and then
            // removed and reinserted by its sort attribute, so its parent stays ordered.
            IEnumerator enumRep = this.rootItem.GetEnumerator();
            enumRep.Reset();
            while (enumRep.MoveNext())
            {
                Object o = enumRep.Current;
                ScmTreeItem item = o as ScmTreeItem;
                if (item != null)
                {
                    ITeamRepository repo = item.Handle as ITeamRepository;
                    if (repo == null || new RepositoryComparer().Equals(repo, repository))
                    {
                        IEnumerator<TreeItem> enumWs = item.GetEnumerator();
                        enumWs.Reset();
                        while (enumWs.MoveNext())
                        {
                            ScmTreeItem treeItem = enumWs.Current as ScmTreeItem;
                            if (treeItem != null)
                            {
                                var matchingChildItems = treeItem.FindAllChildComponentsMatchingId(component.ItemId);
                                foreach (ScmTreeItem childItem in matchingChildItems)
                                {
                                    if (childItem != null)
                                    {
                                        // Nodes found under the components folder get the name
                                        // with visibility; nodes found anywhere else get the plain
                                        // display name.
                                        if (treeItem.Handle is ComponentFolderWorkingCopy)
                                        {
                                            childItem.Name = component.DisplayNameWithVisibility;
                                            childItem.SetTooltip();
                                        }
                                        else
                                        {
                                            childItem.Name = component.DisplayName;
                                            childItem.SetTooltip();
                                        }
                                        var parent = childItem.Parent;
                                        parent.Remove(childItem);
                                        parent.InsertBySortAttribute(childItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /**
         * Component Access Changed event handler.
         */
        private void Component_AccessChanged(object sender, ChangeComponentAccessOperationEventArgs e)
        {
            // Updates the registry copies of the components in all workspaces and in all streams
            // of every connected project area. The current contributor's own list is updated for
            // the components that contributor owns. The components folder, if present, is then
            // rebuilt in the background from the registry; workspace nodes are not repopulated
            // here.
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

            components = e.components;
            registry.UpdateComponentsInAllWorkspaces(components);
            List<ProjectAreaWorkingCopy> pawcs = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            foreach (ProjectAreaWorkingCopy pawc in pawcs)
            {
                registry.UpdateComponentsInAllStreams(pawc, components);
            }

            Contributor currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.repository);
            foreach (ComponentWorkingCopy comp in e.components)
            {
                if (currentUser.ItemId.Equals(comp.OwnerId))
                {
                    registry.UpdateComponentForContributor(e.repository, comp);
                }
            }
            ScmTreeItem folderItem = GetComponentFolder(e.repository);
            if (folderItem != null)
            {
                OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                // Full refresh all in folder.
                runner.Run(delegate(object input, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);

                    try
                    {
                        monitor.Worked(10);
                        folderItem.Clear();
                        List<TreeItem> repos = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                        repos.Sort(new TreeItemComparator());
                        foreach (TreeItem treeItem in repos)
                        {
                            folderItem.Add(treeItem);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                }, new object(), null);
            }
        }

        /**
         * Change Component Ownership event handler.
         */
        private void Component_OwnerChanged(object sender, ChangeComponentOwnerOperationEventArgs e)
        {
            // Updates the registry copies as Component_AccessChanged does, then branches on the
            // current contributor. As new owner, the components join the contributor's list; as a
            // former owner, they leave it; otherwise nothing more happens. In both branches one
            // background job rebuilds the folder and refreshes and repopulates each workspace
            // holding these components. Without a components folder that job does not run.
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

            components = e.components;
            registry.UpdateComponentsInAllWorkspaces(components);
            List<ProjectAreaWorkingCopy> pawcs = ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            foreach (ProjectAreaWorkingCopy pawc in pawcs)
            {
                registry.UpdateComponentsInAllStreams(pawc, components);
            }

            // The workspaces are collected before the background job, one per distinct parent
            // workspace of the components.
            List<WorkspaceWorkingCopy> workspaces = GetWorkspacesForComponents(e.repository, components);
            var currentUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(e.repository);
            if (currentUser.ItemId.Equals(e.newOwnerId))
            {
                registry.AddComponentsForContributor(e.repository, components);
                ScmTreeItem folderItem = GetComponentFolder(e.repository);
                if (folderItem != null)
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    // Full refresh all in folder.
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);

                        try
                        {
                            monitor.Worked(10);
                            folderItem.Clear();
                            List<TreeItem> repos = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                            repos.Sort(new TreeItemComparator());
                            foreach (TreeItem treeItem in repos)
                            {
                                folderItem.Add(treeItem);
                            }
                            // Each workspace gets 20 divided by the workspace count in ticks for
                            // its registry refresh, and each of its nodes gets 20 divided by the
                            // node count; 2 workspaces get 10 ticks each. The per-node call takes
                            // the node's own lock inside the workspace lock.
                            foreach (WorkspaceWorkingCopy workspace in workspaces)
                            {
                                registry.RefreshComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 20 / workspaces.Count));
                                lock (workspace)
                                {
                                    List<ScmTreeItem> workspaceTreeItems = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(this.rootItem, workspace);

                                    foreach (ScmTreeItem workspaceTreeItem in workspaceTreeItems)
                                    {
                                        PopulateChildrenComponentItems( workspaceTreeItem, new SubProgressMonitor( monitor, 20 / workspaceTreeItems.Count ) );
                                    }
                                }
                            }
                            return null;
                        }
                        finally
                        {
                            monitor.Worked(10);
                            monitor.Done();
                        }
                    }, new object(), null);
                }
            }
            else if (e.oldOwnerIds.ContainsValue(currentUser.ItemId))
            {
                // A former owner is anyone whose id appears as a value in oldOwnerIds, so the user
                // lands in this branch even if only one of the components was theirs. All the
                // event's components are then removed from the contributor's list.
                registry.RemoveComponentsForContributor(e.repository, components);
                ScmTreeItem folderItem = GetComponentFolder(e.repository);
                if (folderItem != null)
                {
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    // Full refresh all in folder.
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);

                        try
                        {
                            monitor.Worked(10);
                            folderItem.Clear();
                            List<TreeItem> repos = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));
                            repos.Sort(new TreeItemComparator());
                            foreach (TreeItem treeItem in repos)
                            {
                                folderItem.Add(treeItem);
                            }

                            foreach (WorkspaceWorkingCopy workspace in workspaces)
                            {
                                registry.RefreshComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 20 / workspaces.Count));
                                lock (workspace)
                                {
                                    List<ScmTreeItem> workspaceTreeItems = ScmTreeItemUtil.FindWorkspaceInMyWorkspaces(this.rootItem, workspace);

                                    foreach (ScmTreeItem workspaceTreeItem in workspaceTreeItems)
                                    {
                                        PopulateChildrenComponentItems( workspaceTreeItem, new SubProgressMonitor( monitor, 20 / workspaceTreeItems.Count ) );
                                    }
                                }
                            }
                            return null;
                        }
                        finally
                        {
                            monitor.Worked(10);
                            monitor.Done();
                        }
                    }, new object(), null);
                }
            }
        }

        /// <summary>
        /// Builds one working copy per distinct parent workspace of the given components.
        /// Components without a parent are skipped, and so are working copies whose DTO is null.
        /// Duplicates are detected by DTO item id, so components in workspaces A, A and B give [A,
        /// B].
        /// </summary>
        private List<WorkspaceWorkingCopy> GetWorkspacesForComponents(ITeamRepository repository, List<ComponentWorkingCopy> selectedComponents)
        {
            List<WorkspaceWorkingCopy> ret = new List<WorkspaceWorkingCopy>();
            foreach (ComponentWorkingCopy component in selectedComponents)
            {
                if (component.Parent != null)
                {
                    WorkspaceWorkingCopy workspace = new WorkspaceWorkingCopy(repository, component.Parent);
                    if (workspace.DTO != null && !ret.Exists(delegate(WorkspaceWorkingCopy listWorkspace)
                    { return listWorkspace.DTO.ItemId == workspace.DTO.ItemId; }))
                    {
                        ret.Add(workspace);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first child with a ComponentFolderWorkingCopy handle under the group whose
        /// repository matches by RepositoryComparer. It returns null when the repository has no
        /// group here or its group has no such folder.
        /// </summary>
        private ScmTreeItem GetComponentFolder(ITeamRepository repository)
        {

            IEnumerator<TreeItem> enumRep = this.rootItem.GetEnumerator();
            enumRep.Reset();
            while (enumRep.MoveNext())
            {
                ScmTreeItem repoAncestor = enumRep.Current as ScmTreeItem;
                if (repoAncestor != null)
                {
                    ITeamRepository repo = repoAncestor.Handle as ITeamRepository;
                    if (repo != null && new RepositoryComparer().Equals(repository, repo))
                    {
                        IEnumerator<TreeItem> enumFolder = repoAncestor.GetEnumerator();
                        while (enumFolder.MoveNext())
                        {
                            if (enumFolder.Current.Handle is ComponentFolderWorkingCopy)
                            {
                                return enumFolder.Current as ScmTreeItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Redecorates every registry workspace that FindWorkspaceTreeItem finds a node for. The
        /// workspace name is recomputed with its loaded suffix. Each component node gets the loaded
        /// icon when the event lists its repository URI, workspace id and component id, and the
        /// unloaded icon otherwise. The event's list therefore acts as the complete loaded set.
        /// </summary>
        private void Components_LoadedUnloaded(object sender, SyncEventsMediator.LoadedComponentsEventArgs e)
        {
            List<WorkspaceWorkingCopy> workspaces = registry.GetWorkspaces();
            List<LoadedComponent> loadedComponents = e.LoadedComponents;

            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                // The budget is two ticks per workspace plus four: 3 workspaces give 10. Each
                // found workspace reports 2 ticks directly and hands 1 tick each to the component
                // fetch and the name computation; 2 more are reported at the end.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, workspaces.Count * 2 + 4);

                try
                {
                    foreach (WorkspaceWorkingCopy workspace in workspaces)
                    {
                        ScmTreeItem workspaceItem = FindWorkspaceTreeItem(workspace.DTO.ItemId);
                        if (workspaceItem != null)
                        {
                            monitor.Worked(2);
                            {
                                List<ComponentWorkingCopy> comps = registry.GetComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 1));
                                workspaceItem.Name = GetDisplayNameForWorkspace(workspace, new SubProgressMonitor(monitor, 1));
                                foreach (ComponentWorkingCopy comp in comps)
                                {
                                    // loaded is computed per component and does not depend on the
                                    // node being decorated, so every node of the component gets
                                    // the same icon.
                                    bool loaded = false;
                                    var components = workspaceItem.FindAllChildComponentsMatchingId(comp.ItemId);
                                    foreach (ScmTreeItem componentItem in components)
                                    {
                                        if (componentItem != null)
                                        {
                                            foreach (LoadedComponent loadedComponent in loadedComponents)
                                            {
                                                String loadedWorkspaceItemId = loadedComponent.workspaceItemId;
                                                String loadedComponentItemId = loadedComponent.componentItemId;
                                                if (workspace.DTO.ItemId.Equals(loadedWorkspaceItemId) &&
                                                    workspace.Parent.ConnectionInfo.RepositoryURI.Equals(loadedComponent.repositoryUrl) &&
                                                    comp.ItemId.Equals(loadedComponentItemId))
                                                {
                                                    loaded = true;
                                                    break;
                                                }
                                            }
                                            if (loaded)
                                            {
                                                componentItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                                            }
                                            else
                                            {
                                                componentItem.Icon = ScmTreeItemUtil.GetIconUri("compont_unld_obj.gif");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }
                finally
                {
                    monitor.Worked(2);
                    monitor.Done();
                }
            }, new object(), null);
        }

        /// <summary>
        /// Strips the loaded suffix that GetDisplayNameForWorkspace adds, including the space
        /// before it. For Dev, a space and SOME_COMPONENTS_LOADED, IndexOf finds the marker at 4
        /// and Substring(0, 3) returns Dev. The partial marker is tested first, and a name with
        /// neither marker is returned unchanged.
        /// </summary>
        private String GetWorkspaceName(String name)
        {
            String workspaceName = name;
            if (workspaceName.Contains(SCMUILibraryResources.SOME_COMPONENTS_LOADED))
            {
                workspaceName = name.Substring(0, name.IndexOf(SCMUILibraryResources.SOME_COMPONENTS_LOADED) - 1);
            }
            else if (workspaceName.Contains(SCMUILibraryResources.WORKSPACE_LOADED))
            {
                workspaceName = name.Substring(0, name.IndexOf(SCMUILibraryResources.WORKSPACE_LOADED) - 1);
            }
            return workspaceName;
        }

        /// <summary>
        /// Returns the workspace's DTO name with a suffix for its loaded state. The partial suffix
        /// applies when only some of the registry's components are loaded, the full suffix when the
        /// workspace is otherwise loaded, and no suffix when it is not loaded. The component list
        /// is fetched for 80 ticks even when the workspace turns out not to be loaded.
        /// </summary>
        private String GetDisplayNameForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.RENAME, 100);
            try
            {
                List<ComponentWorkingCopy> comps = registry.GetComponentsForWorkspace(workspace, new SubProgressMonitor(monitor, 80));
                List<String> allCompArray = new List<String>();
                bool loadedWorkspace = syncCache.IsWorkspaceLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId);
                String name = workspace.DTO.Name;
                if (loadedWorkspace)
                {
                    foreach (ComponentWorkingCopy comp in comps)
                    {
                        allCompArray.Add(comp.ItemId);
                    }
                    bool partialWorkspace = syncCache.IsWorkspacePartiallyLoaded(workspace.Parent.ConnectionInfo.RepositoryURI, workspace.DTO.ItemId, allCompArray);
                    if (partialWorkspace)
                    {
                        name = name + " " + SCMUILibraryResources.SOME_COMPONENTS_LOADED;
                    }
                    else
                    {
                        name = name + " " + SCMUILibraryResources.WORKSPACE_LOADED;
                    }
                }
                return name;
            }
            finally
            {
                monitor.Done();
            }
        }

        // Simply repopulate the workspace ( based on the registry - the cache and the local config data ) and return the data
        public static List<TreeItem> RepopulateWorkspace(ScmTreeItem myWorkspaceTreeItem, IProgressMonitor monitor)
        {

            // Clears the node and rebuilds its components straight from the registry. The registry
            // is asked to refresh unless the node sits in the AllWorkspacesDummyHandle folder; a
            // shell-layout node directly under a repository gets refresh true.
            bool refresh = myWorkspaceTreeItem.Parent.Handle != ScmTreeItem.AllWorkspacesDummyHandle ? true : false;
            List<IHierarchicalComponentWorkingCopy> streamComponents = registry.GetComponentHierarchyForWorkspace((WorkspaceWorkingCopy)myWorkspaceTreeItem.Handle, refresh, monitor);
            List<TreeItem> ret = new List<TreeItem>();
            myWorkspaceTreeItem.Clear();
            // The returned list is read back from the node's children after CreateComponentTree,
            // not from that call's result, and then sorted.
            CreateComponentTree(streamComponents, myWorkspaceTreeItem);
            foreach (TreeItem ti in myWorkspaceTreeItem)
            {
                ret.Add(ti);
            }
            ret.Sort(new TreeItemComparator());
            return ret;
        }

        /// <summary>
        /// Only an update carrying a new name is handled. Each group whose repository id matches
        /// the baseline's, or whose handle is not a repository, has its component nodes and
        /// baseline nodes renamed through ScmTreeItemUtil and BaselineDataProvider.
        /// </summary>
        private void Baseline_Updated(object sender, BaselineUpdateArgs e)
        {
            if (e.NewName != null)
            {
                IEnumerator enumRep = this.rootItem.GetEnumerator();
                enumRep.Reset();
                while (enumRep.MoveNext())
                {
                    Object o = enumRep.Current;
                    ScmTreeItem item = o as ScmTreeItem;
                    if (item != null)
                    {
                        ITeamRepository repo = item.Handle as ITeamRepository;
                        BaselineDTO baseline = e.BaselineDTO;
                        if (repo == null || baseline.RepositoryId.Equals(repo.RepositoryId))
                        {
                            ScmTreeItemUtil.UpdateComponentsWithBaseline(item.GetEnumerator(), baseline, e.NewName);
                            BaselineDataProvider.DefaultInstance.UpdateBaselinesInTanView(item, baseline, e.NewName);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Searches only two levels, the top-level groups and their direct children, and returns
        /// the first child whose WorkspaceWorkingCopy has this item id, or null. Workspace nodes
        /// nested inside a folder under a group are not reached.
        /// </summary>
        public ScmTreeItem FindWorkspaceTreeItem(String itemId)
        {
            IEnumerator<TreeItem> enumTopLevel = this.rootItem.GetEnumerator();
            enumTopLevel.Reset();
            while (enumTopLevel.MoveNext())
            {
                TreeItem repositoryItem = enumTopLevel.Current as ScmTreeItem;
                if (repositoryItem != null)
                {
                    IEnumerator<TreeItem> enumSecondLevel = repositoryItem.GetEnumerator();
                    while (enumSecondLevel.MoveNext())
                    {
                        TreeItem myRoot = enumSecondLevel.Current;
                        ScmTreeItem myRootScmTreeItem = myRoot as ScmTreeItem;

                        if (myRootScmTreeItem != null && myRootScmTreeItem.Handle is WorkspaceWorkingCopy)
                        {
                            WorkspaceWorkingCopy myWorkspace = myRootScmTreeItem.Handle as WorkspaceWorkingCopy;
                            if (myWorkspace.DTO.ItemId.Equals(itemId))
                            {
                                return myRootScmTreeItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /**
         * Does the given tree view contain the provided tree item
         **/
        private bool ContainsRootItem(TreeView treeView)
        {
            // Compares references against the view's top-level Items only, so a view that shows
            // rootItem deeper down yields false.
            bool ret = false;
            foreach (Object item in treeView.Items)
            {
                if (item == this.rootItem)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /**
         * Shutdown the data provider, and remove any attached listeners
         */
        public void Cleanup()
        {
            // Detaches every handler from the mediators and unregisters the synchronization
            // helper. Call it once the tree is no longer shown, so the shared mediators stop
            // delivering events to this instance.
            RemoveSubscriptions();
            if (this.synchronizationHelper != null)
            {
                this.synchronizationHelper.UnregisterEvents();
            }
        }

        /// <summary>
        /// Redecorates component names for each workspace the event names, from both the source
        /// list (streams skipped) and the target list. Each entry is resolved to a repository by
        /// URL and then to the registry's working copy; an unknown repository or workspace is
        /// skipped. The budget is two ticks per entry, so 2 sources and 1 target give 6.
        /// </summary>
        private void Components_DirtyBaseline(object sender, SyncEventsMediator.DirtyComponentsEventArgs e)
        {
            List<LoadedComponent> dirtyComponents = e.DirtyComponents;
            List<WorkspaceWrapper> dirtyWorkspaces = e.ComponentSourceList;
            List<TargetWorkspace> dirtyTargets = e.ComponentTargetList;

            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, (dirtyWorkspaces.Count + dirtyTargets.Count) * 2);

                try
                {
                    foreach (WorkspaceWrapper workspace in dirtyWorkspaces)
                    {
                        if (!workspace.IsStream)
                        {
                            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.RepositoryURL);
                            if (repository != null)
                            {
                                WorkspaceWorkingCopy workingCopy = registry.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspace.ItemId);
                                if (workingCopy != null)
                                {
                                    HandleComponentBaselineDecoration(workingCopy, dirtyComponents, new SubProgressMonitor(monitor, 2));
                                }
                            }
                        }
                    }
                    foreach (TargetWorkspace target in dirtyTargets)
                    {
                        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(target.RepositoryUrl);
                        if (repository != null)
                        {
                            WorkspaceWorkingCopy workingCopy = registry.GetWorkspace(repository.ConnectionInfo.RepositoryURI, target.WorkspaceItemId);
                            if (workingCopy != null)
                            {
                                HandleComponentBaselineDecoration(workingCopy, dirtyComponents, new SubProgressMonitor(monitor, 2));
                            }
                        }
                    }
                    return null;
                }
                finally
                {
                    monitor.Worked(2);
                    monitor.Done();
                }
            }, new object(), null);
        }

        /// <summary>
        /// For each registry component of the workspace, every matching node under the workspace's
        /// node gets the non-dirty baseline format. It gets the dirty format instead when the dirty
        /// list has an entry with this workspace id, component id and repository URI, and the
        /// working copy's IsAtBaseline is set to match. Null inputs, or a workspace without a node
        /// from FindWorkspaceTreeItem, return without any change.
        /// </summary>
        private void HandleComponentBaselineDecoration(WorkspaceWorkingCopy workingCopy, List<LoadedComponent> dirtyComponents, IProgressMonitor monitor)
        {
            if (workingCopy == null || workingCopy.DTO == null || dirtyComponents == null)
            {
                return;
            }
            ScmTreeItem workspaceItem = FindWorkspaceTreeItem(workingCopy.DTO.ItemId);
            if (workspaceItem == null)
            {
                return;
            }
            List<ComponentWorkingCopy> comps = registry.GetComponentsForWorkspace(workingCopy, new SubProgressMonitor(monitor, 1));
            if (comps == null)
            {
                return;
            }
            foreach (ComponentWorkingCopy comp in comps)
            {
                String name = String.Format(ScmCommonConstants.ComponentNonDirtyBaselineFormat, comp.Name, comp.BaselineId, comp.BaselineName, '\u200E');
                var components = workspaceItem.FindAllChildComponentsMatchingId(comp.ItemId);
                foreach (ScmTreeItem componentItem in components)
                {
                    // IsAtBaseline is written only inside the node loop, so a component with no
                    // node keeps its previous value.
                    comp.IsAtBaseline = true;
                    // The dirty check depends only on the workspace and the component, so every
                    // node of the component gets the same name.
                    if (dirtyComponents.Exists(delegate(LoadedComponent dirtyComp)
                    { return dirtyComp.workspaceItemId == workingCopy.DTO.ItemId && dirtyComp.componentItemId == comp.ItemId && dirtyComp.repositoryUrl == workingCopy.Parent.ConnectionInfo.RepositoryURI; }))
                    {
                        name = String.Format(ScmCommonConstants.ComponentDirtyBaselineFormat, comp.Name, comp.BaselineId, comp.BaselineName, '\u200E');
                        comp.IsAtBaseline = false;
                    }
                    componentItem.Name = name;
                    componentItem.SetTooltip();
                }
            }
        }
    }
}
