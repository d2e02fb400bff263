/*
 * Shows one page of search results as a single-column sortable list of TRow rows. LoadResults
 * first empties the list, then fetches only when the input's description equals this page's id: it
 * sets a wait cursor, clears the refresh stamp, and computes the input in the background behind a
 * progress dialog. WorkerCompleted then either falls back to the search view's initial page, on
 * cancel or error, or copies the input's TRow entries into the list. It then stamps the refresh
 * time and selects the first row. The context menu is rebuilt on every opening from the wrappers
 * of the rows selected at that moment.
 */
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

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Base of the search view's result pages that list one kind of row: fetches the search input
    /// whose description is the page's id in the background and lists its rows by name; the
    /// context menu offers the contributions for the wrappers of the selected rows.
    /// </summary>
    public abstract class WrapperResultListView<TRow> : SearchResultUserControl where TRow : class
    {
        /// <summary>
        /// Compared with the input's description to decide whether this page fetches at all; also
        /// passed to the progress dialog.
        /// </summary>
        private readonly string id;
        private readonly SearchView searchView;
        private readonly SortableListView listView;

        protected WrapperResultListView(SearchView searchView, string id, string nameBinding)
        {
            this.searchView = searchView;
            this.id = id;
            listView = new SortableListView();
            listView.SelectionMode = SelectionMode.Extended;
            // A binding with no path binds ItemsSource to the DataContext itself, so assigning a
            // new collection to DataContext in LoadResults replaces the rows shown.
            listView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            GridView view = new GridView();
            GridViewColumn name = new GridViewColumn();
            name.Header = "Name";
            // nameBinding is a property path evaluated on each TRow row.
            name.DisplayMemberBinding = new Binding(nameBinding);
            view.Columns.Add(name);
            listView.View = view;
            listView.ContextMenuOpening += OnContextMenuOpening;
            Content = listView;
        }

        /// <summary>The search view's label while the page fetches; null leaves it as it is.</summary>
        protected virtual string Label
        {
            get { return null; }
        }

        protected abstract string ErrorTitle { get; }

        protected abstract string ErrorMessage { get; }

        /// <summary>The wrapper a selected row stands for, or null.</summary>
        protected abstract Wrapper WrapperOf(TRow row);

        public override void LoadResults(ISearchInput input)
        {
            // Reset before the id check, so a null or non-matching input leaves an empty list
            // rather than the previous rows.
            listView.DataContext = new ObservableCollection<TRow>();
            if (input != null && id.Equals(input.Description))
            {
                searchView.Cursor = System.Windows.Input.Cursors.Wait;
                searchView.ClearRefreshTimeStamp();
                if (Label != null)
                {
                    searchView.SetLabelContent(Label);
                }
                // WorkerRun does the fetch off the UI path; WorkerCompleted gets the cancel flag
                // and any error, and resets the cursor set above.
                new OperationRunner<ISearchInput, object>(new ProgressMonitorDialog(searchView, id)).Run(WorkerRun, input, WorkerCompleted);
            }
        }

        public override void Dispose()
        {
            listView.DataContext = null;
            base.Dispose();
        }

        private object WorkerRun(ISearchInput input, IProgressMonitor monitor)
        {
            // Compute fills input.SearchEntries, which WorkerCompleted reads; the returned object
            // is ignored.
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
                    ExceptionHandler.Handle(ErrorTitle, ErrorMessage, error);
                    searchView.SetInitialPage();
                    return;
                }
                // The as-cast yields null once Dispose has cleared DataContext, and then no rows
                // are added.
                ObservableCollection<TRow> data = listView.DataContext as ObservableCollection<TRow>;
                if (data != null)
                {
                    data.Clear();
                    // Entries that are not TRow are dropped, so a mixed result shows only this
                    // page's kind.
                    foreach (ISearchResultObject entry in input.SearchEntries)
                    {
                        TRow row = entry as TRow;
                        if (row != null)
                        {
                            data.Add(row);
                        }
                    }
                }
                searchView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
                listView.SelectedIndex = 0;
            }
            finally
            {
                // In finally, so the wait cursor is cleared on the cancel and error returns as
                // well.
                searchView.Cursor = null;
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the default menu; the menu built below is opened
            // directly, and with no wrappers nothing opens.
            e.Handled = true;
            List<Wrapper> wrappers = new List<Wrapper>();
            foreach (object item in listView.SelectedItems)
            {
                // Items that are not TRow, and rows for which WrapperOf returns null, add nothing.
                Wrapper wrapper = item is TRow ? WrapperOf((TRow)item) : null;
                if (wrapper != null)
                {
                    wrappers.Add(wrapper);
                }
            }
            if (wrappers.Count == 0)
            {
                return;
            }
            ContextMenu menu = new ContextMenu();
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<Wrapper>(this, wrappers), menu);
            menu.IsOpen = true;
            // Kept as the list's ContextMenu after it has been opened.
            listView.ContextMenu = menu;
        }
    }
}
