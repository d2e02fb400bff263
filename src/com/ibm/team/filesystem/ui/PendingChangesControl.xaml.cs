/*
 * Hosts the pending-changes tree and its toolbar as a WPF user control. The constructor wires
 * command bindings and subscribes to process-wide sync, scheduled-update, gap-status and
 * preference events, each of which is marshalled onto the dispatcher before touching the view.
 * Every refresh path builds a new PendingChangesRefreshManager over the shared treeItemRoots
 * collection, and they differ only in the ComputeChanges value and flag they pass. The control
 * switches between an information page, which disables the toolbar and can show a plain or
 * hyperlinked message, and the tree view, which enables the toolbar and reapplies the per-sandbox
 * show-all-targets state. Search results are stepped through with searchResult and
 * currentIndexOfSearchResult, and the Find Next and Find Prev buttons are enabled only while a
 * move in their direction is possible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.events;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.processadvise;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.filesystem.ui.advisor;
using com.ibm.team.scm.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.filesystem.ui.core;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.filesystem.ui
{
    public partial class PendingChangesControl : AbstractPendingChangesControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Signature for a callback that yields an IScmFunctions instance; the GetIScmFunctions
        /// property holds one of these.
        /// </summary>
        public delegate IScmFunctions IScmFunctionsDelegate();

        /// <summary>
        /// Settable hooks through which the host supplies project-level operations (filter, unload,
        /// reload, share) as delegates.
        /// </summary>
        public FilterProjectsDelegate FilterProjects { get; set; }

        public UnloadProjectsDelegate UnloadProjects { get; set; }

        public ReloadProjectsDelegate ReloadProjects { get; set; }

        public ShareProjectsDelegate ShareProjects { get; set; }

        public IScmFunctionsDelegate GetIScmFunctions { get; set; }

        /// <summary>
        /// Created in the constructor with this control; GetContributedMenu asks it for the context
        /// menu items that match the selected node types.
        /// </summary>
        private VisualStudioPendingChangesMenuItemManager menuItemManager;
        /// <summary>
        /// A parameterless delegate type, so RefreshView can be queued through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void LightWeightRefresh();
        /// <summary>
        /// The copy file area whose saved show-all-targets state was last applied, or null.
        /// SetInformationPage resets it, so the next updateShowAllTargets reapplies the saved state
        /// even for the same sandbox.
        /// </summary>
        private string currentSandbox;
        /// <summary>
        /// Guards OnPendingChangesLoaded. WPF can raise Loaded more than once for the same control,
        /// and without this flag the preference and build subscriptions would be added again and
        /// the view repopulated.
        /// </summary>
        bool isPendingChangesViewLoaded;


        public PendingChangesControl()
        {
            this.InitializeComponent();
            // Gives the base class a reference to the tree view declared in XAML, so shared base
            // logic works on it.
            this.PCTreeView = this.TreeView_PendingChanges;
            this.currentSandbox = null;
            this.isPendingChangesViewLoaded = false;

            this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            this.helpButton.ToolTip = ProductHelpUtil.HelpToolTip;

            // Sets the refresh button's tooltip and icon from the current preference before the
            // control is first shown.
            SetRefreshButtonPreference();

            // Installs the commands provider only when the current one is of a different type, so
            // a second instance of this control does not replace an existing provider of this
            // type.
            if (!(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider is VisualStudioPendingChangesCommandsProvider))
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider = new VisualStudioPendingChangesCommandsProvider();

            // Population is deferred to the Loaded handler, so data loading starts only once the
            // control is in the visual tree.
            AddHandler(UserControl.LoadedEvent, new RoutedEventHandler(OnPendingChangesLoaded));
            // Built over the same treeItemRoots collection that every refresh input uses, so it
            // sees the nodes that refreshes produce.
            sameOccurrences = new SyncViewSameOccurrences(this.TreeView_PendingChanges, Dispatcher, treeItemRoots);

            this.menuItemManager = new VisualStudioPendingChangesMenuItemManager(this);

            // These mediators may raise events off the UI thread; each handler subscribed here
            // queues its real work on this control's Dispatcher.
            SyncEventsMediator.DefaultInstance.SyncViewEvent += OnSyncViewEventHandler;
            SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent += OnScheduledUpdatesEventHandler;
            PortsCacheEventsMediator.DefaultInstance.GapStatusChangedEvent += GapStatusChangedEvent;
            this.AddCommandBindings();

            // Each new instance replaces the provider's shared context with one built on itself.
            MergeGapOperationContext context = new MergeGapOperationContext(this);
            MergeGapOperationContextProvider.Instance.Context = context;

            // Whether merge gaps appear in this view is decided once, from an environment
            // variable.
            PortsUtil.ShowMergeGapInPendingChanges = PortsUtil.IsEnvVariableSetToShowPortsInPc();
            AdviseManagerRegistry.DefaultInstance.Register(DeliverPCAdviseManager.DefaultInstance);

        }

        /// <summary>
        /// Explicit interface implementation that forwards add and remove to the base class's
        /// PropertyChanged, so listeners that bind through INotifyPropertyChanged get the base
        /// class's notifications.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        /// <summary>
        /// Queues a full RefreshView at DispatcherPriority.Send, the highest dispatcher priority,
        /// so it runs ahead of other queued UI work. BeginInvoke returns at once, so the thread
        /// raising the gap event does not wait for the redraw.
        /// </summary>
        private void GapStatusChangedEvent(object sender, EventArgs e)
        {
            LightWeightRefresh refreshDelegate = new LightWeightRefresh(this.RefreshView);

            //BeginInvoke <should> be asynchronous and wouldn't block gap status events being fired
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, refreshDelegate);
        }

        /// <summary>
        /// Applies the saved show-all-targets state only when the sandbox changes. For example,
        /// sandbox A is shown with a saved value of true, and then B with a saved value of false
        /// becomes current: the button is unchecked, its tooltip offers to show all targets, and
        /// the client filter is set to false without writing the preference. If A stays current,
        /// nothing is rerun.
        /// </summary>
        private void updateShowAllTargets()
        {
            // If the full ports logic was not enabled, disable the show all targets button
            if (!(ClientEnvironment.FeatureManager.IsMultiFlowTargetEnabled()))
            {
                // Both the button and its separator are collapsed, and the method returns before
                // touching currentSandbox or the filter.
                ShowAllTargets.Visibility = Visibility.Collapsed;
                Separator_showall.Visibility = Visibility.Collapsed;
                return;
            }

            string fileArea = SyncCache.Instance.GetCopyFileArea();
            if (fileArea != null)
            {
                // If user switched sandbox, update the toggle button state
                if (!fileArea.Equals(this.currentSandbox))
                {
                    currentSandbox = fileArea;
                    bool savedState = SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(fileArea);
                    // Enabled explicitly because SetInformationPage, which runs on load, disables
                    // this button through SetToolbarItems(false).
                    ShowAllTargets.IsEnabled = true;
                    ShowAllTargets.IsChecked = savedState;

                    // The tooltip names the action the next click performs: when all targets are
                    // shown, the next click goes back to the current target.
                    if (savedState)
                    {
                        ShowAllTargets.ToolTip = FilesystemUIResources.ShowCurrentTargetToolTip;
                    }
                    else
                    {
                        ShowAllTargets.ToolTip = FilesystemUIResources.ShowAllTargetsToolTip;
                    }

                    //set the state of csa cache to reflect the state of the toggle button
                    SetShowAllTargetsOption(savedState, false);
                }
            }
            else
            {
                // With no copy file area, the toggle is shown unchecked; its enabled state is left
                // to SetToolbarItems.
                currentSandbox = null;
                ShowAllTargets.IsChecked = false;
                ShowAllTargets.ToolTip = FilesystemUIResources.ShowAllTargetsToolTip;
            }
        }

        /// <summary>
        /// Pushes the filter to the filesystem client inside a blocking OperationRunner that
        /// reports progress on the status bar. Only when setPref is true is the choice then stored
        /// for the current copy file area. User clicks pass true; restoring a saved state passes
        /// false.
        /// </summary>
        protected void SetShowAllTargetsOption(bool showFlowTargets, bool setPref)
        {
            var runner = new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, string.Empty))
            {
                IsBlocking = true
            };
            runner.Run((obj, monitor) =>
            {
                FilesystemClient.DefaultInstance.SetShowAllFlowTargetsFilter(showFlowTargets, monitor);
                return null;
            }, null, null);
            if (!setPref)
                return;
            SandboxHistoryManager.DefaultInstance.SetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea(), showFlowTargets);
        }

        /// <summary>
        /// Keeps the button's tooltip and icon in step with what OnRefresh_Button does: when the
        /// preference is true it shows the sandbox-and-remote tooltip and icon, otherwise the
        /// remote-only ones.
        /// </summary>
        private void SetRefreshButtonPreference()
        {
            this.Button_Refresh.ToolTip = (!ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC ?
                FilesystemUIResources.RefreshRemoteChangesToolTip : FilesystemUIResources.RefreshSandboxAndRemoteToolTip);

            string source = ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC ? "images\\refresh-sandbox_co.gif" : "images\\refresh.gif";
            this.refreshButtonImage.Source = FilesystemImageCollection.GetImageSource(source);

        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.PENDING_CHANGES);
        }

        private void filterButton_Click(object sender, RoutedEventArgs e)
        {
            this.FilterPendingChanges();

        }

        /// <summary>
        /// Runs once. SetInformationPage hides the tree, disables the toolbar and nulls
        /// currentSandbox, so updateShowAllTargets then reapplies the saved state and re-enables
        /// the toggle when a copy file area exists. The background population comes after the base
        /// load step, and the two subscriptions are added only on this first pass.
        /// </summary>
        private void OnPendingChangesLoaded(object sender, RoutedEventArgs e)
        {
            if (this.isPendingChangesViewLoaded)
            {
                return;
            }
            SetInformationPage();

            InitialPage.ParentControl = this;
            ClearSearchResult(true);
            updateShowAllTargets();
            base.OnPendingChangesLoaded();
            PopulateViewInBackground();
            ScmEventMediator.DefaultInstance.ScmPreferencesChanged += ScmPreferencesChanged;
            SolutionBuildEventMediator.DefaultInstance.BuildDone += SolutionBuildDone;

            this.isPendingChangesViewLoaded = true;
        }

        /// <summary>
        /// Handles the hyperlink built by the parameterless ShowInformationMessage. The dictionary
        /// is locked while it is enumerated, and one reload-out-of-sync load wizard is opened for
        /// each entry. The entry's value looks up the team repository and its key is passed to the
        /// wizard.
        /// </summary>
        private void OnLocalClick(object sender, RoutedEventArgs e)
        {
            lock (WkspRepoSet)
            {
                Dictionary<string, string>.Enumerator enumerator = WkspRepoSet.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    new LoadWizardData(null, TeamRepositoryClient.DefaultInstance.GetTeamRepository(
                        enumerator.Current.Value), enumerator.Current.Key, null, LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC).Show();
                }
            }
        }

        /// <summary>
        /// Handles the hyperlink shown by ShowBuildErrorInformationMessage.
        /// </summary>
        private static void OnOpenErrorViewClick(object sender, RoutedEventArgs e)
        {
            ScmUtil.OpenVsErrorListView();
        }

        /// <summary>
        /// The repository comes from the hyperlink's Tag, which ShowLoginRequiredInformationMessage
        /// sets. A sender that is not a Hyperlink, or a Tag that is not an ITeamRepository, does
        /// nothing.
        /// </summary>
        private void OnLoginToRepositoryClick(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink)
            {
                ITeamRepository repository = (sender as Hyperlink).Tag as ITeamRepository;
                if (repository != null)
                {
                    RepositoryConnectionUtils.ValidateRepositoryConnection(this, repository.ConnectionInfo.RepositoryURI);
                }
            }
        }

        /*
         * Show all targets button - button to toggle how change sets are displayed when they have
         * multiple flow targets within one workspace.
         */
        private void OnShowAllTargetsButton_Click(object sender, RoutedEventArgs e)
        {
           // WPF toggles IsChecked before Click is raised, so this reads the new choice. IsChecked
           // is a nullable bool, and comparing it to true treats null as unchecked. Both branches
           // persist the choice for the sandbox.
           if (ShowAllTargets.IsChecked == true)
            {
                ShowAllTargets.ToolTip = FilesystemUIResources.ShowCurrentTargetToolTip;
                SetShowAllTargetsOption(true, true);
            }
            else
            {
                ShowAllTargets.ToolTip = FilesystemUIResources.ShowAllTargetsToolTip;
                SetShowAllTargetsOption(false, true);            
            }
        }

        /// <summary>
        /// Handler for sync events from within this process.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSyncViewEventHandler(Object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            // Move execution onto the UI thread because it will update the view
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new SyncEventsMediator.SyncViewHandler(OnSyncViewEventHandlerMain), sender, e);
        }

        // Runs on the UI thread
        private void OnSyncViewEventHandlerMain(Object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            // Perform any UI updates for nested joins and concurrent changes
            SyncCache.LOG("PendingChangesControl.OnSyncViewEventHandlerMain - refreshing pending changes view", TRACING.all);

            // Uses ComputeChanges.NONE with the flag true, unlike the toolbar refreshes, and
            // attaches the event so Refresh can act on what the sync event reports.
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.NONE, true);
            input.SyncViewEvent = e;
            Refresh(input);
        }

        /// <summary>
        /// Handler for scheduled update events from within this process.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScheduledUpdatesEventHandler(Object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {
            // Move execution onto the UI thread because it will update the view
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new SyncEventsMediator.ScheduledUpdatesHandler(OnScheduledUpdatesEventHandlerMain), sender, e);
        }

        // Runs on the UI thread
        private void OnScheduledUpdatesEventHandlerMain(Object sender, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {
            SyncCache.LOG("PendingChangesControl.OnScheduledUpdatesEventHandlerMain - refreshing pending changes view", TRACING.all);

            // Stored before UpdateCaption so the caption reflects it. The caption is updated for
            // every scheduled update, but the tree is refreshed only when locked resources are
            // involved.
            this.scheduledUpdates = e.SyncView; // remember latest scheduled updates since cache will be out of sync
            this.UpdateCaption();

            // Perform any UI updates for scheduled updates if the view needs to change due to locked resources
            if (e.LockedResources)
            {
                // Same input shape as the sync-view path, but it carries the scheduled-updates
                // event instead.
                PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.NONE, true);
                input.ScheduledUpdatesEvent = e;
                Refresh(input);
            }
        }

        /// <summary>
        /// Add command handlers to this view
        /// </summary>
        private void AddCommandBindings()
        {
            // Each handler supplies its own CommandBinding, added to this control's bindings.
            CommandBindings.Add(new CheckInAllHandler(this).Binding);
            CommandBindings.Add(new DeliverHandler(this).Binding);
            CommandBindings.Add(new AcceptHandler(this, FilesystemOperationInVSContextManager.DefaultInstance).Binding);
            CommandBindings.Add(new ExpandChildrenHandler(this).Binding);
            CommandBindings.Add(new CollapseChildrenHandler(this).Binding);
            CommandBindings.Add(new FindLocksHandler(this).Binding);
            CommandBindings.Add(new FileSearchHandler(this).Binding);

            // The parameter tells the shared handlers that the command came from this view's
            // toolbar rather than another source.
            this.Button_CheckIn_All.CommandParameter = CheckInAllHandler.CommandSource.PendingChangesGlobalHandler;
            this.Button_Accept_All.CommandParameter = AcceptHandler.CommandSource.PendingChangesGlobalHandler;
            this.Button_Deliver_All.CommandParameter = DeliverHandler.CommandSource.PENDING_CHANGES_VIEW;
            this.Button_Expand_ChangeSet.CommandParameter = ExpandChildrenHandler.CommandSource.PENDING_CHANGES_VIEW;
            this.Button_Collapse_All.CommandParameter = CollapseChildrenHandler.CommandSource.PENDING_CHANGES_VIEW;

            // Targeting this control starts command routing here, so the bindings above are found
            // whatever element currently has focus. Button_FindLocks gets a target but no
            // parameter.
            this.Button_CheckIn_All.CommandTarget = this;
            this.Button_Accept_All.CommandTarget = this;
            this.Button_Deliver_All.CommandTarget = this;
            this.Button_Expand_ChangeSet.CommandTarget = this;
            this.Button_Collapse_All.CommandTarget = this;
            this.Button_FindLocks.CommandTarget = this;
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // Drops are handed to the shared drag-drop service with an UNKNOWN source view, and
            // Handled stops the event from routing further.
            RTCDragEventArgs dragArgs = new RTCDragEventArgs(e, DragObjectSourceView.UNKNOWN);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDropEvent(sender, dragArgs);
            e.Handled = true;
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            OnDragOver(e); // forward to default implementation
            e.Handled = true; // prevent default implementation from being invoked
        }

        /// <summary>
        /// Selects the tree item under the pointer on right-click, so the context menu that follows
        /// is built for the node that was clicked, and remembers it as contextTreeViewItem. A click
        /// off any item leaves the selection unchanged.
        /// </summary>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);

            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                contextTreeViewItem = treeViewItem;
            }
        }

        /// <summary>
        /// This function is used for the VS menu items (custom context menus)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // For a sender that is not a FrameworkElement, an empty selection or a lone root node,
            // the method returns without marking the event handled, so any existing ContextMenu
            // opens unchanged.
            FrameworkElement element = sender as FrameworkElement;
            if(element == null)
            {
                return;
            }
            List<object> selectedItems = TreeView_PendingChanges.GetSelectedItems();
            if(selectedItems.Count == 0)
            {
                return;
            }

            if(selectedItems.Count == 1)
            {
                PCTreeItem firstItem = selectedItems[0] as PCTreeItem;
                if(firstItem != null)
                {
                    if(firstItem.Type == PCTreeItemType.RootElement)
                    {
                        return;
                    }
                }
            }

            // For example, three selected nodes of two types give two entries in types and three
            // in treeItems, and targetObjects holds only the nodes that have a Wrapper. Selected
            // objects that are not PCTreeItem are skipped.
            List<object> targetObjects = new List<object>(selectedItems.Count);
            HashSet<PCTreeItemType> types = new HashSet<PCTreeItemType>();
            List<PCTreeItem> treeItems = new List<PCTreeItem>(selectedItems.Count);

            foreach (object item in selectedItems)
            {
                PCTreeItem treeItem = item as PCTreeItem;
                if (treeItem != null)
                {
                    types.Add(treeItem.Type);
                    if(treeItem.Wrapper != null)
                    {
                        targetObjects.Add(treeItem.Wrapper);
                    }
                    treeItems.Add(treeItem);
                }
            }
            ContributedMenuItem[] contributedItems = GetContributedMenu(element, types, treeItems);
            ContextMenu contextMenu = element.ContextMenu;
            // With no menu attached, the event is marked handled to cancel WPF's default opening,
            // and a new menu is attached and opened directly.
            if (contextMenu == null)
            {
                e.Handled = true;
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
                element.ContextMenu.IsOpen = true;
            }
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(this, targetObjects), contributedItems, contextMenu);

            // If nothing was contributed, handling the event keeps an empty menu from appearing.
            if (contextMenu.Items == null || contextMenu.Items.Count == 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns the menu items contributed for the selected tree items.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="types"></param>
        /// <param name="selectedTreeItems"></param>
        /// <returns></returns>
        public override ContributedMenuItem[] GetContributedMenu(FrameworkElement element, HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems)
        {
            // A null list from the manager yields null rather than an empty array.
            List<ContributedMenuItem> menuItems = this.menuItemManager.GetMenuItems(types, selectedTreeItems);
            if(menuItems != null)
            {
                return menuItems.ToArray();
            }

            return null;
        }

        private void OnRefresh_Button(object sender, RoutedEventArgs e)
        {
            // The same preference chooses the tooltip and icon in SetRefreshButtonPreference.
            if (ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC)
            {
                this.RefreshLocalAndRemoteChanges();
            }
            else
            {
                this.RefreshRemoteChanges();
            }
        }

        private void OnRefresh_MenuItem(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                // CommandParameter is unboxed to ComputeChanges. Local-only refresh goes through
                // RefreshLocalChangesHandler instead of the refresh manager, and any other value
                // does nothing.
                switch ((ComputeChanges)item.CommandParameter)
                {
                    case ComputeChanges.REMOTE_CHANGES:
                        this.RefreshRemoteChanges();
                        return;
                    case ComputeChanges.ALL_CHANGES:
                        this.RefreshLocalAndRemoteChanges();
                        return;
                    case ComputeChanges.LOCAL_CHANGES:
                        new RefreshLocalChangesHandler(this).ExecuteCommandExplicitly(sender);
                        return;
                }
            }
        }


        /// <summary>
        /// The four refresh paths each build a new manager and differ only in their input: this one
        /// passes NONE and true, RefreshRemoteChanges passes REMOTE_CHANGES and false,
        /// RefreshLocalAndRemoteChanges passes ALL_CHANGES and false, and RefreshView passes NONE
        /// and false.
        /// </summary>
        private void PopulateViewInBackground()
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.NONE, true);
            refreshManager.Update(input);

        }

        private void RefreshRemoteChanges()
        {            
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.REMOTE_CHANGES, false);
            refreshManager.Update(input);

        }

        private void RefreshLocalAndRemoteChanges()
        {            
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.ALL_CHANGES, false);
            refreshManager.Update(input);
        }

        /// <summary>
        /// Rebuilds the pending changes view.
        /// </summary>
        public override void RefreshView()
        {
            PendingChangesRefreshManager refreshManager = new PendingChangesRefreshManager(this);
            PendingChangesRefreshInput input = new PendingChangesRefreshInput(treeItemRoots, ComputeChanges.NONE, false);
            refreshManager.Update(input);
        }

        /*
         * This method is to inform user that nothing to show for sandbox. If there is no item for this cfa for any
         * repository, we want to show various prompts
         * 1. Repository login
         * 2. This sandbox doesn't contribute to any flow or there is no changes in the repository
         */
        public override void InformUserNoItemsToShowForSandbox(String sandbox)
        {
            // Always shows the information page first. If there is no solution file, no message is
            // added. If the sandbox is empty, the not-shared hint is shown. Otherwise the
            // solution's resource properties are fetched: a shared solution whose repository is
            // found but not logged in gets a login link, a logged-in or unknown repository gets no
            // message, and a missing or unshared result gets the not-shared hint.
            SetInformationPage();

            string slnFile = ScmUtil.GetSolutionFile();
            if (!string.IsNullOrEmpty(slnFile))
            {
                if (string.IsNullOrEmpty(sandbox))
                {
                    ShowInformationMessage(FilesystemUIResources.PendingChangesViewHintNotShared);
                    return;
                }
                else
                {
                    var progressMonitor = new VsStatusbarProgressViewer(this, FilesystemUIResources.FetchingRepositories);
                    ResourcePropertiesDTO  propertyDTO = null;
                    // propertyDTO is assigned inside the lambda. The runner is set to blocking,
                    // and the value is read only after Run returns.
                    new OperationRunner<object, object>(progressMonitor)
                    {
                        IsBlocking = true
                    }.Run((obj, monitor) =>
                    {
                        propertyDTO = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, slnFile, monitor);
                        return null;
                    }, null, null);
                    // Closes the status bar progress once the fetch is done.
                    progressMonitor.Finish(false);

                    // If the repository connection is not logged-in, prompt user to login
                    // otherwise, if the solution is not shared, tell the user so
                    if (propertyDTO != null && propertyDTO.Shared && propertyDTO.Share != null)
                    {
                        ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositoryById(propertyDTO.Share.RepositoryId);
                        if (repository != null && repository.State != TeamRepositoryState.LOGGED_IN)
                        {
                            ShowLoginRequiredInformationMessage(repository);
                            return;
                        }
                    }
                    else
                    {
                        ShowInformationMessage(FilesystemUIResources.PendingChangesViewHintNotShared);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the tree, disables the toolbar, clears any message and forgets the current
        /// sandbox, so the show-all-targets state is reapplied when the tree returns.
        /// </summary>
        internal void SetInformationPage()
        {
            TreeView_PendingChanges.Visibility = Visibility.Collapsed;
            InitialPage.Visibility = Visibility.Visible;
            SetToolbarItems(false);
            currentSandbox = null;
            HideInformationMessage();
        }

        /// <summary>
        /// The reverse of SetInformationPage, except that currentSandbox is left as it is.
        /// </summary>
        internal void ShowPendingChangesTreeView()
        {
            InitialPage.Visibility = Visibility.Collapsed;
            TreeView_PendingChanges.Visibility = Visibility.Visible;
            SetToolbarItems(true);
            HideInformationMessage();
        }

        /// <summary>
        /// Enables or disables every toolbar control together. Disabling also unchecks the show-all
        /// toggle and resets its tooltip, and the toggle's icon is chosen by the flag.
        /// </summary>
        private void SetToolbarItems(bool flag)
        {
            Button_Refresh.IsEnabled = flag;
            Refresh_Menu.IsEnabled = flag;
            Button_CheckIn_All.IsEnabled = flag;
            Button_Accept_All.IsEnabled = flag;
            Button_Deliver_All.IsEnabled = flag;
            Button_Expand_ChangeSet.IsEnabled = flag;
            Button_Collapse_All.IsEnabled = flag;
            Button_FindLocks.IsEnabled = flag;
            Filter_Menu.IsEnabled = flag;
            Search_TextBox.IsEnabled = flag;
            Button_Search.IsEnabled = flag;
            filterButton.IsEnabled = flag;
            ShowAllTargets.IsEnabled = flag;
            if(!flag)
            {
                ShowAllTargets.IsChecked = false;
                ShowAllTargets.ToolTip = FilesystemUIResources.ShowAllTargetsToolTip;
            }

            FilterButtonImage = FilesystemImageCollection.FILTER_BUTTON_ENABLED;
            this.showallBtnImage.Source = flag ? FilesystemImageCollection.GetImageSource("images\\showAllTargets_enabled.gif") : FilesystemImageCollection.GetImageSource("images\\showAllTargets_disabled.gif");
        }

        public void ShowInformationMessage(string message)
        {
            // Inlines are cleared first, so only one message is ever shown.
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility = Visibility.Visible;
            Run run = new Run(message);
            TextBlock_InformationMessage.Inlines.Add(run);
        }

        /// <summary>
        /// The hyperlink's Tag carries data to the click handler, such as the repository that
        /// OnLoginToRepositoryClick reads.
        /// </summary>
        private void ShowInformationMessageAsLink(string message, string tooltip, RoutedEventHandler clickHandler, Object tag)
        {
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility = Visibility.Visible;
            Hyperlink link = new Hyperlink(new Run(message));
            link.Click += clickHandler;
            link.Tag = tag;
            link.ToolTip = tooltip;
            TextBlock_InformationMessage.Inlines.Add(link);
        }

        private void ShowLoginRequiredInformationMessage(ITeamRepository repository)
        {
            // The hint text is formatted with the repository URI.
            string message = String.Format(FilesystemUIResources.PendingChangesViewHintNotLoggedIn, repository.ConnectionInfo.RepositoryURI);
            ShowInformationMessageAsLink(message, null, OnLoginToRepositoryClick, repository);
        }

        internal void ShowBuildErrorInformationMessage()
        {
            ShowInformationMessageAsLink(FilesystemUIResources.PendingChangesControlHintBuildErrors, FilesystemUIResources.OpenErrorListViewToolTip, OnOpenErrorViewClick, null);
        }

        /// <summary>
        /// Shows a plain text prefix followed by a hyperlink that runs OnLocalClick to reload
        /// out-of-sync workspaces.
        /// </summary>
        public override void ShowInformationMessage()
        {
            TextBlock_InformationMessage.Inlines.Clear();
            InformationMessage.Visibility = Visibility.Visible;
            Run run1 = new Run(FilesystemUIResources.ReloadOutOfSyncInfo1 + " ");
            Hyperlink hyperLink = new Hyperlink(new Run(FilesystemUIResources.ReloadOutOfSyncInfo2));
            hyperLink.Click += new RoutedEventHandler(OnLocalClick);

            TextBlock_InformationMessage.Inlines.Add(run1);
            TextBlock_InformationMessage.Inlines.Add(hyperLink);
        }

        internal void HideInformationMessage()
        {
            InformationMessage.Visibility = Visibility.Collapsed;
            TextBlock_InformationMessage.Inlines.Clear();
        }

        /// <summary>
        /// This method sets toolbar items.
        /// </summary>
        public override void ShowPendingChanges()
        {
            // The toolbar is enabled first and updateShowAllTargets runs afterwards, so it can
            // still collapse the toggle or set its saved state. Build errors are decorated here
            // only when WkspRepoSet is null or empty and the preference is on.
            ShowPendingChangesTreeView();
            updateShowAllTargets();
            if (WkspRepoSet == null || WkspRepoSet.Count == 0)
            {
                if (ScmPreferences.Instance.DecoratePCWithBuildErrors)
                {
                    DecorateBuildErrors();
                }
            }
        }

        protected override void HandleWorkItemUrl(DependencyObject w, string URL)
        {
            // The dependency object is not used; the artifact is opened from the URL alone.
            OpenArtifactUtil.OpenArtifact(null, URL);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only F2 and Enter are acted on, and only when the selected item is a PCTreeItem.
            if (e.Key != Key.F2 && e.Key != Key.Return)
            {
                return;
            }
            PCTreeItem selected = TreeView_PendingChanges.SelectedItem as PCTreeItem;
            if(selected == null)
            {
                return;
            }
            if (e.Key == Key.F2)
            {
                // F2 renames only configuration, component and folder nodes. Enter opens a compare
                // only for file change nodes.
                if (selected.Type != PCTreeItemType.CONFIGURATION &&
                    selected.Type != PCTreeItemType.COMPONENT &&
                    selected.Type != PCTreeItemType.FOLDER)
                {
                    return;
                }

                // The item to edit is found from the event's original source, not from the tree's
                // selection.
                TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
                EditNode(treeViewItem);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return)
            {
                // Handled is true only when a compare was opened, so Enter on other nodes keeps
                // routing.
                e.Handled = OpenCompare(selected);
            }
        }

        /// <summary>A double-click on a file change opens its compare, as Enter does.</summary>
        private void OnMouseDoubleClick_OpenEditor(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem clicked = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            PCTreeItem item = clicked == null ? null : clicked.DataContext as PCTreeItem;
            // A double-click off any item, or on a node that is not a file change, leaves the
            // event unhandled.
            e.Handled = item != null && OpenCompare(item);
        }

        /// <summary>
        /// Opens the compare of a file change node in the compare editor or the external tool, as the
        /// options say; false for any other node.
        /// </summary>
        private bool OpenCompare(PCTreeItem selected)
        {
            if (!selected.IsFileChange)
            {
                return false;
            }
            // The compare options decide between the external tool and the built-in editor.
            if(OpenCompareEditor.Options.UseExternalEditor)
            {
                new OpenInExternalCompareToolHandler(this).ExecuteCommandExplicitly(selected);
            }
            else
            {
                new OpenInCompareEditorHandler(this).ExecuteCommandExplicitly(selected);
            }
            return true;
        }

        /// <summary>
        /// Expands ancestors from the top down, and leaves the node itself as it is. For a file
        /// under component, configuration and root: the recursion climbs to root, whose Parent is
        /// null; then the root is expanded, then the configuration, then the component.
        /// </summary>
        public void ExpandUpToNode(PCTreeItem node)
        {
            if (node.Parent == null)
            {
                return;
            }
            PCTreeItem parent = node.Parent;
            ExpandUpToNode(parent);
            if (!parent.Expanded)
            {
                parent.Expanded = true;
            }
        }

        public override List<PCTreeItem> GetSelectedItems()
        {
            List<PCTreeItem> items = new List<PCTreeItem>();

            // Selected objects that are not PCTreeItem are skipped.
            foreach (object selectedItem in TreeView_PendingChanges.GetSelectedItems())
            {
                PCTreeItem treeItem = selectedItem as PCTreeItem;
                if(treeItem != null)
                {
                    items.Add(treeItem);
                }
            }
            return items;
        }

        /// <summary>
        /// Returns list of visible nodes but not root node
        /// </summary>
        /// <returns></returns>
        public override List<PCTreeItem> GetVisibleNodes()
        {
            List<PCTreeItem> visibleItems = new List<PCTreeItem>();

            // Root element entries are left out of the result.
            foreach (PCTreeItem item in ViewDataContext)
            {
                if (item.Type != PCTreeItemType.RootElement)
                {
                    visibleItems.Add(item);
                }
            }
            return visibleItems;
        }

        /// <summary>
        /// These filter menu handlers pass straight to the base class and ignore their arguments.
        /// </summary>
        private void FullViewSelected(object sender, RoutedEventArgs e)
        {
            base.FullViewSelected();
        }

        private void ShowOutgoingSelected(object sender, RoutedEventArgs e)
        {
            base.ShowOutgoingSelected();
        }

        private void ShowIncomingSelected(object sender, RoutedEventArgs e)
        {
            base.ShowIncomingSelected();
        }

        private void ShowSuspendedSelected(object sender, RoutedEventArgs e)
        {
            base.ShowSuspendedSelected();
        }

        public override string GetSearchText()
        {
            return Search_TextBox.Text;
        }

        /// <summary>
        /// Stepping through three results from index 0: the first Next moves to 1 and enables Prev,
        /// and the second moves to 2, where 3 equals 2 + 1, so Next is disabled. With a single
        /// result, Next is disabled without moving. With null results the event is not handled.
        /// </summary>
        private void OnFindNext_Button(object sender, RoutedEventArgs e)
        {
            if (searchResult == null)
            {
                return;
            }
            if (searchResult.Count == 1)
            {
                this.Button_Find_Next.IsEnabled = false;
                e.Handled = true;
                return;
            }
            // Pre-increment moves the index before it is used, so the new item is selected,
            // revealed and scrolled to.
            searchResult[++currentIndexOfSearchResult].Selected = true;
            ExpandUpToNode(searchResult[currentIndexOfSearchResult]);

            // When no container is returned for the item, no scroll is done.
            TreeViewItem item = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, searchResult[currentIndexOfSearchResult]);
            if (item != null)
            {
                item.BringIntoView();
            }
            this.Button_Find_Prev.IsEnabled = true;
            if ((searchResult.Count) == (currentIndexOfSearchResult + 1))
            {
                this.Button_Find_Next.IsEnabled = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors Find Next: moving from index 2 to 1 enables Next, and reaching 0 disables Prev.
        /// </summary>
        private void OnFindPrev_Button(object sender, RoutedEventArgs e)
        {
            if (searchResult == null)
            {
                return;
            }
            searchResult[--currentIndexOfSearchResult].Selected = true;
            ExpandUpToNode(searchResult[currentIndexOfSearchResult]);

            TreeViewItem item = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, searchResult[currentIndexOfSearchResult]);
            if (item != null)
            {
                item.BringIntoView();
            }
            this.Button_Find_Next.IsEnabled = true;
            if (currentIndexOfSearchResult == 0)
            {
                this.Button_Find_Prev.IsEnabled = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Resets the search state to nothing found (index -1) with both buttons disabled and
        /// generic tooltips, and deselects every selected node. The search text is reset only when
        /// asked, and the load handler always asks.
        /// </summary>
        protected override void ClearSearchResult(bool clearSearchText)
        {
            searchResult = null;
            currentIndexOfSearchResult = -1;

            if (clearSearchText)
            {
                SearchInputText = PendingChangesConstants.SearchFiles_TextBox_InitialInput;
            }
            this.Button_Find_Next.ToolTip = FilesystemUIResources.SearchFiles_GoToNext;
            this.Button_Find_Prev.ToolTip = FilesystemUIResources.SearchFiles_GoToPrevious;

            this.Button_Find_Next.IsEnabled = false;
            this.Button_Find_Prev.IsEnabled = false;

            foreach (PCTreeItem item in GetSelectedItems())
            {
                item.Selected = false;
            }
        }

        /// <summary>
        /// A null or empty result is stored as given, and nothing is selected. Otherwise the first
        /// hit becomes current at index 0 and is selected, revealed and scrolled to. Find Prev is
        /// not enabled here because index 0 has no previous hit, and Find Next and the
        /// term-specific tooltips are set only when there is more than one hit.
        /// </summary>
        protected override void LoadSearchResult(string searchText, List<PCTreeItem> result)
        {
            this.searchResult = result;
            if (result != null && result.Count > 0)
            {
                this.currentIndexOfSearchResult = 0;
                result[0].Selected = true;
                ExpandUpToNode(result[0]);

                TreeViewItem item = CustomTreeView.ContainerFromItem(TreeView_PendingChanges, result[0]);
                if (item != null)
                {
                    item.BringIntoView();
                }
                if (result.Count > 1)
                {
                    this.Button_Find_Next.IsEnabled = true;

                    this.Button_Find_Next.ToolTip = string.Format(FilesystemUIResources.SearchFiles_GoToNextOccurenceOf, searchText);
                    this.Button_Find_Prev.ToolTip = string.Format(FilesystemUIResources.SearchFiles_GoToPreviousOccurenceOf, searchText);
                }
            }
        }

        private void SolutionBuildDone(object sender, BuildEventArgs e)
        {
            // The same preference check as in ShowPendingChanges, applied after every solution
            // build.
            if (ScmPreferences.Instance.DecoratePCWithBuildErrors)
            {
                DecorateBuildErrors();
            }
        }

        /// <summary>
        /// Does nothing while the tree has no roots; otherwise it passes the file paths that the
        /// build output reports as having errors to DecorateBuildErrors over the current roots.
        /// </summary>
        public void DecorateBuildErrors()
        {
            if (this.treeItemRoots.Count == 0)
            {
                return;
            }
            DecorateBuildErrors derater = new DecorateBuildErrors(this, SolutionBuildOutputUtil.GetFilePathsWithErrors(10), treeItemRoots);
            derater.Deorate();
        }

        public void ClearBuildErrors()
        {
            if (this.treeItemRoots.Count == 0)
            {
                return;
            }
            // Built with no file paths, since clearing only removes existing decorations.
            DecorateBuildErrors derater = new DecorateBuildErrors(this, null, treeItemRoots);
            derater.Clear();
        }

        // To be used to refresh the pending changes view incase user toggles the following preferences.
        // 1. per change change set or per flow target repreenting change in the changeset.
        // 2. show build errors, this should only cause certain changes to nodes instead of full refresh.
        private void ScmPreferencesChanged(object sender, ScmPreferencesEventArgs e)
        {
            // Toggling build-error decoration only adds or clears decorations. Per-flow-target
            // display and the incoming and outgoing event filters rebuild the whole view. The
            // refresh-scope preference updates only the refresh button, and any other preference
            // type is ignored.
            if (e.PreferenceType == ScmPreferenceType.DECORATE_BUILD_ERRORS_IN_PC)
            {
                if (e.Value)
                {
                    DecorateBuildErrors();
                }
                else
                {
                    ClearBuildErrors();
                }
            }
            else if(e.PreferenceType == ScmPreferenceType.DisplayChangeSetsPerFlowTarget ||
              e.PreferenceType == ScmPreferenceType.FilterOutgoingEvents || e.PreferenceType == ScmPreferenceType.FilterIncomingEvents)
            {
                RefreshView();
            }
            else if(e.PreferenceType == ScmPreferenceType.REFRESH_SANDBOX_AND_REMOTE_CHANGES_IN_PC)
            {
                this.SetRefreshButtonPreference();
            }
            else if (e.PreferenceType == ScmPreferenceType.MAX_CANGES_IN_CHANGESET)
            {
                // The new maximum is read from the preferences, not from the event.
                SetMaxChangesInChangesetFilter(ScmPreferences.Instance.MaxChangesInChangeset);
            }
        }

        public override void SetDataContext(PCTreeItem dataContext)
        {
            // The parameter is ignored; the tree is always bound to ViewDataContext.
            this.TreeView_PendingChanges.DataContext = this.ViewDataContext;
        }

        private void FocusTree(object sender, MouseEventArgs e){
            // Focus is moved only when the tree is visible, since it is hidden while the
            // information page is shown.
            if(this.TreeView_PendingChanges != null && TreeView_PendingChanges.IsVisible){
                this.TreeView_PendingChanges.Focus();
            }
        }
    }

}
