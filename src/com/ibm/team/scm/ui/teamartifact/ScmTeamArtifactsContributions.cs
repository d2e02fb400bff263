/*
 * Connects a Team Artifacts tree view to source control data. The constructor subscribes this
 * object's handlers to shared mediator singletons for node expansion, double click, context menu,
 * delete key, drag, drop, project-area disconnect and logout, domain changes and tree loads.
 * Expansion handlers take a progress monitor and return child TreeItems built by data providers:
 * one MWDataProvider for My Workspaces, created on first use, one SandboxDataProvider, and one
 * StreamDataProvider per project area, kept in streamDataProviders. The active flag follows SCM
 * domain events and gates the root-level expansions and tree loads. Domain and project-area events
 * build or tear down the root nodes and the cached providers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.Container;
using com.ibm.team.scm.ui.teamartifact.baseline;
using com.ibm.team.scm.ui.teamartifact.changeset;
using com.ibm.team.scm.ui.teamartifact.component;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.scm.ui.teamartifact.snapshot;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.scm.ui.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.teamartifact
{

    class ScmTeamArtifactsContributions
    {
        /// <summary>
        /// Provider behind the My Workspaces node. It stays null until the first expansion of that
        /// node creates it under dataLock, and it is set back to null after Cleanup when the SCM
        /// domain is removed, so the next expansion builds a new one.
        /// </summary>
        private MWDataProvider data;
        /// <summary>
        /// Created once with this object and never reassigned here; every sandbox root expansion
        /// reuses it and only points it at the current root item.
        /// </summary>
        private SandboxDataProvider sandboxData = new SandboxDataProvider();
        /// <summary>
        /// Guards both the lazy creation of data and the call that populates workspace groups, so
        /// two overlapping My Workspaces expansions cannot each create a provider.
        /// </summary>
        private object dataLock = new Object();

        /// <summary>
        /// One stream provider per project area. Entries are added on the first project-area
        /// expansion or when the SCM domain is added. They are removed, after RemoveSubscriptions,
        /// on disconnect, logout or SCM domain removal. The project-area handlers lock this
        /// dictionary around the check and insert.
        /// </summary>
        private Dictionary<ProjectAreaWorkingCopy, StreamDataProvider> streamDataProviders = new Dictionary<ProjectAreaWorkingCopy, StreamDataProvider>();

        /// <summary>
        /// Root node for My Workspaces. It is created lazily by UpdateMyWorkspacesRootInTAN and the
        /// same instance is added again on later tree loads until SCM becomes inactive, which sets
        /// it to null.
        /// </summary>
        private TreeItem MyWorkspaceItem;
        /// <summary>
        /// Root node for the sandbox history, kept the same way as MyWorkspaceItem by
        /// UpdateSandboxHistoryRootInTAN.
        /// </summary>
        private TreeItem SandboxRootItem;
        /// <summary>
        /// Starts true. Domain_Added and Domain_Removed set it from "SCM" domain events. While it
        /// is false, the project-area, My Workspaces and sandbox root expansions return empty lists
        /// and tree loads remove the root nodes.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// Placeholder handle objects given to the two root TATreeItems. Each is created once, so a
        /// recreated root item gets the same handle instance.
        /// </summary>
        private DummyHandle myWorkspacesDummyHandle = new DummyHandle();
        private DummyHandle sandboxRootDummyHandle = new DummyHandle();

        /// <summary>
        /// Subscribes every handler to the shared mediators. Only the drop handler is static; all
        /// the others use this object's state.
        /// </summary>
        internal ScmTeamArtifactsContributions()
        {
            // These two delegates, like the two expansion delegates below, return the child list
            // for a parent computed under a progress monitor.
            ProcessUIEventMediator.DefaultInstance.MyWorkspacesNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifactsUI_MyWorkspacesNodeExpanded);
            ProcessUIEventMediator.DefaultInstance.SandboxRootExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifactsUI_SandboxRootExpanded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += new MouseButtonEventHandler(TeamArtifacts_NodeDoubleClicked);
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += new ContextMenuEventHandler(TeamArtifacts_ContextMenuOpening);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDeleteKeyClicked += new KeyEventHandler(TeamArtifacts_NodeDeleteKeyClicked);

            // Project-area nodes and all other team artifact nodes have separate expansion
            // handlers.
            ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifacts_ProjectAreaNodeExpanded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground(TeamArtifacts_TeamArtifactNodeExpanded);

            // Disconnect and logout both drop the per-project-area provider state.
            ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Disconnected);
            ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Loggedout);

            // Domain updates only flip the active flag; the tree-level domain events below change
            // the nodes.
            DomainUpdateEventMediator.DefaultInstance.DomainAdded += new EventHandler<DomainUpdateEventArgs>(Domain_Added);
            DomainUpdateEventMediator.DefaultInstance.DomainRemoved += new EventHandler<DomainUpdateEventArgs>(Domain_Removed);

            // Tree loads and tree-level domain switches add or remove the root and Streams nodes.
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsLoaded += new EventHandler<TreeLoadedEventArgs>(TeamArtifacts_Loaded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsDomainAdded += new EventHandler<TeamArtifactsDomainChangeArgs>(TeamArtifacts_DomainAdded);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsDomainRemoved += new EventHandler<TeamArtifactsDomainChangeArgs>(TeamArtifacts_DomainRemoved);
            ProcessUIEventMediator.DefaultInstance.OnDragTreeViewItem += new MouseEventHandler(TeamArtifacts_OnDragSCMTreeItem);
            // Drops arrive through DragDropServiceUtil rather than the tree mediator.
            DragDropServiceUtil.DefaultInstance.RTCDropEvent += new EventHandler<RTCDragEventArgs>(DefaultInstance_DropOnPC);
        }

        #region HandlerBools

        /// <summary>
        /// Double click handler for the TreeView
        /// The item double clicked is determined and certain actions are taken
        /// If the item is a sandbox history item of type sandbox, this handler attempts to make the clicked sandbox the active one
        /// </summary>

        private void TeamArtifacts_NodeDoubleClicked(object sender, RoutedEventArgs e)
        {
            // Hard cast: a double click routed from a source other than a TreeView throws
            // InvalidCastException.
            TreeView treeView = (TreeView)e.Source;
            // Acts on the current selection rather than the element under the mouse. The as-cast
            // yields null for selections that are not TreeItems.
            TreeItem clickedItem = treeView.SelectedItem as TreeItem;

            if (clickedItem == null)
            {
                // if we're just scrolling, nothing more for us to do
                return;
            }
            // Locks the selected item, the same kind of per-item lock the project-area handlers
            // take on their parent node.
            lock (clickedItem)
            {


                // Only history items of type SANDBOX respond. For every other item e.Handled stays
                // false and the event keeps routing.
                if (clickedItem is SandboxHistoryTreeItem && ((SandboxHistoryTreeItem)clickedItem).Type == SandboxHistoryTreeItemType.SANDBOX)
                {
                    // Builds the set-current-sandbox handler around the tree view and runs it
                    // directly, passing this object as the argument.
                    SetSandboxCommandHandler handler = new SetSandboxCommandHandler(
                        treeView, SandboxHistoryCommonCommands.SetCurrentSandbox);
                    handler.ExecuteCommandExplicitly(this);
                    // Marks the event handled so it stops routing once the sandbox switch has been
                    // requested.
                    e.Handled = true;
                }
            }
        }

        #endregion

        #region NodeExpanded

        /// <summary>
        /// This handler expands the associated Project Area node in the TreeView 
        /// This function handles the expansion of the StreamDataProvider if the project 
        /// area node is associated with a projectAreaWorkingCopy
        /// </summary>

        private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // With the SCM domain inactive, a project area expands with no Streams node.
            if (!active)
            {
                return new List<TreeItem>();
            }

            // Allots 10 units: 1 at the start, 8 passed to a new provider's constructor and 1 in
            // the finally block. When a cached provider is reused, only 2 of the 10 units are
            // reported before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.FETCHING_STREAMS, 10);
            List<TreeItem> newChildren = new List<TreeItem>();

            // The finally block completes the monitor even if a provider throws, and the exception
            // still propagates to the caller.
            try
            {
                monitor.Worked(1);

                // Parents that are not TATreeItems, or whose handle is not a project area, produce
                // an empty child list.
                if (parent is TATreeItem)
                {
                    TATreeItem curParent = (TATreeItem)parent;
                    ProjectAreaWorkingCopy pa = null;
                    object handle = curParent.Handle;
                    if (handle is ProjectAreaWorkingCopy)
                    {
                        pa = handle as ProjectAreaWorkingCopy;
                        StreamDataProvider provider = null;
                        // Locks are taken in the order parent item, then dictionary, then
                        // provider. AddStreamsToProjectAreaNode and
                        // RemoveStreamsFromProjectAreaNode take their item and the dictionary in
                        // the same order.
                        lock (curParent)
                        {
                            lock (streamDataProviders)
                            {
                                // On the first expansion of a project area, a provider is created,
                                // cached and its root stream item's parent is registered as that
                                // project area's root with ContainerDataProvider.
                                if (!streamDataProviders.ContainsKey(pa))
                                {
                                    provider = new StreamDataProvider(curParent, new SubProgressMonitor(monitor, 8));
                                    streamDataProviders.Add(pa, provider);
                                    ContainerDataProvider.DefaultInstance.setRootItemForPA(pa, provider.GetRootStreamItem().Parent);
                                }
                                else
                                {
                                    // Later expansions reuse the cached provider instead of
                                    // building a second one for the same project area.
                                    provider = streamDataProviders[pa];
                                }
                            }
                            if(provider != null)
                            {
                                lock (provider)
                                {
                                    // Streams are repopulated against the parent on every
                                    // expansion, and the provider's root stream item is returned
                                    // as the only child.
                                    provider.PopulateStreams(curParent);
                                    newChildren.Add(provider.GetRootStreamItem());
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Reports the last unit before closing the monitor.
                monitor.Worked(1);
                ProgressMonitorUtil.Done(monitor);
            }
            return newChildren;
        }

        /// <summary>
        /// This handler expands the MyWorkspace node in the TreeView.
        ///  Populates the data for and initializes the MWDataProvider for the my workspace node.
        /// </summary>
        private List<TreeItem> TeamArtifactsUI_MyWorkspacesNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // Same SCM gate as the project-area handler: nothing appears under My Workspaces while
            // the domain is inactive.
            if (!active)
            {
                return new List<TreeItem>();
            }


            // Allots 120 units as 10 + 50 + 50 + 10. The middle 50 go either to the new provider's
            // constructor or to the explicit Worked(50), so the total is 120 on both paths.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.COMPUTING_CHILDREN, 120);
            List<TreeItem> newChildren = new List<TreeItem>();

            try
            {
                monitor.Worked(10);
                if (parent is TATreeItem)
                {
                    TATreeItem curParent = (TATreeItem)parent;

                    // Held across both creation and population, so a second expansion waits for
                    // the first provider to be fully built.
                    lock (dataLock)
                    {
                        // First expansion only: the provider is built against this parent and
                        // consumes 50 units.
                        if (data == null)
                        {
                            // initialize the data
                            data = new MWDataProvider(curParent, new SubProgressMonitor(monitor, 50));
                        }
                        else
                        {
                            monitor.Worked(50);
                        }
                        if (data != null)
                        {
                            // The workspace groups returned by the provider become the node's
                            // children, replacing the empty list.
                            newChildren = data.PopulateAllWorkspaceGroups(new SubProgressMonitor(monitor, 50));
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }

            return newChildren;
        }

        /// <summary>
        /// Expand handler for the sandbox root. The children are computed by the SandboxDataProvider.
        /// Sets the SandboxRoot in SandboxDataProvider.
        /// </summary>
        private List<TreeItem> TeamArtifactsUI_SandboxRootExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            // The sandbox history shows nothing while SCM is inactive.
            if (!active)
            {
                return new List<TreeItem>();
            }
            // Allots 120 units but reports 10 + 50 + 10 = 70. Done closes the monitor either way.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.COMPUTING_CHILDREN, 120);
            List<TreeItem> results = new List<TreeItem>();
            try
            {

                monitor.Worked(10);
                if (parent is TATreeItem)
                {
                    TATreeItem curParent = (TATreeItem)parent;
                    if (sandboxData != null)
                    {
                        // The root is set on every expansion because SandboxRootItem is replaced
                        // when SCM is deactivated and reactivated. Setting it before populating
                        // means the history is built under the current root.
                        sandboxData.SetSandboxRoot(curParent);
                        results = sandboxData.PopulateSandboxHistoryTree(new SubProgressMonitor(monitor, 50));
                    }
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
            return results;

        }

        /// <summary>
        /// Expansion for every other team artifact node. It dispatches on the parent's Handle,
        /// using type tests for working copies and wrappers and reference equality for the
        /// ScmTreeItem dummy handles, and delegates to the matching provider. A parent that matches
        /// no branch gets an empty list. Unlike the root handlers, it does not check active.
        /// </summary>
        private List<TreeItem> TeamArtifacts_TeamArtifactNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> newChildren = new List<TreeItem>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.COMPUTING_CHILDREN, 120);
            try
            {
                // Of the 120 units, 10 are reported here and 10 in finally; each branch passes the
                // middle share to its provider.
                monitor.Worked(10);

                if (parent is ScmTreeItem)
                {
                    ScmTreeItem curParent = (ScmTreeItem)parent;
                    // A stream's children come from its project area's provider. A stream with no
                    // parent project area returns an empty list, and the finally block still
                    // completes the monitor.
                    if (curParent.Handle is StreamWorkingCopy)
                    {
                        ProjectAreaWorkingCopy pa = (curParent.Handle as StreamWorkingCopy).ParentProjectArea;
                        if (pa == null)
                        {
                            return newChildren;
                        }

                        StreamDataProvider provider = null;
                        // Cached path: 10 + 10 + 90 + 10 = 120 units. Otherwise a provider is
                        // built around a new, detached TATreeItem for the project area, consuming
                        // 10 units, and it is not added to the cache.
                        if (streamDataProviders.ContainsKey(pa))
                        {
                            provider = streamDataProviders[pa];
                            monitor.Worked(10);
                        }
                        else
                        {
                            provider = new StreamDataProvider(new TATreeItem(pa.DisplayName, TATreeItemType.PROJECT_AREA, null, pa), new SubProgressMonitor(monitor, 10));
                        }
                        newChildren = provider.RepopulateStream(curParent, new SubProgressMonitor(monitor, 90));
                    }
                    else if (curParent.Handle is WorkspaceWorkingCopy)
                    {
                        // Workspaces are repopulated through a static MWDataProvider method, so
                        // this works even before the data field exists.
                        newChildren = MWDataProvider.RepopulateWorkspace(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle is ITeamRepository)
                    {
                        // A repository node only gets children while its repository is CONNECTED;
                        // in any other state it expands to an empty list.
                        if ((curParent.Handle as ITeamRepository).State != TeamRepositoryState.CONNECTED)
                        {
                            return newChildren;
                        }
                        newChildren = MWDataProvider.PopulateWorkspacesAndComponentsForRepository(curParent, true, new SubProgressMonitor(monitor, 100));
                        // After workspaces and components, the suspended change-set list for the
                        // repository is initialized, with 10 more units on top of the 100.
                        ChangeSetDataProvider.DefaultInstance.InitializeSuspendedChangeSetList(curParent.Handle as ITeamRepository, new SubProgressMonitor(monitor, 10));
                    }
                    else if (curParent.Handle is ComponentFolderWorkingCopy)
                    {
                        // A component folder is resolved by its parent. Under a repository node it
                        // belongs to My Workspaces; otherwise the parent is taken to be a stream
                        // under a project area.
                        TreeItem stream = curParent.Parent;
                        if (stream == null)
                        {
                            return newChildren;
                        }

                        if (stream.Handle is ITeamRepository)
                        {
                            newChildren = MWDataProvider.PopulateComponentsForFolder(curParent, new SubProgressMonitor(monitor, 100));
                        }
                        else
                        {
                            ProjectAreaWorkingCopy pa = stream.Parent.Handle as ProjectAreaWorkingCopy;
                            if (pa == null)
                            {
                                return newChildren;
                            }
                            // Requires a cached provider for the project area; the dictionary
                            // indexer throws KeyNotFoundException when there is none.
                            newChildren = streamDataProviders[pa].PopulateComponentsForFolder(curParent, new SubProgressMonitor(monitor, 100));
                        }
                    }
                    else if (curParent.Handle == ScmTreeItem.AllStreamsDummyHandle)
                    {
                        // The All Streams node sits under the streams folder, which sits under the
                        // project area, so the project area is found two levels up.
                        TreeItem streamsFolderItem = curParent.Parent;
                        ProjectAreaWorkingCopy pa = streamsFolderItem.Parent.Handle as ProjectAreaWorkingCopy;

                        if (pa == null)
                        {
                            return newChildren;
                        }
                        // Same cached-provider requirement as the component folder branch.
                        newChildren = streamDataProviders[pa].RepopulateStreamsAndComponents(curParent, false, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle == ScmTreeItem.AllWorkspacesDummyHandle)
                    {
                        // The All Workspaces node is populated only when its direct parent is a
                        // repository node.
                        if (!(curParent.Parent.Handle is ITeamRepository))
                        {
                            return newChildren;
                        }
                        newChildren = MWDataProvider.GetWorkspacesForWorkspaceGroup(curParent, false, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle == ScmTreeItem.MySuspendedChangeSetsDummyHandle)
                    {
                        newChildren = ChangeSetDataProvider.DefaultInstance.MySuspendedCSNodeExpanded(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle is ComponentWorkingCopy)
                    {
                        newChildren = MWDataProvider.PopulateSubcomponents(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle == ScmTreeItem.StreamsDummyHandle)
                    {
                        // The Streams folder's direct parent is the project-area node.
                        ProjectAreaWorkingCopy pa = curParent.Parent.Handle as ProjectAreaWorkingCopy;
                        if (pa == null)
                        {
                            return newChildren;
                        }

                        newChildren = streamDataProviders[pa].RepopulateFoldersAndComponents(curParent, true, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle is ContainerWrapper)
                    {
                        newChildren = ContainerDataProvider.DefaultInstance.populateContainerChildrenNodes(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if(curParent.Handle == ScmTreeItem.AllScmQueriesContainerDummyHandle)
                    {
                        // The All queries container and the My queries container both go through
                        // populateAllSourceControlQueriesFolder.
                        newChildren = ScmQueryDataProvider.DefaultInstance.populateAllSourceControlQueriesFolder(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle == ScmTreeItem.MyScmQueriesContainerDummyHandle)
                    {
                        newChildren = ScmQueryDataProvider.DefaultInstance.populateAllSourceControlQueriesFolder(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle is ScmQueryItemWrapper)
                    {
                        newChildren = ScmQueryDataProvider.DefaultInstance.queryNodeExpanded(curParent, new SubProgressMonitor(monitor, 100));
                    }
                    else if (curParent.Handle is SnapshotWrapper)
                    {
                        newChildren = SnapshotDataProvider.DefaultInstance.snapshotNodeExpanded(curParent, new SubProgressMonitor(monitor, 100));
                    }
                }
            }
            finally
            {
                // Reports the closing 10 units whichever branch ran, including the early returns.
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
            return newChildren;
        }

        #endregion

        #region DeleteKeyClicked

        private void TeamArtifacts_NodeDeleteKeyClicked(object sender, KeyEventArgs e)
        {
            CustomTreeView treeView = (CustomTreeView)(e.Source);
            int selCount = treeView.GetSelectedItems().Count;
        }
        #endregion

        #region HandleContextMenu

        /// <summary>
        /// Called when user does a right click. Based on the node type of the item selected
        /// calls the appropriate context menu function
        /// </summary>
        private void TeamArtifacts_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Hard cast of the event source. Only the first selected item decides which menu
            // helper runs, and each helper receives the event and the tree view.
            CustomTreeView treeView = (CustomTreeView)(e.Source);
            List<object> selectedItem = treeView.GetSelectedItems();

            // With nothing selected, the default context menu is left unchanged.
            if (selectedItem.Count == 0)
                return;

            var obj = selectedItem[0];

            // Check if the selected tree item is Source Control related or a jazz sandbox
            if (obj is ScmTreeItem)
            {
                ScmTreeItem scmItem = (ScmTreeItem)obj;
                switch (scmItem.Type)
                {
                    case ScmTreeItemType.WORKSPACE_GROUP:
                        // A workspace group node is either a repository, which gets the group
                        // menu, or the All Workspaces dummy, which gets its own menu. Any other
                        // handle adds nothing.
                        object networkHandle = scmItem.Handle;

                        if (networkHandle is ITeamRepository)
                        {
                            WorkspaceGroupContextMenu.CreateWorkspaceGroupContextMenu(e, treeView);
                        }
                        else if (networkHandle == ScmTreeItem.AllWorkspacesDummyHandle)
                        {
                            AllRepositoryWorkspacesContextMenu.CreateAllRepositoryWorkspacesContextMenu(e, treeView);
                        }
                        break;
                    case ScmTreeItemType.WORKSPACE:
                        // Workspace and stream nodes only get their menus when the handle has the
                        // matching working-copy type.
                        if (scmItem.Handle is WorkspaceWorkingCopy)
                        {
                            WorkspaceContextMenu.ExportWorkspaceContextMenu(e, treeView);
                        }
                        break;
                    case ScmTreeItemType.STREAM:
                        if (scmItem.Handle is StreamWorkingCopy)
                        {
                            StreamContextMenu.ExportWorkspaceContextMenu(e, treeView);
                        }
                        break;
                    case ScmTreeItemType.STREAMS:
                        StreamsContextMenu.CreateStreamsContextMenu(e, treeView);
                        break;
                    case ScmTreeItemType.CONTAINER:
                        ContainerContextMenu.ExportContainerContextMenu(e, treeView);
                        break;
                    case ScmTreeItemType.SCM_QUERIES_FOLDER:
                        AllScmQueriesContextMenu.ExportContextMenu(e,treeView);
                        break;
                    case ScmTreeItemType.SCM_QUERY_STREAM_ITEM:
                    // The three query item types share one context menu.
                    case ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM:
                    case ScmTreeItemType.SCM_BASELINE_QUERY_ITEM:
                        ScmQueryContextMenu.ExportScmQueryContextMenu(e,treeView);
                        break;
                    case ScmTreeItemType.SNAPSHOT:
                        SnapshotContextMenu.ExportSnapshotContextMenu(e,treeView);
                        break;
                    case ScmTreeItemType.SCM_SUSPENDED_CS_FOLDER:
                        MySuspendedChangeSetsContextMenu.CreateMySuspendedChangeSetsContextMenu(e, treeView);
                        break;
                    case ScmTreeItemType.CHANGESET:
                        ChangesetContextMenu.ExportChangesetContextMenu(e, treeView);
                        break;
                    case ScmTreeItemType.BASELINE:
                        BaselineContextMenu.ExportBaselineContextMenu(e, treeView);
                        break;
                    case ScmTreeItemType.COMPONENT:

                        // The component menu needs a component or hierarchical component handle,
                        // and a parent whose handle is a workspace, stream, component folder or
                        // component. Otherwise the handler returns without building a menu.
                        if (!(scmItem.Handle is ComponentWorkingCopy) && !(scmItem.Handle is IHierarchicalComponentWorkingCopy))
                        {
                            return;
                        }

                        object parentNetworkHandle = scmItem.Parent.Handle;
                        if (!(parentNetworkHandle is WorkspaceWorkingCopy) && !(parentNetworkHandle is StreamWorkingCopy) && !(parentNetworkHandle is ComponentFolderWorkingCopy)
                            && !(parentNetworkHandle is ComponentWorkingCopy))
                        {
                            return;
                        }
                        ComponentContextMenu.ExportComponentContextMenu(e, treeView);
                        break;
                    // Other SCM node types get no custom menu.
                    default:
                        return;
                }

            }
            // Check if the tree item is a Jazz Source Control Sandbox
            else if (obj is SandboxHistoryTreeItem)
            {
                SandboxHistoryTreeItem sbHistoryItem = (SandboxHistoryTreeItem)obj;
                switch (sbHistoryItem.Type)
                {
                    // Internal sandboxes get no menu.
                    case SandboxHistoryTreeItemType.INTERNAL_SANDBOX:
                        break;

                    case SandboxHistoryTreeItemType.SANDBOX:

                        object networkHandle = sbHistoryItem.Handle;
                        if (networkHandle is SandboxWorkingCopy)
                        {
                            // The sandbox's DisplayName is checked as a directory path. If it no
                            // longer exists and exactly one item is selected, the user is asked to
                            // remove the entry instead of seeing a menu. Answering No does
                            // nothing. With a multiple selection, the normal sandbox menu is shown
                            // even for a missing directory.
                            if (!Directory.Exists((networkHandle as SandboxWorkingCopy).DisplayName) && selectedItem.Count == 1)
                            {
                                if (MessageDialog.YesNo(treeView, ScmUIResources.REMOVE_SANDBOX_TITLE, string.Format(ScmUIResources.REMOVE_SANDBOX_MESSAGE, (networkHandle as SandboxWorkingCopy).DisplayName), System.Windows.MessageBoxResult.Yes) == System.Windows.MessageBoxResult.Yes)
                                {
                                    ((obj as SandboxHistoryTreeItem)).Parent.Remove((obj as SandboxHistoryTreeItem));
                                    // Removes the entry from both its parent tree node and the
                                    // history manager, so it stays gone after the tree reloads.
                                    SandboxHistoryManager.DefaultInstance.RemoveHistoryEntry(networkHandle as SandboxWorkingCopy);
                                }
                            }
                            else
                                SandboxContextMenu.ExportSandboxContextMenu(e, treeView);
                        }
                        break;
                }
            }
            // Check if the tree item is My Workspaces or the sandbox root
            else if (obj is TATreeItem)
            {
                // Of the plain TATreeItems, only the My Workspaces and sandbox roots have menus.
                switch (((TATreeItem)obj).Type)
                {
                    case TATreeItemType.MYWORKSPACES_ROOT:
                        MyWorkspacesContextMenu.CreateMyWorkspacesContextMenu(e, treeView);
                        break;
                    case TATreeItemType.SANDBOX_ROOT:
                        SandboxRootContextMenu.CreateSandboxRootContextMenu(e,treeView);
                        break;
                    default:
                        return;
                }
            }

        }


        #endregion


        #region ProjectArea Disconnect/LogOut

        /// <summary>
        /// Handles the Project area disconnect event.
        /// </summary>
        private void ProjectArea_Disconnected(object sender, ProjectAreaOperationEventArgs e)
        {
            // For each project area with a cached provider: unsubscribe the provider, drop it from
            // the cache, and remove the project area from the workspace registry and the container
            // root map. A project area that was never expanded, and so has no provider, is skipped
            // for all four steps.
            foreach (ProjectAreaWorkingCopy pa in e.GetProjectAreas())
            {
                if (streamDataProviders.ContainsKey(pa))
                {
                    streamDataProviders[pa].RemoveSubscriptions();
                    streamDataProviders.Remove(pa);
                    WorkspaceRegistry.DefaultInstance.RemoveProjectArea(pa);
                    ContainerDataProvider.DefaultInstance.removePARootItem(pa);
                }
            }
        }

        /// <summary>
        /// Handles the Project area Logout event.
        /// </summary>
        private void ProjectArea_Loggedout(object sender, ProjectAreaOperationEventArgs e)
        {
            // Logout performs the same four steps as disconnect, again only for project areas with
            // a cached provider.
            foreach (ProjectAreaWorkingCopy pa in e.GetProjectAreas())
            {
                if (streamDataProviders.ContainsKey(pa))
                {
                    streamDataProviders[pa].RemoveSubscriptions();
                    streamDataProviders.Remove(pa);
                    WorkspaceRegistry.DefaultInstance.RemoveProjectArea(pa);
                    ContainerDataProvider.DefaultInstance.removePARootItem(pa);
                }
            }
        }

        #endregion

        #region Handle Domain Changes

        /// <summary>
        /// Domain added or removed handlers. Monitors SCM domain
        /// </summary>

        private void Domain_Added(object sender, DomainUpdateEventArgs e)
        {
            // An exact, case-sensitive match on "SCM"; the tree-level domain handlers below ignore
            // case.
            if (e.domainName.Equals("SCM"))
            {
                // Only the flag changes here; the nodes follow on the next tree load or tree-level
                // domain event.
                this.active = true;
            }
        }

        private void Domain_Removed(object sender, DomainUpdateEventArgs e)
        {
            if (e.domainName.Equals("SCM"))
            {
                this.active = false;
            }
        }

        #endregion


        #region Team Artifacts Load / refresh handler

        /// <summary>
        /// Refresh the Team Artifacts tree
        /// </summary>

        void TeamArtifacts_Loaded(object sender, TreeLoadedEventArgs e)
        {
            // Each load adds the cached root instances again, with whatever children they already
            // have, or removes them when SCM is inactive.
            TreeItems items = e.items;
            UpdateMyWorkspacesRootInTAN(this.active, items);
            UpdateSandboxHistoryRootInTAN(this.active, items);
        }

        /// <summary>
        /// Updates the SandboxHistoryRoot node on refresh of the tree
        /// Creates a new item an adds an unresolved child for the node to be populated
        /// on expand
        /// </summary>
        private void UpdateSandboxHistoryRootInTAN(bool isActive, TreeItems items)
        {
            // Locks the item collection so the check, create and add happen as one step with
            // respect to other code locking the same collection.
            lock (items)
            {
                if (isActive)
                {
                    // First creation adds an UnresolvedChildrenPlaceholderItem, so the node can be
                    // expanded and its real children computed later by the sandbox root expansion
                    // handler.
                    if (SandboxRootItem == null)
                    {
                        SandboxRootItem = new TATreeItem(ScmUIResources.SANDBOX_ROOT, TATreeItemType.SANDBOX_ROOT, null, sandboxRootDummyHandle);
                        SandboxRootItem.Add(new UnresolvedChildrenPlaceholderItem(SandboxRootItem));
                    }
                    items.Add(SandboxRootItem);
                }
                else
                {
                    // Inactive: the root is removed and forgotten, so the next activation builds a
                    // fresh root with a new placeholder.
                    if (SandboxRootItem != null)
                    {
                        items.Remove(SandboxRootItem);
                        SandboxRootItem = null;
                    }
                }
            }
        }


        /// <summary>
        ///  Updates the MyWorkspacesRoot node on refresh of the tree
        ///  Creates a new item an adds an unresolved child for the node to be populated
        ///  on expand 
        /// </summary>
        private void UpdateMyWorkspacesRootInTAN(bool isActive, TreeItems items)
        {
            lock (items)
            {
                if (isActive)
                {
                    if (MyWorkspaceItem == null)
                    {
                        MyWorkspaceItem = new TATreeItem(ScmUILibraryCommonMessages.My_Source_Control_Title, TATreeItemType.MYWORKSPACES_ROOT, null, myWorkspacesDummyHandle);
                        MyWorkspaceItem.Add(new UnresolvedChildrenPlaceholderItem(MyWorkspaceItem));
                    }
                    items.Add(MyWorkspaceItem);
                }
                else
                {
                    if (MyWorkspaceItem != null)
                    {
                        // Before the My Workspaces root goes away, each child's handle is passed
                        // to removeRepositoryRootItem as an ITeamRepository. The as-cast yields
                        // null for a child whose handle is not a repository.
                        foreach (TreeItem item in MyWorkspaceItem.SubItems)
                        {
                            ContainerDataProvider.DefaultInstance.removeRepositoryRootItem(item.Handle as ITeamRepository);
                        }
                        items.Remove(MyWorkspaceItem);
                        MyWorkspaceItem = null;
                    }
                }
            }
        }

        #endregion

        #region Domain Switch Handler

        /// <summary>
        /// Handles the domain switching in the TreeView 
        /// </summary>
        void TeamArtifacts_DomainAdded(object sender, TeamArtifactsDomainChangeArgs e)
        {
            TreeItems items = e.items;
            // Case-insensitive match. Restores only the My Workspaces root, not the sandbox root,
            // and gives each top-level project-area item its Streams node.
            if (e.domainName.Equals("SCM", StringComparison.OrdinalIgnoreCase))
            {
                UpdateMyWorkspacesRootInTAN(true, items);

                // Only the top level of the collection is scanned for project areas.
                foreach (TreeItem item in items)
                {
                    if (item is TATreeItem)
                    {
                        TATreeItem taItem = item as TATreeItem;
                        if (taItem.Type == TATreeItemType.PROJECT_AREA)
                        {
                            AddStreamsToProjectAreaNode(taItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function adds a Streams > ProjectArea children to the ProjectArea parent tree item.
        /// </summary>
        private void AddStreamsToProjectAreaNode(TATreeItem taItem)
        {
            // Mirrors the project-area expansion handler but runs without a progress monitor: the
            // provider constructor gets null.
            object taHandle = taItem.Handle;
            if (taHandle is ProjectAreaWorkingCopy)
            {
                ProjectAreaWorkingCopy pa = taHandle as ProjectAreaWorkingCopy;
                StreamDataProvider provider = null;
                lock (taItem)
                {
                    lock (this.streamDataProviders)
                    {
                        // If a provider is already cached, provider stays null and the
                        // project-area node is left unchanged.
                        if (!this.streamDataProviders.ContainsKey(pa))
                        {
                            provider = new StreamDataProvider(taItem, null);
                            this.streamDataProviders.Add(pa, provider);
                            ContainerDataProvider.DefaultInstance.setRootItemForPA(pa, provider.GetRootStreamItem().Parent);
                        }
                    }
                    if (provider != null)
                    {
                        // provider can be null if the data provider for this pa is already present
                        // it will not be the case ideally in TeamArtifact Manager restart.
                        lock (provider)
                        {
                            provider.PopulateStreams(taItem);
                            // The root stream item is inserted into the project-area node at its
                            // name-ordered position, instead of being returned to an expansion.
                            TreeItem.InsertByName(taItem, provider.GetRootStreamItem());
                        }
                    }
                }
            }
        }

        void TeamArtifacts_DomainRemoved(object sender, TeamArtifactsDomainChangeArgs e)
        {
            TreeItems items = e.items;
            // Case-insensitive match. Removes the My Workspaces root, cleans up the workspace
            // provider and the change-set, snapshot and baseline singletons, then strips the
            // Streams nodes from project areas. The sandbox root is not touched here.
            if (e.domainName.Equals("SCM", StringComparison.OrdinalIgnoreCase))
            {
                UpdateMyWorkspacesRootInTAN(false, items);
                if (this.data != null)
                {
                    this.data.Cleanup();
                }
                // Nulling data makes the next My Workspaces expansion build a new provider.
                this.data = null;
                ChangeSetDataProvider.DefaultInstance.cleanUp();
                SnapshotDataProvider.DefaultInstance.CleanUp();
                BaselineDataProvider.DefaultInstance.CleanUp();
                foreach (TreeItem item in items)
                {
                    if (item is TATreeItem)
                    {
                        TATreeItem taItem = item as TATreeItem;
                        if (taItem.Type == TATreeItemType.PROJECT_AREA)
                        {
                            RemoveStreamsFromProjectAreaNode(taItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function removes streams wrapper node corresponding to the taItem project area
        /// </summary>
        private void RemoveStreamsFromProjectAreaNode(TATreeItem taItem)
        {
            object taHandle = taItem.Handle;
            if (taHandle is ProjectAreaWorkingCopy)
            {
                ProjectAreaWorkingCopy pa = taHandle as ProjectAreaWorkingCopy;
                lock (taItem)
                {
                    lock (this.streamDataProviders)
                    {
                        // Unsubscribes and uncaches the provider and removes the container root;
                        // unlike disconnect and logout, the workspace registry entry is kept.
                        if (this.streamDataProviders.ContainsKey(pa))
                        {
                            this.streamDataProviders[pa].RemoveSubscriptions();
                            this.streamDataProviders.Remove(pa);
                            ContainerDataProvider.DefaultInstance.removePARootItem(pa);
                        }
                    }
                    // The Streams node is found by its display name and removed even when no
                    // provider was cached.
                    TreeItem streamsItem = taItem.FindSubItem(ScmUIResources.STREAMS);
                    if (streamsItem != null)
                    {
                        taItem.Remove(streamsItem);
                    }
                }
            }
        }
        #endregion

        #region Drag Handler

        /// <summary>
        /// Method to handle Drag and drop events coming from Team Artifacts
        /// </summary>
        void TeamArtifacts_OnDragSCMTreeItem(object sender, MouseEventArgs e)
        {
            // The as-cast means drags from anything other than a CustomTreeView are ignored.
            CustomTreeView treeView = e.Source as CustomTreeView;
            if (treeView == null)
            {
                return;
            }

            if (treeView.GetSelectedItems() != null)
            {
                List<Object> selectedItems = treeView.GetSelectedItems();
                // The selection count is the capacity, as an upper bound on the number of drag
                // objects.
                List<WorkspaceStreamDragObject> selectedWsAndStreams = new List<WorkspaceStreamDragObject>(selectedItems.Count);
                foreach (Object selectedItem in selectedItems)
                {
                    if (selectedItem is ScmTreeItem)
                    {
                        ScmTreeItem scmTreeItem = selectedItem as ScmTreeItem;

                        // Only STREAM and WORKSPACE nodes whose handle has the matching
                        // working-copy type are collected; everything else is skipped.
                        if (scmTreeItem.Type == ScmTreeItemType.STREAM || scmTreeItem.Type == ScmTreeItemType.WORKSPACE)
                        {
                            Object scmHandle = scmTreeItem.Handle;
                            if (scmHandle is StreamWorkingCopy)
                            {
                                StreamWorkingCopy stream = scmHandle as StreamWorkingCopy;
                                // For a stream, the repository URI comes from stream.Repository,
                                // the name is DisplayName and the flag is true.
                                selectedWsAndStreams.Add(new WorkspaceStreamDragObject(stream.DTO.ItemId,
                                   stream.Repository.ConnectionInfo.RepositoryURI, stream.DisplayName, true));
                            }
                            else if (scmHandle is WorkspaceWorkingCopy)
                            {
                                WorkspaceWorkingCopy ws = scmHandle as WorkspaceWorkingCopy;
                                // For a workspace, the URI comes from the parent repository, the
                                // name from DTO.Name and the flag is false.
                                selectedWsAndStreams.Add(new WorkspaceStreamDragObject(ws.DTO.ItemId,
                                     ws.Parent.ConnectionInfo.RepositoryURI, ws.DTO.Name, false));
                            }
                        }
                    }
                }
                try
                {
                    // The payload holds the array under "RTCDragDataFormat" and the tree view
                    // under the key the drop handler reads back. A drag starts only if at least
                    // one item was collected, and e.Handled is set before DoDragDrop, which blocks
                    // until the drop finishes.
                    DataObject data = new DataObject();
                    if (selectedWsAndStreams.Count > 0)
                    {
                        data.SetData("RTCDragDataFormat", selectedWsAndStreams.ToArray());
                        data.SetData("com.ibm.team.foundation.ui.CustomTreeView", treeView);
                        e.Handled = true;
                        DragDrop.DoDragDrop(treeView, data, DragDropEffects.Copy);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged as a warning with its message and not rethrown, so the
                    // mouse event completes normally.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to DropEvent :DefaultInstance_OnDragSCMTreeItem " + ex.Message);

                }
            }
        }

        #endregion

        #region Drop Handler

        /// <summary>
        /// Handle to process drop events coming from Team Artifacts
        /// </summary>
        static void DefaultInstance_DropOnPC(object sender, RTCDragEventArgs e)
        {          
            // Recovers the source tree view from the drag data. Drops that carry none return
            // immediately.
            TreeView treeView = e.DragEventArgs.Data.GetData("com.ibm.team.foundation.ui.CustomTreeView") as TreeView;
            Object droppedData1 = e.DragEventArgs.Data.GetData(typeof(String));
            if (treeView == null)
            {
                return;
            }
            // Acts on the source tree's SelectedItem rather than the dragged array: a stream is
            // tracked with TrackStreamCommandHandler, a workspace with
            // TrackWorkspaceCommandHandler, and sender is passed through.
            if (treeView.SelectedItem is ScmTreeItem)
            {
                ScmTreeItem scmTreeItem = treeView.SelectedItem as ScmTreeItem;
                if (scmTreeItem.Type == ScmTreeItemType.STREAM)
                {
                    TrackStreamCommandHandler handler = new TrackStreamCommandHandler(treeView);
                    handler.ExecuteCommandExplicitly(sender);
                }
                else if (scmTreeItem.Type == ScmTreeItemType.WORKSPACE)
                {
                    TrackWorkspaceCommandHandler handler = new TrackWorkspaceCommandHandler(treeView);
                    handler.ExecuteCommandExplicitly(sender);
                }
            }
        }
        #endregion  
    }
}
