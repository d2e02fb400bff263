/*
 * Shows a build's test results in a tree, with a check box that switches between all tests and
 * only failing ones. Initialize builds the data provider, marks the tab header as pending,
 * disables the tab and fetches the test components through an OperationRunner.
 * FinishTestsDataFetch then moves to the dispatcher, stores the data in BeData, decides whether
 * the tab is shown, sets the check box default and fills DisplayItems. Reevaluate reuses the
 * provider's existing root items when the check box changes. A context-menu item raises a
 * create-work-item event for a selected failing test case, except in personal builds.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for TestsContributionTab.xaml
    /// </summary>
    ///
    internal partial class TestsContributionTab : BuildEditorContributionTab
    {
        /// <summary>
        /// Serializes the background fetch in Initialize.
        /// </summary>
        private object FetchLockObj = new object();
        /// <summary>
        /// Serializes the dispatcher-side update in FinishTestsDataFetch.
        /// </summary>
        private object UpdateLockObj = new object();

        /// <summary>
        /// Created in Initialize; Reevaluate and FinishTestsDataFetch both use it, so Initialize
        /// must run before either.
        /// </summary>
        private JUnitTestDataProvider _dataProvider;

        private PendingChildrenComputer _computer;

        /// <summary>
        /// Bound as the DataContext. SetItems refills this one instance rather than replacing it,
        /// so the binding keeps the same collection.
        /// </summary>
        public TreeItems DisplayItems;

        public TestsContributionTab(BuildResultEditorData beData) : base(BuildUIResources.TestsTab, beData)
        {
            InitializeComponent();

           ShowSuccessfulBox.IsChecked = false;
            DisplayItems = new TreeItems();

            // context menu
            ContextMenu menu = TestsTreeView.ContextMenu = new ContextMenu();

            // The only menu item starts disabled; TestTreeView_OnContextMenuOpening enables it
            // only for an eligible selection.
            MenuItem mi = new MenuItem()
            {
                Header = BuildUIResources.CreateNewWorkItem
            };
            mi.Click += OnCreateNewWorkItemClicked;
            mi.IsEnabled = false;
            menu.Items.Add(mi);
        }

        public override void Initialize()
        {
            _computer = new PendingChildrenComputer(Dispatcher);

            _dataProvider = new JUnitTestDataProvider(BeData.GetBuildResultWrapper());

            ShowSuccessfulBox.IsChecked = true;
            _dataProvider.SetFlags(true);

            // Expanding a tree node hands off to the PendingChildrenComputer, which was created
            // with this tab's dispatcher.
            TestsTreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(_computer.OnNodeExpanded));

            // Gives a header such as the pending text, then "...", then the resolved tab name.
            string pendingHeaderText = BuildUIResources.BuildPending+"..."+NLSTags.ResolveTabName(BuildUIResources.TestsTab);
            BeData.GetController().SetTabItemHeader(NLSTags.ResolveTabName(BuildUIResources.TestsTab), pendingHeaderText);
            DisableTab();

            IProgressViewer viewer = new VsStatusbarProgressViewer(this.Dispatcher, BuildUIResources.FetchingTests);
            OperationRunner<TestsContributionTab, List<JUnitTestComponentWrapper>> runner = new OperationRunner<TestsContributionTab, List<JUnitTestComponentWrapper>>(viewer);

            // The worker returns null when BeData is gone. Otherwise it returns the fetched list.
            runner.Run(delegate(TestsContributionTab tab, IProgressMonitor monitor)
            {
                try
                {
                    lock (FetchLockObj)
                    {
                        if (BeData == null)
                        {
                            return null;
                        }

                        return BeData.GetTestContributionData(monitor);
                    }
                }
                finally
                {
                    // Done runs in finally, so the progress viewer is closed even when the fetch
                    // throws.
                    monitor.Done();
                }
            },
                    this,
                    FinishTestsDataFetch);
        }

         /// <summary>
         /// On cancel or error the exception is traced; the header is restored, the tab re-enabled
         /// and OnTabCompletedLoadingEvent raised on the dispatcher thread.
         /// </summary>
         private void FinishTestsDataFetch(TestsContributionTab tab, List<JUnitTestComponentWrapper> testComponentWrappers, bool isCanceled, Exception exception)
        {
            if (exception != null)
            {
                // The exception is traced before the null checks below, so it is logged even when
                // nothing else runs.
                RTCTrace.Exception(exception);
            }

            // With no BeData or tab, nothing more happens: the tab stays disabled and no
            // completion event is raised.
            if (BeData == null || tab == null)
            {
                return;
            }

            // Controls and BeData are updated on the tab's own dispatcher at DataBind priority.
            tab.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, new System.Threading.ThreadStart(delegate()
            {
                lock (UpdateLockObj)
                {
                    try
                    {
                        // Returning inside the try still runs the finally block, so a canceled or
                        // failed fetch also re-enables the tab and raises the completion event.
                        if (isCanceled || exception != null)
                        {
                            BeData.GetController().SetTabItemHeader(BuildUIResources.TestsTab, BuildUIResources.TestsTab);
                            return;
                        }
                        // _displayTab starts true and is set back to false when no test data
                        // arrives or no view object is built.
                        _displayTab = true;
                        DisableTab();
                        BeData.GetController().SetTabItemHeader(BuildUIResources.TestsTab, BuildUIResources.TestsTab);

                        if (testComponentWrappers == null || testComponentWrappers.Count == 0)
                        {
                            _displayTab = false;
                            return;
                        }

                        BeData.SetTestContributorData(tab.Dispatcher, testComponentWrappers);

                        if (BeData.TestsViewObject == null)
                        {
                            _displayTab = false;
                            return;
                        }

                        // Sets the default filter. With any error items the box is unchecked, so
                        // the provider gets false; with none it is checked and the provider gets
                        // true.
                        if (BeData.TestsViewObject.HasErrorItems())
                        {
                            ShowSuccessfulBox.IsChecked = false;
                        }
                        else
                        {
                            ShowSuccessfulBox.IsChecked = true;
                        }

                        // An indeterminate (null) check state is treated as show-successful.
                        _dataProvider.SetFlags(ShowSuccessfulBox.IsChecked != null ? (bool)ShowSuccessfulBox.IsChecked : true);
                        // CreateRootItems builds the provider's root items from the components.
                        // Reevaluate later calls GetRootItems, which relies on this step having
                        // run.
                        List<TreeItem> items = _dataProvider.CreateRootItems(BeData.TestsViewObject.ComponentWrappers);
                        SetItems(items);
                        this.DataContext = DisplayItems;
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Exception(e);
                    }
                    finally
                    {
                        EnableTab();
                        BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                    }
                }
            }));
        }

        /// <summary>
        /// Applies the new flag to the provider and reloads its root items. It does nothing while
        /// DisplayItems is null.
        /// </summary>
        private void Reevaluate(bool showSuccessful)
        {
            if (DisplayItems == null)
            {
                return;
            }

            _dataProvider.SetFlags(showSuccessful);
            List<TreeItem> items = _dataProvider.GetRootItems();
            SetItems(items);
        }

        /// <summary>
        /// A null sequence leaves the current items untouched. Otherwise the collection is emptied
        /// and refilled in order.
        /// </summary>
        private void SetItems(IEnumerable<TreeItem> treeItems)
        {
            if (treeItems == null)
            {
                return;
            }

            DisplayItems.Clear();
            foreach (TreeItem item in treeItems)
            {
                DisplayItems.Add(item);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            Reevaluate(ShowSuccessfulBox.IsChecked.Value);
        }

        public override void Dispose()
        {
        }

        public override void DisableTab()
        {
            this.IsEnabled = false;
        }

        public override void EnableTab()
        {
            this.IsEnabled = true;
        }

        private void OnCreateNewWorkItemClicked(object sender, RoutedEventArgs e)
        {
            // The sender must be a FrameworkElement, or the click is ignored.
            FrameworkElement fe = sender as FrameworkElement;

            if (fe == null)
            {
                return;
            }

            JUnitTestTreeViewItem item = this.TestsTreeView.SelectedItem as JUnitTestTreeViewItem;
            if (item == null)
            {
                return;
            }

            // Repeats the failure check from menu opening, so a selection with no errors or
            // failures raises nothing.
            if (item.ErrorCount <= 0 && item.FailureCount <= 0)
            {
                return;
            }

            string workItemSummaryDefaultText = string.Format(BuildUIResources.TestWorkItemSummary, item.Name);
            StringBuilder defWorkItemTextBldr = new StringBuilder();
            // AppendLine adds a line break after the item's content string in the default
            // description.
            defWorkItemTextBldr.AppendLine(item.ContentString);

            CreateAssociateWorkItemWithTextEventArgs args = new CreateAssociateWorkItemWithTextEventArgs(BeData.GetBuildResultWrapper(), workItemSummaryDefaultText, defWorkItemTextBldr.ToString());
            // Only raises the event through the mediator; the work item itself is created by
            // whatever handles that event.
            BuildsEventMediator.DefaultInstance.RaiseCreateAssociateWorkItemWithTextEvent(this, args);
        }

        private void TestTreeView_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe == null)
            {
                return;
            }

            // A missing build result wrapper counts as a non-personal build.
            BuildResultWrapper res_wrapper = BeData.GetBuildResultWrapper();
            bool personalBuild = res_wrapper != null ? res_wrapper.PersonalBuild : false;

            // All items are disabled first. Every early return below leaves them disabled, and
            // only a selection that passes every check re-enables them.
            DisableContextMenuItems(fe.ContextMenu);
            
            JUnitTestTreeViewItem item = this.TestsTreeView.SelectedItem as JUnitTestTreeViewItem;

            if (item == null)
            {
                return;
            }

            // Only test-case items qualify; other item types keep the menu disabled even if they
            // carry failure counts.
            if (!item.TestItemType.Equals(JUnitTestItemType.JUNITTEST_TESTCASE))
            {
                return;
            }

            if (item.ErrorCount <= 0 && item.FailureCount <= 0)
            {
                return;
            }

            // Personal builds never enable the work-item action.
            if (personalBuild)
            {
                return;
            }

            EnableContextMenuItems(fe.ContextMenu);
        }

        private void EnableContextMenuItems(ContextMenu menu)
        {
            // Entries that are not MenuItem are skipped.
            foreach (object o in menu.Items)
            {
                MenuItem item = o as MenuItem;

                if(item == null)
                {
                    continue;
                }

                item.IsEnabled = true;
            }
        }

        private void DisableContextMenuItems(ContextMenu menu)
        {
            // Entries that are not MenuItem are skipped.
            foreach (object o in menu.Items)
            {
                MenuItem item = o as MenuItem;

                if (item == null)
                {
                    continue;
                }

                item.IsEnabled = false;
            }
        }
    }
}
