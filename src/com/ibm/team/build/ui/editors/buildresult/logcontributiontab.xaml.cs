/*
 * Shows a build's log downloads in a tab that hosts a DownloadItemListControl, whose sorter reads
 * the column and direction from two preference keys. After the list view sorts, SaveSortOrder
 * writes the user's choice back to those keys, so later sorts and sessions reuse it. Initialize
 * marks the header as pending, disables the tab and runs a background fetch that stores the log
 * data on BeData. FinishLogsDatFetch then posts the UI update to the dispatcher. That update
 * restores the header, fills the list from LogViewObject.Downloads, enables the tab and raises the
 * completion event.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.build.util;
using System.ComponentModel;

namespace com.ibm.team.build.ui.editors.buildresult {
    using com.ibm.team.build.data;

    /// <summary>
    /// Interaction logic for LogContributionTab.xaml
    /// </summary>
    internal partial class LogContributionTab : BuildEditorContributionTab {

        private DownloadItemListControl ctrl;
        private object UpdateLockObj = new object();
        private object FetchLockObj = new object();

        /// <summary>
        /// Stores the property name and "True" or "False" for ascending; DownloadItemSorter reads
        /// both keys on every comparison and uses IsTrueValue on the order. The method always
        /// returns true.
        /// </summary>
        public static bool SaveSortOrder(SortDescription arg) {
            BuildPreferenceManager.SetPreference(SORT_COLUMN_KEY, arg.PropertyName);
            BuildPreferenceManager.SetPreference(SORT_COLUMN_ORDER_KEY, arg.Direction.Equals(ListSortDirection.Ascending).ToString());
            return true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="be_data"></param>
        public LogContributionTab(BuildResultEditorData be_data)
            : base(BuildUIResources.LogsTab, be_data) {
            InitializeComponent();

            // The sorter gets key names, not values, so it applies whatever preference is stored
            // at the moment Sort runs.
            this.ctrl = new DownloadItemListControl(new DownloadItemSorter(SORT_COLUMN_KEY, SORT_COLUMN_ORDER_KEY));
            // After a header-click sort, this handler persists the chosen column and direction.
            ctrl.DownloadsListView.PostSortHandler = SaveSortOrder;
            this.Grid_1.Children.Add(ctrl);

        }

        public override void Initialize() {
            string updateString = BuildUIResources.BuildPending + "..." + BuildUIResources.LogsTab;
            BeData.GetController().SetTabItemHeader(BuildUIResources.LogsTab, updateString);

            // disable the tab
            DisableTab();

            // The result type is object because the fetch stores its data on BeData instead of
            // returning it; the delegate returns null.
            new OperationRunner<LogContributionTab, object>
                (new VsStatusbarProgressViewer
                (Dispatcher, BuildUIResources.FetchingLogs)).Run(

                // Fetch data
                delegate (LogContributionTab tab,
                     IProgressMonitor monitor) {
                         try {
                             // FetchLockObj keeps fetches on the same tab instance from running at
                             // the same time.
                             lock (tab.FetchLockObj) {
                                 // All 100 units of work are handed to the sub-monitor used by
                                 // SetLogContributorTabData.
                                 ProgressMonitorUtil.BeginWork(monitor,
                                                        BuildUIResources.FetchingLogs,
                                                        100);

                                 tab.BeData.SetLogContributorTabData(tab.Dispatcher,
                                                                 new SubProgressMonitor(monitor, 100));
                             }
                         } finally {
                             // Done runs in finally, so the status bar progress ends even when the
                             // fetch throws.
                             monitor.Done();
                         }
                         return null;
                     },

                 // Passed to the first method
                 this,
                 // Update UI here
                 FinishLogsDatFetch
                 );
        }

        /// <summary>
        /// Like the compile tab, on cancel or error it traces the exception and the UI update only
        /// restores the header, enables the tab and reports loading as complete.
        /// </summary>
        private void FinishLogsDatFetch(LogContributionTab tab,
            object nullObj, bool isCanceled, Exception exception) {
            if (exception != null) {
                RTCTrace.Exception(exception);
            }

            // With no BeData or tab nothing is posted, so the header stays pending and the tab
            // stays disabled.
            if (BeData == null || tab == null) {
                return;
            }

            // The update is marshalled to the tab's UI thread at DataBind priority, because the
            // callback can arrive off that thread.
            tab.Dispatcher.BeginInvoke(
                DispatcherPriority.DataBind,
                new System.Threading.ThreadStart(
                    delegate
                    {
                        lock (tab.UpdateLockObj) {
                            try {
                                if (isCanceled || exception != null) {
                                    BeData.GetController().SetTabItemHeader(BuildUIResources.LogsTab, BuildUIResources.LogsTab);
                                    return;
                                }

                                DisableTab();
                                // The flag stays true only when log data exists; it is cleared
                                // below when LogViewObject is missing.
                                _displayTab = true;

                                // update the tab header
                                BeData.GetController().SetTabItemHeader(BuildUIResources.LogsTab,
                                        BuildUIResources.LogsTab);

                                // fill the downloads list
                                if (BeData.LogViewObject == null) {
                                    _displayTab = false;
                                    return;
                                }

                                // The list is sorted in place by the control's Initialize and then
                                // copied into its bound collection.
                                ctrl.Initialize(BeData.LogViewObject.Downloads);
                                
                            } catch (Exception ex) {
                                RTCTrace.Exception(ex);
                            } finally {
                                EnableTab();
                                // This runs in finally, so every path through the dispatched
                                // delegate, including cancel, error and missing data, reports
                                // loading as complete.
                                BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                            }
                        }
                    }));
        }

        /// <summary>
        /// Called by the controlling editor when the TabItem is 
        /// closed.
        /// Generally, you will want to make sure that you have listeners
        /// to build system model objects that you need to remove.
        /// </summary>
        public override void Dispose() {
        }

        public override void DisableTab() {
            IsEnabled = false;
        }

        public override void EnableTab() {
            IsEnabled = true;
        }

        /// <summary>
        /// Both keys are read by DownloadItemSorter through
        /// BuildPreferenceManager.GetPreferenceValue; changing either string orphans previously
        /// saved preferences.
        /// </summary>
        private static string SORT_COLUMN_KEY = "build.result.logs.artifact.column.sort";
        private static string SORT_COLUMN_ORDER_KEY = "build.result.logs.artifact.coloumn.sort.order.ascending";
    }

}
