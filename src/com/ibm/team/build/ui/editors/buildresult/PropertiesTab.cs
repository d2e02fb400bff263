using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui.editors.buildresult
{
	/// <summary>
	/// Interaction logic for PropertiesTab.xaml
	/// </summary>
    internal partial class PropertiesTab : BuildEditorContributionTab
	{
        /// <summary>
        /// Separate locks keep background fetches apart from each other, and UI updates apart from
        /// each other, without one blocking the other.
        /// </summary>
        private object FetchLockObj = new Object();
        private object UpdateLockObj = new Object();
		/// <summary>
		/// Creates a tab
		/// </summary>
		public PropertiesTab(BuildResultEditorData be_data) : base(com.ibm.team.build.resources.BuildUIResources.PropertiesTab, 
            be_data)
		{
			this.InitializeComponent();

            // The context menu is built in code with a single Copy item that acts on the current
            // selection.
            ContextMenu menu = PropertiesListView.ContextMenu = new ContextMenu();
            MenuItem menuitem = new MenuItem();
            menuitem.Header = com.ibm.team.build.resources.BuildUIResources.Copy_Menu;
            menuitem.Click += new System.Windows.RoutedEventHandler(OnCopyClicked);
            menu.Items.Add(menuitem);

		}

        /// <summary>
        /// Called when we need to initialize this tab with data fetching from
        /// under cover
        /// 
        /// this method initializes the Properties page by setting up the background
        /// thread to collect the properties from the build result item
        /// 
        /// </summary>
        public override void Initialize()
        {
            // Set the tab to a wait until we're done
            string tab_header = com.ibm.team.build.resources.BuildUIResources.BuildPending 
                + "..." +
                com.ibm.team.build.resources.BuildUIResources.PropertiesTab;
            // Shows a pending marker in the header until the fetched data is bound on the UI
            // thread.
            BeData.GetController().SetTabItemHeader(BuildUIResources.PropertiesTab, tab_header);

            DisableTab();

            // Fetch the properties out of the build result item
            OperationRunner<PropertiesTab, object> op = new OperationRunner<PropertiesTab, object>(
                new VsStatusbarProgressViewer(this.Dispatcher, com.ibm.team.build.resources.BuildUIResources.FetchingProperties));

            op.Run(delegate(
                /*tab*/ PropertiesTab tab, 
                /*monitor*/ IProgressMonitor monitor)
                {
                    try
                    {
                        lock (tab.FetchLockObj)
                        {
                            ProgressMonitorUtil.BeginWork(monitor, 
                                com.ibm.team.build.resources.BuildUIResources.FetchingProperties, 100);
                            // Fills the properties on the shared editor data; the fetch lock keeps
                            // overlapping Initialize calls from filling it at the same time.
                            tab.BeData.SetPropertiesTabData(new SubProgressMonitor(monitor, 100));
                            return null;
                        }
                    }
                    finally
                    {
                        // The monitor is marked done even if the fetch throws, so the status bar
                        // progress always ends.
                        monitor.Done();
                    }
                },/*tag*/ this, FinishPropertiesFetch);
        }

        /// <summary>
        /// After the properties has been fetched from the data model
        /// 
        /// post a UI request to build the UI out of the data
        /// </summary>
        private void FinishPropertiesFetch( 
            /*tag*/ PropertiesTab tab, 
            /*nullObj*/ object nullObj, 
            /*isCanceled*/ bool isCanceled, 
            /*exception*/ Exception exception)
        {
            // On cancel or error the exception is traced; the UI update below then only restores
            // the header, enables the tab and raises the loading-completed event.
            if (exception != null)
            {
                RTCTrace.Exception(exception);
            }

            // BeData might be disposed already, this could be for any reason
            // which includes but not limited to (1) user cancelled while data was fetching (2) 
            // Canceled assembly
            if (BeData == null || tab == null)
            {
                return;
            }

            // update the UI
            tab.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new ThreadStart(delegate()
            {
                lock (tab.UpdateLockObj)
                {
                    try
                    {
                        if (isCanceled || (exception != null))
                        {
                            BeData.GetController().SetTabItemHeader(BuildUIResources.PropertiesTab, BuildUIResources.PropertiesTab);
                            return;
                        }
                        // Marks the tab as displayable before binding; a failure while binding
                        // still leaves it enabled through the finally block.
                        _displayTab = true;
                        // Need to disable here because I want to notify the controller
                        // that tab is done with the work.  Controller might not load this tab otherwise
                        // when saving scrap.
                        DisableTab();
                        BeData.GetController().SetTabItemHeader(BuildUIResources.PropertiesTab, BuildUIResources.PropertiesTab);

                        // Binding the view object fills the list through data binding; no items
                        // are added by hand.
                        this.DataContext = BeData.BuildResultPropertyViewObj;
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
                        // Always raised once the dispatched update runs, including after a traced
                        // exception, so the controller learns this tab finished.
                        BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                    }
                }
            }));
        }
        /// <summary>
        /// called when wants to copy the properties to the clipboard in tab format.
        /// </summary>
        public void OnCopyClicked(Object e, RoutedEventArgs evt)
        {
            try
            {
                if (evt.Source == null) { return; }
                // Copies only the selected rows; getCopyStrings formats them as text before they
                // go to the clipboard.
                if (PropertiesListView.SelectedItems == null) { return; }

                ClipboardUtils.CopyToClipboardAsText(BuildPropertyViewObject.getCopyStrings(PropertiesListView.SelectedItems));
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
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
