/*
 * Builds the change set tree from a RawChangeSetDataProvider: component nodes at the root, change
 * set nodes under them, and a placeholder under each change set that has changes.
 * PendingChildrenComputer later calls ComputeChildrenForPendingNodes to replace the placeholder
 * with folder and change nodes. LoadResults swaps in the provider and clears the tree before
 * fetching, and the completion callback drops results for a provider that is no longer current.
 * Filtering, the unresolved-path control and refresh handling are hooks that derived controls
 * fill, helped by filteredNodes, Match and RunUpdate. The TreeViewItem field must be set by a
 * derived control for selection and expand or collapse to act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.usercontrols
{
    /// <summary>
    /// The Change Explorer's tree: loads an input's change sets from the daemon into component
    /// and change set nodes; a change set's folders and changes are built when it is expanded.
    /// Filtering hides nodes, refresh events for the shown change sets update them.
    /// </summary>
    public class ChangeSetBaseControl : UserControl
    {
        public delegate void UnresolvedPathControl();

        /// <summary>
        /// Holds the TreeView; while null, selection, expand, collapse and double-click do nothing.
        /// </summary>
        protected TreeView TreeViewItem;
        protected PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// The roots currently bound as DataContext; replaced on every reset and completed load,
        /// and read by the refresh handler.
        /// </summary>
        protected ChangesetTreeItems _treeItemsCollection;
        protected string filterText;
        protected RawChangeSetDataProvider rawDataProvider;
        /// <summary>
        /// Containers hidden by FilterNode, so UnFilterView makes exactly those visible again.
        /// </summary>
        private readonly List<TreeViewItem> filteredNodes = new List<TreeViewItem>();

        public ChangeSetBaseControl()
        {
            _treeItemsCollection = new ChangesetTreeItems();
            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += delegate(TreeItem parent, IProgressMonitor monitor)
            {
                // Called for a node whose children are pending; the ChangesetTreeItem list is
                // recast to TreeItem for the computer.
                List<ChangesetTreeItem> children = ComputeChildrenForPendingNodes(parent as ChangesetTreeItem, monitor);
                return children.Cast<TreeItem>().ToList();
            };
            pendingChildrenComputer.ChildrenAdded += delegate(object sender, EventArgs e)
            {
                // Queued on the dispatcher so the filter runs over the whole tree, including the
                // new children, on the UI thread after they were added.
                Dispatcher.BeginInvoke(new Action(delegate { ApplyFilter(GetAllItems(_treeItemsCollection)); }));
            };
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += OnChangeSetsRefreshed;
        }

        public string RepositoryURL
        {
            get { return rawDataProvider != null ? rawDataProvider.RepositoryURL : null; }
        }

        #region Loading

        public virtual void LoadResults(DependencyObject parent, RawChangeSetDataProvider rawData)
        {
            // The two-argument form opens the component nodes once loaded.
            LoadResults(parent, rawData, true);
        }

        /// <summary>
        /// Fetches the input's change sets in the background and shows them grouped by component;
        /// expandComponents opens the component nodes once they are shown.
        /// </summary>
        public virtual void LoadResults(DependencyObject parent, RawChangeSetDataProvider rawData, bool expandComponents)
        {
            // Set before the fetch so the callback can tell stale results: the callback compares
            // its input with this field.
            rawDataProvider = rawData;
            // The old tree is cleared at once, so it is not shown while loading or when rawData is
            // null.
            ResetDataContext();
            ResetUnresolvedControl();
            if (rawData == null)
            {
                return;
            }
            new OperationRunner<RawChangeSetDataProvider, ChangeSetSyncDTO[]>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(parent, null)).Run(
                delegate(RawChangeSetDataProvider input, IProgressMonitor monitor)
                {
                    return input.GetChangeSets(monitor);
                },
                rawData,
                delegate(RawChangeSetDataProvider input, ChangeSetSyncDTO[] result, bool isCanceled, Exception error)
                {
                    // Cursors are cleared on every completion, including cancelled and stale ones.
                    Cursor = null;
                    if (parent is FrameworkElement)
                    {
                        ((FrameworkElement)parent).Cursor = null;
                    }
                    // Example: LoadResults(A) then LoadResults(B) before A returns; when A's
                    // result arrives, rawDataProvider is B, so A's change sets are dropped.
                    if (isCanceled || input != rawDataProvider)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        ExceptionHandler.HandleException(this, null, null, error);
                        return;
                    }
                    // BuildTree reads rawDataProvider.ContextID, which is this input here because
                    // of the check above.
                    ChangesetTreeItems roots = BuildTree(result);
                    _treeItemsCollection = roots;
                    DataContext = roots;
                    if (expandComponents)
                    {
                        // false opens only the top-level component containers, not the change sets
                        // below them.
                        ExpandView(false);
                    }
                    // Applied after the tree is bound and expanded, so any filter text also holds
                    // for the new nodes.
                    ApplyFilter(GetAllItems(roots));
                });
        }

        private ChangesetTreeItems BuildTree(ChangeSetSyncDTO[] changeSets)
        {
            ChangesetTreeItems roots = new ChangesetTreeItems();
            // One node per component item id; a null id becomes the empty key, so all change sets
            // without a component share one root.
            Dictionary<string, ChangesetTreeItem> components = new Dictionary<string, ChangesetTreeItem>();
            foreach (ChangeSetSyncDTO changeSet in changeSets ?? new ChangeSetSyncDTO[0])
            {
                if (changeSet == null)
                {
                    continue;
                }
                // Example: change sets in components X, X and Y give two roots, X with two change
                // set children and Y with one.
                string componentId = changeSet.ComponentItemId ?? String.Empty;
                ChangesetTreeItem component;
                if (!components.TryGetValue(componentId, out component))
                {
                    // The component node's handle is its id string; ComponentID keeps the raw,
                    // possibly null, id.
                    component = new ChangesetTreeItem(changeSet.ComponentName, null, null, ChangesetTreeItemType.Component, componentId);
                    component.ComponentID = changeSet.ComponentItemId;
                    component.OwningWorkspaceID = rawDataProvider.ContextID;
                    components[componentId] = component;
                    // InsertByName places each new component in the roots by name.
                    TreeItem.InsertByName(roots, component);
                }
                ChangesetTreeItem node = new ChangesetTreeItem(changeSet.ChangeSetComment, null, component, ChangesetTreeItemType.ChangeSet, changeSet);
                node.ComponentID = changeSet.ComponentItemId;
                node.OwningWorkspaceID = rawDataProvider.ContextID;
                // Sets the handle, name and tooltip from the DTO, the same way a refresh does.
                UpdateItem(node, changeSet);
                if (changeSet.Changes != null && changeSet.Changes.Length > 0)
                {
                    // The placeholder makes the change set expandable; its real children are only
                    // computed when PendingChildrenComputer asks for them.
                    node.Add(new UnresolvedChildrenPlaceholderItem(node));
                }
                component.Add(node);
            }
            return roots;
        }

        public virtual void ResetDataContext()
        {
            _treeItemsCollection = new ChangesetTreeItems();
            DataContext = _treeItemsCollection;
        }

        public virtual void ResetUnresolvedControl()
        {
        }

        /// <summary>
        /// The folders of a change set, or the changes of a folder, from the change set's data.
        /// </summary>
        protected virtual List<ChangesetTreeItem> ComputeChildrenForPendingNodes(ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            // Only change set parents get children here; a null parent or any other node type gets
            // an empty list.
            List<ChangesetTreeItem> children = new List<ChangesetTreeItem>();
            try
            {
                if (parent == null)
                {
                    return children;
                }
                if (parent.Type == ChangesetTreeItemType.ChangeSet)
                {
                    // The handle is the ChangeSetSyncDTO that BuildTree gave the node through
                    // UpdateItem.
                    ChangeSetSyncDTO changeSet = parent.Handle as ChangeSetSyncDTO;
                    foreach (ChangeFolderSyncDTO folder in changeSet.Changes ?? new ChangeFolderSyncDTO[0])
                    {
                        if (folder == null)
                        {
                            continue;
                        }
                        // Each folder node is built complete, with its folder change first if
                        // there is one, then its changes in array order, so folders have no
                        // pending level of their own.
                        ChangesetTreeItem folderNode = new ChangesetTreeItem(folder.Path, null, parent, ChangesetTreeItemType.Folder, folder);
                        folderNode.ComponentID = parent.ComponentID;
                        // Component and workspace ids are copied down, so GetWrapper and callers
                        // see them at every depth.
                        folderNode.OwningWorkspaceID = parent.OwningWorkspaceID;
                        if (folder.FolderChange != null)
                        {
                            ChangesetTreeItem folderChange = new ChangesetTreeItem(folder.FolderChange.VersionableName, null, folderNode, ChangesetTreeItemType.FolderChange, folder.FolderChange);
                            folderChange.ComponentID = parent.ComponentID;
                            folderChange.OwningWorkspaceID = parent.OwningWorkspaceID;
                            folderNode.Add(folderChange);
                        }
                        foreach (ChangeSyncDTO change in folder.Changes ?? new ChangeSyncDTO[0])
                        {
                            if (change == null)
                            {
                                continue;
                            }
                            ChangesetTreeItem changeNode = new ChangesetTreeItem(change.VersionableName, null, folderNode, ChangesetTreeItemType.Change, change);
                            changeNode.ComponentID = parent.ComponentID;
                            changeNode.OwningWorkspaceID = parent.OwningWorkspaceID;
                            folderNode.Add(changeNode);
                        }
                        children.Add(folderNode);
                    }
                }
                return children;
            }
            finally
            {
                // Done runs on every path, including the early return for a null parent.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        #endregion

        #region Selection and wrappers

        public virtual List<ChangesetTreeItem> GetSelectedItems()
        {
            // Only the single selected node is returned; the list is empty when nothing is
            // selected.
            ChangesetTreeItem item = GetSelectedItem();
            List<ChangesetTreeItem> items = new List<ChangesetTreeItem>();
            if (item != null)
            {
                items.Add(item);
            }
            return items;
        }

        protected virtual ChangesetTreeItem GetSelectedItem()
        {
            return TreeViewItem != null ? TreeViewItem.SelectedItem as ChangesetTreeItem : null;
        }

        /// <summary>
        /// The change set wrapper for a node lying in a change set; null for components.
        /// </summary>
        protected Wrapper GetWrapper(ChangesetTreeItem item)
        {
            // With no provider there is no repository to address, so no wrapper is built.
            if (item == null || rawDataProvider == null)
            {
                return null;
            }
            ChangeSetSyncDTO changeSet = item.FindHandleOfType<ChangeSetSyncDTO>();
            if (changeSet == null || String.IsNullOrEmpty(changeSet.ChangeSetItemId))
            {
                return null;
            }
            // A null RepositoryURL becomes the empty string; the workspace comes from the node,
            // the rest from the change set DTO.
            return new ChangeSetWrapper(RepositoryURL ?? String.Empty, item.OwningWorkspaceID, changeSet.ComponentItemId, changeSet.ComponentName,
                changeSet.ChangeSetItemId, changeSet.ChangeSetComment, changeSet.AuthorContributorItemId, changeSet.AuthorContributorName,
                changeSet.LastChangeFormattedDate, null, WrapperContext.A_CHANGESET_VIEW_CONTEXT, null);
        }

        protected static List<ChangesetTreeItem> GetChangeSetsInTree(IEnumerable<TreeItem> items)
        {
            List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
            // Walks every level, so change sets are found under any component.
            foreach (ChangesetTreeItem item in GetAllItems(items))
            {
                if (item.Type == ChangesetTreeItemType.ChangeSet)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Depth-first pre-order: roots X(a, b) give X, a, a's subtree, b, b's subtree. Items that
        /// are not ChangesetTreeItem are skipped along with everything under them.
        /// </summary>
        private static List<ChangesetTreeItem> GetAllItems(IEnumerable<TreeItem> items)
        {
            List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
            if (items == null)
            {
                return result;
            }
            foreach (TreeItem item in items)
            {
                ChangesetTreeItem node = item as ChangesetTreeItem;
                if (node != null)
                {
                    result.Add(node);
                    // Recurses on the node itself, which is enumerated as its own children.
                    result.AddRange(GetAllItems(node));
                }
            }
            return result;
        }

        /// <summary>
        /// Writes a change set's refreshed data into its node.
        /// </summary>
        public static void UpdateItem(ChangesetTreeItem treeItem, ChangeSetSyncDTO dto)
        {
            if (treeItem == null || dto == null)
            {
                return;
            }
            treeItem.Handle = dto;
            treeItem.Name = dto.ChangeSetComment;
            // Example: an author name with a date gives "name - date"; an empty or null date gives
            // the author name alone.
            treeItem.Tooltip = String.IsNullOrEmpty(dto.LastChangeFormattedDate)
                ? dto.AuthorContributorName
                : String.Format("{0} - {1}", dto.AuthorContributorName, dto.LastChangeFormattedDate);
        }

        #endregion

        #region Filtering

        protected virtual bool ApplyFilter(List<ChangesetTreeItem> treeItems)
        {
            // The base applies no filter and reports true; derived controls hide nodes through
            // FilterNode.
            return true;
        }

        /// <summary>
        /// A node matches when its name contains the (lower-cased) filter.
        /// </summary>
        protected static bool Match(ChangesetTreeItem item, string filter)
        {
            if (String.IsNullOrEmpty(filter))
            {
                return true;
            }
            // Only the name is lower-cased, so the caller must lower the filter: a filter with
            // upper-case letters can never match.
            return item != null && item.Name != null && item.Name.ToLower().Contains(filter);
        }

        protected void FilterNode(TreeViewItem container)
        {
            if (container != null)
            {
                // The container is collapsed rather than removed, and remembered so it can be
                // shown again.
                container.Visibility = Visibility.Collapsed;
                filteredNodes.Add(container);
            }
        }

        protected void UnFilterView()
        {
            foreach (TreeViewItem container in filteredNodes)
            {
                container.Visibility = Visibility.Visible;
            }
            // Cleared so a later filter starts from no hidden nodes.
            filteredNodes.Clear();
        }

        protected void PurgeFilter()
        {
            UnFilterView();
            // Unlike UnFilterView, this also forgets the filter text.
            filterText = null;
        }

        #endregion

        #region Unresolved paths

        protected static void ShowUnresolvedPath(FrameworkElement messageArea)
        {
            if (messageArea != null)
            {
                messageArea.Visibility = Visibility.Visible;
            }
        }

        protected static void HideUnresolvedPath(FrameworkElement messageArea)
        {
            if (messageArea != null)
            {
                messageArea.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Expand and collapse

        public void ExpandChildren(ChangesetTreeItem item, bool collapse)
        {
            if (TreeViewItem == null || item == null)
            {
                return;
            }
            // Works only for nodes whose container exists; an ungenerated node is left as it is.
            TreeViewItem container = CustomTreeView.ContainerFromItem(TreeViewItem, item);
            if (container != null)
            {
                SetExpanded(container, !collapse);
            }
        }

        public void ExpandView(bool expandAll)
        {
            if (TreeViewItem == null)
            {
                return;
            }
            // Layout is updated first so the root containers exist; roots whose container is still
            // missing are skipped.
            TreeViewItem.UpdateLayout();
            foreach (object root in TreeViewItem.Items)
            {
                TreeViewItem container = TreeViewItem.ItemContainerGenerator.ContainerFromItem(root) as TreeViewItem;
                if (container == null)
                {
                    continue;
                }
                if (expandAll)
                {
                    SetExpanded(container, true);
                }
                else
                {
                    // Opens the root only, leaving its descendants as they are.
                    container.IsExpanded = true;
                }
            }
        }

        public void CollapseView()
        {
            if (TreeViewItem == null)
            {
                return;
            }
            foreach (object root in TreeViewItem.Items)
            {
                TreeViewItem container = TreeViewItem.ItemContainerGenerator.ContainerFromItem(root) as TreeViewItem;
                if (container != null)
                {
                    SetExpanded(container, false);
                }
            }
        }

        private static void SetExpanded(TreeViewItem container, bool expanded)
        {
            container.IsExpanded = expanded;
            // Updating layout after expanding generates the child containers so the recursion can
            // reach them; children without containers are skipped.
            container.UpdateLayout();
            foreach (object child in container.Items)
            {
                TreeViewItem childContainer = container.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                if (childContainer != null)
                {
                    SetExpanded(childContainer, expanded);
                }
            }
        }

        protected void OnNodeCollapsed(object sender, RoutedEventArgs e)
        {
            // Marked handled so the collapse does not bubble up to ancestor nodes' handlers.
            e.Handled = true;
        }

        protected void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ChangesetTreeItem item = GetSelectedItem();
            if (item != null && TreeViewItem != null)
            {
                TreeViewItem container = CustomTreeView.ContainerFromItem(TreeViewItem, item);
                if (container != null)
                {
                    // Toggles the selected node and marks the click handled, so the tree does not
                    // act on the double-click again.
                    container.IsExpanded = !container.IsExpanded;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Selects the node under the mouse so that its context menu acts on it.
        /// </summary>
        protected void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts from the element clicked and selects and focuses the tree node holding it,
            // before the context menu opens.
            TreeViewItem container = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (container != null)
            {
                container.IsSelected = true;
                container.Focus();
            }
        }

        #endregion

        #region Refresh

        private void OnChangeSetsRefreshed(object sender, ChangeSetOperationEventArgs e)
        {
            // Only events with an id list, for the repository of the current provider (ordinal,
            // case-insensitive), are considered.
            if (e == null || rawDataProvider == null || e.ChangeSetIdList == null
                || !String.Equals(e.RepositoryURL, RepositoryURL, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // The tree is read and the hook called on the control's dispatcher.
            Dispatcher.BeginInvoke(new Action(delegate
            {
                // Example: the tree shows change sets 1 and 2; an event naming {2, 3} reaches the
                // hook, one naming only {3} is ignored.
                HashSet<string> shown = new HashSet<string>(GetChangeSetsInTree(_treeItemsCollection).Select(item => item.ChangeSetID));
                if (e.ChangeSetIdList.Any(id => shown.Contains(id)))
                {
                    HandleChangeSetsRefreshEvent(sender, e);
                }
            }));
        }

        /// <summary>
        /// Hook for derived controls; the base does nothing.
        /// </summary>
        protected virtual void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs e)
        {
        }

        /// <summary>
        /// Fetches the input's change sets again and returns those the event names.
        /// </summary>
        protected ChangeSetSyncDTO[] RunUpdate(ChangeSetOperationEventArgs e, IProgressMonitor monitor)
        {
            // Fetches all of the provider's change sets again with the given monitor, then keeps
            // the named ones. Example: fetched {1, 2, 3}, event names {2, 4}, result [2]; named
            // ids no longer returned are simply absent.
            ChangeSetSyncDTO[] changeSets = rawDataProvider.GetChangeSets(monitor);
            HashSet<string> ids = new HashSet<string>(e.ChangeSetIdList);
            return changeSets.Where(cs => cs != null && ids.Contains(cs.ChangeSetItemId)).ToArray();
        }

        /// <summary>
        /// Hook for derived controls to apply RunUpdate's result; the base does nothing.
        /// </summary>
        protected virtual void UpdateComplete(ChangeSetOperationEventArgs argument, ChangeSetSyncDTO[] result, bool isCanceled, Exception error)
        {
        }

        #endregion
    }
}
