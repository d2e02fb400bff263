/*
 * Keeps the sandbox explorer's tree model in step with a sandbox directory on disk and with the
 * sandbox information cache. Exploring a sandbox records its path, shows a pending placeholder,
 * then fills the top level from a directory listing. Each folder and file there becomes a
 * SandboxTreeItem that wraps its FileSystemInfo, carries share details from FilesystemClient and
 * shows state glyphs; folders get a placeholder child so their contents can be computed later.
 * Mediator events (folder refresh, share, disconnect, load/unload, cache updates) lead to
 * RefreshNode, which re-lists a folder and diffs its children by path, and to UpdateSyncInfo,
 * which re-reads properties and glyphs down the tree. Every lookup by path walks the tree one
 * segment at a time from the top-level items and needs the sandbox field, which only
 * SandboxExplored sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;


namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Holds the root collection of tree items and the current sandbox path; all handlers below
    /// read or change these two fields.
    /// </summary>
    class SandboxToolwindowDataProvider
    {
        /// <summary>
        /// Root nodes of the explorer; GetItems hands out this same instance, so changes made here
        /// show in whatever binds to it.
        /// </summary>
        private TreeItems items;
        /// <summary>
        /// Full path of the explored sandbox; every path lookup strips everything up to and
        /// including this prefix, so it must be set before any refresh or cache event arrives.
        /// </summary>
        private string sandbox;

        #region Fields

        #endregion

        #region Getters/Setters

        #endregion

        public TreeItems  GetItems()
	    {
	        return items;
	    }
        #region Constructors

        /// <summary>
        /// Subscribes to the shared mediator singletons, so an instance starts reacting to sandbox,
        /// SCM and filesystem events as soon as it is built.
        /// </summary>
        public SandboxToolwindowDataProvider()
        {
            items = new TreeItems();
            items.Clear();

             SandboxCommonEventsMediator.DefaultInstance.RemoveCurrentSandbox += OnCurrentSandboxRemoved;

            // Register for events related to sandbox explorer
            SandboxExplorerEventMediator.DefaultInstance.ExploreSandbox += SandboxExplored;
            SandboxExplorerEventMediator.DefaultInstance.ExpandAllNodes += TopLevelNodesExpanded;
            SandboxExplorerEventMediator.DefaultInstance.RefreshFolders += OnFoldersRefreshed;
            SandboxExplorerEventMediator.DefaultInstance.SandboxExplorerNodeExpanded += PopulateInBackground;
            SandboxExplorerEventMediator.DefaultInstance.CollapseAllNodes += CollapseAllNodes;
            
            // Cache updates drive both structural refreshes and glyph-only updates, see
            // SandboxCacheUpdated.
            SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated += SandboxCacheUpdated;
            ScmEventMediator.DefaultInstance.FoldersDisconnected += FoldersDisconnected;
            ScmEventMediator.DefaultInstance.FoldersShared += FoldersShared;
            FilesystemEventMediator.DefaultInstance.LoadedUnloadedElements += ElementsLoadedUnloaded;
        }
        #endregion


        private void ElementsLoadedUnloaded(object sender, SandboxEventArgs e)
        {
            RefreshTopLevelNodes();
        }

        /// <summary>
        /// Re-lists every top-level folder and then forces a sync-info update down each whole
        /// subtree; items that are not SandboxTreeItems, such as the pending placeholder, are
        /// skipped.
        /// </summary>
        public void RefreshTopLevelNodes() 
        {
            foreach (TreeItem item in items)
            {
                SandboxTreeItem treeItem = item as SandboxTreeItem;
                if (treeItem != null)
                {
                    // Children are re-listed before glyphs are updated, so newly added children
                    // also get current properties and overlays.
                    RefreshNode(treeItem.FullName);
                    UpdateSyncInfo(treeItem, true);
                }
            }
        }

        private void OnCurrentSandboxRemoved(object sender, EventArgs e)
        {
            ClearSandboxNodes();
        }

        /// <summary>
        /// Used when the current sandbox is removed; the sandbox field keeps its old value until
        /// the next explore event.
        /// </summary>
        public void ClearSandboxNodes() {
            items.Clear();
        }

        private void OnFoldersRefreshed(object sender, RefreshFolderEventArgs e)
        {
            if (e.refreshedFolders.Count > 0) 
            {
                foreach (string refreshed in e.refreshedFolders)
                {
                    // FindSandboxItem returns null when any path segment is not in the tree, or
                    // when the path is the sandbox root itself, so folders that were never
                    // expanded are ignored.
                    SandboxTreeItem item = FindSandboxItem(refreshed);
                    if (item != null)
                    {
                        // only refresh the item we have found if it is an exact match for the refreshed folder,
                        // so that two instances of the same folder do not appear in the sandbox explorer
                        if (ResilientPath.Equals(item.FullName, refreshed))
                        {
                            RefreshNode(item.FullName);
                            UpdateSyncInfo(item, true);
                        }
                    }
                }
            }
        }

        private void FoldersDisconnected(object sender, ShareDisconnectFolderEventArgs e)
        {
            RefreshFoldersAffectedByShareOrDisconnect(e.affectedFolders);
        }

        private void FoldersShared(object sender, ShareDisconnectFolderEventArgs e)
        {
            RefreshFoldersAffectedByShareOrDisconnect(e.affectedFolders);
        }

        /// <summary>
        /// Only top-level items are compared with the affected paths, so a shared or disconnected
        /// folder nested deeper causes no refresh here.
        /// </summary>
        private void RefreshFoldersAffectedByShareOrDisconnect(List<string> affectedFolders)
        {
            if (affectedFolders.Count > 0)
            {
                foreach (string affectedPath in affectedFolders)
                {
                    // Matches use ResilientPath.Equals, so a path that differs from a tree item
                    // only in ways that comparison ignores still counts as a match.
                    foreach (TreeItem item in items)
                    {
                        if (item is SandboxTreeItem)
                        {
                            SandboxTreeItem treeItem = item as SandboxTreeItem;
                            if (ResilientPath.Equals(treeItem.FullName, affectedPath))
                            {
                                RefreshNode(treeItem.FullName);
                                UpdateSyncInfo(treeItem, true);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Expands only the root level; ContainerFromItem returns null for items whose TreeViewItem
        /// has not been generated yet, and those items are left as they are.
        /// </summary>
        private void TopLevelNodesExpanded(object sender, SandboxEventArgs e) {
            if (sender is System.Windows.Controls.TreeView)
            {
                TreeView tree = (TreeView)sender;
                
                foreach (TreeItem item in items)
                {
                    TreeViewItem treeViewItem = tree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (treeViewItem != null)
                    {
                        treeViewItem.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of TopLevelNodesExpanded: collapses only root-level containers that already
        /// exist, and does nothing unless the sender is a TreeView.
        /// </summary>
        private void CollapseAllNodes(object sender, EventArgs e)
        {
            if (sender is System.Windows.Controls.TreeView)
            {
                TreeView tree = (TreeView)sender;

                foreach (TreeItem item in items)
                {
                    TreeViewItem treeViewItem = tree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (treeViewItem != null)
                    {
                        treeViewItem.IsExpanded = false;
                    }
                }
            }
        }

        /// <summary>
        /// The sandbox's DisplayName becomes the path that later lookups and the directory listing
        /// use.
        /// </summary>
        private void SandboxExplored(object sender, SandboxOperationWithProgressEventArgs e)
        {
            // Set the currently explored sandbox.
            Sandbox = e.sandbox.DisplayName;

            CustomTreeView tree = sender as CustomTreeView;
            
            PopulateTopLevelFolders(tree, e.monitor);
        }

        /// <summary>
        /// Query the sandbox to populate the top level nodes in the tree.
        /// </summary>
        private void PopulateTopLevelFolders(TreeView tree, IProgressMonitor monitor)
        {
            // Progress split over 100 units: 10 once the placeholder is shown, 80 for the
            // directory listing, 10 in the finally block, so the monitor is always completed even
            // when listing throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.EXPLORING_SANDBOX, Sandbox), 100);
            try
            {

                // Both RemoveAllItems and Clear run before the pending placeholder is added, so
                // the tree is empty and then shows only that placeholder while listing runs.
                items.RemoveAllItems();

                items.Clear();

                items.Add(new UnresolvedChildrenPlaceholderItem(null, SandboxExplorerResources.PENDING_FOLDERS));

                monitor.Worked(10);

                // The string overload opens the sandbox path as a DirectoryInfo and lists it with
                // no parent item, so the results become root nodes.
                List<TreeItem> tempItems = PopulateInBackground(sandbox, new SubProgressMonitor(monitor, 80));

                // Removes the pending placeholder before adding the real folders; if listing
                // threw, the placeholder stays, since this line is never reached.
                items.Clear();

                foreach (TreeItem item in tempItems)
                {
                    items.Add(item);
                }

            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

        }

        /// <summary>
        /// Returns a copy of the root items as a plain list, which the path walks in
        /// FindSandboxItem and FindLastValidParentInPath use as their first level.
        /// </summary>
        private List<TreeItem> GetTopLevelFolders()
        {
            List<TreeItem> topLevelItems = new List<TreeItem>();
            foreach (TreeItem item in items)
            {
                topLevelItems.Add(item);
            }

            return topLevelItems;

        }

        /// <summary>
        /// Get the sandbox for the selected toolwindow project
        /// </summary>
        public string Sandbox
        {
            // Plain field access; nothing checks or normalizes the value, so the path format given
            // by the explore event is the one every lookup matches against.
            get
            {
                return sandbox;
            }
            set
            {
                sandbox = value;
            }
        }

        /// <summary>
        /// Top-level entry point: lists the given directory with no parent tree item and no symlink
        /// ancestry, using 5 + 90 + 5 progress units.
        /// </summary>
        private List<TreeItem> PopulateInBackground(string directoryName, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.FETCHING_SANDBOX_DETAILS, 100);
                DirectoryInfo rootDirectory = new DirectoryInfo(directoryName);

                monitor.Worked(5);

                return PopulateInBackground(null, rootDirectory, false, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Called to compute the child tree items of a parent item.
        /// </summary>
        /// <param name="parent">The tree item whose children we should compute</param>
        /// <param name="monitor">The progress monitor</param>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            // Entry point for expanding or refreshing an existing node; a parent whose handle is
            // not a SandboxItemWrapper around a DirectoryInfo (a file, a placeholder or null)
            // yields a null directory and therefore an empty child list.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.FETCHING_SANDBOX_DETAILS, 100);

                object obj = (parent != null) ? parent.Handle : null;
                object objTest = null;
                bool isParentSymlink = false;

                if (obj is SandboxItemWrapper)
                {
                    SandboxItemWrapper folder = obj as SandboxItemWrapper;

                    objTest = folder.Handle;
                    // Symlink status is inherited: children of a symlinked folder, or of any
                    // folder below one, are marked so their properties are looked up by canonical
                    // path.
                    isParentSymlink = folder.IsSymLink || folder.HasSymlinkParent;

                }
                DirectoryInfo parentDirectory = objTest != null ? objTest as DirectoryInfo : null;
                monitor.Worked(5);

                return PopulateInBackground(parent, parentDirectory, isParentSymlink, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }


        }


        /// <summary>
        /// Called to compute the child tree items for the folders and files of a directory.
        /// </summary>
        /// <param name="parent">The tree item the children belong to</param>
        /// <param name="parentDirectory">The directory we should query</param>
        private List<TreeItem> PopulateInBackground(TreeItem parent, DirectoryInfo parentDirectory, bool isSymLinkParent, IProgressMonitor monitor)
        {
            // Lists the subfolders and then the files of a directory into new SandboxTreeItems;
            // the parent item itself is not changed, so callers decide whether to add, replace or
            // diff the result.
            List<TreeItem> childrenNodes = new List<TreeItem>();

            try
            {
                if (parentDirectory != null)
                {
                    // DirectoryInfo caches its state, so Refresh is needed for Exists and the
                    // listings below to reflect the disk now rather than when the object was
                    // created.
                    parentDirectory.Refresh();
                }

                    // A null or vanished directory skips all work and returns an empty list; the
                    // finally block still completes the monitor.
                    if (parentDirectory != null && parentDirectory.Exists)
                    {
                        try
                        {
                            DirectoryInfo[] directories = parentDirectory.GetDirectories();
                            FileInfo[] childFiles = parentDirectory.GetFiles();

                            // Total units are 10 plus one per entry, because each
                            // GetResourceProperties call consumes one unit and the fixed steps add
                            // 2 + 3 + 3 + 2 = 10; for 3 folders and 2 files that is 15.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.FETCHING_SANDBOX_DETAILS, 10 + directories.Length + childFiles.Length);

                            monitor.Worked(2);

                            if (directories.Length > 0)
                            {
                                foreach (DirectoryInfo item in directories)
                                {
                                    // A folder whose name starts with .jazz is hidden only when it
                                    // is a top-level folder of the sandbox; the same name deeper
                                    // down is shown.
                                    if (!item.Name.StartsWith(".jazz") || !SandboxUtil.IsTopLevelFolder(item))
                                    {
                                        // A .metadata folder is hidden at any depth.
                                        if (!item.Name.Equals(".metadata"))
                                        {

                                            SandboxTreeItem fileSystemItem;

                                            SandboxItemWrapper wrapper = new SandboxItemWrapper(item);
                                            // Recorded on the wrapper so a later expansion of this
                                            // folder passes the symlink state on to its own
                                            // children.
                                            wrapper.HasSymlinkParent = isSymLinkParent;

                                            // If the parent is a symlink, we want the file/folder to appear as a child of the symlink. In order to retrieve
                                            // the correct state of the file or folder, we need the canonicalized path of the file, which is its path relative
                                            // to the real parent location of the symlink.
                                            string path = isSymLinkParent ? SandboxItemUtil.GetCanonicalPath(wrapper, sandbox) : item.FullName;

                                            // Null when the query failed; the item is still
                                            // created, just without share details or state
                                            // overlays from this call.
                                            ResourcePropertiesDTO resourceProps = GetResourceProperties(sandbox, path, monitor);

                                            fileSystemItem = new SandboxTreeItem(item.Name, SandboxTreeItemType.FOLDER, parent, wrapper);

                                            if (resourceProps != null)
                                            {
                                                SandboxUtil.FillInShareDetails(wrapper, resourceProps);
                                            }

                                            // annotate the item with overlays to show its state
                                            if (resourceProps != null)
                                            {
                                                // Ignored takes precedence over shared; the dirty
                                                // underlay is applied only to shared items.
                                                if (resourceProps.Ignored)
                                                {
                                                    fileSystemItem.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
                                                }
                                                else if (resourceProps.Shared)
                                                {
                                                    fileSystemItem.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                                                    if (resourceProps.Dirty)
                                                    {
                                                        fileSystemItem.Underlay = SCMImageCollection.GetImageUri("pending_under.gif");
                                                    }
                                                }
                                            }

                                            // UpdateGlyphs then recomputes the glyphs from the
                                            // wrapper's share details and from the sandbox
                                            // information cache.
                                            UpdateGlyphs(fileSystemItem);
                                            // The placeholder child marks the folder as having
                                            // contents not yet computed, so the folder can be
                                            // expanded without listing it now.
                                            fileSystemItem.Add(new UnresolvedChildrenPlaceholderItem(fileSystemItem));

                                            childrenNodes.Add(fileSystemItem);
                                        }
                                    }
                                }
                            }

                            monitor.Worked(3);

                            if (childFiles != null && childFiles.Length > 0)
                            {

                                // Same steps as for folders, but files get no placeholder child
                                // since they have no children.
                                foreach (FileInfo item in childFiles)
                                {
                                    // System files are skipped.
                                    if ((item.Attributes & FileAttributes.System) != FileAttributes.System)
                                    {
                                        // clientdb.xml is hidden only when it sits at the top
                                        // level of the sandbox; files of that name elsewhere are
                                        // shown.
                                        if (!item.Name.Equals("clientdb.xml") ||
                                            !SandboxUtil.IsTopLevelFile(item.FullName))
                                        {
                                            SandboxTreeItem fileSystemItem;

                                            SandboxItemWrapper wrapper = new SandboxItemWrapper(item);
                                            wrapper.HasSymlinkParent = isSymLinkParent;

                                            string path = isSymLinkParent ? SandboxItemUtil.GetCanonicalPath(wrapper, sandbox) : item.FullName;

                                            ResourcePropertiesDTO resourceProps = GetResourceProperties(sandbox, path, monitor);

                                            if (resourceProps != null)
                                            {
                                                SandboxUtil.FillInShareDetails(wrapper, resourceProps);
                                            }

                                            fileSystemItem = new SandboxTreeItem(item.Name, SandboxTreeItemType.FILE, parent, wrapper);

                                            // annotate the item with overlays to show its state
                                            if (resourceProps != null)
                                            {
                                                if (resourceProps.Ignored)
                                                {
                                                    fileSystemItem.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
                                                }
                                                else if (resourceProps.Shared)
                                                {
                                                    fileSystemItem.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                                                    if (resourceProps.Dirty)
                                                    {
                                                        fileSystemItem.Underlay = SCMImageCollection.GetImageUri("pending_under.gif");
                                                    }
                                                }
                                            }

                                            UpdateGlyphs(fileSystemItem);

                                            childrenNodes.Add(fileSystemItem);
                                        }
                                    }
                                }
                            }

                            monitor.Worked(3);

                        }
                        catch (IOException)
                        {
                            // A listing or property failure part way through returns the items
                            // built so far, so a refresh can see a partial child list; the finally
                            // block still runs.
                            return childrenNodes;
                        }
                    }
            }
            finally
            {
                monitor.Worked(2);
                monitor.Done();
            }

            return childrenNodes;
        }

        /// <summary>
        /// A full event first re-lists the parents of changed paths and then updates glyphs; a
        /// status-only event skips the re-listing and updates glyphs only.
        /// </summary>
        private void SandboxCacheUpdated(object sender, SandboxCacheEventArgs e)
        {
            // List of paths changed in the cache since the last update, read from the shared cache
            // singleton rather than from the event arguments.
            List<string> cacheUpdates = SandboxInformatonCache.DefaultInstance.CacheUpdates;

            if (!e.statusOnly)
            {
                List<string> parentsToBeUpdated = new List<string>();
                List<string> childrenWhoseParentsNeedUpdate = new List<string>();
                foreach (string changed in cacheUpdates)
                {
                    SandboxItemSyncInfo info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(changed);
                    if (info != null)
                    {
                        // Only additions, deletions and moves change a folder's children; other
                        // changes need a glyph update but no re-listing.
                        if (info.Added || info.Deleted || info.Moved)
                        {
                            AddParentsThatNeedRefresh(changed, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                        }
                    }
                    else
                    {
                        // A path with no cache entry is treated as a structural change too, so its
                        // parent is re-listed.
                        RTCTrace.Msg(TraceLevel.Verbose, "Null info in sandbox information cache for " + changed);
                        AddParentsThatNeedRefresh(changed, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                    }
                }

                // Paths affected by moves and folders just accepted from incoming changes also
                // change parent contents, so their parents are queued the same way.
                List<string> victims = SandboxInformatonCache.DefaultInstance.MoveVictims;
                foreach(string v in victims)
                {
                    AddParentsThatNeedRefresh(v, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                }

                // also check for folders that were just transferred...
                List<string> acceptedFolders = SandboxInformatonCache.DefaultInstance.AcceptedFoldersCache;
                {
                    foreach (string accepted in acceptedFolders)
                    {
                        AddParentsThatNeedRefresh(accepted, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                    }
                }

                // Each recorded child path is passed to RefreshParent, which re-lists the node
                // found at that child's parent path.
                foreach (string parentToUpdate in childrenWhoseParentsNeedUpdate)
                {
                    RefreshParent(parentToUpdate);
                }
            }

            // Non-forced update: only top-level subtrees that contain a path listed in
            // CacheUpdates are touched, see UpdateSyncInfoForItem.
            foreach (TreeItem item in items)
            {
                if (item is SandboxTreeItem)
                {
                    SandboxTreeItem treeItem = item as SandboxTreeItem;
                    UpdateSyncInfoForItem(treeItem, false);
                }
            }
        }

        /// <summary>
        /// Finds the tree node to re-list for a changed path: its direct parent if that is in the
        /// tree, otherwise the deepest ancestor that is; paths with no ancestor in the tree are
        /// dropped.
        /// </summary>
        private void AddParentsThatNeedRefresh(String child, List<string> parentsToBeUpdated, List<string> childrenWhoseParentsNeedUpdate)
        {
            SandboxTreeItem parentInTree = FindParentItem(child);
            if (parentInTree == null)
            {
                parentInTree = FindLastValidParentInPath(child);
            }
            if (parentInTree != null)
            {
                String parentPath = parentInTree.FullName;
                bool skip = false;
                // Only parents already in the list are checked; with S\a listed, a new parent
                // S\a\b is skipped because re-listing S\a already refreshes S\a\b, while a parent
                // equal to a listed one is not skipped.
                foreach (string parentToRefresh in parentsToBeUpdated)
                {
                    // if we already have a super-parent that will refresh us, don't add this parent.
                    if (!ResilientPath.Equals(parentPath, parentToRefresh) && ResilientPath.IsChildOf(parentPath, parentToRefresh))
                    {
                        skip = true;
                        break;
                    }
                }

                if (!skip)
                {
                    // The two lists grow in step: the parent path for the skip check, the child
                    // path for the later RefreshParent call.
                    parentsToBeUpdated.Add(parentPath);
                    childrenWhoseParentsNeedUpdate.Add(child);
                }
            }
        }

        /// <summary>
        /// With forceUpdate false, the item is updated only if some cache update path equals its
        /// path or lies under it; with true it is always updated.
        /// </summary>
        private void UpdateSyncInfoForItem(SandboxTreeItem sandboxItem, bool forceUpdate)
        {
            String path = sandboxItem.FullName;

            // check to see if this item needs to be updated in the tree, using the sandbox information cache
            bool needToUpdateNodeInTreeView = false;
            if (!forceUpdate)
            {
                // if not forcing an update, only update the node if the path is the item has changed, which is found in sandbox info cache updates
                foreach (string cacheUpdate in SandboxInformatonCache.DefaultInstance.CacheUpdates)
                {
                    // ResilientPath.IsChildOf(cacheUpdate, path) is used with the changed path
                    // first, so a change at S\a\b.txt selects item S\a and, on the recursive pass,
                    // S\a\b.txt itself.
                    if (ResilientPath.IsChildOf(cacheUpdate,path) || ResilientPath.Equals(cacheUpdate, path))
                    {
                        needToUpdateNodeInTreeView = true;
                        break;
                    }
                }
            }
            else
            {
                // we are forcing an update, so we should update the node
                needToUpdateNodeInTreeView = true;
            }

            if (needToUpdateNodeInTreeView)
            {
                UpdateSyncInfo(sandboxItem, forceUpdate);
            }
        }

        /// <summary>
        /// Any exception from the filesystem client is logged at Info level and turned into null;
        /// callers treat null as "no properties" and leave the wrapper's share details unchanged.
        /// </summary>
        private ResourcePropertiesDTO GetResourceProperties(string copyfilearea, string resourcePath, IProgressMonitor monitor)
        {
            try
            {
                // The sub-monitor takes one unit of the caller's monitor, which is why the listing
                // budget adds one unit per entry.
                return FilesystemClient.DefaultInstance.GetResourceProperties(copyfilearea, resourcePath, false, new SubProgressMonitor(monitor, 1));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get resource properties for resource " + resourcePath + ": " + e);
                return null;
            }
        }

        /// <summary>
        /// Refresh the tree item and all of its children
        /// </summary>
        /// <param name="item"></param>
        private void UpdateSyncInfo(SandboxTreeItem item, bool forceUpdate)
        {
            // Updates properties and glyphs for this item, then for folders recurses into children
            // in the same force mode, so a forced update walks the whole loaded subtree and a
            // non-forced one only its changed branches.
            object handle = item.Handle;

            UpdateProperties(item);
            UpdateGlyphs(item);

            // Only folders recurse; files have no sub-items to update.
            if (handle is SandboxItemWrapper && (handle as SandboxItemWrapper).Handle is DirectoryInfo)
            {
                foreach (TreeItem child in item.SubItems)
                {
                    if (child is SandboxTreeItem)
                    {
                        UpdateSyncInfoForItem(child as SandboxTreeItem, forceUpdate);
                    }
                }
            }
        }

        /// <summary>
        /// Re-queries the server-side properties for one item and copies share details onto its
        /// wrapper; no monitor is available here, so a NullProgressMonitor is passed.
        /// </summary>
        private void UpdateProperties(SandboxTreeItem item)
        {

            SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;

            if (wrapper != null)
            {
                ResourcePropertiesDTO resourceProps = GetResourceProperties(sandbox, wrapper.Handle.FullName, new NullProgressMonitor());

                if (resourceProps != null)
                {
                    SandboxUtil.FillInShareDetails(wrapper, resourceProps);
                }
            }
        }

        /// <summary>
        /// Set the underlays and overlays on a file or folder based upon the information received from the cache.
        /// </summary>
        /// <param name="item">The tree item to annotate with an underlay or overlay</param>
        private void UpdateGlyphs(SandboxTreeItem item)
        {

            // Files and folders use different cache queries: GetSandboxItemSyncInfo for a file
            // path and GetSandboxItemSyncInfoForFolder for a directory path.
            object handle = item.Handle;

            SandboxItemSyncInfo info = null;

            FileSystemInfo fsInfo = null;

            if (handle is SandboxItemWrapper)
            {
                fsInfo = (handle as SandboxItemWrapper).Handle;

                if (fsInfo is FileInfo)
                {
                    FileInfo fileInfo = fsInfo as FileInfo;

                    info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(fileInfo.FullName);
                }
                else if (fsInfo is DirectoryInfo)
                {
                    DirectoryInfo directoryInfo = fsInfo as DirectoryInfo;

                    info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfoForFolder(directoryInfo.FullName);
                }
                // Called even when the cache has no entry (info null), so the wrapper-based
                // overlays and the lock state are still refreshed; items whose handle is not a
                // SandboxItemWrapper keep their glyphs.
                UpdateGlyphsForFileOrFolder(item, info);
            }
        }

        /// <summary>
        /// Derives the glyphs first from the wrapper (lock, ignored, shared) and then lets cache
        /// info override Overlay1 and add pending, incoming/outgoing and conflict glyphs.
        /// </summary>
        private void UpdateGlyphsForFileOrFolder(SandboxTreeItem item, SandboxItemSyncInfo info)
        {
            // Underlay and overlays 2 to 4 are rebuilt from scratch each time, while Overlay1 is
            // always set again by the wrapper branches or the cache info below.
            item.Underlay = null;
            item.Overlay2 = null;
            item.Overlay3 = null;
            item.Overlay4 = null;

            // Becomes true only when the item is shared, either per the wrapper or per the cache
            // info; the incoming/outgoing and conflict overlays below require it.
            bool ignored = false; 
            // overlay the lock icon if the object is locked
            object handle = item.Handle;
            FileSystemInfo fsInfo = null;

            if (handle is SandboxItemWrapper)
            {
                SandboxItemWrapper wrapper = handle as SandboxItemWrapper;

                fsInfo = wrapper.Handle;

                if (fsInfo is FileInfo)
                {
                    // Lock state is checked for files only; folders never get the lock overlay.
                    wrapper.IsLocked = SandboxUtil.IsLocked(fsInfo.FullName);

                    if (wrapper.IsLocked)
                    {
                        item.Overlay4 = SCMImageCollection.GetImageUri("lock_blue_ovr.gif");
                        // The Contains check keeps each path at most once in LockedItemsCache; the
                        // Remove in the else branch drops it when the file is no longer locked.
                        if (!SandboxInformatonCache.DefaultInstance.LockedItemsCache.Contains(fsInfo.FullName))
                        {
                            SandboxInformatonCache.DefaultInstance.LockedItemsCache.Add(fsInfo.FullName);
                        }
                    }
                    else
                    {
                        SandboxInformatonCache.DefaultInstance.LockedItemsCache.Remove(fsInfo.FullName);
                    }
                }
                // IgnoredItemsCache is kept in step the same way for both files and folders.
                if (wrapper.IsIgnored)
                {
                    item.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
                    if (!SandboxInformatonCache.DefaultInstance.IgnoredItemsCache.Contains(fsInfo.FullName))
                    {
                        SandboxInformatonCache.DefaultInstance.IgnoredItemsCache.Add(fsInfo.FullName);
                    }
                }
                else
                {
                    SandboxInformatonCache.DefaultInstance.IgnoredItemsCache.Remove(fsInfo.FullName);
                    // if the resource isn't ignored, we should apply the controlled or uncontrolled glyph
                    if (wrapper.IsShared)
                    {
                        item.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                        ignored = true;
                    }
                    else
                    {
                        item.Overlay1 = null;
                    }
                }
            }
            


            // Without cache info, only the wrapper-derived Overlay1 and lock overlay remain.
            if (info == null)
                return;

            // Cache info overrides the wrapper's Overlay1 only when it says ignored or shared; if
            // it says neither, the wrapper-derived glyph stays.
            if (info.Ignored)
            {
                item.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
            }
            else if (info.Shared)
            {
                item.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                ignored = true;
            }
            if (info.Unresolved)
            {
                item.Underlay = SCMImageCollection.GetImageUri("pending_under.gif");
            }

            // Incoming plus outgoing outranks either alone; for example a shared item with
            // Incoming true and Outgoing false gets in_ovr, while an unshared item gets no arrow
            // even when Incoming is true.
            if ((info.Incoming && info.Outgoing) && ignored)
            {
                item.Overlay2 = SCMImageCollection.GetImageUri("inout_ovr.gif");
            }
            else if (info.Incoming && ignored)
            {
                item.Overlay2 = SCMImageCollection.GetImageUri("in_ovr.gif");
            }
            else if (info.Outgoing && ignored)
            {
                item.Overlay2 = SCMImageCollection.GetImageUri("out_ovr.gif");
            }

            // A server-side or local conflict gives the same merge-conflict overlay, again only on
            // shared items.
            if ((info.Conflict || info.LocalConflict) && ignored)
            {
                item.Overlay3 = SCMImageCollection.GetImageUri("merconflic_ovr.gif");
            }
        }

        /// <summary>
        /// Update the view of a single node in the tree
        /// </summary>
        /// <param name="fullPath">The path of the item to update in the tree</param>
        private void RefreshParent(string fullPath)
        {

            // Turns a child path into its parent path rebuilt from the sandbox root, then re-lists
            // that node if it is in the tree.
            string parentPath = GetParentPath(fullPath);

            RefreshNode(parentPath);
        }

        /// <summary>
        /// Re-lists a folder node and reconciles its children by path: existing children are
        /// refreshed recursively first, then children gone from disk are removed and new ones
        /// added, while children still present keep their item objects.
        /// </summary>
        private void RefreshNode(string fullPath)
        {
            SandboxTreeItem item = FindSandboxItem(fullPath);
            if (item != null)
            {
                // Nodes for which PendingChildrenComputer.HasUnresolvedChildren is true are
                // skipped, so folders whose children were never computed are not listed here.
                if (!PendingChildrenComputer.HasUnresolvedChildren(item))
                {
                    // Fresh children straight from disk and the server; they are only used for
                    // comparison and for the new entries, not as replacements for existing ones.
                    List<TreeItem> refreshedItems = PopulateInBackground(item, new NullProgressMonitor());

                    // Update subitems as well
                    IEnumerator enumerator = item.GetEnumerator();
                    enumerator.Reset();

                    // Depth-first: every existing child is re-listed before this node's own diff,
                    // so each level costs a directory listing plus one property query per entry.
                    while (enumerator.MoveNext())
                    {
                        string subItemPath = (enumerator.Current as SandboxTreeItem).FullName;
                        RefreshNode(subItemPath);
                    }

                    // We need to update the child items in a separate loop because we can't change the collection while we still have iterators at work
                    List<TreeItem> itemsToRemove = new List<TreeItem>();
                    List<TreeItem> itemsToAdd = new List<TreeItem>();

                    // The same enumerator is reset and reused for each pass over the current
                    // children.
                    enumerator.Reset();

                    // First pass: existing children whose path has no match among the fresh items
                    // are queued for removal.
                    while (enumerator.MoveNext())
                    {
                        SandboxTreeItem refreshedItem = enumerator.Current as SandboxTreeItem;
                        string pathToCompare = refreshedItem.FullName;
                        bool found = false;
                        foreach (TreeItem updatedItem in refreshedItems)
                        {
                            string refreshedPath;
                            if (updatedItem is SandboxTreeItem)
                            {
                                refreshedPath = (updatedItem as SandboxTreeItem).FullName;
                                
                                if (ResilientPath.Equals(pathToCompare, refreshedPath))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found)
                        {
                            itemsToRemove.Add(refreshedItem);
                        }
                    }

                    // Second pass: fresh items with no existing child at the same path are queued
                    // for adding; fresh items that are not SandboxTreeItems are always added.
                    foreach (TreeItem updatedItem in refreshedItems)
                    {
                        string pathToCompare;
                        // Here true means "not present yet, add it" and a path match turns it
                        // false.
                        bool found = true;
                        if (updatedItem is SandboxTreeItem)
                        {
                            pathToCompare = (updatedItem as SandboxTreeItem).FullName;
                            enumerator.Reset();
                            while (enumerator.MoveNext())
                            {
                                if (ResilientPath.Equals((enumerator.Current as SandboxTreeItem).FullName, pathToCompare))
                                {
                                    found = false;
                                }
                            }
                        }
                        if (found)
                        {
                            itemsToAdd.Add(updatedItem);
                        }
                    }

                    // Removals and additions happen only after both passes, since the collection
                    // cannot change while it is being enumerated.
                    foreach (TreeItem removeItem in itemsToRemove)
                    {
                        item.Remove(removeItem);
                    }

                    foreach (TreeItem addItem in itemsToAdd)
                    {
                        item.Add(addItem);
                    }
                }
            }
        }

        /// <summary>
        /// Convert a full path that appears in the file system infos to the path of the 
        /// sandbox item that matches its parent.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        private string GetParentPath(string fullPath)
        {
            // Example: with sandbox C:\sb, the path C:\sb\src\a.cs gives relative part \src\a.cs,
            // segments [src, a.cs], and the result C:\sb\src; the text before the first
            // case-insensitive match of the sandbox is dropped.
            int sandboxIndex = fullPath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase);
            string relativePath = fullPath.Substring(sandboxIndex + sandbox.Length);
            // Splits on backslashes only and drops empty parts, so doubled or trailing separators
            // do not add segments.
            string[] pathElements = relativePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            // The result is rebuilt from the sandbox field's own spelling and casing rather than
            // from the input text.
            string path = sandbox;
            // All segments but the last are joined, so a path directly under the sandbox, such as
            // C:\sb\a.cs, yields the sandbox path itself.
            for (int i = 0; i < pathElements.Length - 1; ++i)
            {
                path = string.Join("\\", new string[] { path, pathElements[i] });
            }

            return path;
        }

        private SandboxTreeItem FindParentItem(string fullPath)
        {
            string parentFolder = GetParentPath(fullPath);

            return FindSandboxItem(parentFolder);
        }

        /// <summary>
        /// Gets the last parent sandbox tree item probably visible in the UI, given a full path that is probably
        /// moved below the parent that is currently displayed, e.g. moved two folders deep.
        /// </summary>
        /// <param name="fullPath">the full path of some item that may or may not be visible in the sandbox explorer</param>
        /// <returns>a tree item, which is a folder, or null</returns>
        private SandboxTreeItem FindLastValidParentInPath(string fullPath)
        {
            // Walks down from the top-level items one segment at a time and returns the deepest
            // matching node; for C:\sb\a\b\c.txt with only a and a\b in the tree it returns the
            // a\b item.
            if (!fullPath.ToLower().Contains(sandbox.ToLower()))
            {
                // if the fullpath doesn't begin with the sandbox name, bail!
                return null;
            }

            int sandboxIndex = fullPath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase);
            string relativePath = fullPath.Substring(sandboxIndex + sandbox.Length);
            string[] pathElements = relativePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            string path = sandbox;
            SandboxTreeItem subItem = null;
            SandboxTreeItem parentItem = null;
            // Each match replaces this list with the matched item's SubItems, so the next segment
            // is searched one level deeper.
            IList<TreeItem> topLevelChildren = GetTopLevelFolders();
            for (int i = 0; i < pathElements.Length; ++i)
            {
                // the last item of the path should always be the last part of fullpath and we are likely to find something
                // the below loop as we compare up-most to down-most part of the fullpath with the sandboxitemwrapper file system objects.
                bool found = false;
                path = string.Join("\\", new string[] { path, pathElements[i] });
                foreach (TreeItem item in topLevelChildren)
                {
                    if (item is SandboxTreeItem)
                    {
                        object handle = item.Handle;
                        object fileObj = null;
                        if (handle is SandboxItemWrapper)
                        {
                            fileObj = (handle as SandboxItemWrapper).Handle;
                        }
                        
                        // The match is made against the wrapped file-system object's FullName, not
                        // against the tree item's own name.
                        if (ResilientPath.Equals((fileObj as FileSystemInfo).FullName, path))
                        {
                            subItem = item as SandboxTreeItem;
                            topLevelChildren = subItem.SubItems;
                            parentItem = subItem;
                            found = true;
                            break;
                        }
                    }
                }
                // The first missing segment ends the walk; null is returned if not even the first
                // segment matched a top-level item.
                if (!found)
                {
                    return parentItem;
                }

            }
            
            // Reached only when every segment matched, so the node for the full path itself is
            // returned, not its parent.
            return subItem;
        }

        /// <summary>
        /// Finds the tree node for an exact path, or null when the path does not contain the
        /// sandbox, equals the sandbox root (no segments), or passes through a folder that is not
        /// in the tree.
        /// </summary>
        private SandboxTreeItem FindSandboxItem(string fullPath)
        {
            if (!fullPath.ToLower().Contains(sandbox.ToLower()))
            {
                // if the fullpath doesn't begin with the sandbox name, bail!
                return null;
            }

            // IndexOf takes the first case-insensitive occurrence of the sandbox path, so any text
            // before it is ignored.
            int sandboxIndex = fullPath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase);
            string relativePath = fullPath.Substring(sandboxIndex + sandbox.Length);
            string[] pathElements = relativePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            
            string path = sandbox;

            // The search starts at the root items and descends through SubItems, so only nodes
            // that already exist in the tree can be found; nothing is read from disk.
            IList<TreeItem> topLevelChildren = GetTopLevelFolders();

            SandboxTreeItem finalParent = null;
            // For C:\sb\src\a.cs the walk matches C:\sb\src among the root items, then
            // C:\sb\src\a.cs among that item's SubItems.
            for (int i = 0; i < pathElements.Length; ++i)
            {
                bool bingo = false;
                // the last item of the path should always be the last part of fullpath and we are likely to find something
                // the below loop as we compare up-most to down-most part of the fullpath with the sandboxitemwrapper file system objects.
                path = string.Join("\\", new string[] { path, pathElements[i] });

                foreach (TreeItem item in topLevelChildren)
                {
                    if (item is SandboxTreeItem)
                    {
                        object handle = item.Handle;
                        object fileObj = null;
                        if (handle is SandboxItemWrapper)
                        {
                            fileObj = (handle as SandboxItemWrapper).Handle;
                        }

                        // Paths are compared with ResilientPath.Equals against each wrapped
                        // FileSystemInfo's FullName, the same rule used by the diff in
                        // RefreshNode.
                        if (ResilientPath.Equals((fileObj as FileSystemInfo).FullName, path))
                        {
                            finalParent = item as SandboxTreeItem;
                            topLevelChildren = item.SubItems;
                            bingo = true;
                            break;
                        }
                    }
                }
                // fail fast, since we are not going to find something if a child in a path was not found.
                if (!bingo)
                {
                    return null;
                }
            }

            // After the loop this is the node matching the last segment, i.e. the full path.
            return finalParent;
        }


    }
}
