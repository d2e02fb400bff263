/*
 * Shows one sandbox as a sorted tree in a Visual Studio tool window and keeps it in step with
 * filesystem events. Connect, load/unload and disconnect events from the event mediator all pass
 * through the Sandbox setter. The setter moves onto the UI thread, updates the header and, when
 * the display name changes, starts a non-blocking explore that the explorer event mediator carries
 * out. A flag set by the user-initiated-explore event picks a progress dialog over status bar
 * progress for that one explore. Expanded nodes get their children from a background computer that
 * asks the mediator, while right-click, double-click and F2 act on the selected tree item.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.contextmenus;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel;
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Interaction logic for SandboxExplorerControl.xaml
    /// </summary>
    public partial class SandboxExplorerControl :   UserControl
    {
        /// <summary>
        /// Set by SandboxExplorerToolWindow right after it creates this control.
        /// </summary>
        public ToolWindowPane ParentToolWindowPane { get; set; }

        /// <summary>
        /// True once an item has been selected or right-clicked, and it gates the custom context
        /// menu; only a right-click away from any item sets it back to false.
        /// </summary>
        private bool isAnItemSelected = false;
        /// <summary>
        /// Loads a node's children in the background when the node is expanded; the constructor
        /// wires it to the tree's Expanded routed event.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// Refilled each time the context menu opens; it is empty when the selection mixes item
        /// types.
        /// </summary>
        private List<TreeItem> currentSelectedTreeItems = new List<TreeItem>();
        /// <summary>
        /// Taken from the XAML resource named by SANDBOX_DATA_PROVIDER; it stays null if that
        /// resource is missing or is not this type.
        /// </summary>
        private SandboxToolwindowDataProvider dataProvider = null;

        /// <summary>
        /// One-shot flag: the user-initiated-explore event sets it and the next change of sandbox
        /// clears it, so that one explore shows a progress dialog instead of status bar progress.
        /// </summary>
        private bool userInitiatedExplore = false;

        private const string SANDBOX_DATA_PROVIDER = "sandboxToolwindowDataProvider";
       
        /// <summary>
        /// Backing field for Sandbox; the setter writes it only inside its Dispatcher call, on the
        /// UI thread.
        /// </summary>
        private SandboxWorkingCopy sandbox = null;
        
        public SandboxExplorerControl()
        {     
            InitializeComponent();

            // Clearing first leaves GroupAndName, ascending, as the only sort on the tree's items.
            TreeView_SandboxExplorer.Items.SortDescriptions.Clear();
            SortDescription sort = new SortDescription("GroupAndName", ListSortDirection.Ascending);
            TreeView_SandboxExplorer.Items.SortDescriptions.Add(sort);

            collapseAllImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.COLLAPSE_ALL_ICON);
            expandAllImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.EXPAND_ALL_ICON);
            refreshSandboxImage.Source = SCMImageCollection.GetImageSource("refresh_co.gif");
            openSandboxImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON);
            openSolutionImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.OPEN_SANDBOX_PROJECT_ICON);         
            loadRulesImage.Source = SCMImageCollection.GetImageSource(SCMImageCollection.GENERATE_LOAD_RULES_ICON);
            SandboxImage.Source = SCMImageCollection.GetImageSource("sandbox_obj.gif");

            // These handlers send all UI work through the Dispatcher, so the mediators may raise
            // them from any thread.
            FilesystemEventMediator.DefaultInstance.SandboxConnected += new EventHandler<SandboxEventArgs>(SandboxConnected);
            FilesystemEventMediator.DefaultInstance.LoadedUnloadedElements += new EventHandler<SandboxEventArgs>(LoadedUnloadedElements);
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += new EventHandler<SandboxEventArgs>(SandboxDisconnected);
            SandboxExplorerEventMediator.DefaultInstance.UserInitiatedExplore += new EventHandler<SandboxEventArgs>(UserInitiatedExplore);

            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(ComputeChildrenForPendingNodes);
            // Expanded is a bubbling routed event, so this one handler on the control catches the
            // expansion of any nested TreeViewItem and passes it to the children computer.
            this.AddHandler(  System.Windows.Controls.TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;


            // When a sandbox is already current as the window is created, it is shown at once;
            // assigning Sandbox starts an explore through the setter.
            if (SyncCache.Instance.CurrentSandbox != null)
            {
                Button_CollapseAll.IsEnabled = Button_ExpandAll.IsEnabled = true; 
                this.Sandbox = SyncCache.Instance.CurrentSandbox;
                
            }
            else
            {
                Button_CollapseAll.IsEnabled = Button_ExpandAll.IsEnabled = false; 
            }

            // TryFindResource returns null instead of throwing when the key is absent, which is
            // why the cast result is checked.
            var mObjDataProvider = this.LayoutRoot.TryFindResource(SANDBOX_DATA_PROVIDER) as ObjectDataProvider;
            if (mObjDataProvider != null)
            {
                this.dataProvider = mObjDataProvider.ObjectInstance as SandboxToolwindowDataProvider;
            }

             AddCommandBindings();
        }

        /// <summary>
        /// Binds the four toolbar commands to handlers on the tree and tags each button with
        /// BUTTON, so a handler can tell a toolbar click apart from other sources; CommandTarget
        /// sends each button's command to this control, where the bindings live.
        /// </summary>
        private void AddCommandBindings()
        {
            this.CommandBindings.Add(new RefreshFileOrFolderCommandHandler(TreeView_SandboxExplorer).Binding);
            this.CommandBindings.Add(new OpenInWindowsExplorerCommandHandler(TreeView_SandboxExplorer, commands.SandboxExplorerCommands.OpenInWindowsExplorer).Binding);
            this.CommandBindings.Add(new CreateLoadRuleCommandHandler(TreeView_SandboxExplorer, commands.SandboxExplorerCommands.GenerateLoadRules).Binding);
            this.CommandBindings.Add(new OpenProjectOrSolutionCommandHandler(TreeView_SandboxExplorer, commands.SandboxExplorerCommands.OpenProjectOrSolution).Binding);

            this.Button_Refresh.CommandParameter = RefreshFileOrFolderCommandHandler.CommandSource.BUTTON;
            this.Button_Open.CommandParameter = OpenInWindowsExplorerCommandHandler.CommandSource.BUTTON;           
            this.Button_GenerateLoadRules.CommandParameter = CreateLoadRuleCommandHandler.CommandSource.BUTTON;
            this.Button_OpenProjectOrSolution.CommandParameter = OpenProjectOrSolutionCommandHandler.CommandSource.BUTTON;

            this.Button_Open.CommandTarget = this;
            this.Button_OpenProjectOrSolution.CommandTarget = this;
            this.Button_GenerateLoadRules.CommandTarget = this;
            this.Button_Refresh.CommandTarget = this;
        }

        /// <summary>
        /// Only sets the flag; the Sandbox setter uses it up on the next change of sandbox.
        /// </summary>
        private void UserInitiatedExplore(object sender, SandboxEventArgs e)
        {
            this.userInitiatedExplore = true;
        }

        public SandboxWorkingCopy Sandbox
        {
            get
            {
                return this.sandbox;
            }
            set
            {
                // Dispatcher.Invoke is synchronous, so a caller on another thread waits until the
                // header is updated and the explore has been started.
                if (this.Dispatcher != null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                        () =>
                        {
                            //null sanbox means SOE, Undo Checkout, and DeleteSandbox
                            if (value == null)
                            {
                                // A null value clears only the field and the header, not the tree;
                                // SandboxDisconnected removes the nodes itself.
                                this.sandbox = value;
                                this.TextBlock_SandboxName.Text = string.Empty;
                                this.TextBlock_SandboxName.ToolTip = string.Empty;                            
                            }
                            else
                            {
                                //Sandbox has been updated, so reload the tree.
                                if (sandbox == null
                                    || !ResilientPath.Equals(sandbox.DisplayName, value.DisplayName))
                                {
                                    // Only a first sandbox or a different display name starts an
                                    // explore, so assigning the same sandbox again does nothing
                                    // here; LoadedUnloadedElements explores explicitly for that
                                    // reason.
                                    this.sandbox = value;

                                    //userinitiatedExplore means SOS
                                    //other then that we are assuming a new default sandbox has been created and should not show progress dialog
                                    IProgressViewer progressViewer;
                                    if (this.userInitiatedExplore)
                                    {
                                        progressViewer = new ProgressMonitorDialog(this, SandboxExplorerResources.EXPLORE_SANDBOX_TITLE);
                                        this.userInitiatedExplore = false;
                                    }
                                    else
                                    {
                                        progressViewer = new VsStatusbarProgressViewer(this, SandboxExplorerResources.EXPLORE_SANDBOX_TITLE);
                                    }

                                    this.TextBlock_SandboxName.Text = sandbox.DisplayName;
                                    this.TextBlock_SandboxName.ToolTip = sandbox.DisplayName;

                                    // The explore does not block, so the setter returns while it
                                    // is still running.
                                    DoExploreSandbox(progressViewer);
                                }
                            }
                        }));
                }
            }

        }

        void SandboxExploreCompleted(Object argument, Object result, Boolean iscanceled, Exception exception)
        {

        }

        private void SandboxConnected(object sender, SandboxEventArgs e)
        {
            // The setter explores only if the display name changed; after that the expand and
            // collapse buttons are enabled.
            this.Sandbox = e.sandbox;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                     () =>
                     {                         
                             Button_CollapseAll.IsEnabled = Button_ExpandAll.IsEnabled = true; 
                     }));
        }

        private void LoadedUnloadedElements(object sender, SandboxEventArgs e)
        {
            // The sandbox may be the same one, in which case the setter does nothing; the explicit
            // explore below reloads the tree either way, with status bar progress.
            this.Sandbox = e.sandbox;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                     () =>
                     {                          
                             Button_CollapseAll.IsEnabled = Button_ExpandAll.IsEnabled = true;

                             DoExploreSandbox(new VsStatusbarProgressViewer(this, SandboxExplorerResources.EXPLORE_SANDBOX_TITLE));
                     }));
        }

        /// <summary>
        /// The explore counts 12 units: 1 at the start, 10 handed to the mediator's
        /// OnExploreSandbox through a SubProgressMonitor, and 1 in finally, so the monitor reaches
        /// its total and is marked done even if the explore throws.
        /// </summary>
        private void DoExploreSandbox(IProgressViewer progressViewer)
        {   //A non-blocking operation
            new OperationRunner<object, object>(progressViewer)
            {
                IsBlocking = false
            }
            .Run(new OperationRunner<object, object>.RunWithProgress((object input, IProgressMonitor monitor) =>
                {
                    try
                    {
                        // BeginWork returns the monitor that the later Worked and Done calls must
                        // use; this.sandbox is read when the work runs, not when it is queued.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.EXPLORING_SANDBOX, this.sandbox.DisplayName), 12);

                        monitor.Worked(1);

                        SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(this.TreeView_SandboxExplorer, sandbox, new SubProgressMonitor(monitor, 10));
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(1);
                        monitor.Done();
                    }
                }),
                   new object(),
                   new OperationRunner<object, object>.RunCompleted(SandboxExploreCompleted)
               );
        }

        private void SandboxDisconnected(object sender, SandboxEventArgs e)
        {
            // If the sandbox being disconnected is being displayed,
            // then everything needs to be removed from the tree view.
            // Need to use the display name because sometimes the wrong
            // path is there
            if (this.Sandbox != null
                && ResilientPath.Equals(this.Sandbox.DisplayName, e.sandbox.DisplayName))
            {
                // Setting null clears only the header, so the nodes are also cleared through the
                // data provider, and expand and collapse are disabled because nothing is left to
                // act on.
                this.Sandbox = null;
                this.dataProvider.ClearSandboxNodes();
                
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                    () =>
                    {                            
                            Button_CollapseAll.IsEnabled = Button_ExpandAll.IsEnabled = false;
                    }));
            }
        }

        /// <summary>
        /// PendingChildrenComputer calls this with the expanded node; the subscribers to the
        /// mediator's expanded event supply its children.
        /// </summary>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            return SandboxExplorerEventMediator.DefaultInstance.RaiseSandboxNodeExpandedEvent(parent, monitor);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            CustomTreeView ts = (CustomTreeView)e.Source;
            //You must select an item to get the Customized Context Menu
            if (isAnItemSelected)
            {
                // The selection is stored before the menu is built from the same tree.
                currentSelectedTreeItems = GetSelectedItems(ts);
                SandboxExplorerContextMenu.ExportSandboxExplorerContextMenu(e, ts);
            }
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //The item is selected when user right clicks and the item is highlighted, but actually not selected
            //unless the user does a left click.
            //Code to highlight and select the item
            if (e != null)
            {                
                TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                    isAnItemSelected = true;
                }
                else
                {
                    isAnItemSelected = false;
                }

                // Marking the event handled stops the right-click from routing any further up the
                // element tree.
                e.Handled = true;
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //prevents that double click work everywhere in the window
            if (CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject) == null)
            {
                return;
            }
            
            TreeItem item = (TreeItem)((TreeView)e.Source).SelectedItem;
 	        
            // Only files open: directory wrappers return early and handles that are not
            // SandboxItemWrapper are ignored.
            if (item != null && item.Handle is SandboxItemWrapper)
            {
                SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;
                if (wrapper.Handle is DirectoryInfo)
                {
                    return;
                }

                new OpenLocalFileUtility(this, wrapper.Handle.FullName, true).StartOpenLocalFileOperation();
            }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            // Keeps the routed event's original source in the tree's Tag and records that a
            // selection exists, which the context menu requires.
            TreeView_SandboxExplorer.Tag = e.OriginalSource;
            isAnItemSelected = true;
        }

        /// <summary>
        /// Returns only the TreeItem entries of the selection, or an empty list when Selection
        /// reports that their handles are not all of one type; for example, two files give both
        /// items, but a selection whose handles differ in type gives none.
        /// </summary>
        private List<TreeItem> GetSelectedItems(CustomTreeView treeView)
        {
            List<Object> selectionList = treeView.GetSelectedItems();
            List<TreeItem> result = new List<TreeItem>();
            List<Object> handleList = new List<object>();

            if (selectionList.Count == 0)
            {
                return result;
            }

            foreach (Object item in selectionList)
            {
                if (item is TreeItem)
                {
                    result.Add(item as TreeItem);
                    handleList.Add((item as TreeItem).Handle);

                }
            }

            //check if all selected items are of same type
            Selection selection = Selection.Create(treeView, handleList);
            if (!selection.AreAllOfSameType())
            {
                return new List<TreeItem>();
            }
            return result;
        }

        private void OnSandboxExplorerLoaded(object sender, RoutedEventArgs e)
        {
            TreeView_SandboxExplorer.Focus();
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.SANDBOX_EXPLORER);
        }
        
        private void CollapseAllNodes(object sender, RoutedEventArgs e)
        {
            // Collapsing is left entirely to the mediator's subscribers.
            SandboxExplorerEventMediator.DefaultInstance.RaiseCollapseAllNodesEvent(this.TreeView_SandboxExplorer, e);
        }

        private void ExpandAllNodes(object sender, RoutedEventArgs e)
        {
            // Uses the same 12-unit progress pattern as DoExploreSandbox, but the work only
            // refreshes the top-level nodes; the expand itself is raised afterwards, in the
            // completion callback.
            new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, SandboxExplorerResources.EXPAND_SANDBOX_TITLE))
            {
                IsBlocking = false
            }
            .Run(new OperationRunner<object, object>.RunWithProgress((object input, IProgressMonitor monitor) =>
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.EXPAND_SANDBOX_MESSAGE, 12);

                        monitor.Worked(1);

                        this.dataProvider.RefreshTopLevelNodes();
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(1);
                        monitor.Done();
                    }
                }),
                   new object(),
                   new OperationRunner<object, object>.RunCompleted((s, o, p, q) =>
                   {
                       // The callback ignores its arguments, so the expand event is raised even
                       // when the refresh was canceled or threw.
                       SandboxExplorerEventMediator.DefaultInstance.RaiseExpandAllNodesEvent(this.TreeView_SandboxExplorer, sandbox);
                   })
               );
        }

        private void OpenProjectOrSolution(object sender, RoutedEventArgs e)
        {
            // With no sandbox there is no display name to pass to the dialog, so an error message
            // is shown instead.
            if (this.sandbox == null)
            {
                MessageDialog.SimpleErrorMessage(this, SandboxExplorerResources.OpenSandboxProjectFailed, SandboxExplorerResources.OpenSandboxProjectFailedNoneSet);
                return;
            }
            ScmUtil.OpenSolutionAndProjectDialog(this.sandbox.DisplayName);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only F2 is handled; it renames the selected file or folder in the copy file area,
            // and items whose handle is not a SandboxItemWrapper are ignored.
            if (e.Key != Key.F2)
            {
                return;
            }

            TreeItem item = (TreeItem)TreeView_SandboxExplorer.SelectedItem;
            if (item == null)
            {
                return;
            }
            if (item.Handle is SandboxItemWrapper)
            {
                FileSystemInfo fsi = (item.Handle as SandboxItemWrapper).Handle;
                // The last argument tells the rename utility whether the path is a folder.
                RenameFilesUtility_VS.RenameFileOrFolder(SyncCache.Instance.GetCopyFileArea(), fsi.FullName, fsi is DirectoryInfo);  
            }
        }

        private void FocusTree(object sender, MouseEventArgs e)
        {
            // A mouse event gives the tree keyboard focus while it is visible, so keys such as F2
            // go to the tree without a click first.
            if (this.TreeView_SandboxExplorer != null && this.TreeView_SandboxExplorer.IsVisible)
            {
                this.TreeView_SandboxExplorer.Focus();
            }
        }
    }
}
