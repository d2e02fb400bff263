/*
 * A page of a share wizard where the user picks a repository connection and then a target
 * workspace, component and optional folder, or names a new workspace instead. Picking a connection
 * that is logged in rebuilds WorkspaceRoot with a placeholder child and hands it to
 * pendingChildrenComputer. Expanding any node calls PopulateInBackground, which loads workspaces,
 * components or folders for that node according to its Handle subclass. Components and folders the
 * user creates locally get the item id "new"; if their parent is not yet expanded they wait in the
 * pending dictionaries and are merged in on expansion. Selection handlers fill wizardOutput, which
 * the Next or Finish button passes on to the next page or back to the caller.
 */
using com.ibm.team.foundation.ui.wizards;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.validation;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.process.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;

using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

using ScmUIResources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Interaction logic for SelectComponentPage.xaml
    /// </summary>
    public partial class SelectComponentPage : OverridePageFunction, INotifyPropertyChanged
    {
        /// <summary>
        /// Type name that marks a versionable as a folder; PopulateInBackground shows only children
        /// with this type, and locally created folders are given it.
        /// </summary>
        private const string FOLDER_TYPE = "com.ibm.team.scm.Folder";

        /// <summary>
        /// Backs the connection combo: every repository returned by the client, followed by one
        /// trailing DummyTeamRepository entry that opens the create-connection flow when chosen.
        /// </summary>
        public WorkerThreadObservableCollection<ITeamRepository> RepositoryListSource = new WorkerThreadObservableCollection<ITeamRepository>();
        private TreeItem workspaceRoot;
        /// <summary>
        /// Tree root bound by the view; the setter raises PropertyChanged, so replacing the root in
        /// RefreshWorkspaceList or clearing it on logout updates the tree.
        /// </summary>
        public TreeItem WorkspaceRoot
        {
            get
            {
                return this.workspaceRoot;
            }
            set
            {
                this.workspaceRoot = value;
                this.OnPropertyChanged("WorkspaceRoot");
            }
        }
        /// <summary>
        /// Event fired when a property changes.  This event is required for WPF bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Resolves placeholder children when a node expands, calling PopulateInBackground through
        /// its ChildrenProviders delegate.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// Components created under a workspace node that was not yet expanded, keyed by the
        /// workspace item id; PopulateInBackground appends them after the server's list.
        /// </summary>
        private Dictionary<string, List<Component>> pendingNewComponents;

        private const string ROOT_NODE = "Root";
        /// <summary>
        /// Item and state id given to locally created components; PopulateInBackground skips the
        /// server query for handles carrying it.
        /// </summary>
        private const string NEW_COMPONENT = "new";

        /// <summary>
        /// Locally created folders waiting for their unexpanded parent, keyed by the parent's
        /// Handle object; Handle does not override Equals, so lookups match by reference and one
        /// folder is kept per parent.
        /// </summary>
        private Dictionary<SelectComponentPage.Handle, Folder> pendingNewFolders;
        /// <summary>
        /// Same value as NEW_COMPONENT, so a check against either constant matches any locally
        /// created component or folder.
        /// </summary>
        private const string NEW_FOLDER = "new";

        /// <summary>
        /// Options passed in by the caller; ShareType picks the title and ShareRoots decides which
        /// button finishes and which page follows.
        /// </summary>
        private ShareWizardInput wizardInput;
        /// <summary>
        /// Accumulates the user's choices and is handed to the next page or returned to the caller
        /// on Finish.
        /// </summary>
        private ShareWizardOutput wizardOutput = new ShareWizardOutput();

        Uri componentImage = SCMImageCollection.GetImageUri("compont_unld_obj.gif"); //$NON-NLS-1$
        Uri workspaceImage = SCMImageCollection.GetImageUri("workspace_obj.gif"); //$NON-NLS-1$
        Uri folderImage = SCMImageCollection.GetImageUri("folder_obj.gif"); //$NON-NLS-1$

        /// <summary>
        /// Set when the user declines to create a repository connection; the page then cancels
        /// itself once loaded.
        /// </summary>
        private bool cancelShare = false;
        /// <summary>
        /// True while SelectionChanged restores an earlier combo selection, so the nested event
        /// skips the login state check and tree refresh.
        /// </summary>
        private bool programmatic = false;
        /// <summary>
        /// Action button state saved when switching to the new-workspace radio and restored when
        /// switching back.
        /// </summary>
        private bool previousenabled = false;

        /// <summary>
        /// Sets up the page, makes sure at least one repository connection exists, and fills the
        /// connection combo.
        /// </summary>
        public SelectComponentPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
        {
            InitializeComponent();
            this.wizardInput = wizardInput;
            DataContext = this;
            // Only FOLDER and FILE share types set a title; other types keep the title from the
            // XAML.
            switch (wizardInput.ShareType)
            {
              case ShareTypes.FOLDER:
                WindowTitle = ScmUIResources.SHARE_FOLDER_IN_JAZZ_TITLE;
                break;
              case ShareTypes.FILE:
                WindowTitle = ScmUIResources.SHARE_FILE_IN_JAZZ_TITLE;
                break;
            }
            // The computer is built with this page's Dispatcher, and PopulateInBackground is
            // registered as the provider that loads children.
            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += PopulateInBackground;

            // Cancelling is deferred to the Loaded handler, so OverrideOnReturn is called after
            // the page is loaded and not inside the constructor.
            this.Loaded += new RoutedEventHandler(SelectComponentPage_Loaded);
            // Can open modal dialogs repeatedly until a connection exists or the user cancels.
            cancelShare = this.CheckForRepositories();
            if (cancelShare == false)
            {
                TeamRepositoryClient trc = TeamRepositoryClient.DefaultInstance;
                ITeamRepository[] concreteRepositories = trc.GetTeamRepositories();
                foreach (ITeamRepository repository in concreteRepositories)
                {
                    RepositoryListSource.Add(repository);
                }

                // Trailing entry for creating a connection; connectionCombo_SelectionChanged
                // inserts any new connection just before it.
                RepositoryListSource.Add(new DummyTeamRepository());
                connectionCombo.ItemsSource = RepositoryListSource;

                // Any TreeViewItem expansion inside the page goes to the children computer, which
                // resolves placeholder children.
                AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
                // Index 0 is the first repository returned by the client, or the dummy entry if
                // that call returned none.
                if (RepositoryListSource.Count > 0)
                {
                    wizardOutput.Repository = RepositoryListSource[0];
                    connectionCombo.SelectedItem = RepositoryListSource[0];
                }

            }
        }

        /// <summary>
        /// Completes the cancel chosen during construction by returning Canceled to the caller.
        /// </summary>
        private void SelectComponentPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (cancelShare)
            {
                CancelShare();
            }
        }

        /// <summary>
        /// Returns true when no connection exists and the user chooses Cancel; returns false at
        /// once if the client already has repositories.
        /// </summary>
        public bool CheckForRepositories()
        {
            TeamRepositoryClient trc = TeamRepositoryClient.DefaultInstance;
            bool cancel = false;

            ITeamRepository[] concreteRepositories = trc.GetTeamRepositories();

            if ((concreteRepositories == null) || (concreteRepositories.Length == 0))
            {
                ITeamRepository repository;
                // Each pass opens the create-connection flow and then asks the client again; any
                // dialog answer other than Cancel repeats the loop.
                do
                {
                    repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);

                    concreteRepositories = trc.GetTeamRepositories();

                    if ((concreteRepositories == null) || (concreteRepositories.Length == 0))
                    {
                        String message = ScmUIResources.No_Connected_Repositories;
                        String[] buttonLabels = { ScmUIResources.CREATE_REPOSITORY_CONNECTION_BUTTON, CommonMessages.CANCEL_BUTTON_NAME };
                        BasicMessageDialog msgDialog = new BasicMessageDialog(this, ScmUIResources.No_Connected_Repositories_Title, message, System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel, buttonLabels);
                        WPFUtil.ShowModalDialog(msgDialog);
                        MessageBoxResult result = msgDialog.Result;

                        // Cancel is the dialog's default result, so closing it without choosing a
                        // button also ends the loop with cancel set.
                        if (result == MessageBoxResult.Cancel)
                        {
                            cancel = true;
                            break;
                        }
                    }
                } while ((concreteRepositories == null) || (concreteRepositories.Length == 0));
            }
            return cancel;
        }

        //Background task to populate the tree
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            // Called for a node being expanded; the parent's Handle type decides the level: none
            // gives workspaces, a workspace gives components, and a component or folder gives
            // subfolders.
            List<TreeItem> items = new List<TreeItem>();

            ScmClient client = ScmClient.DefaultInstance;
            try
            {
                // If no repository is selected, an empty list is returned, and the finally block
                // still calls Done.
                ITeamRepository repository = wizardOutput.Repository;

                if (repository == null)
                    return items;

                // The workspace and component queries each get all 100 units through a
                // SubProgressMonitor, while the versionable query gets 1.
                monitor.BeginWork(SCMUILibraryResources.FETCHING, 100);
                Handle handle = parent.Handle as Handle;
                // Only the root built in RefreshWorkspaceList has a null handle, so this branch
                // lists the current contributor's workspaces.
                if (handle == null)
                {
                    Workspace[] workspaces = client.GetCurrentContributorWorkspaces(repository, new SubProgressMonitor(monitor, 100));
                    foreach (Workspace space in workspaces)
                    {
                        handle = new WorkspaceHandle(space, space.ItemId);
                        TreeItem newTreeItem = new TreeItem(space.Name, workspaceImage, parent, handle);
                        // Each new node gets a placeholder child so it shows as expandable and its
                        // children load on first expansion.
                        newTreeItem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                        items.Add(newTreeItem);
                    }
                }
                else if (handle is WorkspaceHandle)
                {
                    WorkspaceHandle workspaceHandle = handle as WorkspaceHandle;

                    // Server components come first, followed by any components created under this
                    // workspace before it was expanded.
                    Component[] components = client.GetComponentsByWorkspace(repository, workspaceHandle.Workspace, new SubProgressMonitor(monitor, 100));
                    List<Component> extras;
                    // pendingNewComponents stays null until a component is created under an
                    // unexpanded node, hence the null check.
                    if (pendingNewComponents != null && pendingNewComponents.TryGetValue(workspaceHandle.ItemId, out extras))
                    {
                        List<Component> combined = new List<Component>(components.Length + extras.Count);
                        combined.AddRange(components);
                        combined.AddRange(extras);
                        components = combined.ToArray();
                    }
                    foreach (Component c in components)
                    {
                        handle = new ComponentHandle(c, c.ItemId, workspaceHandle);
                        TreeItem newTreeItem = new TreeItem(c.Name, componentImage, parent, handle);
                        newTreeItem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                        items.Add(newTreeItem);
                    }
                }
                else
                {
                    string path;
                    ComponentHandle componentHandle;
                    String componentItemId;
                    // Passed as the type name to GetVersionableForPath; componentItemId holds the
                    // workspace item id in both branches below.
                    String typeName = "Workspace";
                    // A component node lists its root "/"; a folder node lists its own stored
                    // path.
                    if (handle is ComponentHandle)
                    {
                        path = "/";
                        componentHandle = handle as ComponentHandle;
                        componentItemId = componentHandle.ParentHandle.ItemId;
                    }
                    else
                    {
                        // Any handle that is not a workspace or component is treated as a
                        // FolderHandle, which carries both its path and its owning
                        // ComponentHandle.
                        FolderHandle folderHandle = handle as FolderHandle;
                        path = folderHandle.Path;
                        componentHandle = folderHandle.Component;
                        componentItemId = folderHandle.Component.ParentHandle.ItemId;
                    }
                    string pathParm = path;
                    // Only a non-root absolute path is escaped; the root "/" is sent unchanged.
                    if (path.StartsWith("/") && path.Length > 1)
                    {
                        // Example: "/my dir/a" becomes "%2Fmy%20dir%2Fa", and the next line
                        // restores the slashes to give "/my%20dir/a".
                        pathParm = Uri.EscapeDataString(path);  // escape the path except "/"
                        pathParm = pathParm.Replace("%2F", "/"); // unescape "/"
                    }
                    bool changesHistory = false;
                    Versionable[] versionables = null;
                    bool childrenFormatNewAndOk = false;

                    // Components and folders created locally have the item id "new" and nothing on
                    // the server, so their children list starts empty.
                    if (!handle.ItemId.Equals(NEW_COMPONENT))
                    {
                        ScmVersionable versionableResult = client.GetVersionableForPath(repository, typeName, componentItemId, componentHandle.ItemId, pathParm, changesHistory, new SubProgressMonitor(monitor, 1));
                        versionables = versionableResult.Children;

                        childrenFormatNewAndOk = versionableResult.ChildrenVersionIdentifiers != null && versionableResult.Children.Length == versionableResult.ChildrenVersionIdentifiers.Length;
                    }

                    // Starts with server children, or with nothing for a locally created node, and
                    // then adds a pending new folder if one exists.
                    List<Versionable> children = new List<Versionable>();
                    if (versionables != null)
                    {
                        children.AddRange(versionables);
                    }
                    // check for new folder creation
                    Folder newFolder = null;
                    // The dictionary is keyed by the exact Handle instance stored on the expanded
                    // node, the same object newFolderButton_Click used as the key.
                    if (pendingNewFolders != null && pendingNewFolders.TryGetValue(handle, out newFolder) && newFolder != null)
                    {
                        children.Add(newFolder);
                    }

                    if (children != null)
                    {
                        foreach (Versionable v in children)
                        {
                            string folderpath = null;
                            // Builds child paths: "/" plus "src" gives "/src", and "/src" plus
                            // "main" gives "/src/main".
                            if (path.Equals("/"))
                            {
                                folderpath = path + v.Name;
                            }
                            else
                            {
                                folderpath = path + "/" + v.Name;
                            }
                            // Versionables that are not folders are left out, so the tree shows
                            // only workspaces, components and folders.
                            if (FOLDER_TYPE.Equals(v.TypeName))
                            {
                                Folder folder = v as Folder;
                                FolderHandle folderHandle = new FolderHandle(folder, v.ItemId, folderpath, handle, componentHandle);
                                TreeItem newTreeItem = new TreeItem(v.Name, folderImage, parent, folderHandle);
                                newTreeItem.Add(new UnresolvedChildrenPlaceholderItem(parent));
                                items.Add(newTreeItem);
                            }
                        }
                    }
                }

                return items;
            }
            finally
            {
                // Runs on every exit, including the early return and exceptions from the client
                // calls.
                monitor.Done();
            }
        }

        //Call background task to refresh tree
        private void RefreshWorkspaceList(ITeamRepository repository)
        {
            // Replaces the whole tree with a new root for the given repository and starts loading
            // its workspaces.
            if (pendingChildrenComputer != null)
            {
                wizardOutput.Repository = repository;
                // The root has a null handle, which makes PopulateInBackground list workspaces for
                // it.
                WorkspaceRoot = new TreeItem(ROOT_NODE, null, null, null);
                WorkspaceRoot.Add(new UnresolvedChildrenPlaceholderItem(WorkspaceRoot));
                pendingChildrenComputer.StartPendingChildrenComputation(WorkspaceRoot, null);
            }
        }

        /// <summary>
        /// Clears the tree selection from the output if a new workspace was chosen, then navigates
        /// to the next page.
        /// </summary>
        void nextButton_Click(object sender, RoutedEventArgs e)
        {
            FinalizePageOutput();

            OverridePageFunction ShareWizPage;
            // A new workspace goes to the stream page; otherwise more than one share root goes to
            // the project page, and a single root goes to the ignores page.
            if (NewWorkspaceRadio.IsChecked == true)
            {
                ShareWizPage = new SelectStreamPage(wizardInput, wizardOutput);
            }
            else if (wizardInput.ShareRoots.Count > 1)
            {
                ShareWizPage = new SelectProjectsPage(wizardInput, wizardOutput);
            }
            else
            {
                ShareWizPage = new ReviewIgnoresPage(wizardInput, wizardOutput);
            }

            // The next page's return is passed straight back to this page's caller through
            // wizardPage_Return.
            ShareWizPage.OverrideReturn += new ReturnEventHandler<WizardReturnEventArgs>(wizardPage_Return);
            NavigationService.Navigate(ShareWizPage);
        }

        void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelShare();
        }

        /// <summary>
        /// Ends the wizard with a Canceled result and no output.
        /// </summary>
        private void CancelShare()
        {
            WizardReturnEventArgs args = new WizardReturnEventArgs(WizardResult.Canceled, null);
            OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(args));
        }

        /// <summary>
        /// Passes a later page's result, whether finished or canceled, back to this page's caller
        /// unchanged.
        /// </summary>
        public void wizardPage_Return(object sender, ReturnEventArgs<WizardReturnEventArgs> e)
        {
            this.OverrideOnReturn(e);
        }

        /// <summary>
        /// Sets button enablement from the selected node type and copies the chosen workspace,
        /// component and folder into wizardOutput.
        /// </summary>
        public void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            TreeItem item = treeView.SelectedItem as TreeItem;
            if (item != null)
            {
                Handle handle = item.Handle as Handle;
                if (handle != null)
                {
                    // Selecting a component clears any earlier folder choice, so the share targets
                    // the component root.
                    if (handle is ComponentHandle)
                    {
                        ComponentHandle componentHandle = handle as ComponentHandle;
                        Component component = componentHandle.Component;
                        // A component handle built without a Component object disables the action
                        // and only allows creating a component.
                        ActionButton.IsEnabled = (component != null);
                        newComponentButton.IsEnabled = (component == null);
                        newFolderButton.IsEnabled = true;
                        if (component != null)
                        {
                            wizardOutput.Component = component;
                            WorkspaceHandle workspaceHandle = componentHandle.ParentHandle as WorkspaceHandle;
                            wizardOutput.Workspace = workspaceHandle.Workspace;
                            wizardOutput.Folder = null;
                        }
                    }
                    else if (handle is FolderHandle)
                    {
                        // The owning ComponentHandle links the folder to its component and,
                        // through ParentHandle, to its workspace.
                        FolderHandle folderHandle = handle as FolderHandle;
                        Component component = folderHandle.Component.Component;

                        ActionButton.IsEnabled = (component != null);
                        newComponentButton.IsEnabled = false;
                        newFolderButton.IsEnabled = true;
                        if (component != null)
                        {
                            // Only a locally created folder (item id "new") sets NewFolderPath;
                            // selecting an existing folder does not clear a path set earlier.
                            if (folderHandle.ItemId.Equals(NEW_FOLDER))
                            {
                                wizardOutput.NewFolderPath = folderHandle.Path;
                            }
                            wizardOutput.Folder = folderHandle.Folder;
                            wizardOutput.Component = component;
                            WorkspaceHandle workspaceHandle = folderHandle.Component.ParentHandle as WorkspaceHandle;
                            wizardOutput.Workspace = workspaceHandle.Workspace;
                        }
                    }
                    else if (handle is WorkspaceHandle)
                    {
                        // A workspace alone is not a valid target: only a new component can be
                        // made here, and the action stays disabled.
                        newComponentButton.IsEnabled = true;
                        newFolderButton.IsEnabled = false;
                        ActionButton.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change of connection: the dummy entry starts creating a new connection, and
        /// any other entry becomes the output repository, with the tree refreshed when it is logged
        /// in.
        /// </summary>
        void connectionCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A list of one entry holds only the dummy, and the handler does nothing in that case.
            if ((RepositoryListSource.Count) == 1)
            {
                return;
            }

            ITeamRepository repo = connectionCombo.SelectedItem as ITeamRepository;

            if (repo != null)
            {
                if (repo is DummyTeamRepository)
                {
                    ITeamRepository connectionCreationRepo = repo;

                    // A null result means the user cancelled connection creation.
                    repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repo == null)
                    {
                        // restore the previous selection
                        if (e.RemovedItems.Count == 0)
                        {
                            connectionCombo.SelectedIndex = -1;
                        }
                        else
                        {
                            // The flag makes the nested SelectionChanged raised by this assignment
                            // skip the login and refresh block.
                            programmatic = true;
                            connectionCombo.SelectedItem = e.RemovedItems[0];
                            programmatic = false;
                        }
                        return;
                    }

                    // The new connection goes in the dummy's slot, pushing the dummy down one so
                    // it stays last.
                    int insertIndex = RepositoryListSource.IndexOf(connectionCreationRepo);

                    RepositoryListSource.Insert(insertIndex, repo);
                    connectionCombo.SelectedIndex = insertIndex;
                    connectionCombo.SelectedItem = repo;
                }
                else
                {
                    wizardOutput.Repository = repo;
                }

                // Skipped when the selection was restored after a cancelled connection creation.
                if (!programmatic)
                {
                    if (repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        loginButton.IsEnabled = false;
                        RefreshWorkspaceList(repo);
                    }
                    else
                    {
                        loginButton.IsEnabled = true;
                        WorkspaceRoot = null;
                    }

                    // While an existing workspace is being chosen, a change of connection disables
                    // the action until a tree item is selected again.
                    if (NewWorkspaceRadio.IsChecked == false)
                    {
                        previousenabled = false;
                        ActionButton.IsEnabled = previousenabled;
                    }
                }
            }
        }

        /// <summary>
        /// Logs in to the selected repository and loads its workspaces if that works; only an
        /// authentication error is reported to the user.
        /// </summary>
        void loginButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;
            if (repository != null)
            {
                // After Login returns, success is judged by reading the repository State.
                CommonLoginUtils.Login(this, repository);
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    loginButton.IsEnabled = false;
                    RefreshWorkspaceList(repository);
                }
                else
                {
                    if (repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_AUTH)
                    {
                        // invalid credentials
                        MessageDialog.SimpleErrorMessage(Parent, ScmUIResources.LOGIN_ERROR_TITLE, repository.ErrorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a component named by the user to the selected workspace, or to the workspace above
        /// a selected component.
        /// </summary>
        void newComponentButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Create handle for new component
            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;
            // The connection read into repository is not used below.
            TreeItem selectedTreeItem = WorkspaceTreeView.SelectedItem as TreeItem;

            if (selectedTreeItem != null)
            {
                Handle selectedHandle = selectedTreeItem.Handle as Handle;
                // Folder nodes and nodes without a Handle are ignored.
                if (!(selectedHandle is WorkspaceHandle) && !(selectedHandle is ComponentHandle))
                {
                    return;
                }

                WorkspaceHandle workspaceHandle = null;
                if (selectedHandle is WorkspaceHandle)
                {
                    workspaceHandle = selectedHandle as WorkspaceHandle;
                }
                else
                {
                    workspaceHandle = selectedHandle.ParentHandle as WorkspaceHandle;
                }

                ComponentInput input = new ComponentInput(ScmUIResources.NEW_COMPONENT_INPUT);
                InputDialog newComponentName = new InputDialog(sender as DependencyObject, ScmUIResources.NEWCOMPONENTNAME_DIALOG_TITLE, ScmUIResources.ENTER_COMPONENT_NAME, input);
                WPFUtil.ShowModalDialog(newComponentName);
                // A cancelled dialog or an empty name adds nothing.
                if (newComponentName.Result != null && newComponentName.Result.Length > 0)
                {
                    // Item and state ids are both "new", the value that PopulateInBackground and
                    // TreeViewItem_Selected treat as not yet on the server.
                    Component newComponent = new Component();
                    newComponent.Name = newComponentName.Result;
                    newComponent.ItemId = NEW_COMPONENT;
                    newComponent.StateId = NEW_COMPONENT;
                    List<Component> extraComponents;
                    // If the node has not been expanded, adding a child now would be overwritten
                    // when its placeholder resolves, so the component is queued by workspace item
                    // id for PopulateInBackground to append.
                    if (PendingChildrenComputer.HasUnresolvedChildren(selectedTreeItem))
                    {
                        if (pendingNewComponents == null)
                        {
                            pendingNewComponents = new Dictionary<string, List<Component>>();
                        }
                        // Several components may be queued for one workspace; the list is created
                        // on first use.
                        if (!pendingNewComponents.TryGetValue(workspaceHandle.Workspace.ItemId, out extraComponents))
                        {
                            extraComponents = new List<Component>(1);
                            pendingNewComponents.Add(workspaceHandle.Workspace.ItemId, extraComponents);
                        }
                        extraComponents.Add(newComponent);
                    }
                    else
                    {
                        // This TreeItem constructor gets no placeholder child, so the new
                        // component node has nothing to expand.
                        TreeItem newTreeItem = new TreeItem(newComponentName.Result, componentImage, selectedTreeItem);
                        newTreeItem.Handle = new ComponentHandle(newComponent, newComponent.ItemId, workspaceHandle);
                        selectedTreeItem.Add(newTreeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a folder named by the user under the selected component or folder, recording its
        /// path relative to the component root.
        /// </summary>
        void newFolderButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;
            TreeItem selectedTreeItem = WorkspaceTreeView.SelectedItem as TreeItem;

            if (selectedTreeItem != null)
            {
                Handle selectedHandle = selectedTreeItem.Handle as Handle;
                // Workspace nodes and nodes without a Handle are ignored.
                if (!(selectedHandle is ComponentHandle) && !(selectedHandle is FolderHandle))
                {
                    return;
                }

                // A folder reaches its component through its stored ComponentHandle, which is
                // passed on to the new FolderHandle.
                ComponentHandle componentHandle = null;
                if (selectedHandle is ComponentHandle)
                {
                    componentHandle = selectedHandle as ComponentHandle;
                }
                else
                {
                    FolderHandle folderHandle = selectedHandle as FolderHandle;
                    componentHandle = folderHandle.Component;
                }

                FolderInput input = new FolderInput(ScmUIResources.NEW_FOLDER_INPUT);

                InputDialog newFolderName = new InputDialog(sender as DependencyObject, ScmUIResources.NEW_FOLDER_NAME_DIALOG_TITLE, ScmUIResources.ENTER_FOLDER_NAME, input);
                WPFUtil.ShowModalDialog(newFolderName);
                if (newFolderName.Result != null && newFolderName.Result.Length > 0)
                {
                    // The folder gets item id "new" and the folder type name, so
                    // PopulateInBackground lists it and TreeViewItem_Selected records its
                    // NewFolderPath.
                    Folder newFolder = new Folder();
                    newFolder.Name = newFolderName.Result;
                    newFolder.ItemId = NEW_FOLDER;
                    newFolder.StateId = NEW_FOLDER;
                    newFolder.TypeName = FOLDER_TYPE;

                    // Example: "lib" under a component gives "/lib", and under folder "/src" gives
                    // "/src/lib".
                    String newFolderPath = null;
                    if (selectedHandle is ComponentHandle)
                    {
                        newFolderPath = "/" + newFolder.Name;
                    }
                    else
                    {
                        FolderHandle folderHandle = selectedHandle as FolderHandle;
                        newFolderPath = folderHandle.Path + "/" + newFolder.Name;
                    }

                    // An unexpanded node keeps one pending folder; a second creation before
                    // expansion replaces the first.
                    if (PendingChildrenComputer.HasUnresolvedChildren(selectedTreeItem))
                    {
                        if (pendingNewFolders == null)
                        {
                            pendingNewFolders = new Dictionary<SelectComponentPage.Handle, Folder>();
                        }
                        pendingNewFolders[selectedHandle] = newFolder;
                    }
                    else
                    {
                        /// remove the placeholder that signifies no folders have yet been created in the selectedTreeItem
                        TreeItem newFolderPlaceHolder = null;
                        // Since new folders have the item id "new", this finds a child created
                        // earlier in the same way, and the last match is removed before the new
                        // one is added.
                        foreach (TreeItem t in selectedTreeItem)
                        {
                            Handle h = t.Handle as Handle;
                            if (h != null && h.ItemId.Equals(NEW_FOLDER))
                                newFolderPlaceHolder = t;
                        }
                        if (newFolderPlaceHolder != null)
                            selectedTreeItem.Remove(newFolderPlaceHolder);

                        /// Add new folder with user entered name
                        TreeItem newTreeItem = new TreeItem(newFolderName.Result, folderImage, selectedTreeItem);
                        // The selected handle becomes the parent, so a further folder can be
                        // created beneath this one.
                        newTreeItem.Handle = new FolderHandle(newFolder, newFolder.ItemId, newFolderPath, selectedHandle, componentHandle);
                        selectedTreeItem.Add(newTreeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Ends the wizard with Finished, handing wizardOutput with the caller's share roots copied
        /// in.
        /// </summary>
        void finishButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            FinalizePageOutput();

            wizardOutput.ShareRoots = wizardInput.ShareRoots;

            // Wizard completed
            WizardReturnEventArgs args = new WizardReturnEventArgs(WizardResult.Finished, wizardOutput);
            OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(args));
        }

        /// <summary>
        /// Switches between naming a new workspace and picking from the tree, enabling one input
        /// and disabling the other.
        /// </summary>
        void NewWorkspaceRadio_CheckChanged(object sender, RoutedEventArgs e)
        {
            bool radioSelection = ((RadioButton)sender).IsChecked.Value;
            NewWorkspaceTextBox.IsEnabled = radioSelection;
            WorkspaceTreeView.IsEnabled = !radioSelection;

            if (radioSelection)
            {
                NewWorkspaceTextBox.Focus();
            }

            // The action button state is saved on entering new-workspace mode and restored on
            // leaving it, while Next is disabled.
            if (radioSelection)
            {
                previousenabled = ActionButton.IsEnabled;
                updateNewWorkspaceEnablements();
            }
            else
            {
                nextButton.IsEnabled = false;
                ActionButton.IsEnabled = previousenabled;
            }
        }

        void NewWorkspaceTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            updateNewWorkspaceEnablements();
        }

        /// <summary>
        /// Login enablement follows the repository login state, so the new-workspace buttons are
        /// recomputed whenever it changes.
        /// </summary>
        void Login_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guards against the radio field not yet being assigned when this handler first runs.
            if (NewWorkspaceRadio != null)
            {
                if (NewWorkspaceRadio.IsChecked == true)
                {
                    updateNewWorkspaceEnablements();
                }
            }
        }

        /// <summary>
        /// Next is enabled only when a new workspace name is typed and the selected repository is
        /// logged in; Finish is always disabled.
        /// </summary>
        void updateNewWorkspaceEnablements()
        {
            ITeamRepository repository = connectionCombo.SelectedItem as ITeamRepository;
            if (NewWorkspaceTextBox.Text.Length > 0 &&
                repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
            {
                nextButton.IsEnabled = true;
            }
            else
            {
                nextButton.IsEnabled = false;
            }
            finishButton.IsEnabled = false;
            // Copies the typed name on every call, so the output follows each keystroke even while
            // Next is disabled.
            wizardOutput.NewWorkspace = NewWorkspaceTextBox.Text;

        }

        /// <summary>
        /// In new-workspace mode, clears any tree selection copied earlier so later pages see only
        /// NewWorkspace.
        /// </summary>
        void FinalizePageOutput()
        {
            if (NewWorkspaceRadio != null)
            {
                if (NewWorkspaceRadio.IsChecked == true)
                {
                    wizardOutput.Workspace = null;
                    wizardOutput.Component = null;
                    wizardOutput.Folder = null;
                }
            }
        }

        /// <summary>
        /// Sharing a single file finishes on this page, so Finish is the action button; every other
        /// case continues with Next.
        /// </summary>
        private Button ActionButton
        {
            get
            {
                if (wizardInput.ShareType == ShareTypes.FILE && wizardInput.ShareRoots.Count == 1)
                {
                    return finishButton;
                }
                return nextButton;
            }
        }

        /// <summary>
        /// Validation input for the new component dialog, reporting errors through IDataErrorInfo.
        /// </summary>
        public class ComponentInput : IValidateableInput, System.ComponentModel.IDataErrorInfo
        {
            private string _value;
            private const string VALUE_COLUMN = "Value";

            public ComponentInput(String value)
            {
                _value = value;
            }
            public String Value
            {
                get
                {
                    return this._value;
                }
                set
                {
                    this._value = value;
                }
            }
            public string Error
            {
                get
                {
                    return null;
                }
            }


            /// <summary>
            /// Returns a message only for the "Value" column when the value is null or only
            /// whitespace; null means valid.
            /// </summary>
            public String this[string columnName]
            {
                get
                {
                    string result = null;

                    if (columnName == VALUE_COLUMN)
                    {
                        if (this.Value == null || this.Value.Trim() == string.Empty)
                            result = ScmUIResources.PLEASE_ENTER_COMPONENT_NAME;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Validation input for the new folder dialog, with the same rules as ComponentInput but
        /// its own message.
        /// </summary>
        public class FolderInput : IValidateableInput, System.ComponentModel.IDataErrorInfo
        {
            private string _value;
            private const string VALUE_COLUMN = "Value";

            public FolderInput(String value)
            {
                _value = value;
            }
            public String Value
            {
                get
                {
                    return this._value;
                }
                set
                {
                    this._value = value;
                }
            }
            public string Error
            {
                get
                {
                    return null;
                }
            }


            /// <summary>
            /// Returns a message only for the "Value" column when the value is null or only
            /// whitespace; null means valid.
            /// </summary>
            public String this[string columnName]
            {
                get
                {
                    string result = null;

                    if (columnName == VALUE_COLUMN)
                    {
                        if (this.Value == null || this.Value.Trim() == string.Empty)
                            result = ScmUIResources.PLEASE_ENTER_FOLDER_NAME;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Tag stored on each TreeItem, holding the item id (or "new" for local items) and the
        /// handle one level up.
        /// </summary>
        private class Handle
        {
            public String ItemId { get; set; }
            public Handle ParentHandle { get; set; }
            public Handle(String ItemId, Handle parent)
            {
                this.ItemId = ItemId;
                this.ParentHandle = parent;
            }
        }

        /// <summary>
        /// Top-level handle; its parent is always null.
        /// </summary>
        private class WorkspaceHandle : Handle
        {
            public Workspace Workspace { get; set; }
            public WorkspaceHandle(Workspace workspace, String ItemId)
                : base(ItemId, null)
            {
                this.Workspace = workspace;
            }
        }

        /// <summary>
        /// Its parent is the WorkspaceHandle of the workspace that holds the component.
        /// </summary>
        private class ComponentHandle : Handle
        {
            public Component Component { get; set; }
            public ComponentHandle(Component component, String ItemId, Handle parent)
                : base(ItemId, parent)
            {
                this.Component = component;
            }
        }

        /// <summary>
        /// Its parent is the component or folder handle directly above; Component gives the owning
        /// component at any depth, and Path is relative to the component root.
        /// </summary>
        private class FolderHandle : Handle
        {
            public Folder Folder { get; set; }
            public String Path { get; set; }
            public ComponentHandle Component { get; set; }
            public FolderHandle(Folder folder, String ItemId, String path, Handle parent, ComponentHandle component)
                : base(ItemId, parent)
            {
                this.Folder = folder;
                this.Path = path;
                this.Component = component;
            }
        }
    }
}
