/*
 * Shows file search results in a list bound to FileViewObject items. LoadResults clears the list,
 * and for inputs whose Description equals ID it has an OperationRunner call the input's Compute
 * under a progress dialog. WorkerCompleted then sorts the entries by file name and path and binds
 * them. On a cancel, an error or an empty result it returns the shared SearchView to its initial
 * page. The SearchView is shared state: this control sets its cursor, title label and refresh
 * timestamp. Selected rows feed the context menu and the read-access change, and double-clicking a
 * file downloads it and opens it.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.usercontrols.filesearch
{
    /// <summary>
    /// Interaction logic for FileResultListView.xaml
    /// </summary>
    public partial class FileResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Serves both as the Description that LoadResults accepts and as the title of the search
        /// progress dialog.
        /// </summary>
        public static String ID = "File";
        private readonly SearchView searchView;
        /// <summary>
        /// Created in the constructor and released and nulled in Dispose.
        /// </summary>
        private DragableListViewManager dragListManager = null;

        /// <summary>
        /// Null when nothing is selected or when the selected item is not a FileViewObject.
        /// </summary>
        public FileViewObject SelectedNode
        {
            get
            {
                return fileListView.SelectedItem as FileViewObject;
            }
        }

        /// <summary>
        /// Builds a new list on each call, in selection order, leaving out selected items that are
        /// not FileViewObjects. It is empty when nothing is selected.
        /// </summary>
        public List<FileViewObject> SelectedNodes
        {
            get
            {
                var selectedItems = new List<FileViewObject>(fileListView.SelectedItems.Count);

                foreach (var item in fileListView.SelectedItems)
                {
                    var selectedItem = item as FileViewObject;
                    if (selectedItem != null)
                    {
                        selectedItems.Add(selectedItem);
                    }
                }
                return selectedItems;
            }
        }

        public FileResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;

            // Merges the current theme's resources so that the XAML resources resolve against the
            // active theme.
            ThemeResourceDictionary.MergedDictionaries.Add(
                ClientEnvironment.ThemeManager.GetResourceDictionary());

            // The manager calls GetDragObjects with the list's selected items when a drag starts.
            dragListManager = new DragableListViewManager(fileListView,
                new DragableListViewManager.GetDragObjects(GetDragObjects));
        }

        public override void LoadResults(ISearchInput input)
        {
            // WorkerCompleted puts the cursor back to null in its finally block.
            searchView.Cursor = Cursors.Wait;
            // An empty collection clears the previous results before the new search runs.
            fileListView.DataContext = new ObservableCollection<FileViewObject>();

            // Inputs with any other description leave the list empty, and no search runs.
            if (input.Description.Equals(FileResultListView.ID))
            {
                this.FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            fileListView.DataContext = null;
            dragListManager.Dispose();
            dragListManager = null;

            base.Dispose();
        }

        private void FetchAndLoadResults(ISearchInput input)
        {
            // Reset the refresh timestamp. A label on the search view indicates the age of the result set.
            // If the UI is done recalculating a new result set due to filter select, then we need to clear the 
            // refresh time stamp so that the new result set is shown without an age.
            searchView.ClearRefreshTimeStamp();

            // WorkerRun does the search work. WorkerCompleted then receives the input, the result,
            // the cancel flag and any error.
            IProgressViewer viewer = new ProgressMonitorDialog(searchView, FileResultListView.ID);
            OperationRunner<ISearchInput, object> runner =
                new OperationRunner<ISearchInput, object>(viewer);
            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Compute fills the input's SearchEntries, which WorkerCompleted reads. The returned value
        /// is never used.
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
                // A cancelled run or a missing input returns to the initial page with no message.
                if (isCancelled || input == null)
                {
                    // restore the initial page and get out
                    this.searchView.SetInitialPage();
                    return;
                }

                // Errors are reported to the user first, and then the view goes back to its
                // initial page.
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.FetchingFiles,
                        SCMUILibraryResources.ErrorFetchingFiles, error);
                    this.searchView.SetInitialPage();
                    return;
                }

                // When called off the list's dispatcher thread, the list is not updated, but the
                // label and timestamp below are still set.
                if (this.fileListView.CheckAccess())
                {
                    if (input.SearchEntries != null && input.SearchEntries.Count > 0)
                    {
                        List<FileViewObject> selectableItems = new List<FileViewObject>();
                        foreach (ISearchResultObject item in input.SearchEntries)
                        {
                            // Entries that are not FileViewObjects are added as null, and the
                            // comparer orders any pair with a null as -1.
                            selectableItems.Add(item as FileViewObject);
                        }

                        // Sorts by file name, then by path. For example, a.txt in /z comes before
                        // b.txt in /a, and two x.cs files order /lib before /src.
                        selectableItems.Sort(new FileResultListView.SortFileList());
                        // A plain sorted List replaces the ObservableCollection that LoadResults
                        // set.
                        fileListView.DataContext = selectableItems;
                    }
                    else
                    {
                        //restore the initial page
                        this.searchView.SetInitialPage(SCMUILibraryResources.NoFiles);
                    }
                }
                // Always refresh the refresh timestamp UI because when it is called, the user expects to see the new time.
                this.searchView.SetLabelContent(SCMUILibraryResources.FileTitle);
                // DateTime.Now already has local kind, so ToLocalTime returns the same time.
                this.searchView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
            }
            finally
            {
                // Runs on every path, including the early returns and exceptions, so the wait
                // cursor never stays set.
                this.searchView.Cursor = null;
            }
        }

        /// <summary>
        /// Get the drag objects relative to the slected list view items provided
        /// </summary>
        /// <param name="selectedItems">the current selection</param>
        /// <param name="dragObjects">returns the drag objects</param>
        /// <returns>true if there are drag objects and false otherwise.</returns>
        private bool GetDragObjects(IList selectedItems, out List<RTCDragObject> dragObjects)
        {
            dragObjects = new List<RTCDragObject>();

            foreach (FileViewObject selectedItem in selectedItems.OfType<FileViewObject>())
            {
                // check if the select item is not null
                if (selectedItem == null)
                {
                    continue;
                }
            }
            // return true if there are drag objects
            return dragObjects.Count > 0;
        }

        /// <summary>
        /// Called just before the user right clicks on the content of control.
        /// Get the wrapper for selected item and contribute the menu to context
        /// menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            // Only FrameworkElement senders can carry a ContextMenu, so any other sender is
            // ignored.
            if (element == null)
                return;

            // An empty menu is created the first time so that the contributed items have a target.
            ContextMenu flyout = element.ContextMenu;
            if (flyout == null)
            {
                flyout = new ContextMenu();
                element.ContextMenu = flyout;
            }

            // The direct cast throws if the selected item is not a FileViewObject. With several
            // rows selected, WPF's SelectedItem is only the first one, so only that row
            // contributes.
            FileViewObject selectedItem = (FileViewObject)fileListView.SelectedItem;

            if (selectedItem != null)
            {
                // Get the Wrapper
                Wrapper wrapperToContribute = selectedItem.Wrapper;
                if (wrapperToContribute != null)
                {
                    // The menu is filled from a selection that holds just this row's wrapper. Rows
                    // without a wrapper contribute nothing.
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, wrapperToContribute), flyout);
                }
            }
        }
        protected void ChangeAccessControl(object sender, RoutedEventArgs e)
        {
            var selectedItems = this.SelectedNodes;
            var viewer = new ProgressMonitorDialog(this, SCMUILibraryResources.FETCHING);
            HandleChangeAccessControl(selectedItems, viewer);
            // Marking the event handled stops the routed event from going further up the element
            // tree.
            e.Handled = true;
        }

        private static void HandleChangeAccessControl(List<FileViewObject> selectedItems,
            IProgressViewer viewer)
        {
            // Builds one argument per selected file, each holding exactly one VersionableInfo. For
            // example, three selected files give three arguments, and an empty selection still
            // runs the operation with an empty list.
            List<ReadAccessHandlerArguments> allInput = new List<ReadAccessHandlerArguments>();
            foreach (FileViewObject arg in selectedItems)
            {
                ReadAccessHandlerArguments input = new ReadAccessHandlerArguments();
                input.repositoryURL = arg.RepositoryURL;
                input.componentID = arg.ComponentId;
                VersionableInfo versionableInfo = new VersionableInfo();
                versionableInfo.ItemID = arg.ItemId;
                versionableInfo.Type = arg.ObjectType;
                input.versionables = new List<VersionableInfo>()
                {
                    versionableInfo
                };
                allInput.Add(input);
            }

            OperationRunner<List<ReadAccessHandlerArguments>,
                List<ScmVersionablePermissionsResult>> runner =
                new OperationRunner<List<ReadAccessHandlerArguments>,
                List<ScmVersionablePermissionsResult>>(viewer);
            // The run method receives all arguments together, and the completed callback gets the
            // list of permission results.
            runner.Run(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun, 
                allInput, AccessPermissionHandler.HandleAccessOperationMultipleSelectionRunCompleted);
        }
        private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;

            // With nothing selected, both outputs stay null.
            if (fileListView.SelectedItems.Count <= 0)
            {
                return;
            }

            var selectedItems = new List<FileViewObject>(fileListView.SelectedItems.Count);
            var allWsWrapper = new List<Wrapper>(fileListView.SelectedItems.Count);

            foreach (var item in fileListView.SelectedItems)
            {
                var selectedItem = item as FileViewObject;
                if (selectedItem != null)
                {
                    selectedItems.Add(selectedItem);
                    if (selectedItem.Wrapper != null)
                    {
                        Wrapper selWrapper = selectedItem.Wrapper;
                        allWsWrapper.Add(selWrapper);
                    }
                }
            }

            // selectedWrapper holds every FileViewObject in the selection, while wsWrapper holds
            // only their non-null Wrappers, so it can have fewer entries.
            selectedWrapper = Selection.Create<FileViewObject>(this, selectedItems);
            wsWrapper = Selection.Create<Wrapper>(this, allWsWrapper);
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            var selectedItem = fileListView.SelectedItem as FileViewObject;
            // Only FILE items open. Double-clicking any other item type does nothing and leaves
            // the event unhandled.
            if (selectedItem != null &&
                selectedItem.ObjectType.Equals(FileViewObject.ItemType.FILE))
            {
                IProgressViewer viewer = new ProgressMonitorDialog(this, SCMUILibraryResources.OpeningFile);
                // This catch covers only starting the runner. Errors raised inside OpenRemoteFile
                // reach RunCompleted instead.
                try
                {
                    var runner = new OperationRunner<FileViewObject, object>(viewer);
                    runner.Run(OpenRemoteFile, selectedItem, RunCompleted);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.CompareEditor,
                        SCMUILibraryResources.GenericErrorOpeningFile, ex);
                }
                e.Handled = true;
            }
        }

        private object OpenRemoteFile(FileViewObject selectedItem, IProgressMonitor monitor)
        {
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            string repoUri = selectedItem.repository.ConnectionInfo.ConnectURI;
            // The team repository is looked up from the item's connection URI.
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri);

            // Two units of work are declared, and only one is reported before the download.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.OpeningRemoteFile, 2);

            try
            {
                monitor.Worked(1);

                // The download reports to a sub-monitor over a NullProgressMonitor, so its
                // progress does not show in the dialog.
                string fullFilePath = fsClient.GetRemoteFile(repo, selectedItem.workspaceId,
                                selectedItem.ComponentId,
                                selectedItem.ItemId,
                                selectedItem.FileItem.StateId,
                                selectedItem.FileName,
                                new SubProgressMonitor(new NullProgressMonitor(), 2));

                // Checked between the download and the open, so a cancel requested during the
                // download stops before the file is opened.
                ProgressMonitorUtil.CheckCancel(monitor);

                ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(fullFilePath, false);
            }
            finally
            {
                // Always ends the monitor, even when the download or the open fails.
                monitor.Done();
            }
            return null;
        }

        private void RunCompleted(FileViewObject arg, object result, bool cancelled, Exception error)
        {
            // A cancelled open is dropped silently.
            if (cancelled)
            {
                return;
            }
            // A missing default editor is shown as an informational message. Every other error
            // goes through ExceptionHandler.
            if (error is DefaultEditorNotFoundException)
            {
                MessageDialog.Info(SCMUILibraryResources.OpenFile, SCMUILibraryResources.DefaultEditorNotFound);
            }
            else if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.OpenFile, SCMUILibraryResources.GenericErrorOpeningFile, error);
            }
        }

        public class SortFileList : IComparer<FileViewObject>
        {
            /// <summary>
            /// Orders by FileName and then by Path, using culture-sensitive, case-sensitive
            /// string.Compare. If either object is null, the result is -1.
            /// </summary>
            public int Compare(FileViewObject obj1, FileViewObject obj2)
            {
                if (obj1 != null && obj2 != null)
                {
                    int returnVal = string.Compare(obj1.FileName, obj2.FileName);
                    if (returnVal == 0)
                    {
                        return string.Compare(obj1.Path, obj2.Path);
                    }
                    return returnVal;
                }
                return -1;
            }
        }
    }
}
