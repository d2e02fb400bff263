using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using com.ibm.team.build.resources;
using com.ibm.team.build.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui.editors.buildresult
{
    internal partial class ActivitiesTab : BuildEditorContributionTab
    {
        /// <summary>
        /// Held by the background fetch so that two Initialize calls on the same tab never run
        /// SetActivitiesTabData at the same time.
        /// </summary>
        private readonly object _fetchLockObj = new object();
        /// <summary>
        /// Taken on the UI thread while the data context is swapped, separate from the fetch lock
        /// so a running fetch never blocks the update.
        /// </summary>
        private readonly object _updateLockObj = new object();

        /// <summary>
        /// The copy context menu is built here and not in XAML, so that its header comes from the
        /// resource strings.
        /// </summary>
        public ActivitiesTab(BuildResultEditorData be_data)
            : base(BuildUIResources.ActivitiesTab, be_data)
        {
            InitializeComponent();
            
            // Add ContextMenu
            ContextMenu lContextMenu = ActivitiesListView.ContextMenu = new ContextMenu();
            MenuItem copyMenu = new MenuItem();
            copyMenu.Header = BuildUIResources.Copy_Menu;
            copyMenu.Click += OnCopyClicked;
            lContextMenu.Items.Add(copyMenu);
        }
        
        #region Public Methods

        /// <summary>
        /// Shows a pending header and disables the tab, then fetches activities on a background
        /// job; the tab is enabled again when the fetch ends, also on cancel or error.
        /// </summary>
        public override void Initialize()
        {
            // set tab as disabled until the activity data is fetched
            string tabid = BuildUIResources.BuildPending + "..." + BuildUIResources.ActivitiesTab;
            BeData.GetController().SetTabItemHeader(BuildUIResources.ActivitiesTab, tabid);
            DisableTab();

            // start the background job for activity collection
            OperationRunner<ActivitiesTab, object> opRunner =
                new OperationRunner<ActivitiesTab, object>(new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.FetchingActivities));

            opRunner.Run(
                delegate(ActivitiesTab tab, IProgressMonitor monitor)
                {
                    try
                    {
                        lock (tab._fetchLockObj)
                        {
                            ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingActivities, 100);
                            // The whole 100 units of work go to the sub monitor, so progress is
                            // reported by the data fetch itself.
                            tab.BeData.SetActivitiesTabData(tab.Dispatcher, new SubProgressMonitor(monitor, 100));
                            return null;
                        }
                    }
                    finally
                    {
                        // Done is called even when the fetch throws, so the status bar progress
                        // never stays open.
                        monitor.Done();
                    }
                },
                this,
                FinishActivitiesDataFetch);
        }

        private void FinishActivitiesDataFetch(ActivitiesTab tab, object nullObj, bool isCanceled, Exception exception)
        {
            // On cancel or failure the exception is traced; the header and tab are still restored
            // below, only the data context is not set.
            if (exception != null) { RTCTrace.Exception(exception); }
            if ((this.BeData == null) || (tab == null)) { return; }

            try
            {
                // The completion may arrive off the UI thread, so the header and data context are
                // changed through the dispatcher.
                tab.Dispatcher.BeginInvoke (DispatcherPriority.DataBind, (ThreadStart)delegate()
                {
                    lock (tab._updateLockObj)
                    {
                        // disable the tab while we change the data context
                        DisableTab();
                        
                        // Set before the header is restored, while the tab is still disabled.
                        _displayTab = true;
                        BeData.GetController().SetTabItemHeader(BuildUIResources.ActivitiesTab, BuildUIResources.ActivitiesTab);

                        if (!isCanceled && exception == null) { this.DataContext = BeData.BrActivityViewObject; }
                        EnableTab();
                    }
                });
            }
            catch (Exception e) { RTCTrace.Exception(e); }
        }

        // Copy command description and ID to clipboard as tab separated text
        public void OnCopyClicked(Object e, RoutedEventArgs evt)
        {
            try
            {
                // Exceptions are traced and not rethrown, so a clipboard failure never escapes the
                // menu click.
                if (evt.Source == null) return;
                if (ActivitiesListView.SelectedItems == null) return;
                ClipboardUtils.CopyToClipboardAsText(
                        BuildActivityViewObject.getCopyStrings(ActivitiesListView.SelectedItems));
            }
            catch (Exception ex) { RTCTrace.Exception(ex); }
        }
        #endregion Public Methods

        #region BuildEditorContributionTab implemenatation

        /// <summary>
        /// Holds no resources of its own, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
            // Do nothing
        }

        public override void DisableTab()
        {
            this.IsEnabled = false;
        }

        public override void EnableTab()
        {
            this.IsEnabled = true;
        }
        #endregion BuildEditorContributionTab implemenatation
    }

}
