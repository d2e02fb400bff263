using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.build.data;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Controls;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for ExternalLinksContribution.xaml
    /// </summary>
    internal partial class ExternalLinksContributionTab: BuildEditorContributionTab
    {
		/// <summary>
        /// the lock for the update data method
        /// </summary>
        private object UpdateLockObj = new Object();

        /// <summary>
        /// the lock for fetching data from eclipse(build)
        /// </summary>
        private object FetchLockObj = new Object();

        /// <summary>
        /// Created once in the constructor and reused, so each completed fetch re-initializes the
        /// same list control instead of adding another one to the grid.
        /// </summary>
        URLListViewControl ctrl;
        /// <summary>
        /// Create a tab item
        /// </summary>
        public ExternalLinksContributionTab(BuildResultEditorData be_data) : base(com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab, be_data)
        {
            this.InitializeComponent();
            ctrl = new URLListViewControl();
            Grid_1.Children.Add(ctrl);
           
        }
        
        public override void Initialize()
        {
            // Set the tab to a wait until we're done
            string tab_header = com.ibm.team.build.resources.BuildUIResources.BuildPending + "..." + 
                com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab;
            // The header shows a pending marker while links load; it is reset to the plain tab
            // name once the fetch result reaches the UI thread.
            BeData.GetController().SetTabItemHeader(com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab, tab_header);
            
            // The tab stays disabled until the dispatched update in FinishExternalLinksFetch
            // re-enables it in its finally block.
            DisableTab();                                 
            

            // Fetch the external links in background
            OperationRunner<ExternalLinksContributionTab, object> op = new OperationRunner<ExternalLinksContributionTab, object>(
                new VsStatusbarProgressViewer(this.Dispatcher, com.ibm.team.build.resources.BuildUIResources.FetchingLinks));

            // Runs on a background thread; only the tab passed as user data is touched here, and
            // the UI is updated later through the dispatcher.
            op.Run(delegate(
                    /*user_data*/ExternalLinksContributionTab tab, 
                    /*monitor*/ com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                {
                    try
                    {
                        // Serializes fetches on this tab, so a second Initialize call waits for
                        // the first fetch to finish filling the shared editor data.
                        lock (tab.FetchLockObj)
                        {
                            ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.build.resources.BuildUIResources.FetchingLinks, 100);
                            // The dispatcher is passed along with the monitor, so the data layer
                            // can marshal its own work to the UI thread.
                            tab.BeData.SetExternalLinksTabData(tab.Dispatcher, new SubProgressMonitor(monitor, 100));
                            return null;
                        }
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, /*tag*/ this, FinishExternalLinksFetch);       
        }

        /// <summary>
        /// After the external links has been fetched
        /// </summary>
        private void FinishExternalLinksFetch(
                /*tag*/ ExternalLinksContributionTab tab, 
                /*nullObj*/ object nullObj, 
                /*isCanceled*/ bool isCanceled, 
                /*exception*/ Exception exception)
        {
            if (isCanceled || (exception != null))
            {
                // A cancelled or failed fetch still restores the header, enables the tab and
                // raises the loading-completed event on the UI thread.
                if (exception != null)
                {
                    RTCTrace.Exception(exception);
                }
                if (BeData != null && tab != null)
                {
                    tab.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new ThreadStart(delegate()
                    {
                        if (BeData == null)
                        {
                            return;
                        }
                        BeData.GetController().SetTabItemHeader(com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab, com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab);
                        EnableTab();
                        BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                    }));
                }
                return;
            }

            // BeData might be disposed already, this could be for any reason
            // which includes but not limited to (1) user cancelled while data was fetching (2) 
            // Canceled assembly
            if (BeData == null || tab == null)
            {
                return;
            }

            // asynchronously update the UI
            tab.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new ThreadStart(delegate()
             {
                 // lock obj is to prevent this code from executing multiple time.
                 lock (tab.UpdateLockObj)
                 {
                     try
                     {
                         // Need to diable this here because we want to notify
                         // the controller that the Tab is not ready yet. The
                         // controller might not load this tab when saving scrap.
                         // This is a hack
                         DisableTab();
                         // The flag is set first so the controller treats the tab as displayable;
                         // it is cleared below when there are no links to show.
                         _displayTab = true;
                         BeData.GetController().SetTabItemHeader(com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab, com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab);

                         // A null view object means no link data was loaded; returning here still
                         // runs the finally block, which enables the tab and raises the completion
                         // event.
                         if (BeData.ExternalLinkViewObject == null)
                         {
                             _displayTab = false;
                             return;
                         }
                         List<URLItem> links_list = BeData.ExternalLinkViewObject.Links;

                         ctrl.Initialize(links_list);
                         
                         BeData.GetController().SetTabItemHeader(com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab, com.ibm.team.build.resources.BuildUIResources.ExternalLinksTab);

                         
                     }
                     catch (Exception e)
                     {
                         RTCTrace.Exception(e);
                     }
                     finally
                     {
                         // clean up.  This is important, if there is any failure in the
                         // above code, the tab should be enabled as long as it should display
                         // something
                         EnableTab();
                         // Raised on every dispatched update, even after an exception or an early
                         // return, so the controller never waits on this tab indefinitely.
                         BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                     }
                 }
             } ));
        }

        /// <summary>
        /// Do anything that should be done when closing this tab
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// disables the entire tab
        /// </summary>
        public override void DisableTab()
        {
            IsEnabled = false;
        }

        /// <summary>
        /// enables the entire tab
        /// </summary>
        public override void EnableTab()
        {
            IsEnabled = true;
        }
    }
}
