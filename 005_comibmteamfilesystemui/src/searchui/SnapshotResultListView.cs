using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The search view's page for snapshot results: fetches the SnapshotSearchData whose
    /// description is ID in the background and lists its snapshots; the context menu offers the
    /// contributions for the selected snapshots (delete, promote, new stream/workspace…).
    /// </summary>
    public class SnapshotResultListView : SearchResultUserControl
    {
        /// <summary>Matched against the search input description to decide whether this view fetches.</summary>
        public static string ID = "Snapshot";

        private readonly SearchView searchView;
        private readonly SortableListView snapshotListView;

        public SnapshotResultListView(SearchView searchView)
        {
            this.searchView = searchView;
            snapshotListView = new SortableListView();
            snapshotListView.SelectionMode = SelectionMode.Extended;
            snapshotListView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            GridView view = new GridView();
            GridViewColumn name = new GridViewColumn();
            name.Header = "Name";
            name.DisplayMemberBinding = new Binding("DisplayName");
            view.Columns.Add(name);
            snapshotListView.View = view;
            snapshotListView.ContextMenuOpening += OnContextMenuOpening;
            Content = snapshotListView;
        }

        public override void LoadResults(ISearchInput input)
        {
            snapshotListView.DataContext = new ObservableCollection<SnapshotViewObject>();
            if (input != null && ID.Equals(input.Description))
            {
                searchView.Cursor = System.Windows.Input.Cursors.Wait;
                searchView.ClearRefreshTimeStamp();
                new OperationRunner<ISearchInput, object>(new ProgressMonitorDialog(searchView, ID)).Run(WorkerRun, input, WorkerCompleted);
            }
        }

        public override void Dispose()
        {
            snapshotListView.DataContext = null;
            base.Dispose();
        }

        private object WorkerRun(ISearchInput input, IProgressMonitor monitor)
        {
            input.Compute(monitor);
            return null;
        }

        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled || input == null)
                {
                    searchView.SetInitialPage();
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.FetchingSnapshots, SCMUILibraryResources.ErrorFetchingSnapshots, error);
                    searchView.SetInitialPage();
                    return;
                }
                ObservableCollection<SnapshotViewObject> data = snapshotListView.DataContext as ObservableCollection<SnapshotViewObject>;
                if (data != null)
                {
                    data.Clear();
                    foreach (ISearchResultObject entry in input.SearchEntries)
                    {
                        SnapshotViewObject snapshot = entry as SnapshotViewObject;
                        if (snapshot != null)
                        {
                            data.Add(snapshot);
                        }
                    }
                }
                searchView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
                snapshotListView.SelectedIndex = 0;
            }
            finally
            {
                searchView.Cursor = null;
            }
        }

        /// <summary>The wrappers of the selected snapshots whose DTO is a snapshot.</summary>
        private List<Wrapper> GetSelectedWrappers()
        {
            List<Wrapper> wrappers = new List<Wrapper>();
            foreach (object item in snapshotListView.SelectedItems)
            {
                SnapshotViewObject viewObject = item as SnapshotViewObject;
                ScmSnapshot dto = viewObject == null ? null : viewObject.DTO as ScmSnapshot;
                if (dto != null)
                {
                    wrappers.Add(new SnapshotWrapper(viewObject.RepositoryURL, viewObject.ParentDTO, dto));
                }
            }
            return wrappers;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
            List<Wrapper> wrappers = GetSelectedWrappers();
            if (wrappers.Count == 0)
            {
                return;
            }
            ContextMenu menu = new ContextMenu();
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<Wrapper>(this, wrappers), menu);
            menu.IsOpen = true;
            snapshotListView.ContextMenu = menu;
        }
    }
}
