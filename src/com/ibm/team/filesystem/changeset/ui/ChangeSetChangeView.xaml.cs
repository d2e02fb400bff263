/*
 * Shows a tree of change sets and their changes, and keeps it filtered, refreshed and annotated as
 * data arrives. The base control loads results into _treeItemsCollection and computes children
 * when nodes expand. This class wraps that computation and the refresh callback so the owning
 * explorer view is flagged as processing while they run, and so its unresolved-path message is
 * shown or hidden. Filtering hides the tree containers of items that fail Match, both when the
 * user enters text and again through ApplyFilter when newly computed items arrive. Work that
 * finishes off the UI thread is marshalled back through the Dispatcher with the two cached
 * delegates, and the context menu is rebuilt from the selection's item types each time it opens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.filesystem.changeset.ui.menu;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changeset.ui
{
    public partial class ChangeSetChangeView : ChangeSetBaseControl
    {
        /// <summary>
        /// Static, so FilterChangeSets calls are serialized across every instance of this view, not
        /// just within one control.
        /// </summary>
        private static readonly object lockInstance = new object();

        /// <summary>
        /// Built once in the constructor so worker-thread code can pass them to Dispatcher.Invoke
        /// to show or hide the unresolved-path grid on the UI thread.
        /// </summary>
        private readonly ChangeSetBaseControl.UnresolvedPathControl ShowUnresolvedPathDelegate;
        private readonly ChangeSetBaseControl.UnresolvedPathControl HideUnresolvedPathDelegate;

        #region view Initialization
        private ChangeExplorerMenuItemManager menuItemManager;
        /// <summary>
        /// The owning explorer view, which receives the processing on/off flags, caption and input
        /// updates and page switches from this control.
        /// </summary>
        private ChangeSetExplorerView changeSetView;
        
        protected ChangeSetExplorerView ChangeSetView
        {
            get
            {               
                return changeSetView; 
            }
            set
            {
                changeSetView = value;
            }
        }

        /// <summary>
        /// The base control is given the tree through TreeViewItem, and the expand handler is then
        /// attached, so expanding a node lets pendingChildrenComputer fill in children that were
        /// left pending.
        /// </summary>
        public ChangeSetChangeView(ChangeSetExplorerView changeSetView)
        {
            InitializeComponent();
            menuItemManager = new ChangeExplorerMenuItemManager(this); 
            
            this.ChangeSetView = changeSetView;
            TreeViewItem = changeSetChangeView;
            changeSetChangeView.AddHandler(System.Windows.Controls.TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            changeSetChangeView.AddHandler(System.Windows.Controls.TreeViewItem.CollapsedEvent, new RoutedEventHandler(OnNodeCollapsed));
            ShowUnresolvedPathDelegate = delegate()
            {
                ShowUnresolvedPath(unresolvedPathMessageGrid);
            };
            HideUnresolvedPathDelegate = delegate()
            {
                HideUnresolvedPath(unresolvedPathMessageGrid);
            };
        }
        #endregion

        #region Filtering

        /// <summary>
        /// Any previous filter is cleared first, so each call filters the full tree rather than
        /// narrowing the last result. Matching uses the lower-cased text, and change set nodes that
        /// do not match have their containers hidden through FilterNode. Null or empty text clears
        /// the stored filter and restores every node. The stored filterText is what ApplyFilter
        /// reuses later.
        /// </summary>
        internal void FilterChangeSets(string filterText)
        {
            lock (lockInstance)
            {
                if (!string.IsNullOrEmpty(filterText))
                {
                    UnFilterView();
                    this.filterText = filterText;
                    String filter = filterText.ToLower();

                    List<ChangesetTreeItem> changeSetItems = GetChangeSetsInTree(_treeItemsCollection);
                    ChangesetTreeItems items = new ChangesetTreeItems();
                    Dictionary<ChangesetTreeItem, ChangesetTreeItem>
                        changeSetToNodeMap = new Dictionary<ChangesetTreeItem, ChangesetTreeItem>();

                    foreach (ChangesetTreeItem item in changeSetItems)
                    {
                        if (!Match(item, filter))
                        {
                            FilterNode(CustomTreeView.ContainerFromItem(changeSetChangeView, item));
                        }
                    }
                }
                else
                {
                    this.filterText = null;
                    UnFilterView();
                }
            }
        }

        /// <summary>
        /// Reapplies the stored filter to newly retrieved items, but only to Change-type items and
        /// only when called on the UI thread. With no filter, a null list or a call from another
        /// thread it does nothing, and it returns true in every case.
        /// </summary>
        protected override bool ApplyFilter(List<ChangesetTreeItem> treeItems)
        {
            if (!String.IsNullOrEmpty(this.filterText) && treeItems != null && CheckAccess())
            {
                String filter = this.filterText.ToLower();

                foreach (ChangesetTreeItem item in treeItems)
                {                               
                    if (item.Type == ChangesetTreeItemType.Change)
                    {
                        if (!Match(item, filter))  //for change sets we need to do it after the result items have been retrieved
                        {
                            FilterNode(CustomTreeView.ContainerFromItem(changeSetChangeView, item));
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        #region IView implementation
        /// <summary>
        /// The filter is purged before loading so a new result set does not inherit hidden nodes
        /// from the previous one.
        /// </summary>
        public override void LoadResults(DependencyObject parent, RawChangeSetDataProvider rawData)
        {
            PurgeFilter();
            base.LoadResults(parent, rawData);            
        }

        /// <summary>
        /// Both the bound context and the backing collection are replaced, so the tree and
        /// GetChangeSetsInTree start from the same empty state.
        /// </summary>
        public override void ResetDataContext()
        {
            DataContext = new ChangesetTreeItems();
            _treeItemsCollection = new ChangesetTreeItems();            
        }


        /// <summary>
        /// From another thread, Dispatcher.Invoke blocks the caller until the grid has been hidden
        /// on the UI thread.
        /// </summary>
        public override void ResetUnresolvedControl()
        {
            if (CheckAccess())
            {
                HideUnresolvedPath(unresolvedPathMessageGrid);
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.DataBind, HideUnresolvedPathDelegate);
            }
        }

        public string PageID
        {
            get { return "com.ibm.team.filesystem.ui.changesetexplorer.changeset"; }
        }  

        /// <summary>
        /// Only ChangesetTreeItem objects are kept and other selected objects are dropped; an empty
        /// selection gives an empty list, never null.
        /// </summary>
        public override List<ChangesetTreeItem> GetSelectedItems()
        {
            List<object> items = this.changeSetChangeView.GetSelectedItems();
            if (items.Count == 0)
                return new List<ChangesetTreeItem>(0);

            List<ChangesetTreeItem> selectedItems = new List<ChangesetTreeItem>(items.Count);
            foreach (object o in items)
            {
                ChangesetTreeItem change = o as ChangesetTreeItem;
                if (null != change)
                {
                    selectedItems.Add(change);
                }
            }
            return selectedItems;
        }
       
       
        /// <summary>
        /// Returns the first selected object, or null when nothing is selected or that first object
        /// is not a ChangesetTreeItem.
        /// </summary>
        protected override ChangesetTreeItem GetSelectedItem()
        {
            List<object> items = this.changeSetChangeView.GetSelectedItems();                        
            if (items.Count == 0)
                return null;           

            return items[0] as ChangesetTreeItem;
        }
        #endregion

        #region Pending children computation
        /// <summary>
        /// The finally block runs even when the base computation throws. The view is therefore
        /// always taken out of processing mode, and the unresolved-path message is shown whenever
        /// the data provider reports unresolved paths after the attempt.
        /// </summary>
        protected override List<ChangesetTreeItem> ComputeChildrenForPendingNodes(ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                ChangeSetView.ViewUnderProcessing(true);                                     
                return base.ComputeChildrenForPendingNodes(parent, monitor);               
            }          
            finally
            {
                if (rawDataProvider.HasUnresolvedPaths)
                {
                    if (CheckAccess())
                    {
                        ShowUnresolvedPath(unresolvedPathMessageGrid);
                    }
                    else
                    {
                        Dispatcher.Invoke(DispatcherPriority.DataBind, ShowUnresolvedPathDelegate);
                    }
                }
                ChangeSetView.ViewUnderProcessing(false);                             
            }
        }
        #endregion


        /// <summary>
        /// The menu is filled afresh on every opening from the items contributed for the set of
        /// selected item types. For example, selecting one change and one change set gives two
        /// types, so the selection passed to the contributions is emptied, while items for both
        /// types are still requested. If nothing ends up in the menu, the element's ContextMenu is
        /// removed so that no empty menu appears.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (null == element)
                return;
           
            List<object> items = this.changeSetChangeView.GetSelectedItems();
            if (items.Count == 0)
                return;

            ContextMenu contextMenu = element.ContextMenu;
            if (null == contextMenu)
            {
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
            }

            List<object> selected = new List<object>(items.Count);
            HashSet<ChangesetTreeItemType> types = new HashSet<ChangesetTreeItemType>();           
            foreach (object obj in items)
            {                                
                ChangesetTreeItem item = obj as ChangesetTreeItem;
                if (null != item)
                {
                    types.Add(item.Type);
                    // An item without a wrapper still counts toward the type set but is left out
                    // of the selection handed to the contributions.
                    com.ibm.team.foundation.core.wrappers.Wrapper wrapper = GetWrapper(item);
                    if (null != wrapper)
                        selected.Add(wrapper);
                }
            }
            
            //Clear the selection if the selected wrappers do not have the same item type  
            if (types.Count != 1)
                selected.Clear();                

            List<com.ibm.team.foundation.ui.registry.ContributedMenuItem> elements =
                this.menuItemManager.GetMenuItems(types);

            com.ibm.team.foundation.ui.registry.ContributedMenuItem[] mitems = null;
            if (null != elements)
                mitems = elements.ToArray();
           
            com.ibm.team.foundation.ui.registry.ContextMenuHelper.ContributeItemsToContextMenu(
                com.ibm.team.foundation.ui.registry.Selection.Create(this, selected), 
                mitems, contextMenu);

            if ((null == contextMenu.Items) || ((null != contextMenu.Items) && (0 == contextMenu.Items.Count)))
            {
                element.ContextMenu = null;
            }            

        }
        
        #region Refresh

        /// <summary>
        /// RunUpdate runs through an OperationRunner that reports to a status viewer.
        /// UpdateComplete is the completion callback, and it is where the processing flag set here
        /// is cleared.
        /// </summary>
        protected override void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs e)
        {
            OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]> runner = 
                new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, ChangeSetExplorerResources.RefreshView));

            //Set this thread to set view in Processing mode
            this.ChangeSetView.ViewUnderProcessing(true);                        
            runner.Run(new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>.RunWithProgress(RunUpdate), e, new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>.
                RunCompleted(this.UpdateComplete));

        }
        /// <summary>
        /// Cancelled, failed and empty results leave the tree untouched, and the finally block
        /// resets the cursor and the processing flag in every case. On an error the explorer
        /// switches to its initial page. Otherwise tree items are indexed by change set ID in a
        /// Hashtable, where a later item with the same ID replaces an earlier one. Each returned
        /// DTO updates its matching item, and DTOs with no matching item are ignored.
        /// </summary>
        protected override void UpdateComplete(ChangeSetOperationEventArgs argument, ChangeSetSyncDTO[] result, bool isCanceled, Exception error)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets, ChangeSetExplorerResources.ProblemRefreshChangeSets, error);                    
                    this.ChangeSetView.SetActiveViewPage("com.ibm.team.filesystem.ui.changesetexplorer.initial");
                    return;
                }

                if ((result == null) || (result.Length == 0))
                {
                    return;
                }
                List<ChangesetTreeItem> changesetItems = GetChangeSetsInTree(_treeItemsCollection);
                if ((null != changesetItems) && (changesetItems.Count > 0))
                {
                    System.Collections.Hashtable changesetID2Result = new System.Collections.Hashtable();
                    foreach (ChangesetTreeItem treeItem in changesetItems)
                    {
                        changesetID2Result[treeItem.ChangeSetID] = treeItem;
                    }
                    foreach (ChangeSetSyncDTO resultDTO in result)
                    {
                        if (changesetID2Result.ContainsKey(resultDTO.ChangeSetItemId))
                        {
                            ChangesetTreeItem treeItem = changesetID2Result[resultDTO.ChangeSetItemId] as ChangesetTreeItem;                            
                            //Now update the tree item on the change set view                             
                            ChangeSetBaseControl.UpdateItem(treeItem, resultDTO);
                            //update the details if the selected changeset details are different
                            if (changesetID2Result.Count == 1)
                            {
                                // The input string and caption are changed only when the tree
                                // holds exactly one change set, so a view showing several keeps
                                // its current caption.
                                ChangeSetView.updateInputString(resultDTO.ChangeSetComment);
                                ChangeSetView.updateNoChangesCaption();
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Problem Updaing ChangeSets: " + ex.ToString());
                ExceptionHandler.HandleException(this,
                    ChangeSetExplorerResources.ExploreChangeSets,
                    ChangeSetExplorerResources.ProblemRefreshChangeSets,
                    ex);
            }
            finally
            {
                this.ChangeSetView.Cursor = null;
                this.ChangeSetView.ViewUnderProcessing(false);
            }

        }
        #endregion


        /// <summary>
        /// On OK with a chosen item, the current input configuration takes that item as its context
        /// ID and type, and the change sets are shown again. Cancelling or choosing nothing leaves
        /// the view unchanged. Any exception is traced and reported rather than propagated.
        /// </summary>
        protected void OnResolvePaths(object sender, RoutedEventArgs e)
        {
            try
            {
                ResolvePathDialog dialog = new ResolvePathDialog(null, rawDataProvider.RepositoryURL);
                string selectedItemId  = null;
                bool? diagResult = WPFUtil.ShowModalDialog(dialog);
                if (diagResult.Value == true && (selectedItemId = dialog.GetSelectedItem()) != null)
                {                     
                    ChangeSetConfigInput config = this.ChangeSetView.GetCurrentInputConfig();
                    config.ContextID = selectedItemId;
                    config.ContextIDType = dialog.GetSelectedItemType();
                    this.ChangeSetView.ShowChangeSets(config);                        
                }
                
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Problem Resolving Paths with Changesets :" + ex.ToString());
                ExceptionHandler.HandleException(this,
                    ChangeSetExplorerResources.ExploreChangeSets,
                    ChangeSetExplorerResources.ProblemRefreshChangeSets,
                    ex);
            }          
            

        }

    }

}
