/*
 * Builds and maintains a lazily loaded tree of build engines, build definitions and build folders
 * for one project area. GetRootItem creates a node and, for folder types, adds a placeholder whose
 * ChildrenProviders handler later fetches the real children through BuildClient. Those children
 * are filtered by repository and by the TANFilterManager's process-area filters, then sorted. For
 * definitions, the last statuses are then fetched in batches of 30 on a non-blocking runner and
 * written back into each wrapper and its icon. After SetBuildContribution supplies the
 * contributions node, move events from BuildsEventMediator relocate moved items within folders
 * that are already loaded, with a lock on the instance around setting that node and the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.events;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.build.data
{
    public class BuildTreeViewDataProvider
    {
        /// <summary>
        /// Fallback project area for providers whose parent tree item yields none through
        /// BuildUtil.GetProjectArea.
        /// </summary>
        private readonly ProjectAreaWorkingCopy _projectArea;

        /// <summary>
        /// Stays null until SetBuildContribution is called. The move handler reads its SubItems to
        /// find the definitions root folder.
        /// </summary>
        public TreeItem BuildContributions { get; private set; }

        /// <summary>
        /// Supplies the folder Filter and the FetchBuildDefinitions switch used by
        /// GetBuildTreeViewItems.
        /// </summary>
        private readonly BuildTreeViewDataProviderParms _parms;

        public BuildTreeViewDataProvider(ProjectAreaWorkingCopy projectArea)
            : this(projectArea, new BuildTreeViewDataProviderParms(true, null))
        {

        }

        public BuildTreeViewDataProvider(ProjectAreaWorkingCopy projectArea, BuildTreeViewDataProviderParms parms)
        {
            _projectArea = projectArea;
            BuildContributions = null;
            this._parms = parms;
        }

        public string ProjectAreaUuid
        {
            // Returns null rather than throwing when the provider was built without a project
            // area.
            get { return _projectArea == null ? null : _projectArea.DTO.ItemId; }
        }

        public BuildTreeViewItem GetRootItem(string name, BuildTreeItemType type)
        {
            BuildTreeViewItem retItem = null;
            // Any type not listed here leaves retItem null, so callers get null back.
            switch (type)
            {
                case BuildTreeItemType.BUILDS_FOLDER:
                    // A builds folder is filled at once with the engines and definitions root
                    // folders, and each of those carries its own placeholder.
                    retItem = new BuildTreeViewItem(name, type, null);
                    AddBuildsFolderItemChildren(retItem);
                    break;
                case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                    retItem = new BuildTreeViewItem(name, type, null);
                    AddBuildEngineFolderItemChildren(retItem);
                    break;
                case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                    retItem = new BuildTreeViewItem(name, type, null);
                    AddBuildDefinitionFolderItemChildren(retItem);
                    break;
                case BuildTreeItemType.BUILD_QUEUE:
                case BuildTreeItemType.BUILD_ENGINE:
                case BuildTreeItemType.BUILD_DEFINITION:
                    // Queue, engine and definition nodes get no children or placeholder here.
                    retItem = new BuildTreeViewItem(name, type, null);
                    break;
                case BuildTreeItemType.BUILD_FOLDER:
                    retItem = new BuildTreeViewItem(name, type, null);
                    AddChildBuildFolderItemChildren(retItem);
                    break;
            }

            return retItem;
        }

        public void AddBuildsFolderItemChildren(TreeItem rootItem)
        {
            // The parent link and the Add call are both set, so the child is reachable from the
            // parent and can walk back up to it.
            TreeItem enginePendingFetchItem =
                GetRootItem(BuildUIResources.BuildEngines, BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER);
            enginePendingFetchItem.Parent = rootItem;
            rootItem.Add(enginePendingFetchItem);

            TreeItem definitionPendingFetchItem = GetRootItem(BuildUIResources.BuildDefinitions,
                BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER);
            definitionPendingFetchItem.Parent = rootItem;
            rootItem.Add(definitionPendingFetchItem);
        }

        public void AddBuildDefinitionFolderItemChildren(TreeItem rootItem)
        {
            // The real definitions are not fetched now. The placeholder's ChildrenProviders event
            // is given the method that fetches and returns them when the placeholder is resolved.
            UnresolvedChildrenPlaceholderItem pendingFetchItem = new UnresolvedChildrenPlaceholderItem(rootItem);
            pendingFetchItem.ChildrenProviders +=
                TopLevelBuildDefiniton_ChildrenProviders;
            rootItem.Add(pendingFetchItem);
        }

        public void AddBuildEngineFolderItemChildren(TreeItem rootItem)
        {
            UnresolvedChildrenPlaceholderItem pendingFetchItem = new UnresolvedChildrenPlaceholderItem(rootItem);
            pendingFetchItem.ChildrenProviders +=
                BuildEngine_ChildrenProviders;
            rootItem.Add(pendingFetchItem);
        }

        public void AddChildBuildFolderItemChildren(TreeItem rootItem)
        {
            UnresolvedChildrenPlaceholderItem pendingFetchItem = new UnresolvedChildrenPlaceholderItem(rootItem);
            pendingFetchItem.ChildrenProviders +=
                ChildBuildFolder_ChildrenProviders;
            rootItem.Add(pendingFetchItem);
        }

        /// <summary>
        /// Fetches top-level definitions and folders, converts and filters them into sorted tree
        /// items, and starts the background status update before returning. The caller therefore
        /// gets the list without waiting for statuses.
        /// </summary>
        public List<TreeItem> TopLevelBuildDefiniton_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
                monitor.Worked(25);

                // The project area found from the tree item takes priority, so nodes under another
                // project area's contributions fetch from their own area.
                ProjectAreaWorkingCopy projectArea = BuildUtil.GetProjectArea(parent) ?? _projectArea;

                // Fetch TLBD and TLBF
                IEnumerable<BuildDefinitionWrapper> buildDefinitions;
                IEnumerable<BuildFolderWrapper> buildFolders;
                BuildClient.DefaultInstance.GetTopLevelDefinitions(projectArea.Parent, projectArea.DTO.ItemId, out buildDefinitions, out buildFolders, new SubProgressMonitor(monitor, 70));

                // Convert them to viewable format
                Dictionary<string, BuildTreeViewItem> buildUuidsToTreeItemMap;
                // The map returned here holds only the definition items, keyed by definition
                // ItemId, and feeds the status update.
                List<TreeItem> retList = GetBuildTreeViewItems(parent, projectArea, buildDefinitions, buildFolders, out buildUuidsToTreeItemMap, new SubProgressMonitor(monitor, 50));
                monitor.Worked(5);

                // Request definition states and update the viewable tree without waiting
                UpdateBuildDefinitionStatusInBackground(projectArea, buildUuidsToTreeItemMap);

                return retList;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same flow as the top-level provider, but it asks the build client for the children of
        /// the folder stored in the parent's Handle.
        /// </summary>
        public List<TreeItem> ChildBuildFolder_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
                monitor.Worked(25);

                ProjectAreaWorkingCopy projectArea = BuildUtil.GetProjectArea(parent) ?? _projectArea;               

                BuildFolderWrapper wrapper = parent.Handle as BuildFolderWrapper;
                if(wrapper == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "BuildFolder did not have an itemId");
                    // An empty list, rather than null, is returned when the parent is not a folder
                    // node, and nothing is fetched.
                    return new List<TreeItem>();
                }
                string folderUuid = wrapper.ItemId;

                // Fetch the folder's child definitions and folders
                IEnumerable<BuildDefinitionWrapper> buildDefinitions;
                IEnumerable<BuildFolderWrapper> buildFolders;
                BuildClient.DefaultInstance.GetChildrenOfBuildFolder(projectArea.Parent, projectArea.DTO.ItemId, folderUuid, out buildDefinitions, out buildFolders, new SubProgressMonitor(monitor, 70));

                // Convert them to viewable format
                Dictionary<string, BuildTreeViewItem> buildUuidsToTreeItemMap;
                List<TreeItem> retList = GetBuildTreeViewItems(parent, projectArea, buildDefinitions, buildFolders, out buildUuidsToTreeItemMap, new SubProgressMonitor(monitor, 50));
                monitor.Worked(5);

                // Request definition states and update the viewable tree without waiting
                UpdateBuildDefinitionStatusInBackground(projectArea, buildUuidsToTreeItemMap);

                return retList;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void UpdateBuildDefinitionStatusInBackground(ProjectAreaWorkingCopy paCopy, Dictionary<string, BuildTreeViewItem> buildUuidsToTreeItemMap)
        {
            // Hidden, non-cancellable and non-blocking, so the tree shows its items at once and
            // the icons change later.
            OperationRunner<object, object> r = new OperationRunner<object, object>(new HiddenProgressViewer()) { CanCancel = false, IsBlocking = false };

            r.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        // Fetch build definition statuses
                        List<string> definitionUuids = new List<string>();
                        // Keys are copied into a list so that batches can be taken by index.
                        definitionUuids.AddRange(buildUuidsToTreeItemMap.Keys);
                        int startDefinitionsStatusIndex = 0;
                        int remainingDefinitions = definitionUuids.Count;
                        while(startDefinitionsStatusIndex < definitionUuids.Count)
                        {
                            // Batches hold at most 30 UUIDs. With 65 definitions the ranges are 0
                            // to 29, 30 to 59 and 60 to 64, the last being 5 remaining plus start
                            // 60 minus 1. An empty map never enters the loop.
                            int endDefinitionsStatusIndex = remainingDefinitions < 30 ? remainingDefinitions + startDefinitionsStatusIndex - 1 : startDefinitionsStatusIndex + 30 - 1;
                            List<string> uuuidSubset = new List<string>();

                            for(int i = startDefinitionsStatusIndex; i <= endDefinitionsStatusIndex; i++)
                            {
                                uuuidSubset.Add(definitionUuids[i]);
                            }

                            // Each batch gets its own 10-unit share of the runner's monitor.
                            List<BuildDefinitionStatusWrapper> segmentResults =
                                BuildClient.DefaultInstance.GetBuildDefinitionStatusRecordsInReducedProfile(paCopy.Parent, uuuidSubset,
                                    new SubProgressMonitor(monitor, 10));

                            foreach(BuildDefinitionStatusWrapper status in segmentResults)
                            {
                                BuildTreeViewItem buildTreeViewItem;
                                // Statuses for UUIDs not in the map are ignored.
                                if (buildUuidsToTreeItemMap.TryGetValue(status.BuildDefinitionUuid, out buildTreeViewItem))
                                {
                                    BuildDefinitionWrapper buildDefinitionWrapper = buildTreeViewItem.Handle as BuildDefinitionWrapper;
                                    if (buildDefinitionWrapper != null)
                                    {
                                        // The status is stored on the wrapper as well as shown as
                                        // an icon, so the item's handle carries the latest state.
                                        buildDefinitionWrapper.LastStatus = status.LastStatus;
                                        buildTreeViewItem.Icon = BuildUtil.GetDefinitionIcon(buildDefinitionWrapper.LastStatus);
                                    }
                                }
                            }

                            startDefinitionsStatusIndex = endDefinitionsStatusIndex + 1;
                            remainingDefinitions = remainingDefinitions - uuuidSubset.Count;
                        }

                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object inparms, object outparms, bool isCancelled, Exception exp)
                {
                    // Failures are only traced; the tree keeps the icons it already had.
                    if (exp != null)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Error fetching build definition status records");
                        RTCTrace.Exception(exp);
                    }
                });
        }

        /// <summary>
        /// Turns fetched folders and definitions into tree items under the parent and returns them
        /// sorted with BuildTreeItemsComparator. The out map is created even when both inputs are
        /// null, in which case the list is empty.
        /// </summary>
        public List<TreeItem> GetBuildTreeViewItems(TreeItem parent, ProjectAreaWorkingCopy paCopy,
            IEnumerable<BuildDefinitionWrapper> definitionWrappers, IEnumerable<BuildFolderWrapper> folderWrappers, out Dictionary<string, BuildTreeViewItem> buildDefUuidToTreeItems, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
            monitor.Worked(20);

            try
            {
                List<BuildTreeViewItem> retList = new List<BuildTreeViewItem>();
                buildDefUuidToTreeItems = new Dictionary<string, BuildTreeViewItem>();
                if (definitionWrappers != null || folderWrappers != null)
                {
                    var repo = paCopy.Parent;
                    TANFilterManager tanFilterManager = TANFilterManager.GetInstance();
                    // BFs (we don't want to filter virtual build folders)
                    if (folderWrappers != null)
                    {
                        IList<string> filteredProjectAreas;
                        IList<string> filteredTeamAreas;
                        tanFilterManager.GetFilteredProcessAreas(repo, out filteredProjectAreas, out filteredTeamAreas, new SubProgressMonitor(monitor, 15));

                        foreach(BuildFolderWrapper wrapper in folderWrappers)
                        {
                            // Skip it if the filter logic says so
                            if (_parms.Filter != null && _parms.Filter(wrapper))
                            {
                                // A folder is skipped when a Filter is set and returns true for
                                // it. Definitions never pass through this filter.
                                continue;
                            }

                            // Only folders from this project area's repository URI whose owning
                            // process area passes the TAN filter are shown.
                            if (wrapper.RepositoryURL.Equals(paCopy.Parent.ConnectionInfo.RepositoryURI) &&
                                tanFilterManager.ShouldNotFilter(wrapper.OwningProcessArea, filteredProjectAreas,
                                    filteredTeamAreas))
                            {
                                BuildTreeViewItem defItem = GetRootItem(wrapper.Id,
                                    BuildTreeItemType.BUILD_FOLDER);
                                // Handle stores the wrapper, which
                                // ChildBuildFolder_ChildrenProviders later reads to get the
                                // folder's ItemId.
                                defItem.Parent = parent;
                                defItem.Handle = wrapper;

                                retList.Add(defItem);
                            }
                        }
                    }

                    // BDs
                    if (definitionWrappers != null && _parms.FetchBuildDefinitions)
                    {
                        // Definitions are skipped entirely when FetchBuildDefinitions is false;
                        // the map then stays empty and the status update does nothing.
                        IList<string> filteredProjectAreas;
                        IList<string> filteredTeamAreas;

                        tanFilterManager.GetFilteredProcessAreas(repo, out filteredProjectAreas, out filteredTeamAreas, new SubProgressMonitor(monitor, 15));

                        foreach(BuildDefinitionWrapper wrapper in definitionWrappers)
                        {
                            if (wrapper.RepositoryURL.Equals(repo.ConnectionInfo.RepositoryURI) &&
                                tanFilterManager.ShouldNotFilter(wrapper.OwningProcessArea, filteredProjectAreas,
                                    filteredTeamAreas))
                            {
                                BuildTreeViewItem defItem = GetRootItem(wrapper.Id,
                                    BuildTreeItemType.BUILD_DEFINITION);
                                defItem.Parent = parent;
                                defItem.Handle = wrapper;

                                retList.Add(defItem);
                                // Dictionary.Add throws on a repeated key, so each shown
                                // definition must have a distinct ItemId.
                                buildDefUuidToTreeItems.Add(wrapper.ItemId, defItem);
                            }
                        }
                    }

                    monitor.Worked(30);
                }

                BuildTreeItemsComparator comparer = new BuildTreeItemsComparator();
                retList.Sort(comparer);
                List<TreeItem> retBttiList = new List<TreeItem>(retList.Count);

                retBttiList.AddRange(retList);
                monitor.Worked(20);

                return retBttiList;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Lists the project area's engines, filtered like the definitions, sorted, and preceded by
        /// a single build queue node.
        /// </summary>
        private List<TreeItem> BuildEngine_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
                monitor.Worked(25);

                // Like the definition providers, the constructor project area is used when the
                // tree item yields none.
                ProjectAreaWorkingCopy pa = BuildUtil.GetProjectArea(parent) ?? _projectArea;
                var repo = pa.Parent;

                // This call gets no progress monitor; the progress shown covers only the filtering
                // and the loop.
                List<BuildEngineWrapper> bes = BuildClient.DefaultInstance.GetEngines(pa.Parent, pa.DTO.ItemId);
                List<BuildTreeViewItem> retList = new List<BuildTreeViewItem>(1);
                if (bes != null && bes.Count > 0)
                {     
                    // 50% of this child's work lands here
                    IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 50);
                    try
                    {
                        TANFilterManager tanFilterManager = TANFilterManager.GetInstance();
                        IList<string> filteredProjectAreas;
                        IList<string> filteredTeamAreas;

                        // Use 5% for this call
                        tanFilterManager.GetFilteredProcessAreas(repo, out filteredProjectAreas, out filteredTeamAreas, new SubProgressMonitor(monitor, 5));
                        
                        // Re-make the monitor to separate out this loop from the sort below
                        subMonitor = ProgressMonitorUtil.BeginWork(subMonitor, BuildUIResources.FetchingBuildData, bes.Count);

                        foreach (BuildEngineWrapper wrapper in bes)
                        {
                            if (wrapper.RepositoryURL.Equals(repo.ConnectionInfo.RepositoryURI) &&
                                tanFilterManager.ShouldNotFilter(wrapper.OwningProcessArea, filteredProjectAreas,
                                    filteredTeamAreas))
                            {
                                BuildTreeViewItem defItem = GetRootItem(
                                    BuildUtil.GetEngineDisplayString(wrapper.Id, wrapper.EngineStatus),
                                    BuildTreeItemType.BUILD_ENGINE);
                                defItem.Parent = parent;
                                defItem.Handle = wrapper;

                                // Only the ATTENTION_WARNING status gets the warning icon; all
                                // other statuses use the plain engine icon.
                                defItem.Icon = (wrapper.EngineStatus == BuildEngineStatusType.ATTENTION_WARNING)
                                    ? BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_WARN_ICON)
                                    : BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);

                                retList.Add(defItem);
                            }
                            // Progress advances for every engine, whether it is shown or filtered
                            // out.
                            subMonitor.Worked(1);
                        }
                    }
                    finally
                    {
                        subMonitor.Done();
                    }
                }

                BuildTreeItemsComparator comparer = new BuildTreeItemsComparator();
                retList.Sort(comparer);

                BuildTreeViewItem BQDataProvider = GetRootItem(BuildUIResources.BuildQueue, BuildTreeItemType.BUILD_QUEUE);
                BQDataProvider.Parent = parent;
                // The queue node is inserted after sorting, so it always comes first regardless of
                // the comparator.
                retList.Insert(0, BQDataProvider);

                List<TreeItem> retBttiList = new List<TreeItem>(retList.Count);
                retBttiList.AddRange(retList.ToArray());

                monitor.Worked(25);
                return retBttiList;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Clearing the node and unsubscribing under the same lock keeps a move event handler from
        /// being attached with no contributions node.
        /// </summary>
        public void RemoveBuildContribution()
        {
            lock (this)
            {
                BuildContributions = null;
                RemoveSubscriptions();
            }
        }

        public void SetBuildContribution(TreeItem buildContribution)
        {
            lock (this)
            {
                BuildContributions = buildContribution;
                // Removing before adding keeps the handler from being subscribed twice, which
                // would make every move event run it twice.
                RemoveSubscriptions();
                AddSubscriptions();
            }
        }

        private void AddSubscriptions()
        {
            BuildsEventMediator.DefaultInstance.MoveBuildDefinitionEvent += OnMoveBuildDefinitionEvent;
        }

        private void RemoveSubscriptions()
        {
            BuildsEventMediator.DefaultInstance.MoveBuildDefinitionEvent -=
                OnMoveBuildDefinitionEvent;
        }

        /// <summary>
        /// Moves a definition's tree item out of its current parent and into the loaded target
        /// folder. The move is done only when the item belongs to the same project area as the
        /// contributions node.
        /// </summary>
        private void OnMoveBuildDefinitionEvent(object sender, BuildArtifactTreeItemMoveArgs buildArtifactTreeItemMoveArgs)
        {
            BuildTreeViewItem buildArtifactTreeItem = buildArtifactTreeItemMoveArgs.BuildArtifactTreeViewItem;
            BuildFolderPathWrapper target = buildArtifactTreeItemMoveArgs.Target;
            BuildTreeItemType targetType = buildArtifactTreeItemMoveArgs.TargetItemType;

            // different process areas
            if (BuildUtil.GetProjectArea(buildArtifactTreeItem) != BuildUtil.GetProjectArea(BuildContributions))
            {
                return;
            }

            BuildTreeViewItem buildDefinitionsRootFolder = null;
            // If several definitions root folders exist, the loop keeps the last one.
            foreach (TreeItem rootItem in BuildContributions.SubItems)
            {
                BuildTreeViewItem rootViewItem = rootItem as BuildTreeViewItem;
                if (rootViewItem != null && rootViewItem.Type == BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER)
                {
                    buildDefinitionsRootFolder = rootViewItem;
                }
            }
            if (buildDefinitionsRootFolder == null)
            {
                // root folder not expanded
                return;
            }


            TreeItem parentFolder = buildArtifactTreeItemMoveArgs.BuildArtifactTreeViewItem.Parent;
            BuildTreeViewItem destinationFolder = FindNode(buildDefinitionsRootFolder, targetType, target);

            if (parentFolder != null)
            {
                // The item is detached first, so if no loaded destination is found it simply
                // disappears from its old folder.
                parentFolder.Remove(buildArtifactTreeItem);
                buildArtifactTreeItem.Parent = null;
            }

            if (destinationFolder != null)
            {
                // the destination folder has not been refreshed
                if (PendingChildrenComputer.HasPendingChildren(destinationFolder) ||
                    PendingChildrenComputer.HasUnresolvedChildren(destinationFolder))
                {
                    // The item is left detached rather than added to a folder whose children are
                    // not yet loaded.
                    return;
                }
                buildArtifactTreeItem.Parent = destinationFolder;
                // The item is placed by its sort attribute, not appended, so the folder's order is
                // kept.
                destinationFolder.InsertBySortAttribute(buildArtifactTreeItem);
            }
        }

        /// <summary>
        /// Finds the tree node for a move target. A definitions-root target returns the root; a
        /// folder target is found by walking its ancestors down from the root. Null is returned for
        /// other types or when any level is not loaded.
        /// </summary>
        private BuildTreeViewItem FindNode(BuildTreeViewItem buildDefinitionsRootFolder,
            BuildTreeItemType type, BuildFolderPathWrapper buildFolderPathWrapper)
        {
            // target folder is not null and resides in a hierarchical structure
            // traverse the structure to see if all folders container under the hierarchy has been expanded
            if (type == BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER)
            {
                return buildDefinitionsRootFolder;
            }

            if (buildFolderPathWrapper == null || type != BuildTreeItemType.BUILD_FOLDER)
            {
                return null;
            }

            BuildTreeViewItem parent = buildDefinitionsRootFolder;

            List<BuildTreeViewItem> traversedAncestors = new List<BuildTreeViewItem>();
            BuildTreeViewItem buildFolderItem = null;
            BuildTreeItemComparer comparer = new BuildTreeItemComparer();
            // Ancestors are read from the last index to the first, so the last entry is the one
            // directly under the root. For ancestors B then A and target C, the walk finds A under
            // the root, B under A, and finally C under B.
            for (int i = buildFolderPathWrapper.Ancestors.Count - 1; i >= 0; i--)
            {
                BuildTreeViewItem ancestorItem =
                    parent.FindSubItem(comparer, buildFolderPathWrapper.Ancestors[i]) as BuildTreeViewItem;
                if (ancestorItem == null)
                {
                    break;
                }
                parent = ancestorItem;
                traversedAncestors.Add(ancestorItem);
            }

            // The target is only searched for when every ancestor was found; one missing level
            // returns null.
            if (traversedAncestors.Count == buildFolderPathWrapper.Ancestors.Count)
            {
                // all ancestors are expanded
                buildFolderItem = parent.FindSubItem(comparer, buildFolderPathWrapper.BuildFolder) as BuildTreeViewItem;
            }

            return buildFolderItem;
        }
    }

    /// <summary>
    /// Orders folder wrappers by ItemId with invariant-culture comparison; FindSubItem uses it to
    /// match a path wrapper to a child node.
    /// </summary>
    internal class BuildTreeItemComparer : IComparer<BuildFolderWrapper>
    {
        public int Compare(BuildFolderWrapper x, BuildFolderWrapper y)
        {
            // A null wrapper sorts before any non-null one, and two nulls are equal.
            if (x == null && y == null)
            {
                return 0;
            }
            else if (y == null)
            {
                return 1;
            }
            else if (x == null)
            {
                return -1;
            }
            else
            {
                return CultureInfo.InvariantCulture.CompareInfo.Compare(x.ItemId, y.ItemId);
            }
        }
    }
}
