/*
 * Shows a workspace's components and folders as a checkbox tree and turns the user's checks into
 * the folder list that the load wizard will load. The constructor seeds a placeholder root; once
 * the sub-folder control has loaded its workspace data, a PendingChildrenComputer calls
 * PopulateInBackground off the UI thread, which fills the root via GetWorkspaces and expanded
 * folders via GetFolders. Every checkbox item reports changes to OnCheckStateChanged, which queues
 * EnableDisableButtons once the first children have arrived. That method rebuilds the folder list
 * in the shared LoadWizardData and validates it to choose between Next and Finish.
 * LoadRepositoryCheckStrategy keeps a checked node's descendants unchecked, so a fully checked
 * node means "load this node whole".
 */
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;

using com.ibm.team.scm;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// This class controls the second page (of 3) of the Load wizard.
    /// It displays the components of a workspace.
    /// </summary>
    public partial class LoadRepositoryWorkspacePageFn2 : Page
    {
        public LoadRepositoryWorkspacePageFn2(LoadWizardData data)
        {
            this.data = data;
            InitializeComponent();
            
            // Neither button can be used until the first children arrive and a selection is
            // validated; ChildrenAdded and EnableDisableButtons turn them on.
            _Button_Next.IsEnabled = false;
            _Button_Finish.IsEnabled = false;

            // Browsing folders shows the root-level select panel instead of the default one; the
            // other modes keep the default panel and get the top-level-folder summary text.
            if (data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD)
            {
                this.RootSelectAllPanel.Visibility = Visibility.Visible;
                this.DefaultSelectAllPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.PanelSummary.Text = SCMUILibraryResources.TOP_LEVEL_FOLDER_LOAD_SUMMARY;
            }
            uiLoaded = false;
            _RepoFoldersTreeView.Items.SortDescriptions.Clear();
			// Tree items are ordered by their SortAttribute property, ascending, whatever order
			// the server returns them in.
			_RepoFoldersTreeView.Items.SortDescriptions.Add(new SortDescription("SortAttribute", ListSortDirection.Ascending));
            // One strategy instance is handed to every checkbox item created below, so all of them
            // follow the same check rules.
            allItemsCheckStrategy = new LoadRepositoryCheckStrategy(this.Dispatcher);
			PendingChildrenComputer pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            // PopulateInBackground supplies the children and runs in the background, so it must
            // not touch UI elements directly; ChildrenAdded is raised once the children have been
            // added.
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);
            pendingChildrenComputer.ChildrenAdded += new EventHandler(ChildrenAdded);
            this.root = new TreeItem("Root", null, null);
            // The placeholder marks the root as having children still to be fetched, which is what
            // the first background computation resolves.
            root.Add(new UnresolvedChildrenPlaceholderItem(root));
            this.DataContext = root;
            // The callback runs only after the sub-folder control has loaded its workspace data.
            // Only then is the root's computation started and tree-item expansion within this page
            // routed to the computer, so later expansions of folders that carry placeholders fetch
            // their children.
            this._SubFolderControl.PopulateWorkspaceData(data, new EmbeddedProgressViewer(this._StatusMessage, true), new Action(() =>
            {
                pendingChildrenComputer.StartPendingChildrenComputation(root);
                this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            }));
        }

        /// <summary>
        /// Marks the tree as loaded so check changes start updating the buttons, then runs one
        /// update straight away. uiLoaded is static, so the flag is shared by every instance of
        /// this page.
        /// </summary>
        private void ChildrenAdded(object sender, EventArgs e)
        {
            uiLoaded = true;
            this.EnableDisableButtons();
            // With no items at the root there is nothing to select, so Finish is enabled here even
            // though EnableDisableButtons has just disabled it for the empty selection.
            if (root.Count == 0)
            {
                this._Button_Finish.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handle of a component tree item. GetCheckedElements uses instances as dictionary keys
        /// without overriding equality, so each component item's own instance is a separate key.
        /// </summary>
        public class ComponentInfo
        {
            public ComponentInfo(string componentItemId, string componentName, string rootFolderId)
            {
                ComponentItemId = componentItemId;
                ComponentName = componentName;
                RootFolderId = rootFolderId;
            }

            public string ComponentItemId { get; set; }
            public string ComponentName { get; set; }
            public string RootFolderId { get; set; }
        }

        /// <summary>
        /// Handle of a folder tree item. It pairs the folder's item id with its component's id
        /// because the folder query needs both.
        /// </summary>
        public class FolderInfo
        {
            public FolderInfo(string componentItemId, string folderItemId)
            {
                ComponentItemId = componentItemId;
                FolderItemId = folderItemId;
            }

            public string ComponentItemId { get; set; }
            public string FolderItemId { get; set; }
        }

        /// <summary>
        /// Check rules for this tree: checking a node clears its children and marks every checkbox
        /// ancestor as indeterminate; unchecking a node clears its children and sets indeterminate
        /// ancestors back to unchecked once none of their children stays checked.
        /// </summary>
        public class LoadRepositoryCheckStrategy : AllItemsCheckStrategy
        {
            public LoadRepositoryCheckStrategy(Dispatcher dispatcher)
                :
                base(dispatcher)
            {
            }

            /// <summary>
            /// Only true and false are handled; setting an item to null (indeterminate) changes no
            /// other item.
            /// </summary>
            protected override void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet)
            {
                bool? isChecked = item.IsChecked;
                if (isChecked == true)
                {
                    // Children are cleared because a checked node already covers its whole
                    // subtree. Only direct children are set here, and the strategy is given no
                    // request to cascade further.
                    foreach (TreeItem subItem in item.SubItems)
                    {
                        CheckboxTreeItem subItemCheckbox = subItem as CheckboxTreeItem;
                        if (subItemCheckbox != null)
                        {
                            CheckStrategy.SetCheckedState(subItemCheckbox, false, false, false);
                        }
                    }
                    // Every checkbox ancestor becomes indeterminate, even one that was fully
                    // checked. For example, checking folder src under component Core leaves src
                    // checked and Core indeterminate.
                    for (TreeItem parent = item.Parent; parent is CheckboxTreeItem; parent = parent.Parent)
                    {
                        CheckboxTreeItem parentCheckboxItem = parent as CheckboxTreeItem;
                        CheckStrategy.SetCheckedState(parentCheckboxItem, false, false, null);
                    }
                }
                else if (isChecked == false)
                {
                    foreach (TreeItem subItem in item.SubItems)
                    {
                        CheckboxTreeItem subItemCheckbox = subItem as CheckboxTreeItem;
                        if (subItemCheckbox != null)
                        {
                            CheckStrategy.SetCheckedState(subItemCheckbox, false, false, false);
                        }
                    }
                    // Walks up while ancestors are indeterminate. An ancestor that is checked or
                    // unchecked ends the walk, since its state does not depend on this child.
                    for (TreeItem parent = item.Parent; parent is CheckboxTreeItem; parent = parent.Parent)
                    {
                        CheckboxTreeItem checkboxParent = parent as CheckboxTreeItem;
                        bool? parentIsChecked = checkboxParent.IsChecked;
                        if (parentIsChecked != null)
                        {
                            break;
                        }

                        // The parent stays indeterminate (null) if any checkbox child is checked
                        // or indeterminate; otherwise it becomes unchecked. A parent with no
                        // children becomes unchecked.
                        bool? noneChecked = false;
                        if (checkboxParent.SubItems.Count > 0)
                        {
                            foreach (TreeItem subItem in checkboxParent.SubItems)
                            {
                                if (subItem is CheckboxTreeItem && ((CheckboxTreeItem)subItem).IsChecked != false)
                                {
                                    noneChecked = null;
                                    break;
                                }
                            }
                        }
                        CheckStrategy.SetCheckedState(parent as CheckboxTreeItem, false, false, noneChecked);
                    }
                }
            }
        }

        #region code
        /// <summary>
        /// Populates the tree view in the background with a list of children for a specific parent node.
        /// If the parent node is a Workspace, then the components and component root folders will be fetched
        /// and returned as a List.
        /// If the parent node is a Folder, then the child folders for that folder will be fetched
        /// and returned as a List.
        /// </summary>
        /// <param name="parent">The parent tree item for which children are required.</param>
        /// <param name="monitor">A progress monitor for reporting progress on the background operation.</param>
        /// <returns>A list of children for the parent made up of components and folders.</returns>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            // A parent without a handle, such as the root built in the constructor, stands for the
            // workspace and gets components. Any other parent goes to GetFolders, which accepts
            // only FolderInfo handles.
            if (parent.Handle == null)
            {
                List<TreeItem> components = GetWorkspaces(parent, monitor);
                return components;
            }
            List<TreeItem> folders = GetFolders(parent, monitor);
            return folders;
        }

        /// <summary>
        /// This method gets the components of the workspace from the client and, unless only
        /// component roots are loaded, adds the top-level folders found under each component's root folder.
        /// </summary>
        /// <param name="parent">The parent of the tree element</param>
        /// <param name="monitor">The progress monitor</param>
        private List<TreeItem> GetWorkspaces(TreeItem parent, IProgressMonitor monitor)
        {
            // The method uses 10 progress units: 5 for fetching the components and 5 shared among
            // the root-folder lookups, one tick per component.
            List<TreeItem> components = new List<TreeItem>();

            ScmClient client = ScmClient.DefaultInstance;
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_operation_compute_workspace_children, 10);
            try
            {
                Uri iconForComponent = SCMImageCollection.GetImageUri("compont_unld_obj.gif");  //$NON-NLS-1$
                Component[] comps;
                // When the wizard was opened with particular component ids, only those components
                // are fetched from the workspace; otherwise every component is fetched.
                if (data.InitialComponentItemIds == null || data.InitialComponentItemIds.Length == 0)
                {
                    comps = client.GetComponentsByWorkspace(data.Repository, data.WorkspaceItemId, new SubProgressMonitor(monitor, 5));
                }
                else
                {
                    comps = client.GetComponentsByIdsFromWorkspace(data.Repository, data.WorkspaceItemId, data.InitialComponentItemIds, new SubProgressMonitor(monitor, 5));
                }
                if (comps.Length == 0)
                {
                    // This code runs in the background, so the summary text is changed through the
                    // dispatcher on the UI thread.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        PanelSummary.Text = SCMUILibraryResources.TOP_LEVEL_FOLDER_LOAD_SUMMARY_EMPTY_WORKSPACE;
                    }));
                }
                SubProgressMonitor localMonitor = new SubProgressMonitor(monitor, 5);
                localMonitor.BeginWork(SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_operation_compute_root_folders, comps.Length);
                foreach (Component component in comps)
                {
                    string fullName = component.Name;
                    // The root folder id is kept so that a fully checked component can later be
                    // loaded as the component's root folder.
                    ComponentInfo componentInfo = new ComponentInfo(component.ItemId, fullName, component.RootFolder.ItemId);
                    CheckboxTreeItem item = new CheckboxTreeItem(component.Name, iconForComponent, parent, componentInfo, true, allItemsCheckStrategy);
                    item.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                    // In component-roots mode, components get no folder children and no
                    // root-folder query is made.
                    if (data.LoadOperation != LoadWizardData.LoadRepoOption.COMPONENT_ROOTS)
                    {
                        try
                        {
                            // Fetches the component's root path "/" to list its top-level entries.
                            // A failure is caught per component, so other components still appear.
                            ScmVersionable rootFolder = client.GetVersionableForPath(data.Repository,
                                "Workspace", data.WorkspaceItemId, component.ItemId, "/", false, new SubProgressMonitor(localMonitor, 1));
                            if (rootFolder.Children != null)
                            {
                                Uri iconForFolder = SCMImageCollection.GetImageUri("folder_obj.gif");   //$NON-NLS-1$
                                foreach (Versionable subChild in rootFolder.Children)
                                {
                                    // Only entries typed as folders become tree items; files are
                                    // left out of the tree.
                                    if (subChild.TypeName == "com.ibm.team.scm.Folder")
                                    {
                                        FolderInfo folderInfo = new FolderInfo(component.ItemId, subChild.ItemId);
                                        CheckboxTreeItem xitem = new CheckboxTreeItem(subChild.Name, iconForFolder, item, folderInfo, true, allItemsCheckStrategy);
                                        xitem.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                                        // When browsing, each folder gets a placeholder so that
                                        // expanding it fetches its subfolders through GetFolders.
                                        if (data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD)
                                        {
                                            xitem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                        }
                                        item.Add(xitem);
                                    }
                                }
                            }
                            // Need to fix check state for the component if there are no folder children
                            if (item.SubItems.Count == 0)
                            {
                                item.IsChecked = false;
                            }
                            else
                            {
                                item.IsChecked = null;
                            }
                        }
                        catch (Exception e)
                        {
                            // The error is shown as a child of the component item, so the
                            // component stays in the tree but shows why its folders are missing.
                            item.Add(new ExceptionPlaceholderItem(parent, e));
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception while getting component children: " + e); //$NON-NLS-1$
                        }
                    }
                    components.Add(item);
                }
                localMonitor.Done();
            }
            finally
            {
                monitor.Done();
            }

            return components;
        }

        /// <summary>
        /// This method gets the folders for a component and finds all children
        /// and then returns them as a List
        /// </summary>
        /// <param name="parent">The parent of the tree element</param>
        /// <param name="monitor">The progress monitor</param>
        private List<TreeItem> GetFolders(TreeItem parent, IProgressMonitor monitor)
        {
            // GetFolders spends all 10 of its progress units on the single folder query.
            List<TreeItem> folders = new List<TreeItem>();

            ScmClient client = ScmClient.DefaultInstance;
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_operation_compute_folder_children, 10);
            try
            {
                Uri folderIcon = SCMImageCollection.GetImageUri("folder_obj.gif");  //$NON-NLS-1$
                // Only folder nodes can be expanded here. Any other handle raises
                // ArgumentException, and the finally block still closes the monitor.
                if (parent.Handle is FolderInfo)
                {
                    FolderInfo folderInfo = (FolderInfo)parent.Handle;
                    // Reads the folder by its item id within its component in the workspace; the
                    // new children keep the same component id.
                    ScmVersionable pathChildList = client.GetFolderVersionableForId(data.Repository,
                        "Workspace", data.WorkspaceItemId, folderInfo.ComponentItemId, folderInfo.FolderItemId, false, new SubProgressMonitor(monitor, 10));  //$NON-NLS-1$
                    if (pathChildList.Children != null)
                    {
                        foreach (Versionable versionable in pathChildList.Children)
                        {
                            if (versionable.TypeName == "com.ibm.team.scm.Folder")  //$NON-NLS-1$
                            {
                                FolderInfo folderInfoChild = new FolderInfo(folderInfo.ComponentItemId, versionable.ItemId);
                                CheckboxTreeItem childFolderItemInProgress =
                                    new CheckboxTreeItem(versionable.Name, folderIcon, parent, folderInfoChild, false, allItemsCheckStrategy);
                                childFolderItemInProgress.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                                // The same placeholder rule as for top-level folders applies, so
                                // nested folders stay expandable while browsing.
                                if (data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD)
                                {
                                    childFolderItemInProgress.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                }
                                folders.Add(childFolderItemInProgress);
                            }
                        }
                    }
                }
                else
                {
                    throw new ArgumentException();
                }
            }
            finally
            {
                monitor.Done();
            }

            return folders;
        }

        #endregion code


        #region data

        /// <summary>
        /// Wizard state shared with the other pages; this page writes the chosen folders, sandbox
        /// subfolder and timestamp option into it.
        /// </summary>
        private readonly LoadWizardData data;
        private readonly LoadRepositoryCheckStrategy allItemsCheckStrategy;
        private readonly TreeItem root;
        /// <summary>
        /// Stays false until the first children have been added, so check changes made while the
        /// tree is being filled do not trigger validation.
        /// </summary>
        private static bool uiLoaded = false;
        /// <summary>
        /// Set only for the duration of ValidateLoad, so an update that runs while validation is in
        /// progress skips validation and leaves the buttons alone.
        /// </summary>
        private bool validationCalled = false;
        /// <summary>
        /// Scratch flag for the select-all helpers, set when at least one item was checked.
        /// </summary>
        private bool isItemChecked;

        #endregion data

        #region GUI handling code
        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            if (uiLoaded)
            {
                // One click can change many items through the check strategy, and each raises this
                // event. Queuing the update at background priority lets that cascade finish before
                // the selection is read.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                     new System.Threading.ThreadStart(EnableDisableButtons));
            }
        }

        /// <summary>
        /// Recomputes the folder list on every change so the wizard data always matches the tree,
        /// then enables Finish or Next. For example, if ValidateLoad returns false, Finish is
        /// disabled and Next is enabled.
        /// </summary>
        private void EnableDisableButtons()
        {
            Dictionary<ComponentInfo, List<FolderInfo>> checkedElements = new Dictionary<ComponentInfo, List<FolderInfo>>();
            GetCheckedElements(checkedElements);
            data.FoldersToLoad = GetFoldersInComponent(checkedElements);
            data.SandboxSubfolder = _SubFolderControl.GetSandboxSubfolder();

            // With nothing selected both buttons are disabled and validation is not run.
            if (checkedElements.Count == 0)
            {
                this._Button_Next.IsEnabled = false;
                this._Button_Finish.IsEnabled = false;
                return;
            }

            if (uiLoaded && !validationCalled)
            {
                validationCalled = true;
                // ValidateLoad gets this page and returns one of three values: null means the load
                // cannot go on, true allows finishing here, and false sends the user on to the
                // third page.
                bool? continueLoad = data.ValidateLoad(this);
                validationCalled = false;  // prevent reentrant
                if (!continueLoad.HasValue)
                {
                    this._Button_Finish.IsEnabled = false;
                    this._Button_Next.IsEnabled = false;
                    return;
                }
                this._Button_Finish.IsEnabled = (bool)continueLoad;
                this._Button_Next.IsEnabled = !((bool)continueLoad);
            }
        }

        /// <summary>
        /// Walks the tree of all component and folder items handling the selected and unselected state to form the 
        /// list of folders to load.  The load overall should have succeeded if either : 
        /// (a) the workspace is local only or (b) the workspace has been pushed to the configured repository, 
        /// as we ensure that this page now sits behind the validations that will prevent us from attempting to load 
        /// folders from remote component pushes.
        /// 
        /// Knock on effects of this rule include :
        /// 
        /// No message for this component only - would now always want to tell user the folder load has succeeded, but name 
        /// the components not loaded.
        /// 
        /// If the component hasn't been pushed you can still load it fine, if you try to load a folder from a component 
        /// which hasn't been pushed - that should give a repo not found exception (no-one can know the itemIds)
        /// </summary>
        /// <param name="result">Dictionary of selected component item id -> list of folder item ids to load</param>
        /// <returns></returns>
        private Status GetCheckedElements(Dictionary<ComponentInfo, List<FolderInfo>> result)
        {
            // Only checked or indeterminate top-level items are read. A fully checked component
            // maps to its root folder alone, and an indeterminate one maps to the folders
            // collected beneath it. For example, Core indeterminate with src checked and doc
            // unchecked gives Core -> [src]. Every caller in this page ignores the returned status
            // and uses the dictionary.
            int foldernum = 0;
            bool anyComps = false;
            foreach (TreeItem item in this.root)
            {
                CheckboxTreeItem checkboxItem = item as CheckboxTreeItem;
                if (checkboxItem != null && checkboxItem.IsChecked != false)
                {
                    ComponentInfo componentInfo = checkboxItem.Handle as ComponentInfo;
                    if (componentInfo != null)
                    {
                        List<FolderInfo> foldersToLoad = new List<FolderInfo>();
                        if (checkboxItem.IsChecked == true)
                        {
                            FolderInfo folderInfo = new FolderInfo(componentInfo.ComponentItemId, componentInfo.RootFolderId);
                            foldersToLoad.Add(folderInfo);
                        }
                        else
                        {
                            this.CollectCheckedFolders(checkboxItem, foldersToLoad);
                        }

                        // A component with no checked folders gets no entry, so it is not loaded.
                        if (foldersToLoad.Count > 0)
                        {
                            result[componentInfo] = foldersToLoad;
                        }
                        foldernum = foldernum + foldersToLoad.Count;
                    }
                    anyComps = true;
                }
            }
            // anyComps is set whenever a top-level item is checked or indeterminate, and foldernum
            // only grows in that same case. So the error status is returned exactly when no
            // top-level item is selected.
            if (anyComps)
            {
                return Status.OK;
            }
            if (foldernum == 0)
            {
                return new Status(Severity.ERROR, SCMUILibraryResources.LoadRepositoryWorkspacePageFn2_error_no_folders_selected);
            }
            return Status.OK;
        }

        /// <summary>
        /// Walk the selected tree of folders and collect them in the result list
        /// </summary>
        /// <param name="parent">The component to walk</param>
        /// <param name="result">The list to add folders into</param>
        private void CollectCheckedFolders(CheckboxTreeItem parent, List<FolderInfo> result)
        {
            // Only checked or indeterminate branches are walked. A checked folder is added; an
            // indeterminate one contributes only the checked folders beneath it. For example, src
            // indeterminate with src/main checked adds main but not src.
            foreach (TreeItem item in parent)
            {
                CheckboxTreeItem checkboxItem = item as CheckboxTreeItem;
                if (checkboxItem != null && checkboxItem.IsChecked != false)
                {
                    FolderInfo folderInfo = checkboxItem.Handle as FolderInfo;
                    if (folderInfo != null)
                    {
                        if (checkboxItem.IsChecked == true)
                        {
                            result.Add(folderInfo);
                        }
                        this.CollectCheckedFolders(checkboxItem, result);
                    }
                }
            }
        }

        /// <summary>
        /// Uncheck all checkbox items below the given parent
        /// </summary>
        /// <param name="parent"></param>
        private void UncheckAllItems(TreeItem parent)
        {
            // Clears every checkbox item in the subtree, depth first, whatever its current state.
            foreach (TreeItem item in parent)
            {
                if (item is CheckboxTreeItem)
                {
                    CheckboxTreeItem citem = (CheckboxTreeItem)item;
                    citem.SetCheckedState(false);
                    UncheckAllItems(citem);
                }
            }
        }

        private bool CheckAllItems()
        {
            // Checks every top-level item. The result is true when at least one checkbox item
            // exists, which is all that the Finish button needs.
            isItemChecked = false;
            foreach (TreeItem item in this.root)
            {
                CheckboxTreeItem checkboxItem = item as CheckboxTreeItem;
                if (checkboxItem != null)
                {
                    checkboxItem.IsChecked = isItemChecked = true;
                }
            }

            if (isItemChecked)
            {
                return true;
            }
            return false;
        }

        private bool CheckAllNonEmptyComponentItems()
        {
            // Clears everything first, so that leftover deeper checks are removed before only
            // top-level folders are checked.
            UncheckAllItems(this.root);
            isItemChecked = false;
            foreach (TreeItem item in this.root)
            {
                CheckboxTreeItem checkboxItem = item as CheckboxTreeItem;
                // Need to check if SubItems exist becase this could be a dummy folder or 
                // there is no expected children
                if (checkboxItem != null && checkboxItem.SubItems != null &&
                    checkboxItem.SubItems.Count > 0)
                {
                    checkboxItem.IsChecked = null;
                    foreach (TreeItem subItem in checkboxItem.SubItems)
                    {
                        CheckboxTreeItem subCheckboxItem = subItem as CheckboxTreeItem;
                        if (subCheckboxItem != null)
                        {
                            subCheckboxItem.IsChecked = isItemChecked = true;
                        }
                    }
                }
            }
            if (isItemChecked)
            {
                return true;
            }
            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // Rebuilds the folder list from the current tree before leaving the page, because a
            // queued update may not have run yet.
            Dictionary<ComponentInfo, List<FolderInfo>> checkedElements = new Dictionary<ComponentInfo, List<FolderInfo>>();
            GetCheckedElements(checkedElements);
            data.FoldersToLoad = GetFoldersInComponent(checkedElements);
            data.SandboxSubfolder = _SubFolderControl.GetSandboxSubfolder();
            // The third page is chosen from the wizard data's CanContinueLoadAfterPrompt flag.
            this.NavigationService.Navigate(data.GetThirdPage(data.CanContinueLoadAfterPrompt));
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is true only while this validation runs; ValidateLoad can clear it, and
                // then the wizard is not finished even when validation returned a value.
                data.MultipleSandboxCheckRequired = true;
                bool? continueLoad = data.ValidateLoad(this);
                if (continueLoad.HasValue && data.MultipleSandboxCheckRequired)
                {
                    // The selection is read again after validation, so any changes that validation
                    // made to the tree or data are included.
                    Dictionary<ComponentInfo, List<FolderInfo>> checkedElements = new Dictionary<ComponentInfo, List<FolderInfo>>();
                    GetCheckedElements(checkedElements);
                    data.FoldersToLoad = GetFoldersInComponent(checkedElements);
                    data.SandboxSubfolder = _SubFolderControl.GetSandboxSubfolder();
                    data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
                }
            }
            finally
            {
                // The flag is reset even if validation throws, so later validations run from
                // EnableDisableButtons start with it false.
                data.MultipleSandboxCheckRequired = false;
            }
        }

        private void OnSelectAllButton(object sender, RoutedEventArgs e)
        {
            // In component-roots mode whole components are checked. Otherwise only top-level
            // folders of components that have folders are checked, because a component without
            // folder items has nothing to select beyond its root.
            if (data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS)
            {
                // Finish is set directly from whether anything was checked. The queued
                // EnableDisableButtons calls caused by these check changes then run validation and
                // may change both buttons again.
                this._Button_Finish.IsEnabled = CheckAllItems();
            }
            else
            {
                this._Button_Finish.IsEnabled = CheckAllNonEmptyComponentItems();
            }
        }

        private void OnDeselectAllButton(object sender, RoutedEventArgs e)
        {
            UncheckAllItems(this.root);
            this._Button_Finish.IsEnabled = false;
            this._Button_Next.IsEnabled = false;
        }

        private void OnSelectAllComponentsButton(object sender, RoutedEventArgs e)
        {
            this._Button_Finish.IsEnabled = CheckAllItems();
        }

        /// <summary>
        /// Builds a slash-separated path from the component name down through folder names. For
        /// example, folder main under src under component Core gives "Core/src/main". An item with
        /// another handle, or a folder without a checkbox parent, gives an empty string.
        /// </summary>
        private static string GetFullName(CheckboxTreeItem item)
        {
            if (item.Handle is FolderInfo)
            {
                CheckboxTreeItem parent = item.Parent as CheckboxTreeItem;
                if (parent != null)
                {
                    return GetFullName(parent) + "/" + item.Name; //$NON-NLS-1$
                }
            }
            else if (item.Handle is ComponentInfo)
            {
                return item.Name;
            }
            return String.Empty;
        }

        /// <summary>
        /// Makes one entry per selected component, in the dictionary's enumeration order. The array
        /// can be empty when nothing is selected.
        /// </summary>
        private FilesystemClient.FoldersInComponent[] GetFoldersInComponent(Dictionary<ComponentInfo, List<FolderInfo>> checkedElements)
        {
            FilesystemClient.FoldersInComponent[] folders = new FilesystemClient.FoldersInComponent[checkedElements.Keys.Count];
            int i = 0;
            foreach (ComponentInfo key in checkedElements.Keys)
            {
                List<FolderInfo> list = checkedElements[key];
                string[] paths = new string[list.Count];
                // A component whose only selected folder is its root is passed with its root id
                // and name, meaning the whole component is loaded. Every other selection is passed
                // as an array of folder item ids.
                if (list.Count == 1 && key.RootFolderId != null && key.RootFolderId.Equals(list[0].FolderItemId))
                {
                    folders[i] = new FilesystemClient.FoldersInComponent(key.ComponentItemId, key.RootFolderId, key.ComponentName);
                }
                else
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        paths[j] = list[j].FolderItemId;
                    }
                    folders[i] = new FilesystemClient.FoldersInComponent(key.ComponentItemId, paths);
                }
                i++;
            }
            return folders;
        }
        #endregion GUI handling code

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The tree's double-click is handed to the pending-children computer's static handler.
            PendingChildrenComputer.OnMouseDoubleClick(sender, e);
        }

        private void _Preserve_Timestamps_Checked(object sender, RoutedEventArgs e)
        {
            // An indeterminate or unchecked box both count as not preserving file timestamps.
            data.PreserveFileTimestamps = _Preserve_Timestamps.IsChecked == true;
        }
    }
}
