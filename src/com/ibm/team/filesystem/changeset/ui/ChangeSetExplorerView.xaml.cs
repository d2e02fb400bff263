/*
 * Hosts the change set explorer: a toolbar stays in grid row 0 while row 1 holds either a message
 * page or the change set page. ShowChangeSets takes an input config, shows the message page and
 * runs WorkerRun through a blocking OperationRunner. WorkerRun releases the server-side explorer
 * data of the previous input and builds a new RawChangeSetDataProvider, and WorkerCompleted keeps
 * it and picks the page; then the caption is raised through CaptionSet and the change set page
 * loads the results. A single viewUnderProcessing flag makes filtering, page switches and sync
 * refreshes back off while work runs. Sync and read-access events queue Reset on the dispatcher,
 * which reruns ShowChangeSets with the last config.
 */
using com.ibm.team.filesystem.ui.commands;
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.foundation.core;
using System.Collections.Generic;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.changeset.data;
using System.Threading;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Interaction logic for ChangeSetExplorerView.xaml
    /// </summary>
    public partial class ChangeSetExplorerView : UserControl, IChangeSetFilterProvider
    {
        #region Fields

        /// <summary>
        /// Built once in the constructor and reused; the toolbar stays in row 0, and
        /// SetActiveViewPage swaps the initial page and the change view in and out of row 1.
        /// </summary>
        readonly ChangeSetViewInitialPage initialPage;
        readonly ChangeSetToolBarPage toolBarPage;
        readonly ChangeSetChangeView changeSetChangeView;
        /// <summary>
        /// Backing text for the caption suffix; it is only written through CEInputString, which
        /// cuts it to one line.
        /// </summary>
        private string comment;
        /// <summary>
        /// Set during WorkerRun from the input's name and by updateInputString; GetCaption appends
        /// it to the window title.
        /// </summary>
        private string CEInputString
        {
            set
            {
                comment = LabelUtil.TruncateToSingleLine(value);
            }
            get
            {
                return comment;
            }
        }


        /// <summary>
        /// Kept so SetActiveViewPage can remove the current page from the grid before adding the
        /// next one.
        /// </summary>
        UserControl activeViewPage;
        String activeViewPageId;
        /// <summary>
        /// Last config passed to ShowChangeSets; it is stored before the worker runs, so Reset
        /// retries the same input even after a failed or cancelled run.
        /// </summary>
        ChangeSetConfigInput currentChangeSetConfig;
        /// <summary>
        /// Provider for the shown input: null until a run succeeds, and cleared by WorkerCompleted
        /// at the start of each completion. DeallocateCE uses its InputUUID to release the previous
        /// input.
        /// </summary>
        RawChangeSetDataProvider rawDataProvider;
        /// <summary>
        /// A plain bool rather than a counter: whichever call to ViewUnderProcessing comes last
        /// wins, and it is not guarded by the lock.
        /// </summary>
        bool viewUnderProcessing;

        #endregion

        #region Constructors

        public ChangeSetExplorerView()
        {
            // Must run first; the grid and toolbar controls used below are created from the XAML.
            InitializeComponent();

            changeSetChangeView = new ChangeSetChangeView(this);

            toolBarPage = new ChangeSetToolBarPage(this);// This should be called before.
            // Filter and save controls start disabled; SetActiveViewPage enables them when the
            // change set page becomes active.
            toolBarPage.DisableFilteControls();
            toolBarPage.DisableMenuItems();
            // The save item sits on the toolbar but needs the current provider's InputUUID, so its
            // click is handled here.
            toolBarPage.m_SaveChangeLogMenuItem.Click += new System.Windows.RoutedEventHandler(m_SaveChangeLogMenuItem_Click);
            initialPage = new ChangeSetViewInitialPage(this, ChangeSetExplorerResources.NoChangeSetsToDisplay);

            currentChangeSetConfig = null;
            viewUnderProcessing = false;
            AddBindings();

            changeSetExplorerViewGrid.Children.Add(toolBarPage);
            Grid.SetRow(toolBarPage, 0);
            // Starts on the message page with the no-change-sets text.
            SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);

            // Hooked after the first SetActiveViewPage, so the startup switch raises no event to
            // this handler.
            ActivePageChanged += delegate
            {
                // Makes WPF re-query CanExecute for bound commands, so toolbar command states are
                // re-evaluated after each page change.
                CommandManager.InvalidateRequerySuggested();
            };

            // Both mediators are shared instances; SyncViewEventFired drops this subscription
            // while a refresh is queued and Reset adds it back.
            SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
            ReadAccessEventsMediator.DefaultInstance.OnReadAccessPermissionChanged += new EventHandler(RefreshOnReadAccessPermissionChanged);
        }

        #endregion

        #region IChangeSetFilterProvider Members

        /// <summary>
        /// Filters only when idle and when the change set page is showing; a null filterText comes
        /// from UnApplyFilter. Errors are logged and not rethrown.
        /// </summary>
        public void ApplyFilter(string filterText)
        {
            try
            {
                if (!IsSafeToSwitchOrRefresh())
                    return;

                // Only ChangeSet View will support filter
                if (GetActivePageID() != null && GetActivePageID().Equals(ChangeSetPageRegistry.CHANGESET_VIEW))
                {
                    // Marks the view busy so sync refreshes and page switches back off while
                    // filtering.
                    ViewUnderProcessing(true);
                    changeSetChangeView.FilterChangeSets(filterText);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error applying filter in Change Explorer view");
                RTCTrace.Exception(e);
            }
            finally
            {
                ViewUnderProcessing(false);
            }
        }

        public void UnApplyFilter()
        {
            // Passes null through the same busy and page checks as a real filter.
            ApplyFilter(null);
        }

        #endregion

        #region SyncEventHandler

        /// <summary>
        /// Static, so one lock is shared by every explorer view instance.
        /// </summary>
        private static readonly object lockInstance = new object();
        void SyncViewEventFired(Object o, SyncEventsMediator.SyncViewEventArgs e)
        {
            lock (lockInstance)
            {
                // Refreshes only when a provider exists, the event's CFA differs from the one the
                // provider works on, and the view is idle.
                if (rawDataProvider != null && !e.CFA.Equals(rawDataProvider.CurrentWorkingCFA) && IsSafeToSwitchOrRefresh())
                {
                    // Disallow further sync event handling while a refresh is in progress
                    SyncEventsMediator.DefaultInstance.SyncViewEvent -= new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);

                    Dispatcher dispatcher = this.Dispatcher;
                    // Reset is queued at Background priority on the control's dispatcher, so it
                    // runs on the UI thread after pending input and rendering work.
                    dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate()
                    {
                        Reset();
                    });
                }
            }
        }

        /**
        * This gets fired when read access has been granted/revoked for a stream.
        * We must refresh the entire view, forcing it to ask for its content again.
        */
        void RefreshOnReadAccessPermissionChanged(object sender, EventArgs e)
        {
            // Unlike the sync handler, this checks neither the busy flag nor the provider, so
            // every permission change queues a Reset.
            Dispatcher dispatcher = this.Dispatcher;
            dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate()
            {
                Reset();
            });
        }



        #endregion

        /// <summary>
        /// Reruns ShowChangeSets with the stored config; a null config just shows the message page.
        /// </summary>
        private void Reset()
        {
            try
            {
                ShowChangeSets(GetCurrentInputConfig());
            }
            catch (System.Exception e)
            {
				// A failed refresh is reported and the view falls back to the message page.
				ExceptionHandler.HandleException(this, ChangeSetExplorerResources.ExploreChangeSets, ChangeSetExplorerResources.ProblemRefreshChangeSets, e);
                SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);
            }
            finally
            {
                // Remove then add leaves exactly one subscription: if SyncViewEventFired already
                // unsubscribed, the removal is a no-op and the add restores it; otherwise the pair
                // replaces the existing one. Removal by a new delegate works because delegates
                // compare equal by target and method.
                SyncEventsMediator.DefaultInstance.SyncViewEvent -= new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
                SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
                ViewUnderProcessing(false);
            }
        }

        /// <summary>
        /// Bindings sit on the grid, which also holds the toolbar, so routed commands from its
        /// refresh, expand and collapse buttons bubble up to these handlers.
        /// </summary>
        private void AddBindings()
        {
            changeSetExplorerViewGrid.CommandBindings.Add(new RefreshViewHandler(this).CreateBinding());
            changeSetExplorerViewGrid.CommandBindings.Add(new ExpandViewToolBarButtonHandler(this).CreateBinding());
            changeSetExplorerViewGrid.CommandBindings.Add(new CollapseViewHandler(this).CreateBinding());
            changeSetExplorerViewGrid.CommandBindings.Add(new ShowChangeSetChangeViewHandler(this).CreateBinding());
        }

        #region Getters

        public ChangeSetConfigInput GetCurrentInputConfig()
        {
            return currentChangeSetConfig;
        }

        public RawChangeSetDataProvider GetCurrentDataProvider()
        {
            return rawDataProvider;
        }

        public String GetActivePageID()
        {
            return activeViewPageId;
        }

        #endregion

        /// <summary>
        /// Any id other than CHANGESET_VIEW shows the message page. Going there resets the filter
        /// box to its placeholder, disables filter and save controls, and resets the message to the
        /// no-change-sets text each time.
        /// </summary>
        public void SetActiveViewPage(String pageId)
        {
            if (activeViewPage != null)
                changeSetExplorerViewGrid.Children.Remove(activeViewPage);

            if (pageId == ChangeSetPageRegistry.CHANGESET_VIEW)
            {
                toolBarPage.EnableFilterContols();
                toolBarPage.EnableMenuItems();
                activeViewPage = changeSetChangeView;                
            }
            else // initial
            {
                toolBarPage.DisableFilteControls();
                toolBarPage.DisableMenuItems();
                activeViewPage = initialPage;
                initialPage.SetMessage(ChangeSetExplorerResources.NoChangeSetsToDisplay);
            }

            activeViewPageId = pageId;
            changeSetExplorerViewGrid.Children.Add(activeViewPage);              
            Grid.SetRow(activeViewPage, 1); 
           
            // Raised after the new page is in the grid; the constructor's handler re-queries
            // commands.
            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, new EventArgs());
            }
        }

        public event EventHandler ActivePageChanged;

        /// <summary>
        /// Does nothing when there are no ids, no repository or no view; otherwise hands off to
        /// BaseHandler with the literal "workspace".
        /// </summary>
        public static void ShowChangeSets(string[] changeSetIds, string repositoryURI, string workspaceId, ChangeSetExplorerView view)
        {
            if (changeSetIds == null || changeSetIds.Length == 0 || String.IsNullOrEmpty(repositoryURI) || view == null)
                return;

            BaseHandler.ShowChangeSets(repositoryURI, workspaceId, changeSetIds, view, "workspace");
        }        

        public event EventHandler<CaptionArgs> CaptionSet;
        
        /// <summary>
        /// Shows the message page first so the old change set page leaves the grid while loading.
        /// The runner is marked blocking, and the lines after Run read rawDataProvider as
        /// WorkerCompleted left it: non-null only after a successful run.
        /// </summary>
        public void ShowChangeSets(ChangeSetConfigInput newInputConfig)
        {
            try
            {
                ViewUnderProcessing(true);
                //set the initial page
                SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);
                // A null config leaves the message page up and keeps the previous
                // currentChangeSetConfig; the finally block still clears the busy flag.
                if (newInputConfig == null)
                    return;
                // WorkerCompleted resets the cursor on its cancel, error and empty-result paths.
                this.Cursor = Cursors.Wait;
                currentChangeSetConfig = newInputConfig;

                // Replaces the no-change-sets text while the worker runs.
                initialPage.SetMessage(ChangeSetExplorerResources.InitializingExplorerMsg);

                OperationRunner<ChangeSetConfigInput, RawChangeSetDataProvider> runner = new OperationRunner<ChangeSetConfigInput, RawChangeSetDataProvider>(
                    ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, ChangeSetExplorerResources.InitializingExplorer));

                runner.IsBlocking = true;

                runner.Run(
                        new OperationRunner<ChangeSetConfigInput, RawChangeSetDataProvider>.RunWithProgress(WorkerRun),
                        newInputConfig, // input data
                        new OperationRunner<ChangeSetConfigInput, RawChangeSetDataProvider>.RunCompleted(WorkerCompleted)
                    );

                if (rawDataProvider != null)
                {
                    if (CaptionSet != null)
                    {
                        // The caption uses CEInputString as set by GetRawDataProvider during this
                        // run.
                        CaptionSet(this, new CaptionArgs(GetCaption(CEInputString)));
                    }
                    changeSetChangeView.LoadResults(this, rawDataProvider);
                }
            }
            finally
            {
                ViewUnderProcessing(false);
            }
        }

        /// <summary>
        /// With a title of "Explorer" and input "main" this gives "Explorer - main"; with null or
        /// empty input it is the title alone.
        /// </summary>
        private static string GetCaption(string input)
        { 
            if (!String.IsNullOrEmpty(input)) 
            {
                return String.Format("{0} - {1}", ChangeSetExplorerResources.ToolWindowTitle, input);
            }
            else
            {
                return String.Format(ChangeSetExplorerResources.ToolWindowTitle);
            }
        }

        /// <summary>
        /// Appends the no-changes text to the normal caption, e.g. "Explorer - main" becomes
        /// "Explorer - main - " followed by that text.
        /// </summary>
        public void updateNoChangesCaption()
        {
            string caption = GetCaption(CEInputString);
            string newCaption = String.Format("{0} - {1}", caption, ChangeSetExplorerResources.NoChanges);
            CaptionSet(this, new CaptionArgs(newCaption));
        }

        /// <summary>
        /// The 100 work units split evenly: 50 to release the previous input's explorer data, 50 to
        /// build the new provider, which becomes the result handed to WorkerCompleted.
        /// </summary>
        private RawChangeSetDataProvider WorkerRun(ChangeSetConfigInput input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.InitializingExplorer, 100);
            try
            {
                DeallocateCE(new SubProgressMonitor(monitor, 50));
                return GetRawDataProvider(input, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                // Runs even when releasing or building throws, so the progress display always
                // ends.
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs on the UI thread before ShowChangeSets goes on: keeps the new provider (the old
        /// input was released by WorkerRun, so a failed or cancelled run leaves none) and shows
        /// the change set page, or the initial page when there is nothing to show.
        /// </summary>
        private void WorkerCompleted(ChangeSetConfigInput input, RawChangeSetDataProvider result, bool isCancelled, Exception error)
        {
            rawDataProvider = null;
            if (isCancelled)
            {
                this.Cursor = null;
                return;
            }
            if (error != null)
            {
                this.Cursor = null;
                SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);
                ExceptionHandler.HandleException(this, ChangeSetExplorerResources.ExploreChangeSets, ChangeSetExplorerResources.ErrorOpenChangesets, error);
                return;
            }
            if (result == null || String.IsNullOrEmpty(result.InputUUID))
            {
                this.Cursor = null;
                SetActiveViewPage(ChangeSetPageRegistry.INITIAL_PAGE);
                return;
            }
            rawDataProvider = result;
            SetActiveViewPage(ChangeSetPageRegistry.CHANGESET_VIEW);
        }

        public void ViewUnderProcessing(bool enable)
        {
             viewUnderProcessing = enable;
        }

        /// <summary>
        /// True when no ShowChangeSets or ApplyFilter work is marked in progress; callers skip
        /// their action rather than wait.
        /// </summary>
        public bool IsSafeToSwitchOrRefresh()
        {
             return !viewUnderProcessing;
        }

        /// <summary>
        /// Only CHANGESET_VIEW does anything: it re-enables toolbar controls and reloads the
        /// existing provider's results. activeViewPageId is not changed here, and other ids are
        /// ignored.
        /// </summary>
        public void SwitchView(string pageId)
        {
            if (!IsSafeToSwitchOrRefresh())
                return;

            if (pageId == ChangeSetPageRegistry.CHANGESET_VIEW)
            {
                toolBarPage.EnableFilterContols();
                toolBarPage.EnableMenuItems();
                this.Cursor = Cursors.Wait;
                changeSetChangeView.LoadResults(this, rawDataProvider, false);                
            }
        }

        public void ExpandView()
        {
            changeSetChangeView.ExpandView(true);
        }

        public void CollapseView()
        {
            changeSetChangeView.CollapseView();
        }
       
        private void m_SaveChangeLogMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // SetActiveViewPage enables this item for the change set page, which WorkerCompleted
            // shows right after storing the provider.
            ChangeLogUtils.SaveChangeLog(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, ChangeSetExplorerResources.SaveChangeLog), this.rawDataProvider.InputUUID);
        }

        /// <summary>
        /// Builds the provider for the new input and looks up its display name. The 150 units are
        /// 50 for setting up the explorer input, 50 for the client and 50 for the name lookup. A
        /// missing context A or B passes null for both its id and type. The local rawDataProvider
        /// hides the field, so the field is only set later by WorkerCompleted.
        /// </summary>
        private RawChangeSetDataProvider GetRawDataProvider(ChangeSetConfigInput newInputConfig, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ToolWindowTitle, 150);
                RawChangeSetDataProvider rawDataProvider = new RawChangeSetDataProvider(
                    newInputConfig.ComponentID,
                    GetInputIUUID(newInputConfig, new SubProgressMonitor(monitor, 50)),
                    newInputConfig.RepositoryURL,
                    newInputConfig.IsInComing,
                    newInputConfig.Mode,
                    newInputConfig.ContextA != null ? newInputConfig.ContextA.itemId : null,
                    newInputConfig.ContextA != null ? newInputConfig.ContextA.type : null,
                    newInputConfig.ContextB != null ? newInputConfig.ContextB.itemId : null,
                    newInputConfig.ContextB != null ? newInputConfig.ContextB.type : null,
                    newInputConfig.ComponentContainerItemIdA,
                    newInputConfig.ComponentContainerItemIdB,
                    newInputConfig.OnlyInGroupNameA,
                    newInputConfig.OnlyInGroupNameB,
                    newInputConfig.ContextID,
                    newInputConfig.ContextIDType,
                    newInputConfig.WorkspaceStreamContextID);
                
                CEInputString = ChangeSetExplorerUtil.GetInputName(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), rawDataProvider.InputUUID, new SubProgressMonitor(monitor, 50));

                return rawDataProvider;

            }
            finally 
            {
                monitor.Done();
            }
        }
        /**
         * Will set up CE queries based on the given input.
         * Returns the CE input UUID, or NULL if the input wasn't valid.
         */
        private static string GetInputIUUID(ChangeSetConfigInput newInputConfig, IProgressMonitor monitor)
        {
            string result = null;
            if (newInputConfig.Mode == ChangeSetConfigInput.OpenMode.WORKSPACE || newInputConfig.Mode == ChangeSetConfigInput.OpenMode.STREAM_CONTEXT)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SettingUpCEforOpen, 50);
                result = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), newInputConfig.RepositoryURL, newInputConfig.ChangeSetIDs, monitor);
            }
            else if (newInputConfig.Mode == ChangeSetConfigInput.OpenMode.COMPARE)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SettingUpCEforCompare, 50);
                
                result = ChangeSetExplorerUtil.SetupForCompare(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), newInputConfig.ContextA, newInputConfig.ContextB, newInputConfig.ComponentID, newInputConfig.ComponentIDs, monitor);
            }
            return result;
        }

        /**
         * Deallocates resources saved for current CE Input before getting the view ready for new input.
         */

        private void DeallocateCE(IProgressMonitor monitor)
        {
            // Half the work fetches the client and half releases the input; with no current
            // provider nothing is released.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ToolWindowTitle, 100);
            try
            {
                if (this.rawDataProvider != null)
                {
                    String currentInputIUUID = rawDataProvider.InputUUID;

                    ChangeSetExplorerUtil.DeallocateCE(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), currentInputIUUID, new SubProgressMonitor(monitor, 50));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        internal void updateInputString(string changeSetComment)
        {
            // Only updates the stored text; the new caption appears the next time GetCaption runs.
            CEInputString = changeSetComment;
        }

    }

    /// <summary>
    /// Carries the caption text raised through CaptionSet; the text is fixed at construction.
    /// </summary>
    public class CaptionArgs : EventArgs
    {
        private string input;

        public CaptionArgs(string input)
        {
            this.input = input;
        }
        public string Input
        {
            get { return input; }
        }
    }
}
