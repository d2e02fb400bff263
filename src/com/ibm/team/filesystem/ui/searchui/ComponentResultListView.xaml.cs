/*
 * Shows component search results in a list sorted by name and fetches them in the background.
 * LoadResults gives the list a fresh, empty collection. Only when the input's description equals
 * ID does it run the input's Compute on an operation runner with a progress dialog.
 * WorkerCompleted then copies the search entries into that collection, updates the refresh time
 * stamp, selects the first row and clears the wait cursor. Right-clicking builds a context menu
 * from the contributions found for component wrappers made from the selected rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.searchui {
    public partial class ComponentResultListView : SearchResultUserControl {
    
        /// <summary>
        /// Compared with the search input's description to decide whether this view runs the
        /// search, and passed as the progress dialog's name.
        /// </summary>
        public static string ID = "Component";
        private SearchView searchView;

        public ComponentResultListView(SearchView searchView) {
            InitializeComponent();
            this.searchView = searchView;
            // Clearing first leaves exactly one sort on the list: Name, ascending.
            componentListView.Items.SortDescriptions.Clear();
            SortDescription sd = new SortDescription("Name", ListSortDirection.Ascending);
            componentListView.Items.SortDescriptions.Add(sd);
        }
        
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
            // The event is marked handled up front so the default menu never opens; a menu appears
            // only if the steps below build one with items.
            e.Handled = true;
            FrameworkElement fe = sender as FrameworkElement;
            if (fe == null) {
                return;
            }
            // A menu is offered only for one or two selected rows; no selection or three or more
            // rows leave no menu.
            if (componentListView.SelectedItems.Count <= 0 || componentListView.SelectedItems.Count > 2) {
                return;
            }
            // The first selected row must not be null; the explicit cast also requires it to be a
            // ComponentViewObject.
            if ((com.ibm.team.filesystem.ui.searchdata.ComponentViewObject)componentListView.SelectedItems[0] == null) {
                return;
            }
            Selection selectedWrapper;
            Selection wsWrapper;
            GetWrappers(out selectedWrapper, out wsWrapper);
            ContextMenu menu = new ContextMenu();
            // Contributions are looked up from the component-wrapper selection but contributed
            // against the selection of view objects.
            ContributedMenuItem[] menuItems = ContextMenuHelper.GetContextMenuItemContributions(wsWrapper);
            ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, menuItems, menu);
            // When no contribution applies, nothing opens and the element's ContextMenu is left as
            // it was.
            if (menu.Items == null || menu.Items.Count <= 0) {
                return;
            }
            menu.IsEnabled = true;
            menu.IsOpen = true;
            fe.ContextMenu = menu;            
        }
        
    	/// <summary>
    	/// Builds two selections from the selected rows: the ComponentViewObjects themselves, and a
    	/// ComponentWrapper for each row whose DTO is an ScmComponent. Rows of any other type are
    	/// skipped, and rows without such a DTO appear only in the first selection. Both outputs
    	/// stay null when nothing is selected.
    	/// </summary>
    	private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper) {
			selectedWrapper = null;
			wsWrapper = null;
            if (componentListView.SelectedItems.Count <= 0) {
                return;
            }            
            List<Wrapper> wrappers = new List<Wrapper>(this.componentListView.SelectedItems.Count);
            List<com.ibm.team.filesystem.ui.searchdata.ComponentViewObject> selectedEntries = new List<com.ibm.team.filesystem.ui.searchdata.ComponentViewObject>(componentListView.SelectedItems.Count);
            foreach (object o in componentListView.SelectedItems) {
                com.ibm.team.filesystem.ui.searchdata.ComponentViewObject entry = o as com.ibm.team.filesystem.ui.searchdata.ComponentViewObject;
                if (entry != null) {
                    selectedEntries.Add(entry);
                    ScmComponent componentDTO = entry.DTO as ScmComponent;
                    if (componentDTO != null) {
                        Wrapper wrapper = new ComponentWrapper(entry.RepositoryURL, componentDTO.ItemId, componentDTO.Name, componentDTO);
                        wrappers.Add(wrapper);
                    }
                }
            }              
            selectedWrapper = Selection.Create<com.ibm.team.filesystem.ui.searchdata.ComponentViewObject>(this, selectedEntries);
            wsWrapper = Selection.Create<Wrapper>(this, wrappers);
        }        
        
        public override void LoadResults(ISearchInput input) {
            searchView.Cursor = Cursors.Wait;
            // A new empty collection is set on each load; WorkerCompleted fills whatever
            // collection is the DataContext when the run finishes.
            this.componentListView.DataContext = new ObservableCollection<com.ibm.team.filesystem.ui.searchdata.ComponentViewObject>();
            if (input.Description.Equals(ID)) {
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose() {
            this.componentListView.DataContext = null;
            base.Dispose();
        }
        
        private void FetchAndLoadResults(ISearchInput input) {
            searchView.ClearRefreshTimeStamp();
            this.searchView.SetLabelContent(FilesystemUIResources.SearchComponentsCaption);
            OperationRunner<ISearchInput, Object> runner = new OperationRunner<ISearchInput, Object>(new ProgressMonitorDialog(this.searchView, ID));
            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Runs on the runner's worker; Compute fills the input's SearchEntries, so no result value
        /// is returned.
        /// </summary>
        private Object WorkerRun(ISearchInput arg, IProgressMonitor monitor) {
            arg.Compute(monitor);
            return null;
        }        

        /// <summary>
        /// Cancellation and errors both send the search view back to its initial page, and the
        /// finally block resets the cursor set in LoadResults on every path.
        /// </summary>
        private void WorkerCompleted(ISearchInput input, Object result, bool isCancelled, Exception error) {
            try {
                // The operation finished normally?  If not, just exit.
                if (isCancelled) {
                    this.searchView.SetInitialPage();
                    return;
                } else if (error != null) {
                    ExceptionHandler.Handle(FilesystemUIResources.FetchingComponents, FilesystemUIResources.ProblemFetchingComponents, error);
                    this.searchView.SetInitialPage();
                    return;
                }

                // Fill in our data model with the items in the search result data
                ObservableCollection<com.ibm.team.filesystem.ui.searchdata.ComponentViewObject> dataModel = this.componentListView.DataContext as ObservableCollection<com.ibm.team.filesystem.ui.searchdata.ComponentViewObject>;
                if (dataModel != null) {
                    // fill in our data model with the items in the search result data
                    // but only if our view component is on its own gui thread
                    if (this.componentListView.CheckAccess()) {
                        dataModel.Clear();
                        foreach (ISearchResultObject entry in input.SearchEntries) {
                            // An entry that is not a ComponentViewObject is added to the
                            // collection as null.
                            dataModel.Add(entry as com.ibm.team.filesystem.ui.searchdata.ComponentViewObject);
                        }
                    }
                }
                
                // update the refresh time stamp in the saved search view box
                searchView.UpdateRefreshTimeStamp(this.CurrentTime);                
                // Reset our selector to the first row.
                componentListView.SetValue(Selector.SelectedIndexProperty, 0);
            } finally {
                this.searchView.Cursor = null;
            }
        }       
    }
}
