using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>The files of the given paths that lie outside the projects open in the host.</summary>
    public delegate IList<string> FilterProjectsDelegate(IList<string> files);

    /// <summary>Unloads the host's projects held in these project files.</summary>
    public delegate void UnloadProjectsDelegate(IList<string> projectFiles);

    /// <summary>Reloads the host's projects held in these project files.</summary>
    public delegate void ReloadProjectsDelegate(IList<string> projectFiles);

    /// <summary>Shares the host's projects held in these project files.</summary>
    public delegate void ShareProjectsDelegate(IList<string> projectFiles);

    /// <summary>
    /// Which pending changes the view shows: all of them, or only the outgoing, incoming or
    /// suspended ones.
    /// </summary>
    public enum PendingChangesViewMode
    {
        FULL,
        OUTGOING,
        INCOMING,
        SUSPENDED
    }

    /// <summary>
    /// The Pending Changes view as the other parts see it: the tree of workspaces, components,
    /// change sets and changes under one root, the selection and visible nodes, the context menu
    /// contributed for the selected node types, the search over the tree, and the view mode
    /// (full, outgoing, incoming, suspended). The host's control draws it.
    /// </summary>
    public abstract class AbstractPendingChangesControl : UserControl, INotifyPropertyChanged
    {
        private string searchInputText;
        private string filterButtonImage;

        /// <summary>Whether the sandbox has updates scheduled that the cache does not hold yet (the caption says so).</summary>
        protected bool scheduledUpdates;

        /// <summary>Keeps the occurrences of one item in the tree in step (set by the control that shows the tree).</summary>
        protected SyncViewSameOccurrences sameOccurrences;
        private PendingChangesViewMode viewMode = PendingChangesViewMode.FULL;

        /// <summary>The root of the tree; its children are the workspaces (or sandbox domains).</summary>
        protected readonly PCTreeItem treeItemRoots = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);

        /// <summary>Workspace id to repository URL of the workspaces the view shows; locked when read.</summary>
        protected readonly Dictionary<string, string> WkspRepoSet = new Dictionary<string, string>();

        /// <summary>The nodes the last search found, and the one shown (-1 before the first).</summary>
        protected List<PCTreeItem> searchResult;

        protected int currentIndexOfSearchResult = -1;

        /// <summary>The tree item the context menu was opened on.</summary>
        protected TreeViewItem contextTreeViewItem;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The tree control that shows the pending changes.</summary>
        public TreeView PCTreeView { get; protected set; }

        /// <summary>What the tree binds to: the root whose children are shown.</summary>
        public PCTreeItem ViewDataContext
        {
            get { return treeItemRoots; }
        }

        public PendingChangesViewMode ViewMode
        {
            get { return viewMode; }
        }

        /// <summary>The text typed in the search box.</summary>
        public string SearchInputText
        {
            get { return searchInputText; }
            set
            {
                searchInputText = value;
                OnPropertyChanged("SearchInputText");
            }
        }

        /// <summary>The image of the filter button (the path of the image in the assembly).</summary>
        public string FilterButtonImage
        {
            get { return filterButtonImage; }
            set
            {
                filterButtonImage = value;
                OnPropertyChanged("FilterButtonImage");
            }
        }

        /// <summary>
        /// The view's caption: the sandbox's sync state as the cache describes it; empty while
        /// updates are scheduled and not in the cache yet, or when there is no sandbox.
        /// </summary>
        public string Caption
        {
            get
            {
                if (scheduledUpdates || client.SyncCache.Instance.CurrentSyncCache == null)
                {
                    return string.Empty;
                }
                return client.SyncCache.Instance.GetSyncViewDescription();
            }
        }

        /// <summary>Tells the host the caption changed (it reads Caption again).</summary>
        protected void UpdateCaption()
        {
            OnPropertyChanged("Caption");
        }

        /// <summary>
        /// Finds the nodes whose name contains the search text (any case), the tree's order, and
        /// shows the first; a new search starts from a cleared result.
        /// </summary>
        protected internal void FilterPendingChanges()
        {
            string text = GetSearchText();
            ClearSearchResult(false);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            List<PCTreeItem> result = new List<PCTreeItem>();
            FindNodes(treeItemRoots, text, result);
            LoadSearchResult(text, result);
        }

        private static void FindNodes(PCTreeItem node, string text, List<PCTreeItem> result)
        {
            foreach (TreeItem child in node)
            {
                PCTreeItem item = child as PCTreeItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Name != null && item.Name.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    result.Add(item);
                }
                FindNodes(item, text, result);
            }
        }

        /// <summary>
        /// F2 on a node: a component is renamed in its repository to the name the user enters, then
        /// the view refreshed; other nodes are not renamed here.
        /// </summary>
        protected void EditNode(TreeViewItem treeViewItem)
        {
            PCTreeItem item = treeViewItem == null ? null : treeViewItem.DataContext as PCTreeItem;
            ComponentSyncDTO component = item == null ? null : item.Handle as ComponentSyncDTO;
            WorkspaceSyncDTO workspace = item == null ? null : item.FindHandleOfType<WorkspaceSyncDTO>();
            if (component == null || workspace == null)
            {
                return;
            }
            foundation.ui.dialogs.InputDialog dialog = new foundation.ui.dialogs.InputDialog(this, resources.FilesystemUIResources.RenameComponent_Title, resources.FilesystemUIResources.RenameComponent_Prompt, component.ComponentName);
            if (foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog) != true || string.IsNullOrEmpty(dialog.Result) || dialog.Result == component.ComponentName)
            {
                return;
            }
            com.ibm.team.repository.common.ITeamRepository teamRepository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.RepositoryUrl);
            string newName = dialog.Result;
            foundation.core.operationrunner.IProgressViewer viewer = foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, resources.FilesystemUIResources.RenameComponent_Title);
            new foundation.core.operationrunner.OperationRunner<string, object>(viewer).Run(
                (name, monitor) => { client.FilesystemClient.DefaultInstance.RenameComponent(teamRepository, component.ComponentItemId, name, monitor); return null; },
                newName,
                (name, result, cancelled, error) =>
                {
                    if (error != null)
                    {
                        foundation.ui.ExceptionHandler.Handle(resources.FilesystemUIResources.RenameComponent_Title, error.Message, error);
                    }
                    else if (!cancelled)
                    {
                        RefreshView();
                    }
                });
        }

        /// <summary>The most changes a change set shows before the rest are hidden; the daemon keeps it.</summary>
        protected void SetMaxChangesInChangesetFilter(int maxChanges)
        {
            foundation.core.operationrunner.IProgressViewer viewer = foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, string.Empty);
            new foundation.core.operationrunner.OperationRunner<object, object>(viewer).Run(
                (max, monitor) => { client.FilesystemClient.DefaultInstance.SetMaxChangesInChangesets((int)max, monitor); return null; },
                maxChanges,
                (max, result, cancelled, error) =>
                {
                    if (error == null && !cancelled)
                    {
                        RefreshView();
                    }
                });
        }

        /// <summary>Whether the tree groups change sets by work item (this view groups by component: no).</summary>
        public bool IsGroupByWorkitemContext()
        {
            return false;
        }

        /// <summary>Whether the tree groups outgoing change sets by work item (no, as above).</summary>
        public bool IsGroupByOutgoingWorkitemContext()
        {
            return false;
        }

        /// <summary>
        /// What may be dropped on the tree: files (copied), nothing else.
        /// </summary>
        protected void OnDragOver(DragEventArgs e)
        {
            e.Effects = e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public abstract ContributedMenuItem[] GetContributedMenu(FrameworkElement element, HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems);

        public abstract void RefreshView();

        public abstract void InformUserNoItemsToShowForSandbox(string sandbox);

        public abstract void ShowInformationMessage();

        public abstract void ShowPendingChanges();

        public abstract List<PCTreeItem> GetSelectedItems();

        public abstract List<PCTreeItem> GetVisibleNodes();

        public abstract string GetSearchText();

        public abstract void SetDataContext(PCTreeItem dataContext);

        protected abstract void HandleWorkItemUrl(DependencyObject w, string URL);

        protected abstract void ClearSearchResult(bool clearSearchText);

        protected abstract void LoadSearchResult(string searchText, List<PCTreeItem> result);

        /// <summary>
        /// The change set nodes of the tree linked to the work item: with ACTIVE the active change
        /// sets that are not suspended, with SUSPEND_ACTIVE the suspended ones (a change set is
        /// suspended when its component lists it so); empty for any other type.
        /// </summary>
        public List<PCTreeItem> GetChangeSetsAssociatedWithWorkitem(string workItemItemId, PCTreeItemType type)
        {
            List<PCTreeItem> result = new List<PCTreeItem>();
            if (!string.IsNullOrEmpty(workItemItemId) && (type == PCTreeItemType.ACTIVE || type == PCTreeItemType.SUSPEND_ACTIVE))
            {
                CollectChangeSetsOfWorkItem(treeItemRoots, workItemItemId, type == PCTreeItemType.SUSPEND_ACTIVE, result);
            }
            return result;
        }

        private static void CollectChangeSetsOfWorkItem(PCTreeItem node, string workItemItemId, bool suspended, List<PCTreeItem> result)
        {
            ChangeSetSyncDTO changeSet = node.Handle as ChangeSetSyncDTO;
            if (changeSet != null && !result.Contains(node) && IsLinkedTo(changeSet, workItemItemId))
            {
                ComponentSyncDTO component = node.FindHandleOfType<ComponentSyncDTO>();
                bool isSuspended = component != null && component.Suspended != null && System.Array.IndexOf(component.Suspended, changeSet) >= 0;
                if (suspended ? isSuspended : (changeSet.IsActive && !isSuspended))
                {
                    result.Add(node);
                }
            }
            foreach (TreeItem child in node)
            {
                PCTreeItem childItem = child as PCTreeItem;
                if (childItem != null)
                {
                    CollectChangeSetsOfWorkItem(childItem, workItemItemId, suspended, result);
                }
            }
        }

        private static bool IsLinkedTo(ChangeSetSyncDTO changeSet, string workItemItemId)
        {
            if (changeSet.WorkItems != null)
            {
                foreach (WorkItemSyncDTO workItem in changeSet.WorkItems)
                {
                    if (workItem != null && workItemItemId == workItem.WorkItemItemId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Rebuilds the tree as the input asks (in the background, then on the UI thread).</summary>
        public void Refresh(PendingChangesRefreshInput input)
        {
            new PendingChangesRefreshManager(this).Update(input);
        }

        /// <summary>Computes the remote changes again when the view shows the workspace.</summary>
        public void RefreshIfRequired(com.ibm.team.scm.Workspace workspace)
        {
            if (workspace != null && Find(treeItemRoots, node => node.Handle is WorkspaceSyncDTO && ((WorkspaceSyncDTO)node.Handle).WorkspaceItemId == workspace.ItemId) != null)
            {
                Refresh(new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.REMOTE_CHANGES, false));
            }
        }

        protected static PCTreeItem Find(PCTreeItem node, System.Func<PCTreeItem, bool> match)
        {
            foreach (TreeItem child in node)
            {
                PCTreeItem item = child as PCTreeItem;
                PCTreeItem found = item == null ? null : (match(item) ? item : Find(item, match));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The view is shown: its tree is bound to the root.</summary>
        protected void OnPendingChangesLoaded()
        {
            SetDataContext(treeItemRoots);
        }

        protected void FullViewSelected()
        {
            SelectViewMode(PendingChangesViewMode.FULL);
        }

        protected void ShowOutgoingSelected()
        {
            SelectViewMode(PendingChangesViewMode.OUTGOING);
        }

        protected void ShowIncomingSelected()
        {
            SelectViewMode(PendingChangesViewMode.INCOMING);
        }

        protected void ShowSuspendedSelected()
        {
            SelectViewMode(PendingChangesViewMode.SUSPENDED);
        }

        /// <summary>A new mode is kept and the view computed again for it.</summary>
        private void SelectViewMode(PendingChangesViewMode mode)
        {
            if (viewMode != mode)
            {
                viewMode = mode;
                OnPropertyChanged("ViewMode");
                RefreshView();
            }
        }
    }
}
