using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The search view's page for lock results: fetches the LocksSearchData whose description is
    /// ID in the background and lists the locked items; the context menu offers the contributions
    /// for the selected locks (unlock, transfer…).
    /// </summary>
    public class LocksResultsListView : SearchResultUserControl
    {
        public static string ID = "Locks";

        private readonly SearchView searchView;
        private readonly SortableListView locksListView;

        public LocksResultsListView(SearchView searchView)
        {
            this.searchView = searchView;
            locksListView = new SortableListView();
            locksListView.SelectionMode = SelectionMode.Extended;
            locksListView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            GridView view = new GridView();
            GridViewColumn name = new GridViewColumn();
            name.Header = "Name";
            name.DisplayMemberBinding = new Binding("Name");
            view.Columns.Add(name);
            locksListView.View = view;
            locksListView.ContextMenuOpening += OnContextMenuOpening;
            Content = locksListView;
        }

        public override void LoadResults(ISearchInput input)
        {
            locksListView.DataContext = new ObservableCollection<LockViewObject>();
            if (input != null && ID.Equals(input.Description))
            {
                searchView.Cursor = System.Windows.Input.Cursors.Wait;
                searchView.ClearRefreshTimeStamp();
                searchView.SetLabelContent(FilesystemUIResources.FindLocksTitle);
                new OperationRunner<ISearchInput, object>(new ProgressMonitorDialog(searchView, ID)).Run(WorkerRun, input, WorkerCompleted);
            }
        }

        public override void Dispose()
        {
            locksListView.DataContext = null;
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
                    ExceptionHandler.Handle(FilesystemUIResources.FindLocksTitle, FilesystemUIResources.FindLocksFailed, error);
                    searchView.SetInitialPage();
                    return;
                }
                ObservableCollection<LockViewObject> data = locksListView.DataContext as ObservableCollection<LockViewObject>;
                if (data != null)
                {
                    data.Clear();
                    foreach (ISearchResultObject entry in input.SearchEntries)
                    {
                        LockViewObject row = entry as LockViewObject;
                        if (row != null)
                        {
                            data.Add(row);
                        }
                    }
                }
                searchView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
                locksListView.SelectedIndex = 0;
            }
            finally
            {
                searchView.Cursor = null;
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
            List<Wrapper> locks = new List<Wrapper>();
            foreach (object item in locksListView.SelectedItems)
            {
                LockViewObject row = item as LockViewObject;
                if (row != null)
                {
                    locks.Add(row.Lock);
                }
            }
            if (locks.Count == 0)
            {
                return;
            }
            ContextMenu menu = new ContextMenu();
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<Wrapper>(this, locks), menu);
            menu.IsOpen = true;
            locksListView.ContextMenu = menu;
        }
    }
}
