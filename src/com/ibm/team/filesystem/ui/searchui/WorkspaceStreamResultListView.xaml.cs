using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.searchui
{
    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// A User Control that renders a List View containing the results from a search for repository  workspaces / streams
    /// </summary>
    ///////////////////////////////////////////////////////////////////////////////
    public partial class WorkspaceStreamResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Identifies the search input handled by this view
        /// </summary>
        public static string ID = "WorkspaceOrStream";

        //The session view
        private SearchView searchView;

        //Drag event handlers
        private DragableListViewManager dragListManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="searchView"></param>
        public WorkspaceStreamResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;
            dragListManager = new DragableListViewManager(workspaceStreamListView, GetDragObjects);

        }

        /// <summary>
        /// Replacing the DataContext with a new empty collection clears the old results before the
        /// fetch starts, and gives WorkerCompleted the collection it fills.
        /// </summary>
        public override void LoadResults(com.ibm.team.foundation.ui.search.data.ISearchInput input)
        {
            // The wait cursor set here is reset only in WorkerCompleted's finally block, so an
            // input whose Description does not match ID leaves it showing.
            searchView.Cursor = Cursors.Wait;
            //Clear the list
            this.workspaceStreamListView.DataContext = new ObservableCollection<WorksapceStreamViewObject>();

            // Only inputs described with this view's ID are fetched; any other input leaves the
            // freshly emptied list in place.
            if (input.Description.Equals(WorkspaceStreamResultListView.ID))
            {
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            workspaceStreamListView.DataContext = null;
            dragListManager.Dispose();
            dragListManager = null;
            base.Dispose();
        }

        /// <summary>
        /// Fetches the repository objects from the server and loads the results
        /// </summary>
        private void FetchAndLoadResults(ISearchInput input)
        {
            searchView.ClearRefreshTimeStamp();
            IProgressViewer progressViewer = new ProgressMonitorDialog(searchView, ID);
            OperationRunner<ISearchInput, Object> runner = new OperationRunner<ISearchInput, Object>(progressViewer);
            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Runs on the operation runner's worker; the search input fills its own SearchEntries, so
        /// nothing is returned.
        /// </summary>
        private Object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            arg.Compute(monitor);
            return null;
        }

        /// <summary>
        /// Cancellation and errors both return the view to its initial page; only a successful run
        /// fills the list and updates the caption and refresh time.
        /// </summary>
        private void WorkerCompleted(ISearchInput input, Object result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    searchView.SetInitialPage();
                }
                else if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemUIResources.ShowWorkspaceStream, FilesystemUIResources.ProblemFetchingRepositoryObjects, error);
                    searchView.SetInitialPage();
                }
                else
                {
                    //entries
                    ObservableCollection<WorksapceStreamViewObject> workspaceStreamViews = workspaceStreamListView.DataContext as ObservableCollection<WorksapceStreamViewObject>;
                    // The list is filled only when the DataContext is still the collection set in
                    // LoadResults and the call is on the control's dispatcher thread.
                    if (workspaceStreamViews != null && workspaceStreamListView.CheckAccess())
                    {
                        workspaceStreamViews.Clear();
                        if (input.SearchEntries.Count > 0)
                        {
                            foreach (ISearchResultObject searchResult in input.SearchEntries)
                            {
                                // An entry that is not a WorksapceStreamViewObject is added as
                                // null rather than skipped.
                                workspaceStreamViews.Add(searchResult as WorksapceStreamViewObject);
                            }
                        }
                    }
                    searchView.SetLabelContent(FilesystemUIResources.SearchWorkspaceStreamCaption);
                    searchView.UpdateRefreshTimeStamp(base.CurrentTime);
                    // Select the first item so that the controls are enabled properly and the
                    // everything is consistent and user friendly.
                    workspaceStreamListView.SetValue(ListBox.SelectedIndexProperty, 0);
                }
            }
            finally
            {
                searchView.Cursor = null;
            }
        }

        /// <summary>
        /// Marking the event handled suppresses any default menu; a menu is built only for a
        /// selection of one or two items whose first item is a view object.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Cancel the event handler because we will only show the context menu for item entries
            e.Handled = true;
            // Extract the underlying element that was clicked on
            FrameworkElement uiElement = sender as FrameworkElement;
            if (uiElement == null)
            {
                return;
            }

            // The menu is shown only for one or two selected items; with none or three or more, no
            // menu opens.
            if ((workspaceStreamListView.SelectedItems.Count <= 0) || workspaceStreamListView.SelectedItems.Count > 2)
            {
                return;
            }
            WorksapceStreamViewObject viewObject = (WorksapceStreamViewObject)workspaceStreamListView.SelectedItems[0];
            if (viewObject == null)
            {
                return;
            }

            // Create the pop up menu that will be displayed
            ContextMenu cMenu = new ContextMenu();

            Selection selectedListWrapper;//work flow objects
            Selection wsWrapper;//scm Wrapper
            // Two parallel selections are built: the view objects, passed as the selection that
            // receives the items, and the SCM wrappers, used to query contributions.
            GetWrappers(out selectedListWrapper, out wsWrapper);

            // This will allow other vendors to contribute to the context menu as well.
            ContributedMenuItem[] items = ContextMenuHelper.GetContextMenuItemContributions(wsWrapper);
            ContextMenuHelper.ContributeItemsToContextMenu(selectedListWrapper, items, cMenu);
            cMenu.IsEnabled = true;
            // force context menu to be opened
            cMenu.IsOpen = true;

            // set target UI element's context menu
            // the default context menu will not be opened if we set
            // the context menu to the UI element
            uiElement.ContextMenu = cMenu;
        }

        /// <summary>
        /// Get the wrappers for the selected items
        /// </summary>
        /// <param name="selectedWrapper">Wrappers for the selected items</param>
        /// <param name="wsWrapper">Wrappers for the objects in RTC repository</param>
        private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;

            if (workspaceStreamListView.SelectedItems.Count <= 0)
            {
                return;
            }

            List<WorksapceStreamViewObject> viewList = new List<WorksapceStreamViewObject>(workspaceStreamListView.SelectedItems.Count);
            List<Wrapper> scmWrapperList = new List<Wrapper>(workspaceStreamListView.SelectedItems.Count);
            foreach (Object listitem in workspaceStreamListView.SelectedItems)
            {
                //Get seleted work item details
                WorksapceStreamViewObject viewObject = listitem as WorksapceStreamViewObject;
                if (viewObject != null)
                {
                    viewList.Add(viewObject);
                    ScmWorkspace ws = viewObject.DTO as ScmWorkspace;
                    if (ws != null)
                    {
                        Wrapper scmWrapper = new WorkspaceWrapper(viewObject.RepositoryURL, ws.ItemId, ws.Name, null, ws, viewObject.IsStream);
                        scmWrapperList.Add(scmWrapper);
                    }
                }
            }

            selectedWrapper = Selection.Create(this, viewList);
            wsWrapper = Selection.Create(this, scmWrapperList);
        }

        //Builds the drag objects for the selected workspaces / streams
        private bool GetDragObjects(System.Collections.IList selectedItems, out List<RTCDragObject> dragObjects)
        {
            dragObjects = new List<RTCDragObject>();

            foreach (WorksapceStreamViewObject viewObject in selectedItems.OfType<WorksapceStreamViewObject>())
            {
                if (viewObject != null)
                {
                    WorksapceStreamViewObject selectedObject = viewObject;
                    ScmWorkspace ws = selectedObject.DTO as ScmWorkspace;
                    if (ws != null)
                    {
                        dragObjects.Add(new WorkspaceStreamDragObject(ws.ItemId, selectedObject.RepositoryURL, ws.Name, selectedObject.IsStream));
                    }
                }
            }
            return dragObjects.Count > 0;
        }

    }
}
