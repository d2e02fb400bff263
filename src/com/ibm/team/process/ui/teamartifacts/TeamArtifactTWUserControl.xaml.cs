/*
 * Shows a tool window tree of repository connections, project areas, team areas and related nodes,
 * and routes user actions on it to process client calls or to ProcessUIEventMediator for handling
 * elsewhere. The constructor sets up sorting, lazy child loading and subscriptions to repository,
 * transport and core events. Children load on demand: an expanded node goes through
 * PendingChildrenComputer into ComputeChildrenForPendingNodes, and a collapsed node is reset to a
 * single placeholder so its next expansion loads again. The filter type lives in the shared
 * TANFilterManager; changing it saves the preference, updates the menu check marks and refreshes
 * affected project areas in the background. The isAnItemSelected flag, set by selection and
 * right-clicks, gates the context menu, the recorded click position and drag start.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;
using System.Collections.Generic;
using System;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Threading;
using System.Diagnostics;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.feeds;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.teamartifacts;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;
using System.ComponentModel;
using com.ibm.team.repository;
using com.ibm.team.repository.common.events;
using com.ibm.team.foundation.ui.util;
using System.Windows.Input;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.teamartifacts.contextmenus;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.vs.@internal.service.dto;
using System.Threading;

namespace com.ibm.team.process.ui.teamartifacts
{
    public partial class TeamArtifactTWUserControl : System.Windows.Controls.UserControl, IEmbeddedWPFControl, IFeedsToolWindowProvider
    {
        /// <summary>
        /// Filled by OnContextMenuOpening from GetSelectedItems, so it is empty when nothing usable
        /// is selected or when the selected handles differ in type.
        /// </summary>
        private List<TreeItem> currentSelectedTreeItems = new List<TreeItem>();
        /// <summary>
        /// Built on this control's Dispatcher; handles the tree's Expanded event and gets the
        /// children of pending nodes from ComputeChildrenForPendingNodes through its
        /// ChildrenProviders event.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// Set true by OnItemSelected and by a right-click on an item; only a right-click on empty
        /// space sets it back to false.
        /// </summary>
        private bool isAnItemSelected = false;
        private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;
        /// <summary>
        /// True while at least one repository is known; SetTeamArtifactsInitialState uses it to
        /// choose between the initial page and the tree.
        /// </summary>
        private Boolean connected = false;
        private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
        /// <summary>
        /// Recorded on left button down only while an item is selected; OnPreviewMouseMove measures
        /// the drag distance from it.
        /// </summary>
        private System.Windows.Point mouse_LeftBT_Position;

        /// <summary>
        /// Compared with the filter menu items' Tag strings in OnFilter_MenuItem. Any other tag
        /// counts as the custom filter.
        /// </summary>
        private const string ALL = "ALL";
        private const string MY_PROJECT_TEAMS = "MY_PROJECT_TEAMS";
        private const string MY_FILTER = "MY_FILTER";
        /// <summary>
        /// Shared TANFilterManager instance that holds the current filter type and the per-area
        /// include entries; SavePreference persists them.
        /// </summary>
        TANFilterManager filterManager;

        public delegate void ProjectAreaLoginOnExpand();
        
        /// <summary>
        /// filterManager must be assigned before UpdateFilterMenuItems, which reads the filter type
        /// from it. The tree's Expanded and Collapsed handlers are added with AddHandler so that
        /// routed events from nested TreeViewItems at any depth reach them.
        /// </summary>
        public TeamArtifactTWUserControl()
        {
            InitializeComponent();
            filterManager = TANFilterManager.GetInstance();
            UpdateFilterMenuItems();

            // Clearing first leaves the "SortAttribute" property, ascending, as the only sort key
            // for the top-level items.
            TreeView_TeamArtifactsTW.Items.SortDescriptions.Clear();
            SortDescription sortTANObjects = new SortDescription("SortAttribute", ListSortDirection.Ascending);
            TreeView_TeamArtifactsTW.Items.SortDescriptions.Add(sortTANObjects);

            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;

            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            TreeView_TeamArtifactsTW.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            TreeView_TeamArtifactsTW.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(OnNodeCollapsed));
            // A drag started in OnPreviewMouseMove is raised through this mediator event, which
            // brings control back to TreeView_TeamArtifactsTW_DragOver to build the drag data.
            ProcessUIEventMediator.DefaultInstance.OnDragTreeViewItem += new MouseEventHandler(TreeView_TeamArtifactsTW_DragOver);

            transportMediator.ScmLoginError += new EventHandler<com.ibm.team.repository.common.events.FailedRequestEventArgs>(transportMediator_ScmLoginError);

            mediator.RepositoryAdded += new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
            mediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);

            mediator.ServerRenamed += new EventHandler<ServerRenamedEventArgs>(OnServerRenamed);

            com.ibm.team.foundation.core.events.CoreEventsMediator.DefaultInstance.ClearHistory += new EventHandler<EventArgs>(coreEvents_ClearHistory);

            AssignDispatcherToFeed();
        }




        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.MAIN_PAGE);
        }

        /// <summary>
        /// The filter button and the customize menu item (OnCutomizeMyFilter) open the same dialog.
        /// </summary>
        private void filterButton_Click(object sender, RoutedEventArgs e)
        {
            FilterTAN();
        }

        /// <summary>
        /// Opens the selection dialog on the manager's current flat list of areas. On OK it stores
        /// one include entry per changed project area and team area, switches to the custom filter
        /// type, saves, and then refreshes either every connected project area or only the affected
        /// ones.
        /// </summary>
        private void FilterTAN()
        {
            ProcessAreaSelectionDialog filterDialog = new ProcessAreaSelectionDialog(this, true, filterManager.GetFilterProcessAreaFlatList(), TeamArtifactsResources.MY_FILTER_DIALOG_TITLE);
            WPFUtil.ShowModalDialog(filterDialog);
            // DialogResult is a nullable bool, so a dialog that is cancelled or closed without a
            // result skips the whole update.
            if (filterDialog.DialogResult == true) //Filter OK button
            {
                Dictionary<ProjectAreaWorkingCopy, bool> selectedPAs = filterDialog.GetUpdatedProjectAreas();
                Dictionary<TeamAreaWorkingCopy, bool> selectedTAs = filterDialog.GetUpdatedTeamAreas();
                foreach (ProjectAreaWorkingCopy temp in selectedPAs.Keys)
                {
                    bool include;
                    selectedPAs.TryGetValue(temp, out include);
                    // For a project area entry, the area's own item id is passed as both the
                    // parent id and the area id.
                    filterManager.AddProcessAreaFilter(temp.Parent.RepositoryId, temp.DTO.ItemId, temp.DTO.ItemId, include);
                }

                foreach (TeamAreaWorkingCopy temp in selectedTAs.Keys)
                {
                    bool include;
                    selectedTAs.TryGetValue(temp, out include);
                    // For a team area entry, the parent id is the owning project area's item id
                    // and the area id is the team area's own id.
                    filterManager.AddProcessAreaFilter(temp.Repository.RepositoryId, temp.Parent.DTO.ItemId, temp.ItemId, include);
                }

                // Read before SetFilterType so it reflects the previous type. If the type was ALL
                // or MYTEAM, the whole visible set can change, and RefreshPAs(null, null) reloads
                // every connected project area.
                bool filterTypeChanged = !TAFilterType.CUSTOM.Equals(filterManager.GetFilterType());
                filterManager.SetFilterType(TAFilterType.CUSTOM);
                filterManager.SavePreference();
                UpdateFilterMenuItems();
                if (filterTypeChanged)
                {
                    RefreshPAs(null, null);
                }
                else
                {
                    RefreshPAs(selectedPAs, selectedTAs);
                }
            }

        }

        /// <summary>
        /// Checks only the tree's top-level items. Each project area node found in the affected
        /// list gets its own background refresh. Its current expansion state is carried in a
        /// ProjectAreaItem, so ExpandProjectAreas can reopen the node once the refresh completes.
        /// </summary>
        private void RefreshPAs(Dictionary<ProjectAreaWorkingCopy, bool> selectedPAs, Dictionary<TeamAreaWorkingCopy, bool> selectedTAs)
        {
            List<ProjectAreaWorkingCopy> refreshPAList = GetAffectedPAList(selectedPAs, selectedTAs);

            foreach (object obj in TreeView_TeamArtifactsTW.Items)
            {
                if (obj is TATreeItem)
                {
                    TATreeItem paItem = (TATreeItem)obj;
                    if (TATreeItemType.PROJECT_AREA.Equals(paItem.Type))
                    {
                        ProjectAreaWorkingCopy pa = paItem.Handle as ProjectAreaWorkingCopy;
                        if (refreshPAList.Contains(pa))
                        {
                            // Captures the handle and the expansion state for this one node,
                            // because the operation and its completion callback run after this
                            // loop iteration has ended.
                            ProjectAreaItem projItem = new ProjectAreaItem();
                            projItem.Handle= pa;
                            projItem.IsThisItemExpanded = false;

                            // ContainerFromItem returns null when no TreeViewItem has been
                            // generated for the item; the node then counts as collapsed and is not
                            // re-expanded later.
                            TreeViewItem tvItem = TreeView_TeamArtifactsTW.ItemContainerGenerator.ContainerFromItem(paItem) as TreeViewItem;
                            if (tvItem != null)
                            {
                                if (tvItem.IsExpanded)
                                {
                                    projItem.IsThisItemExpanded = true;
                                }
                            }

                            // The operation shows progress in the status bar, refreshes a
                            // one-element list holding this project area, and returns projItem,
                            // which the runner passes with the tree to ExpandProjectAreas.
                            new OperationRunner<CustomTreeView, ProjectAreaItem>(
                                new VsStatusbarProgressViewer(TreeView_TeamArtifactsTW, TeamArtifactsResources.REFRESH_PROJECT_AREAS)).Run(
                                    delegate(CustomTreeView thisTree, IProgressMonitor monitor)
                                    {
                                        List<ProjectAreaWorkingCopy> paList = new List<ProjectAreaWorkingCopy>();
                                        paList.Add(projItem.Handle);
                                        ProcessClient.DefaultInstance.RefreshProjectAreas(paList, monitor);
                                        return projItem;
                                    },
                                TreeView_TeamArtifactsTW,
                                new OperationRunner<CustomTreeView, ProjectAreaItem>.RunCompleted(ExpandProjectAreas));

                        }
                    }
                }

            }

        }

        /// <summary>
        /// Holds the project area and whether its node was expanded before the refresh.
        /// </summary>
        class ProjectAreaItem
        {
            internal ProjectAreaWorkingCopy Handle { get; set; }
            internal Boolean IsThisItemExpanded { get; set; }
        }
        /// <summary>
        /// Completion callback of the refresh. On error it does nothing. Otherwise it finds the
        /// matching top-level node with ProjectAreaComparer rather than by reference, and expands
        /// it if it was open before. It never collapses a node.
        /// </summary>
        private static void ExpandProjectAreas(CustomTreeView tree, ProjectAreaItem projItem, bool isCancelled, Exception error)
        {
            if (error != null)
            {
                return;
            }

            foreach (Object obj in tree.Items)
            {
                TATreeItem paItem = obj as TATreeItem;
                if (paItem!= null)
                {
                    ProjectAreaWorkingCopy pa = paItem.Handle as ProjectAreaWorkingCopy;
                    if (pa != null && new ProjectAreaComparer().Equals(pa, projItem.Handle))
                    {
                        TreeViewItem tvItem = tree.ItemContainerGenerator.ContainerFromItem(paItem) as TreeViewItem;
                        if (tvItem != null)
                        {
                            if (projItem.IsThisItemExpanded)
                            {
                                tvItem.IsExpanded = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With both arguments null it returns every connected project area. Otherwise it returns
        /// the selected project areas plus each selected team area's parent. Callers pass both null
        /// or both non-null. A parent can appear more than once, for example with two team areas of
        /// one project area, which RefreshPAs tolerates because it only tests membership.
        /// </summary>
        private List<ProjectAreaWorkingCopy> GetAffectedPAList(Dictionary<ProjectAreaWorkingCopy, bool> selectedPAs, Dictionary<TeamAreaWorkingCopy, bool> selectedTAs)
        {
            if (selectedPAs == null && selectedTAs == null)
            {
                return ProcessClient.DefaultInstance.GetConnectedProjectAreas();
            }

            List<ProjectAreaWorkingCopy> affectedPAs = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy temp in selectedPAs.Keys)
            {
                affectedPAs.Add(temp);
            }

            foreach (TeamAreaWorkingCopy temp in selectedTAs.Keys)
            {
                affectedPAs.Add(temp.Parent);
            }
            return affectedPAs;
        }

        /// <summary>
        /// Sets the three filter menu check marks so that only the item matching the stored filter
        /// type is checked.
        /// </summary>
        private void UpdateFilterMenuItems()
        {
            TAFilterType filterType = filterManager.GetFilterType();
            MenuItem_All.IsChecked = TAFilterType.ALL.Equals(filterType);
            MenuItem_MyProjectTeams.IsChecked = TAFilterType.MYTEAM.Equals(filterType);
            MenuItem_MyFilter.IsChecked = TAFilterType.CUSTOM.Equals(filterType);
        }

        /// <summary>
        /// Gives the shared FeedManager this control's UI Dispatcher.
        /// </summary>
        private void AssignDispatcherToFeed()
        {
            global::com.ibm.team.feeds.FeedManager.getDefault().Dispatcher = this.Dispatcher;
        }

        /// <summary>
        /// Set by the hosting tool window. CreateFeedsToolWindow reads its Package, so it must be
        /// assigned before that is called.
        /// </summary>
        public ToolWindowPane ParentToolWindowPane { get; set; }


        /// <summary>
        /// Maps the clicked item's Tag to a filter type, for example "MY_PROJECT_TEAMS" to MYTEAM.
        /// Only a change of type saves the preference, updates the check marks and reloads all
        /// connected project areas. Choosing the custom item this way switches the type without
        /// opening the dialog.
        /// </summary>
        private void OnFilter_MenuItem(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi != null && mi.Tag != null && mi.Tag is string)
            {
                string tag = mi.Tag as string;
                bool isALL = ALL.Equals(tag);
                bool isMYPROJECTTEAMS = MY_PROJECT_TEAMS.Equals(tag);

                TAFilterType existing_filter = filterManager.GetFilterType();
                TAFilterType new_filter = isALL ? TAFilterType.ALL : (isMYPROJECTTEAMS ? TAFilterType.MYTEAM : TAFilterType.CUSTOM);

                if (!existing_filter.Equals(new_filter))
                {
                    filterManager.SetFilterType(new_filter);
                    filterManager.SavePreference();
                    UpdateFilterMenuItems();
                    RefreshPAs(null, null);
                }
            }
        }

        private void OnCutomizeMyFilter(object sender, RoutedEventArgs e)
        {
            FilterTAN();
        }

        /// <summary>
        /// Enter and Delete on nodes that are not TATreeItems are raised through the mediator for
        /// other handlers. Delete on a TATreeItem is handled here.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
	                // The test is also true when nothing is selected, so Enter with an empty
	                // selection is raised as well.
	                if (((TreeView)e.Source).SelectedItem as TATreeItem is null)
	                {
                    ProcessUIEventMediator.DefaultInstance.RaiseEnterKeyClickedEvent(sender, e);
	                }
            }
            else if (e.Key == Key.Delete)
            {
                // A null selection casts to a null TreeItem, which is not a TATreeItem, so Delete
                // with nothing selected goes to the mediator.
                TreeItem selectedTreeItem = (TreeItem)((TreeView)e.Source).SelectedItem;
                if (!(selectedTreeItem is TATreeItem))
                {
                    ProcessUIEventMediator.DefaultInstance.RaiseDeleteKeyClickedEvent(sender, e);
                }
                else
                {
                    OnDeleteKeyPressed(selectedTreeItem);
                }
            }
        }

        /// <summary>
        /// Only nodes whose handle is a repository are deleted; Delete on other TATreeItem nodes
        /// has no effect.
        /// </summary>
        private void OnDeleteKeyPressed(TreeItem selectedTreeItem)
        {
            Object backendObject = selectedTreeItem.Handle;
            if (backendObject is ITeamRepository)
            {
                DeleteRepository(backendObject as ITeamRepository);
            }
        }

        /// <summary>
        /// Double-clicks outside any TreeViewItem, such as on empty tree space, are ignored; the
        /// rest are raised only for selections that are not TATreeItems.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject)==null)
            { return; }
                if (((TreeView)e.Source).SelectedItem as TATreeItem is null)
                {
                    ProcessUIEventMediator.DefaultInstance.RaiseDoubleClickedEvent(this, e);
                }
      
        }

        /// <summary>
        /// Acts only when isAnItemSelected is set; otherwise the event passes through untouched. An
        /// empty selection, caused by no selection or handles of mixed types, suppresses the menu
        /// by marking the event handled. The first selected item's node type chooses the menu
        /// builder.
        /// </summary>
        void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

            CustomTreeView tree = e.Source as CustomTreeView;
            if (isAnItemSelected)
            {
                currentSelectedTreeItems = GetSelectedItems(tree);
                if (currentSelectedTreeItems.Count == 0)
                {
                    e.Handled = true;
                }
                else
                {
                    Boolean defaultSelectionRequired = false;
                    if (currentSelectedTreeItems[0] is TATreeItem)
                    {
                        TATreeItemType treeNodeType = ((TATreeItem)currentSelectedTreeItems[0]).Type;
                        if (treeNodeType == TATreeItemType.PROJECT_AREA)
                        {
                            ProjectAreaContextMenu.ExportContributorWrapper(e, tree);
                        }
                        else if (treeNodeType == TATreeItemType.REPOSITORY_CONNECTIONS_OBJECT)
                        {
                            RepositoryConnectionContextMenu.ExportContributorWrapper(e, tree);

                        }
                        else if (treeNodeType == TATreeItemType.REPOSITORY_CONNECTIONS_ROOT)
                        {
                            RepositoryRootContextMenu.CreateRepositoryRootContextMenu(e, tree);

                        }
                        else if (treeNodeType == TATreeItemType.MY_TEAM_AREA_ROOT)
                        {
                            MyTeamAreaRootContextMenu.CreateAcceptTeamInviteContextMenu(e, tree);
                        }
                        else if (treeNodeType == TATreeItemType.TEAM_AREA_OBJECT)
                        {
                            MyTeamAreaObjectContextMenu.ExportTeamAreaWrapper(e, tree);
                        }
                        else if (treeNodeType == TATreeItemType.CONTRIBUTOR_OBJECT)
                        {
                            ContributorObjectContextMenu.ExportContributorWrapper(e, tree);
                        }
                        else
                        {
                            defaultSelectionRequired = true;
                        }
                    }
                    // Node types without a builder here, and items that are not TATreeItems, get
                    // their menu from the mediator's subscribers.
                    if (defaultSelectionRequired || !(currentSelectedTreeItems[0] is TATreeItem))
                    {
                        ProcessUIEventMediator.DefaultInstance.RaiseContextMenuOpeningEvent(this, e);
                    }
                }
            }
        }


        /// <summary>
        /// Runs when the mediator raises a drag, not on a WPF DragOver. It wraps each selected
        /// project area, team area or repository handle in a drag object carrying ids, repository
        /// URI and names, and ignores other handles. If anything was collected, it starts a copy
        /// drag under a custom data format name. Failures are traced as warnings and no drag
        /// happens.
        /// </summary>
        private void TreeView_TeamArtifactsTW_DragOver(object sender, MouseEventArgs e)
        {
            CustomTreeView tree = e.Source as CustomTreeView;
            try
            {
                if (tree != null)
                {
                    if (isAnItemSelected)
                    {
                        List<object> items = tree.GetSelectedItems();
                        if (items != null)
                        {
                            List<Object> drags = new List<Object>(items.Count);
                            foreach (TreeItem item in items)
                            {
                                if (item != null)
                                {
                                    if (item.Handle is ProjectAreaWorkingCopy)
                                    {
                                        ProjectAreaWorkingCopy paItem = item.Handle as ProjectAreaWorkingCopy;
                                        drags.Add(new ProjectAreaDragObject(paItem.DTO.ItemId, paItem.Parent.ConnectionInfo.RepositoryURI, paItem.DisplayName));
                                    }
                                    else if (item.Handle is TeamAreaWrapper)
                                    {
                                        TeamAreaWrapper ta = item.Handle as TeamAreaWrapper;
                                        // Team area drag objects also carry the parent project
                                        // area's id, which the project area entries express
                                        // through their own item id instead.
                                        drags.Add(new TeamAreaDragObject(ta.ItemId, ta.RepositoryURL, ta.Name, ta.Name) { ProjectAreaItemId = ta.ParentProjectId });
                                    }
                                    else if (item.Handle is ITeamRepository)
                                    {
                                        ITeamRepository rep = item.Handle as ITeamRepository;
                                        drags.Add(new RepositoryDragObject(rep.ConnectionInfo.RepositoryURI));
                                    }
                                }
                            }
                            if (drags.Count > 0)
                            {
                                DataObject dataObject = new DataObject();
                                dataObject.SetData("RTCDragDataFormat", drags.ToArray());
                                e.Handled = true;
                                // DragDrop.DoDragDrop does not return until the drop or cancel
                                // completes, so this handler stays on the stack for the whole
                                // drag.
                                DragDrop.DoDragDrop(tree, dataObject, DragDropEffects.Copy); 
                            }
                        }
                        
                    }
                }

            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :" +
                    "teamArtifacts_OnDragTreeViewItem " + ex.Message);
            }
        }

        /// <summary>
        /// Collects the selected TreeItems and their handles, then lets Selection decide whether
        /// all handles share one type. For example, a repository and a project area selected
        /// together produce an empty list.
        /// </summary>
        private List<TreeItem> GetSelectedItems(CustomTreeView treeView)
        {
            List<object> selectedObjects = treeView.GetSelectedItems();
            List<TreeItem> selectedItems = new List<TreeItem>();
            List<object> selectedHandles = new List<object>();

            if (selectedObjects.Count == 0)
            {
                return selectedItems;
            }


            foreach (object selected in selectedObjects)
            {
                if (selected is TreeItem)
                {
                    selectedItems.Add((TreeItem)selected);
                    selectedHandles.Add(((TreeItem)selected).Handle);
                }
            }

            Selection sel = Selection.Create(treeView, selectedHandles);
            if (sel.AreAllOfSameType())
            {
                return selectedItems;
            }

            return new List<TreeItem>();

        }


        /// <summary>
        /// The tree's Tag keeps the element that raised the Selected event.
        /// </summary>
        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            TreeView_TeamArtifactsTW.Tag = e.OriginalSource;
            isAnItemSelected = true;
            return;
        }

        /// <summary>
        /// Selects the item under the pointer before the context menu opens, so GetSelectedItems
        /// sees it. Right-clicking empty space clears isAnItemSelected, which makes
        /// OnContextMenuOpening do nothing. The event is marked handled in both cases.
        /// </summary>
        void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
                if (item != null)
                {
                    item.IsSelected = true;
                    isAnItemSelected = true;
                }
                else   //this is to deselect if you right click at white space.
                {
                    isAnItemSelected = false;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// With no item selected, the position is not updated and the previous one stays in place.
        /// </summary>
        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                if (isAnItemSelected)
                {
                    mouse_LeftBT_Position = e.GetPosition(null);
                }
            }
        }

        /// <summary>
        /// A drag starts only with the left button held and the pointer moved past the system
        /// minimum distance on both axes. For example, if the minimum is 4 pixels, a move of 10
        /// right and 1 down does not start a drag because Y is not past the limit. The pointer must
        /// also be over a TextBlock.
        /// </summary>
        void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e != null)
            {
                System.Windows.Point mousePosition = e.GetPosition(null);
                Vector diff = mouse_LeftBT_Position - mousePosition;

                if (e.LeftButton == MouseButtonState.Pressed && Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance &&
                   Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    TreeView treeView = e.Source as TreeView;
                    if (isAnItemSelected)
                    {
                        TreeItem selectedTreeItem = (TreeItem)treeView.SelectedItem;
                        if (e.OriginalSource is TextBlock)
                        {
                            ProcessUIEventMediator.DefaultInstance.RaiseOnDragTreeViewItemEvent(sender, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PROJECT_AREA and MYWORKSPACES_ROOT nodes, and recalculable nodes that do not persist
        /// their data, have their children replaced by one UnresolvedChildrenPlaceholderItem. Their
        /// next expansion then recomputes the children through ComputeChildrenForPendingNodes.
        /// </summary>
        void OnNodeCollapsed(object sender, RoutedEventArgs e)
        {
            TreeItem selectedTreeItem = (TreeItem)((TreeViewItem)e.OriginalSource).Header;
            if (selectedTreeItem is TATreeItem)
            {
                TATreeItem taTreeItem = (TATreeItem)selectedTreeItem;
                TATreeItemType treeNodeType = taTreeItem.Type;
                // these are currently the only taTreeItem types to support lazy load
                if (treeNodeType == TATreeItemType.PROJECT_AREA || treeNodeType == TATreeItemType.MYWORKSPACES_ROOT)
                {
                    taTreeItem.Clear();
                    taTreeItem.Add(new UnresolvedChildrenPlaceholderItem(taTreeItem));
                }
            }
            //This change is to support Team Area Contribution
            else if ((selectedTreeItem is IRecalculableChildrenTATreeItem) && !(selectedTreeItem is IPersistTreeItemData))
            {
                selectedTreeItem.Clear();
                selectedTreeItem.Add(new UnresolvedChildrenPlaceholderItem(selectedTreeItem));
            }
        } 

        /// <summary>
        /// Returns the children of a pending node by raising the matching mediator event for its
        /// type. Project areas that are not logged in first get a connection check on the UI
        /// thread. Null is returned for types with nothing to load and for a project area still not
        /// logged in, and only that fall-through path calls ProgressMonitorUtil.Done here.
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            if (parent is TATreeItem)
            {
                TATreeItem taParent = (TATreeItem)parent;
                TATreeItemType type = taParent.Type;
                switch (type)
                {
                    case TATreeItemType.PROJECT_AREA:
                        {
                        ProjectAreaWorkingCopy pa = taParent.Handle as ProjectAreaWorkingCopy;
                        if (pa != null)
                        {
                            ITeamRepository repository = pa.Parent;
                            // Dispatcher.Invoke blocks until the validation on the UI thread has
                            // finished, so the state check below sees the result of any login it
                            // performed.
                            if (pa.State != ProjectAreaState.STATE_LOGGED_IN && Dispatcher != null)
                            {
                                /*
                                 * At this point, the user needs to reenter his credential since the connection is no longer connected, 
                                 * we need to bounce the login dialog back to the UI thread
                                 */
                                    Dispatcher.Invoke(
                                        DispatcherPriority.Normal,
                                        (ThreadStart)delegate ()
                                        {
                                            RepositoryConnectionUtils.ValidateRepositoryConnection(this, repository.ConnectionInfo.RepositoryURI);
                                        });
                                }

                                // If the project area is still not logged in, for example because
                                // the login was abandoned, the case breaks and the method returns
                                // null.
                                if (pa.State == ProjectAreaState.STATE_LOGGED_IN)
                                {
                                    return ProcessUIEventMediator.DefaultInstance.RaiseProjectAreaNodeExpandedEvent(parent, monitor);
                                }
                            }
                        }
                        break;
		                case TATreeItemType.MYWORKSPACES_ROOT:
			                {
                                return ProcessUIEventMediator.DefaultInstance.RaiseMyWorkspacesNodeExpandedEvent(parent, monitor);
                            }
                        case TATreeItemType.WORKITEM_HISTORY_ROOT:
                            {
                                return ProcessUIEventMediator.DefaultInstance.RaiseWorkItemHistoryNodeExpanded(parent, monitor);
                            }
                        case TATreeItemType.SANDBOX_ROOT:
                            {
                                return ProcessUIEventMediator.DefaultInstance.RaiseSandboxRootExpandedEvent(parent, monitor);
                            }
                        // Other TATreeItem types have no lazily loaded children.
                        default:
                            break;
                    }
                }
            //This now applies for Team Areas Contribution too.
            else if (parent is IRecalculableChildrenTATreeItem)
            {
                return ProcessUIEventMediator.DefaultInstance.RaiseTeamArtifactNodeExpandedEvent(parent, monitor);
            }
            ProgressMonitorUtil.Done(monitor);
            return null;
        }


        /// <summary>
        /// Handlers of the mediator event receive the tree itself as the sender.
        /// </summary>
        void CollapseAllNodes(object sender, RoutedEventArgs e)
        {
            ProcessUIEventMediator.DefaultInstance.RaiseCollapseAllNodesEvent(TreeView_TeamArtifactsTW, e);
        }

        /**
        * If connected to any repository, show actual tree, show initial page otherwise.
        */
        void OnTeamArtifactsLoaded(object sender, RoutedEventArgs e)
        {
            // The repositories are copied into a list only to count them; zero shows the initial
            // page.
            List<ITeamRepository> repositoriesList = new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            if (repositoriesList.Count == 0)
            {
                connected = false;
            }
            else
            {
                connected = true;
            }
            SetTeamArtifactsInitialState();
        }


        /**
        * If connected to any server, show the tree, show the initial page otherwise
        */
        void SetTeamArtifactsInitialState()
        {
            if (!connected)
            {
                this.InitialPage.Visibility = Visibility.Visible;
                TreeView_TeamArtifactsTW.Visibility = Visibility.Hidden;
            }
            else
            {
                this.InitialPage.Visibility = Visibility.Hidden;
                TreeView_TeamArtifactsTW.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Logout exceptions are swallowed. The repository is removed only if it then reports
        /// STATE_LOGGED_OUT, so a failed logout leaves it in the client's list.
        /// </summary>
        private static void DeleteRepository(ITeamRepository repository)
        {
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            //The call is made safe from exceptions thrown by Core. If there are situations that 
            //are comply with the contract of logout we cannot hand them gracefully.
            try
            {
                repository.Logout();
            }
            catch (Exception)
            {
                //Ignore the exceptions thrown
            }

            //In certain cases, we do not clean the cached TAN client which forces us to restart the client, We just fix
            // the issue that is within our control.
            if (repository.State == TeamRepositoryState.STATE_LOGGED_OUT)
            {
                client.RemoveTeamRepository(repository);
            }
        }

        /// <summary>
        /// Only the change from no repositories to some repositories updates the view; later
        /// additions change nothing here.
        /// </summary>
        private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                if (!connected)
                {
                    connected = true;
                    SetTeamArtifactsInitialState();
                }
            }
        }

        /// <summary>
        /// Recounts the repositories after a removal and shows the initial page only when none
        /// remain.
        /// </summary>
        private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                List<ITeamRepository> repositoriesList = new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                if (repositoriesList.Count == 0)
                {
                    connected = false;
                    SetTeamArtifactsInitialState();
                }
            }
        }


        /// <summary>
        /// Dispatcher.Invoke runs the handler synchronously on the UI thread, so the raising thread
        /// waits until the modal dialog is closed. The message joins the renamed notice, the reason
        /// formatted with the repository's error message, three line breaks and the default advice.
        /// </summary>
        private void OnServerRenamed(object sender, ServerRenamedEventArgs e)
        {
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    (ThreadStart)delegate ()
                    {
                        if (e.repository != null)
                        {
                            try
                            {

                                if (e.repository.ErrorState == TeamRepositoryErrorState.INVALID_RENAMED ||
                                    e.repository.ErrorState == TeamRepositoryErrorState.INVALID_RENAMED)
                                {
                                    string message = RepositoryCommonMessages.ServerRenamedMessage + " " + string.Format(RepositoryCommonMessages.ServerRenameReason, e.repository.ErrorMessage) + "\n\n\n" + RepositoryCommonMessages.ServerRenameDefaultAdvice;
                                    BasicMessageDialog dialog = new BasicMessageDialog(this, RepositoryCommonMessages.RestartRequired, message, System.Drawing.SystemIcons.Error, BasicMessageDialog.OK, System.Windows.MessageBoxResult.OK);
                                    // The override cursor, such as a wait cursor, is cleared while
                                    // the dialog is shown and restored afterwards so the user gets
                                    // a normal pointer.
                                    System.Windows.Input.Cursor prevCursor = System.Windows.Input.Mouse.OverrideCursor;
                                    System.Windows.Input.Mouse.OverrideCursor = null;
                                    WPFUtil.ShowModalDialog(dialog);
                                    System.Windows.Input.Mouse.OverrideCursor = prevCursor;
                                }
                            }
                            catch (Exception ex1)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "TeamArtifactTWUserControl::OnServerRenamed: " + ex1);
                            }
                        }
                    });
            }
        }


        /// <summary>
        /// Launches the wizard only when the selection is a TATreeItem; with a repository handle it
        /// targets that repository, otherwise it opens the general wizard. Any other selection, or
        /// none, does nothing.
        /// </summary>
        public void OnConnectToProjectArea(object obj, RoutedEventArgs args)
        {
            if (TreeView_TeamArtifactsTW.SelectedItem != null)
            {
                TATreeItem item = TreeView_TeamArtifactsTW.SelectedItem as TATreeItem;
                if (item != null)
                {

                    ITeamRepository repository = item.Handle as ITeamRepository;

                    if (repository != null)
                    {
                        ProcessWizardLauncher.ConnectToProjectAreas(this, repository);
                        return;
                    }
                    ProcessWizardLauncher.ConnectToProjectAreas(this);
                }
            }
        }

        /// <summary>
        /// Unlike OnConnectToProjectArea, this always launches the wizard, falling back to no
        /// repository when the selection is missing or not a repository node.
        /// </summary>
        public void InvokeConnectToProjectAreasWizard(object obj, RoutedEventArgs args)
        {
            ITeamRepository repository = null;
            if (TreeView_TeamArtifactsTW.SelectedItem != null)
            {
                Object selItem = TreeView_TeamArtifactsTW.SelectedItem;

                if (selItem is TreeItem)
                {
                    repository = ((TreeItem)selItem).Handle as ITeamRepository;
                }
            }
            if (repository != null)
            {
                ProcessWizardLauncher.ConnectToProjectAreas(this, repository);
                return;
            }
            ProcessWizardLauncher.ConnectToProjectAreas(this);
        }

        private void InvokeAcceptTeamInvite(Object sender, RoutedEventArgs e)
        {
	        WPFUtil.ShowModalDialog(new AcceptTeamInviteDialog(this));
        }

        /// <summary>
        /// BeginInvoke queues the dialog asynchronously, so the thread that reported the error does
        /// not wait. A version mismatch shows a dialog with the versions and a download link; any
        /// other failure is shown through ExceptionHandler. Exceptions from the display are only
        /// traced.
        /// </summary>
        private void transportMediator_ScmLoginError(Object sender, FailedRequestEventArgs e)
        {
            if (Dispatcher != null)
            {
                Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    (ThreadStart)delegate ()
                    {
                        if (e.repository != null)
                        {
                            try
                            {
                                // if client has higher version than server's hide cancel button and display message
                                if (e.repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_CLIENT_SERVER_VERSION_MISMATCH)
                                {
                                    BasicMessageDialog dialogWindow = new BasicMessageDialog(this, TeamArtifactsResources.CLIENT_SERVER_MISMATCH_TITLE,
                                        e.repository.ErrorMessage, System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);

                                    //extracting server and client version and download link
                                    TeamRepositoryException repoException = e.innerException as TeamRepositoryException;
                                    String clientVersion = String.Empty;
                                    String serverVersion = String.Empty;
                                    String downloadLink = String.Empty;

                                    if (repoException != null)
                                    {
                                        TeamRepositoryException repoExInner = repoException.InnerException as TeamRepositoryException;
                                        if (repoExInner != null && repoExInner.VersionMismatchData != null)
                                        {
                                            clientVersion = repoExInner.VersionMismatchData.ClientVersion ?? String.Empty;
                                            serverVersion = repoExInner.VersionMismatchData.ServerVersion ?? String.Empty;
                                            downloadLink = repoExInner.VersionMismatchData.DownloadURL ?? String.Empty;
                                        }
                                    }
                                    dialogWindow.SetDialogContent(
                                        new RepositoryLoginErrorControl(e.repository, serverVersion, clientVersion, TeamArtifactsResources.CLIENT_INCOMPATIBLE_MESSAGE, downloadLink)
                                     );
                                    System.Windows.Input.Cursor prevCursor = System.Windows.Input.Mouse.OverrideCursor;
                                    System.Windows.Input.Mouse.OverrideCursor = null;
                                    WPFUtil.ShowModalDialog(dialogWindow);
                                    System.Windows.Input.Mouse.OverrideCursor = prevCursor;
                                }
                                else
                                {
                                    System.Windows.Input.Cursor prevCursor = System.Windows.Input.Mouse.OverrideCursor;
                                    System.Windows.Input.Mouse.OverrideCursor = null;
                                    ExceptionHandler.DisplayException(this,
                      TeamArtifactsResources.CONNECTION_FAILED, e.repository.ErrorMessage, e.innerException);
                                    System.Windows.Input.Mouse.OverrideCursor = prevCursor;
                                }
                            }
                            catch (Exception ex2)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_ClientServerVersionMismatchError: exception handling AuthRequired errors " + ex2);
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// When core raises ClearHistory, the stored history of the repository connection page is
        /// cleared as well.
        /// </summary>
        private void coreEvents_ClearHistory(Object obj, EventArgs args)
        {
            new RepositoryConnectionPagePreferencesManager().ClearHistory();
        }

        /// <summary>
        /// Delegates to the owning package when it is a TeamArtifactPackage; any other package
        /// yields null.
        /// </summary>
        public global::com.ibm.team.feeds.FeedsToolWindow CreateFeedsToolWindow()
        {
            TeamArtifactPackage tap = ParentToolWindowPane.Package as TeamArtifactPackage;
            if (tap != null)
            {
                return tap.CreateFeedsToolWindow();
            }
            return null;
        }


        /// <summary>
        /// Focus is given only while the tree is visible, so nothing is focused while the initial
        /// page is shown.
        /// </summary>
        private void FocusTree(Object sender, MouseEventArgs e)
        {
            if (TreeView_TeamArtifactsTW != null && TreeView_TeamArtifactsTW.IsVisible)
            {
                TreeView_TeamArtifactsTW.Focus();
            }

        }

    }
}
