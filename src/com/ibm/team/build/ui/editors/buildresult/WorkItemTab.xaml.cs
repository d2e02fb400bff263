/*
 * Shows the work items reported against a build and those included in it, as two URL lists in
 * group boxes. The constructor subscribes to the mediator's AssociatedWorkItemEvent, and Dispose
 * detaches it. When that event names this tab's build, the build result is refetched through an
 * OperationRunner. FinishAssociatedWorkItem then stores it on the dispatcher and calls Initialize
 * to rebuild both lists. Initialize hides the tab when both lists are empty, and always re-enables
 * it and raises the completion event.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for WorkItemTab.xaml
    /// </summary>
    internal partial class WorkItemTab : BuildEditorContributionTab
    {

        private URLListViewControl WorkItemsIncludedCtrl;
        private URLListViewControl WorkItemsReportedCtrl;
        /// <summary>
        /// Kept so Dispose can detach the handler that the constructor attached.
        /// </summary>
        private EventHandler<BuildResultEditorClickEventArgs> AssociatedWorkItemEventHandler;

        /// <summary>
        /// The argument is unused; the event carries the current build result wrapper.
        /// </summary>
        public void AssociateWorkItemClickHandler(object obj)
        {
            BuildsEventMediator.DefaultInstance.RaiseAssociateWorkItemClickEvent(this, new BuildResultEditorClickEventArgs(BeData.GetBuildResultWrapper()));
        }

        /// <summary>
        /// Serializes this tab's refetches of the build result.
        /// </summary>
        private object AssociatedWorkItemFetchLock = new object();
        /// <summary>
        /// Serializes the dispatcher-side store and rebuild.
        /// </summary>
        private object AssociatedWorkItemUpdateLock = new object();

        public WorkItemTab(BuildResultEditorData be_data)
            : base(BuildUIResources.WorkItemsContribName, be_data)
        {
            InitializeComponent();
            // Both list controls are built in code and placed into their group boxes at the end of
            // Initialize.
            WorkItemsIncludedCtrl = new URLListViewControl();
            WorkItemsReportedCtrl = new URLListViewControl();

            AssociatedWorkItemEventHandler = new EventHandler<BuildResultEditorClickEventArgs>(AssociatedWorkItemEvent);
            BuildsEventMediator.DefaultInstance.AssociatedWorkItemEvent += AssociatedWorkItemEventHandler;

            SetInitialGroupBoxVisibility();
        }

        /// <summary>
        /// Both boxes stay collapsed until Initialize finds items for them.
        /// </summary>
        private void SetInitialGroupBoxVisibility()
        {
            WorkItemsReportedGroupBox.Visibility = Visibility.Collapsed;
            WorkItemsInclGroupBox.Visibility = Visibility.Collapsed;
        }

        private void ClearWorkItemControls()
        {
            WorkItemsReportedCtrl.Clear();

            WorkItemsIncludedCtrl.Clear();
        }

        /// <summary>
        /// Associated Work Item Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void AssociatedWorkItemEvent(object sender, BuildResultEditorClickEventArgs args)
        {
            if (args == null || BeData == null)
            {
                return;
            }

            BuildResultWrapper beWrapper = BeData.GetBuildResultWrapper();

            if (args.Wrapper == null || beWrapper == null)
            {
                return;
            }

            // Events for other builds are ignored, because the item ids must match.
            if (!args.Wrapper.ItemId.Equals(beWrapper.ItemId))
            {
                return;
            }

            string pendingHeaderText = BuildUIResources.BuildPending + "..." + BuildUIResources.WorkItemsContribName;
            // Marks the header as pending and disables the tab until FinishAssociatedWorkItem
            // restores them.
            BeData.GetController().SetTabItemHeader(BuildUIResources.WorkItemsContribName, pendingHeaderText);
            DisableTab();

            IProgressViewer viewer = new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.FetchingWorkItems);
            OperationRunner<WorkItemTab, BuildResultWrapper> runner = new OperationRunner<WorkItemTab, BuildResultWrapper>(viewer);
            
            runner.Run(delegate(WorkItemTab tab, IProgressMonitor monitor)
            {
                try
                {
                    // With no tab or dispatcher the result is null, which FinishAssociatedWorkItem
                    // treats like a failure.
                    if (tab == null)
                    {
                        return null;
                    }

                    if (tab.Dispatcher == null)
                    {
                        return null;
                    }

                    // The refetch holds the fetch lock, so overlapping events for this tab do not
                    // refetch at the same time.
                    lock (tab.AssociatedWorkItemFetchLock)
                    {
                        BuildResultWrapper freshBuildResult = tab.BeData.RefetchBuildResultWrapper(monitor);
                        return freshBuildResult;
                    }
                }
                finally
                {
                    // Done runs in finally, so progress ends even when the refetch throws.
                    monitor.Done();
                }
                           
            },
                    this,
                    FinishAssociatedWorkItem);
        }

        /// <summary>
        /// On cancel, error or a null result the tab is re-enabled and its header restored.
        /// </summary>
        private void FinishAssociatedWorkItem(WorkItemTab tab, BuildResultWrapper result, bool isCanceled, Exception exception)
        {
            if (isCanceled || exception != null || result == null)
            {
                tab.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, new System.Threading.ThreadStart(delegate()
                    {
                        if (BeData != null)
                        {
                            BeData.GetController().SetTabItemHeader(BuildUIResources.WorkItemsContribName, BuildUIResources.WorkItemsContribName);
                        }
                        EnableTab();
                    }));
                return;
            }

            // With BeData gone, the fetched result is dropped and the tab is left as it is.
            if (BeData == null || result == null)
            {
                return;
            }

            // The store and rebuild run on the tab's dispatcher at DataBind priority, under the
            // update lock.
            tab.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, new System.Threading.ThreadStart(delegate()
                {
                    lock (tab.AssociatedWorkItemUpdateLock)
                    {
                        try   
                        {
                            BeData.GetController().SetTabItemHeader(BuildUIResources.WorkItemsContribName, BuildUIResources.WorkItemsContribName);
                            BeData.SetWorkItemContributionData(tab.Dispatcher, result);
                            // Initialize re-enables the tab and raises OnTabCompletedLoadingEvent
                            // again after each successful refresh.
                            Initialize();
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Exception(e);
                        }
                    }
                }));
        }

        public override void Initialize()
        {
            try
            {
                DisableTab();
                // _displayTab is reset to true on every call and cleared below only when both
                // lists are empty.
                _displayTab = true;
                ClearWorkItemControls();

                bool urisFound = false;
                bool workItemsReported = false;

                // The reported box is shown only for a non-null list with at least one entry.
                if (BeData.WorkItemReportedViewObj != null && BeData.WorkItemReportedViewObj.WorkItemsList != null && BeData.WorkItemReportedViewObj.WorkItemsList.Count > 0)
                {
                    WorkItemsReportedCtrl.Initialize(this.BeData.WorkItemReportedViewObj.WorkItemsList);
                    WorkItemsReportedGroupBox.Visibility = Visibility.Visible;
                    workItemsReported = true;
                }

                if (BeData.WorkItemIncludedViewObj != null && BeData.WorkItemIncludedViewObj.WorkItemsList != null && BeData.WorkItemIncludedViewObj.WorkItemsList.Count > 0)
                {
                    WorkItemsIncludedCtrl.Initialize(this.BeData.WorkItemIncludedViewObj.WorkItemsList);
                    WorkItemsInclGroupBox.Visibility = Visibility.Visible;
                    urisFound = true;
                }

                // The tab is hidden only when neither list has entries.
                if (!urisFound && !workItemsReported)
                {
                    _displayTab = false;
                }

                // The controls are assigned as content on every call, after their lists are
                // filled.
                WorkItemsReportedGroupBox.Content = WorkItemsReportedCtrl;
                WorkItemsInclGroupBox.Content = WorkItemsIncludedCtrl;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            finally
            {
                // Runs in finally, so the tab is enabled and completion is signaled even when
                // building the lists throws.
                EnableTab();
                BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
            }
        }

        public override void Dispose()
        {
            // Detaches the stored handler from the shared mediator, so a disposed tab no longer
            // reacts to associate events.
            BuildsEventMediator.DefaultInstance.AssociatedWorkItemEvent -= AssociatedWorkItemEventHandler;
        }

        public override void DisableTab()
        {
            this.IsEnabled = false;
        }

        public override void EnableTab()
        {
            this.IsEnabled = true;
        }
    }
}
