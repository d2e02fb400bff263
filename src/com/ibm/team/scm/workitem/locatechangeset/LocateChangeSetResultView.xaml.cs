/*
 * Shows the tree built by an ISearchInput in a search view, only for inputs whose Description
 * equals ID. LoadResults sets a wait cursor and runs the input's Compute through an
 * OperationRunner with a progress dialog, and WorkerCompleted binds the resulting top-level items
 * to the tree or returns the view to its initial page. Right-clicking selects the item under the
 * pointer so the context menu is built for that selection.
 */
using Microsoft.Win32;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.@internal.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.foundation.ui.registry;


namespace com.ibm.team.scm.workitem.locatechangeset
{
    public partial class LocateChangeSetResultView : SearchResultUserControl
    {
        public static String ID = "LCS"; // unique ID for the result view component

        /// <summary>
        /// Selecting the item under the pointer on right-click makes the context menu, built from
        /// the current selection, apply to the item clicked.
        /// </summary>
        private void TreeView_ResultTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }

        private void TreeView_ResultTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement senderElement = sender as FrameworkElement;
            if (senderElement == null)
            {
                return;
            }
            // Clear the existing context menu on the element that triggered it
            senderElement.ContextMenu = null;
            // The menu is rebuilt from scratch on every opening, and stays null when nothing
            // qualifies.
            List<object> selectedItems = TreeView_ResultTree.GetSelectedItems();

            if (selectedItems.Count > 0)
            {
                List<object> workItemsScm = new List<object>();
                HashSet<ResultTreeItemType> workItemsTypes = new HashSet<ResultTreeItemType>();
                // Selected objects that are not ResultViewTreeItem are ignored; items without a
                // Wrapper still count toward the set of types.
                foreach (var selectedItem in selectedItems)
                {
                    var workItemTreeItem = selectedItem as ResultViewTreeItem;
                    if (workItemTreeItem != null)
                    {
                        workItemsTypes.Add(workItemTreeItem.Type);
                        if (workItemTreeItem.Wrapper != null)
                        {
                            workItemsScm.Add(workItemTreeItem.Wrapper);
                        }
                    }
                }
                // A menu is offered only when every considered item has one type and at least one
                // carries a Wrapper; mixing, say, work item and change set nodes gives no menu.
                if (workItemsTypes.Count == 1)
                {
                    if (workItemsScm.Count > 0)
                    {
                        ContextMenu m = new ContextMenu();
                        senderElement.ContextMenu = m;
                        ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(this, workItemsScm), m);
                    }
                }
            }

        }

        readonly SearchView searchView;
        /// <summary>
        /// Backing list for the tree's DataContext, refilled on each completed search.
        /// </summary>
        public ObservableCollection<ResultViewTreeItem> ViewDataContext = new ObservableCollection<ResultViewTreeItem>();

        public LocateChangeSetResultView(
            SearchView searchView
            )
        {
            InitializeComponent();
            this.searchView = searchView;
        }


        /// <summary>
        /// Detaching the data context before the base disposal releases the bound result tree.
        /// </summary>
        public override void Dispose()
        {
            TreeView_ResultTree.DataContext = null;
            base.Dispose();
        }


        public override void LoadResults(ISearchInput input)
        {
            // The input's Description doubles as a routing key, so a search input meant for this
            // view must use "LCS" as its description; any other input is ignored and the cursor is
            // left unchanged.
            if (input.Description.Equals(ID))
            {
                searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        private void FetchAndLoadResults(ISearchInput input)
        {
            OperationRunner<ISearchInput, object> opRunnerQuery = new OperationRunner<ISearchInput, object>(
                            new ProgressMonitorDialog(searchView, ID));
            opRunnerQuery.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Compute fills the input's own SearchEntries, so nothing is returned and WorkerCompleted
        /// reads the results from the input.
        /// </summary>
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            arg.Compute(monitor);
            return null;
        }

        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                // Cancellation and failure both go back to the initial page; a failure is reported
                // first.
                if (isCancelled)
                {
                    searchView.SetInitialPage();
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemClientResourceUtil.LocateChangesetEditorTitle, FilesystemClientResourceUtil.LocateChangesetEditorShowResultError, error);
                    searchView.SetInitialPage();
                    return;
                }
                searchView.SetLabelContent(FilesystemClientResourceUtil.LocateChangesetEditorTitle);
                // Old results are cleared before copying, and only ResultViewTreeItem entries are
                // shown.
                ViewDataContext.Clear();
                if (input.SearchEntries.Count > 0)
                {
                    foreach (var resultTreeObject in input.SearchEntries)
                    {
                        if (resultTreeObject is ResultViewTreeItem)
                        {
                            ViewDataContext.Add((ResultViewTreeItem)resultTreeObject);
                        }
                    }
                }
                TreeView_ResultTree.DataContext = ViewDataContext;
            }
            finally
            {
                // The wait cursor set in LoadResults is reset here on every outcome, including
                // cancellation and error.
                searchView.Cursor = null;
            }
        }
    }
}
