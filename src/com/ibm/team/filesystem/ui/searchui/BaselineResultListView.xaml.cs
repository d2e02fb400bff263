/*
 * Shows baseline search results in a list and lets the user drag them or open a context menu on
 * them. LoadResults binds an empty collection and shows a wait cursor. For baseline input it runs
 * the input's own Compute on a background runner with a progress dialog. WorkerCompleted then
 * copies the computed SearchEntries into the bound collection, or returns the search view to its
 * initial page on cancel, error or no results. Drag and context-menu support both turn the
 * selected BaselineViewObjects into BaselineWrapper instances built the same way from each item's
 * BaselineDTO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.searchdata;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for BaselineResultListView.xaml
    /// </summary>
    public partial class BaselineResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Compared with the input's Description in LoadResults to decide whether the input is
        /// meant for this view, and also used as the progress dialog title.
        /// </summary>
        public static string ID = "Baseline";
        private readonly SearchView searchView;
        /// <summary>
        /// Created in the constructor with GetDragObjects as its callback; disposed and set to null
        /// in Dispose.
        /// </summary>
        private DragableListViewManager dragListManager;

        public BaselineResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;
            // Merges the current theme's resource dictionary into this control's
            // ThemeResourceDictionary.
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            // The manager calls GetDragObjects with the list's selected items to build what gets
            // dragged.
            dragListManager = new DragableListViewManager(baselineListView, this.GetDragObjects);
        }

        /// <summary>
        /// The wait cursor set here is cleared in the finally block of WorkerCompleted once the
        /// background run finishes.
        /// </summary>
        public override void LoadResults(ISearchInput input)
        {
            this.searchView.Cursor = System.Windows.Input.Cursors.Wait;
            // WorkerCompleted reads this DataContext back as the collection to fill. If it is
            // replaced by anything other than an ObservableCollection<BaselineViewObject>, the
            // results are not loaded.
            baselineListView.DataContext = new ObservableCollection<BaselineViewObject>();

            if (input.Description.Equals(ID))
            {
                FetchAndLoadResults(input);
            }
        }

        /// <summary>
        /// Unbinds the list before disposing the drag manager, then lets the base class dispose.
        /// </summary>
        public override void Dispose()
        {
            baselineListView.DataContext = null;
            dragListManager.Dispose();
            dragListManager = null;
            base.Dispose();
        }

        /// <summary>
        /// Clears the old refresh timestamp and sets the label before the run starts. WorkerRun
        /// runs under the progress dialog, and WorkerCompleted receives the same input object.
        /// </summary>
        private void FetchAndLoadResults(ISearchInput input)
        {
            searchView.ClearRefreshTimeStamp();
            searchView.SetLabelContent(FilesystemUIResourceUtil.Baselines);
            new OperationRunner<ISearchInput, Object>(new ProgressMonitorDialog(this.searchView, ID)).Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Compute fills the input's SearchEntries, which WorkerCompleted reads. The returned value
        /// is ignored.
        /// </summary>
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            arg.Compute(monitor);
            return null;
        }

        /// <summary>
        /// Checks run in order: cancelled or null input, then error, then loading results. The
        /// finally block restores the cursor on every path, including an exception thrown while
        /// loading.
        /// </summary>
        private void WorkerCompleted(ISearchInput input, Object result, Boolean isCancelled, Exception error)
        {
            try
            {
                if (isCancelled || input == null)
                {
                    this.searchView.SetInitialPage();
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemUIResourceUtil.FetchingBaseline, FilesystemUIResourceUtil.ErrorFetchingBaseline, error);
                    this.searchView.SetInitialPage();
                    return;
                }
                ObservableCollection<BaselineViewObject> data = baselineListView.DataContext as ObservableCollection<BaselineViewObject>;
                // The collection is filled only when running on the thread that owns the list. The
                // refresh timestamp is updated either way.
                if (data != null && baselineListView.CheckAccess())
                {
                    data.Clear();
                    if (input.SearchEntries != null && input.SearchEntries.Count > 0)
                    {
                        foreach (ISearchResultObject entry in input.SearchEntries)
                        {
                            // An entry that is not a BaselineViewObject is added as null, because
                            // of the as cast.
                            data.Add(entry as BaselineViewObject);
                        }
                    }
                    else
                    {
                        // Zero or null entries leave the list empty and show the initial page with
                        // the no-baseline message.
                        searchView.SetInitialPage(FilesystemUIResourceUtil.NoBaseline);
                    }
                }
                this.searchView.UpdateRefreshTimeStamp(System.DateTime.Now.ToLocalTime());
                baselineListView.SetValue(ListBox.SelectedIndexProperty, 0);
            }
            finally
            {
                this.searchView.Cursor = null;
            }
        }

        /// <summary>
        /// Produces one BaselineDragObject for each selected BaselineViewObject whose DTO is a
        /// BaselineDTO, and skips all others. Returns true only if at least one drag object was
        /// built.
        /// </summary>
        private bool GetDragObjects(IList selectedItems, out List<RTCDragObject> dragObjects)
        {
            dragObjects = new List<RTCDragObject>();
            foreach (BaselineViewObject item in selectedItems.OfType<BaselineViewObject>())
            {
                if (item != null)
                {
                    BaselineViewObject viewObject = item;
                    BaselineDTO baselineDto = viewObject.DTO as BaselineDTO;

                    if (baselineDto != null)
                    {
                        // Built with the same arguments as in GetWrappers, so dragged items and
                        // context-menu items refer to equivalent wrappers.
                        Wrapper baselineWrapper = new BaselineWrapper(viewObject.compWrapper, baselineDto.Id, baselineDto.ItemId, viewObject.BaselineName,
                                    viewObject.baselineItem, viewObject.DTO);
                        dragObjects.Add(new BaselineDragObject(baselineDto.ItemId, viewObject.RepositoryURL, baselineDto.Name, baselineDto.Id, baselineWrapper));
                    }
                }
            }
            return dragObjects.Count > 0;
        }

        /// <summary>
        /// Setting Handled suppresses WPF's default context menu, so the only menu shown is the one
        /// built here. Nothing opens when the sender is not a FrameworkElement, nothing is
        /// selected, or the first selected item is not a BaselineViewObject.
        /// </summary>
        private void OnContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            e.Handled = true;
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            if (this.baselineListView.SelectedItems.Count == 0)
            {
                return;
            }

            BaselineViewObject bvo = this.baselineListView.SelectedItems[0] as BaselineViewObject;
            if (bvo == null)
            {
                return;
            }

            ContextMenu menu = new ContextMenu();

            Selection selectedWrapper;
            Selection wsWrapper;
            this.GetWrappers(out selectedWrapper, out wsWrapper);
            // Contributions are looked up from the backend wrapper selection, but the menu items
            // are bound to the view-object selection.
            ContributedMenuItem[] menuItems = ContextMenuHelper.GetContextMenuItemContributions(wsWrapper);
            ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, menuItems, menu);

            menu.IsEnabled = true;
            menu.IsOpen = true;
            element.ContextMenu = menu;
        }

        /// <summary>
        /// Builds two selections from the same list selection. The view-object selection has every
        /// BaselineViewObject. The wrapper selection has only those whose DTO is a BaselineDTO, so
        /// the two can differ in length. With nothing selected, both out values stay null.
        /// </summary>
        private void GetWrappers(out com.ibm.team.foundation.ui.registry.Selection selectedWrapper, out com.ibm.team.foundation.ui.registry.Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;
            if (baselineListView.SelectedItems.Count > 0)
            {
                List<BaselineViewObject> viewObjects = new List<BaselineViewObject>(baselineListView.SelectedItems.Count);
                List<Wrapper> viewBackends = new List<Wrapper>(this.baselineListView.SelectedItems.Count);
                foreach (object item in baselineListView.SelectedItems)
                {
                    BaselineViewObject viewObject = item as BaselineViewObject;
                    if (viewObject != null)
                    {
                        viewObjects.Add(viewObject);
                        BaselineDTO baselineDto = viewObject.DTO as BaselineDTO;
                        if (baselineDto != null)
                        {
                            Wrapper baselineWrapper = new BaselineWrapper(viewObject.compWrapper, baselineDto.Id, baselineDto.ItemId, viewObject.BaselineName,
                                viewObject.baselineItem, viewObject.DTO);
                            viewBackends.Add(baselineWrapper);
                        }
                    }
                }

                selectedWrapper = Selection.Create<com.ibm.team.scm.common.searchdata.BaselineViewObject>(this, viewObjects);
                wsWrapper = Selection.Create<com.ibm.team.foundation.core.wrappers.Wrapper>(this, viewBackends);
            }
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
