/*
 * Code-behind for a tree view that browses repository contents. LoadResult builds a
 * RepositoryFileTree from its input, binds it to grid1 and raises LoadedFileBrowser. Refresh
 * clears the locked-items cache and reloads the last input, and does nothing before the first
 * load. Double-clicking a file fetches it through an operation runner and raises FileOpened with
 * the returned name. The context menu is rebuilt from the selected items' wrappers each time it
 * opens, and ChangeAccessControl passes the selected files, folders and symbolic links to the
 * access permission handler. An extension method can suppress the context menu by marking its
 * opening event handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.repository.common;
using SCMUIResources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.scm.rich.rest.dto;

// This UI control encapsulates the observable UI elements for browsing repositories.
namespace com.ibm.team.scm.ui.usercontrols.filebrowser
{
    public partial class FileBrowserListViewPage 
    {
        /// <summary>
        /// Carries the local file name that OpenRemoteFile gets back from the filesystem client to
        /// FileOpened subscribers.
        /// </summary>
        public class FileOpenedArgs : EventArgs
        {
            public String fileName;
            public FileOpenedArgs(String fileName)
            {
                this.fileName = fileName;
            }
        }

        public event EventHandler<FileOpenedArgs> FileOpened;

        public event EventHandler<EventArgs> OnSelectionChanged_RepositoryTreeView;
        public event EventHandler<EventArgs> LoadedFileBrowser;
        public void OnLoadedFileBrowser()
        {
            if(LoadedFileBrowser != null) LoadedFileBrowser(this, new EventArgs());
        }

        public void OnOpenFile(String fileName)
        {
            if (FileOpened != null)
            {
                FileOpened(this, new FileOpenedArgs(fileName));
            }
        }

        /// <summary>
        /// Replaced on every LoadResult; UpdateComponentLockStatus walks its FileBrowser
        /// collection, so that method relies on a load having happened.
        /// </summary>
        private RepositoryFileTree repositoryTree;

        /// <summary>
        /// Kept so Refresh can rebuild the tree from the same input; it stays null until LoadResult
        /// runs.
        /// </summary>
        private ParmsRepositoryFileBrowser currentInput;

        /// <summary>
        /// Get the currently selected repository item
        /// </summary>
        public RepositoryItemViewModel SelectedNode { get { return repositoryTreeView.SelectedItem as RepositoryItemViewModel; } }

        /// <summary>
        /// Filters the tree's multi-selection down to RepositoryItemViewModel entries and drops
        /// anything else; the result is an empty list when nothing is selected.
        /// </summary>
        public List<RepositoryItemViewModel> SelectedNodes
        {
            get
            {
                List<object> objSelectionList = repositoryTreeView.GetSelectedItems();
                List<RepositoryItemViewModel> resultList = new List<RepositoryItemViewModel>(objSelectionList.Count);
                foreach(Object selection in objSelectionList)
                {
                    if(selection is RepositoryItemViewModel)
                    {
                        resultList.Add(selection as RepositoryItemViewModel);
                    }
                }
                return resultList;
            }
        }

        /// <summary>
        /// Constructs the control.
        /// </summary>
        public FileBrowserListViewPage()
        {
            InitializeComponent();
            
            // add the themed resources
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            
            // we are using the group and name to sort the items
            this.repositoryTreeView.Items.SortDescriptions.Clear();
            // Items are ordered by GroupAndName ascending; the clear before this keeps it as the
            // only sort key.
            SortDescription groupSortBy = new SortDescription("GroupAndName", ListSortDirection.Ascending);
            this.repositoryTreeView.Items.SortDescriptions.Add(groupSortBy);
        }

        public void LoadResult(ParmsRepositoryFileBrowser input)
        {
            currentInput = input;
            // A fresh tree on each call, so nothing from a previous load carries over into the new
            // binding.
            this.repositoryTree = new RepositoryFileTree();

            this.repositoryTree.InitializeTree(input);

            this.grid1.DataContext = this.repositoryTree;
            OnLoadedFileBrowser();
        }

        public void Refresh()
        {
            if (currentInput != null)
            {
                // The locked-items cache is emptied before the reload, so the rebuilt tree does
                // not start from the old cached entries.
                currentInput.LockedItemsCache.ClearCache();
                LoadResult(currentInput);
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            
            // With nothing selected the handler returns early and leaves the element's existing
            // menu untouched.
            List<Object> _selectionlist = repositoryTreeView.GetSelectedItems();
            if (_selectionlist.Count == 0)
            {
                return;
            }
            
            ContextMenu contextMenu = element.ContextMenu;
            
            if (contextMenu == null)
            {
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;               
            }

            List<Object> objWrapperSelectionList = new List<Object>(_selectionlist.Count);

            // Collects the distinct item types in the selection, to tell a uniform selection from
            // a mixed one.
            HashSet<RepositoryItemType> itemType = new HashSet<RepositoryItemType>();

            foreach(var _item in _selectionlist)
            {
                RepositoryItemViewModel item = _item as RepositoryItemViewModel;
                if(item != null)
                {
                    itemType.Add(item.ItemType);

                    if (item.Wrapper != null)
                    { 
                        objWrapperSelectionList.Add(item.Wrapper);
                    }
                }
            }

            // A file plus a folder gives two types, and a selection with no view-model items gives
            // zero. In either case the wrapper list is emptied and a fresh menu is installed, so
            // contributions are computed for an empty selection.
            if (itemType.Count != 1)
            {
                objWrapperSelectionList.Clear();
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
            }

            ContextMenuHelper.ContributeItemsToContextMenu(
                Selection.Create(this, objWrapperSelectionList),
                null,   // don't need to specify any contributed menu items
                contextMenu);

            // If no contributor added an entry, the menu is detached so that no empty popup
            // appears.
            if(contextMenu.Items==null || contextMenu.Items.Count==0)
            {
                element.ContextMenu = null;
            }
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            //When a file is double clicked, open it in an editor
            var selected = this.repositoryTreeView.SelectedItem as RepositoryItemViewModel;
            if( selected != null )
            {
                // Only files open; other item types fall through without setting Handled, so the
                // double-click keeps routing.
                if ( selected.ItemType.Equals(RepositoryItemType.FILE) )
                {
                    FileBrowserArguments args = FileBrowserHandlerUtil.CreateArgument( selected.Input, selected);
                    // Returns silently when no arguments can be built for the item or they fail
                    // their own validity check.
                    if( args == null || !args.areArgsValid() )
                    {
                        return;
                    }
                    IProgressViewer viewer = new ProgressMonitorDialog(this, SCMUIResources.OpeningFile);
                        
                    try
                    {
                        // The runner runs OpenRemoteFile with the progress dialog and then
                        // RunCompleted. The catch covers only exceptions raised while starting the
                        // run; failures of the operation itself reach RunCompleted as its error
                        // argument.
                        var runner = new OperationRunner<FileBrowserArguments, object>(viewer);
                        runner.Run(OpenRemoteFile, args, RunCompleted);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.Handle(SCMUIResources.CompareEditor, SCMUIResources.GenericErrorOpeningFile, ex);
                    }

                    e.Handled = true;
                }
            }
        }

        private object OpenRemoteFile(FileBrowserArguments args, IProgressMonitor monitor)
        {
            FilesystemClient fsclient = FilesystemClient.DefaultInstance;
            String URL = args.repositoryURL;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(URL);

            // Two units of work are declared and one is reported before the fetch. The fetch
            // reports to a sub-monitor over a NullProgressMonitor, so its own progress never
            // reaches this dialog.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUIResources.OpeningRemoteFile, 2);

            try
            {
                monitor.Worked(1);
                
                String fileName = 
                    fsclient.GetRemoteFile(repository, args.contextID, args.componentID, args.fileItemID, args.stateID, args.fileName,
                        new SubProgressMonitor(new NullProgressMonitor(), 2));

                // Cancellation is checked after the download and before FileOpened is raised.
                ProgressMonitorUtil.CheckCancel(monitor);

                OnOpenFile(fileName);
            }
            finally
            {
                // Done runs whether the fetch succeeds or throws.
                monitor.Done();
            }
            return null;
        }

        private void RunCompleted(FileBrowserArguments arg, Object result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }
            // A missing default editor is shown as an information message, not an error; it is
            // tested before the generic error branch, which would otherwise catch it too.
            if (error as DefaultEditorNotFoundException != null)
            {
                MessageDialog.Info(SCMUIResources.OpenFile, SCMUIResources.DefaultEditorNotFound);
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(SCMUIResources.OpenFile, SCMUIResources.GenericErrorOpeningFile, error);
            }
        }

        private void OnSelectionChanged_TreeView(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (OnSelectionChanged_RepositoryTreeView != null)
            {
                // Subscribers receive null rather than an EventArgs instance.
                OnSelectionChanged_RepositoryTreeView(this, null);
            }
        }

        //Allow granular selection in the AccessControl view
        private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the clicked element to its enclosing TreeViewItem and
            // selects it. Clicks outside any item leave the selection unchanged but are still
            // marked handled, which stops further handling of the press.
            DependencyObject originalSource = e.OriginalSource as DependencyObject;
            while ((originalSource != null) && !(originalSource is TreeViewItem))
            {
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }
            if(originalSource is TreeViewItem)
            {
                (originalSource as TreeViewItem).IsSelected = true;
            }
            e.Handled = true;
        }

        private void OnMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            // Same walk as for the left button, so a right click selects the item under the
            // pointer before the context menu reads the selection.
            DependencyObject originalSource = e.OriginalSource as DependencyObject;
                while ((originalSource != null) && !(originalSource is TreeViewItem))
                {
                    originalSource = VisualTreeHelper.GetParent(originalSource);
                }
            if(originalSource is TreeViewItem)
            {
                (originalSource as TreeViewItem).IsSelected = true;
            }
            e.Handled = true;
        }

        protected void ChangeAccessControl(object sender, RoutedEventArgs e)
        {
            List<RepositoryItemViewModel> selectedNodes = this.SelectedNodes;

            IProgressViewer viewer = new ProgressMonitorDialog(this, SCMUIResources.FETCHING);

            HandleChangeAccessControl(selectedNodes, viewer);

            e.Handled = true;
        }

        /// <summary>
        /// Builds one argument object per selected item. A single item that is not a file, folder
        /// or symbolic link aborts the whole method before anything runs; for example, selecting a
        /// file and a component runs no operation at all.
        /// </summary>
        private static void HandleChangeAccessControl(List<RepositoryItemViewModel> selectedItems, IProgressViewer viewer)
        {
            List<ReadAccessHandlerArguments> arglist = new List<ReadAccessHandlerArguments>();

            foreach (RepositoryItemViewModel item in selectedItems)
            {
                if (item.ItemType != RepositoryItemType.FILE && item.ItemType != RepositoryItemType.FOLDER && item.ItemType != RepositoryItemType.SYM_LINK)
                {
                    return;
                }
                ReadAccessHandlerArguments args = new ReadAccessHandlerArguments();
                args.repositoryURL = item.Input.repository.ConnectionInfo.RepositoryURI;
                args.componentID = item.ComponentId;
                VersionableInfo versionableInfo = new VersionableInfo();
                versionableInfo.ItemID = item.ItemId;
                versionableInfo.Type = item.ItemType.ToString();
                args.versionables = new List<VersionableInfo>() { versionableInfo };
                // Folders also get a parent seed naming the input's workspace. Its repository URL
                // comes from the workspace when one is loaded, otherwise from the input's
                // repository connection.
                if (item.ItemType == RepositoryItemType.FOLDER)
                {
                    args.parentSeed_ItemID = item.Input.WorkspaceId;
                    args.parentSeed_Type = "workspace";
                    if (item.Input.Workspace != null && item.Input.Workspace.Workspace != null)
                        args.parentSeed_repoUrl = item.Input.Workspace.RepositoryURL;
                    else
                        args.parentSeed_repoUrl = item.Input.repository.ConnectionInfo.RepositoryURI;
                }
                arglist.Add(args);
            }

            // The handler's run and completion methods process the whole list in one operation,
            // with the viewer showing progress.
            var seedRunner = new OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>>(viewer);
            seedRunner.Run(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun, arglist, AccessPermissionHandler.HandleAccessOperationMultipleSelectionRunCompleted);
        }

        public void UpdateComponentLockStatus(string componentId)
        {
            // Only component entries whose id equals the argument refresh their lock status; every
            // other entry is skipped.
            foreach (var item in repositoryTree.FileBrowser)
            { 
                 if (item.ItemType == RepositoryItemType.COMPONENT && item.ComponentId.Equals(componentId))
                 {
                     item.UpdateLockStatus();
                 } 
            }
        }
    }//end class


    public static class ExtendedFileBrowsserListViewPage
    {
        /// <summary>
        /// Subscribes a handler that marks every ContextMenuOpening event on the control as
        /// handled.
        /// </summary>
        public static void OverrideContextmenu(this FileBrowserListViewPage filebrowserview)
        {
            filebrowserview.ContextMenuOpening += new ContextMenuEventHandler(filebrowserview_ContextMenuOpening);
        }

        /// <summary>
        /// This turns off the contextmenu operation in the base class
        /// </summary>
        private static void filebrowserview_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
    }
}//end namespace
