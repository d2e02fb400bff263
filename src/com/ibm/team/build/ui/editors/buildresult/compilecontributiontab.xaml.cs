using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.build.events;
using com.ibm.team.build.client.wrappers.compilation;
using System.Text;
using System.Windows.Controls;

namespace com.ibm.team.build.ui.editors.buildresult {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CompileContributionTab.xaml
    /// </summary>
    internal partial class CompileContributionTab : BuildEditorContributionTab {
        /// <summary>
        /// Created in Initialize rather than the constructor, so Reevaluate and the context menu
        /// handlers assume Initialize has already run.
        /// </summary>
        private CompileDataProvider dataProvider;
        private PendingChildrenComputer computer;
        /// <summary>
        /// Public field that becomes the DataContext once data has loaded; SetItems refills it in
        /// place instead of replacing it, so the binding keeps the same collection.
        /// </summary>
        public TreeItems DisplayItems;
        /// <summary>
        /// Held around the background fetch only, so two fetches on this tab never run at the same
        /// time.
        /// </summary>
        private object FetchLockObj = new object();
        /// <summary>
        /// Taken on the dispatcher thread when results are applied, which keeps two completions
        /// from interleaving their Clear and Add calls.
        /// </summary>
        private object UpdateLockObj = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="be_data"></param>
        public CompileContributionTab(BuildResultEditorData be_data)
            : base(BuildUIResources.CompileTab, be_data) {
            InitializeComponent();

            // Initialize the DisplayItems, we will reference this 
            // in the xaml
            DisplayItems = new TreeItems();

            // The menu starts with its single item disabled; CompileTreeView_ContextMenuOpening
            // enables it each time the menu opens, if the selection qualifies.
            ContextMenu compileContextMenu = new ContextMenu();
            MenuItem createNewWorkItemMenuItem = new MenuItem();
            createNewWorkItemMenuItem.Header = BuildUIResources.CreateNewWorkItem;
            createNewWorkItemMenuItem.Click += OnCreateNewWorkItemClicked;
            createNewWorkItemMenuItem.IsEnabled = false;
            compileContextMenu.Items.Add(createNewWorkItemMenuItem);

            CompileTreeView.ContextMenu = compileContextMenu;

        }

        public override void Initialize() {
            // The computer needs the dispatcher so that it can marshal child loading back to the
            // UI thread when a node is expanded.
            computer = new PendingChildrenComputer(this.Dispatcher);
            CompileTreeView.AddHandler(
                TreeViewItem.ExpandedEvent,
                new RoutedEventHandler(computer.OnNodeExpanded));

            // Both checkboxes start checked, and SetFlags is called with the same values so the
            // provider's filter matches what the user sees before any click.
            dataProvider = new CompileDataProvider(BeData.GetBuildResultWrapper());

            // default the checkbox to checked for both Errors/Warnings and Successful Compilations
            SuccessfulCheckBox.IsChecked = true;
            WarningsCheckBox.IsChecked = true;
            dataProvider.SetFlags(true, true);

            // Start the asynch operation to fetch and process Compile contribution data.
            string updateString = BuildUIResources.BuildPending + "..." + BuildUIResources.CompileTab;
            // The header shows a pending label until FinishCompileFetch sets it back to the plain
            // tab name.
            BeData.GetController().SetTabItemHeader(BuildUIResources.CompileTab, updateString);

            // disable the tab
            DisableTab();

            // The fetch delegate runs off the UI thread. It touches only BeData and the monitor,
            // and all UI work is left to FinishCompileFetch.
            OperationRunner<CompileContributionTab, List<CompileComponentWrapper>> f =
            new OperationRunner<CompileContributionTab, List<CompileComponentWrapper>>(
                    new VsStatusbarProgressViewer(Dispatcher, BuildUIResources.CompileFetch));

            f.Run(
                // Fetch data
                delegate (CompileContributionTab tab,
                     IProgressMonitor monitor) {
                         try {
                             lock (tab.FetchLockObj) {
                                 return tab.BeData.GetCompileContributionData(monitor);
                             }
                         } finally {
                             // Done runs even when the fetch throws, so the status bar progress
                             // never stays stuck.
                             monitor.Done();
                         }
                     },

                 // Passed to the first method
                 this,
                 // Update UI here
                 FinishCompileFetch
                 );
        }

        /// <summary>
        /// On cancel or error the exception is traced; the UI update then only resets the pending
        /// header, enables the tab and raises the completion event.
        /// </summary>
        private void FinishCompileFetch(CompileContributionTab tab,
           List<CompileComponentWrapper> wrappers,
            bool isCanceled, Exception exception) {
            if (exception != null) {
                RTCTrace.Exception(exception);
            }

            if (BeData == null || tab == null) {
                return;
            }

            // Completion can arrive on a worker thread, so every control and BeData update is
            // posted to the dispatcher. DataBind priority lets it run ahead of rendering.
            tab.Dispatcher.BeginInvoke(
                DispatcherPriority.DataBind,
                new System.Threading.ThreadStart(
                    delegate
                    {
                        lock (tab.UpdateLockObj) {
                            try {
                                if (isCanceled || exception != null) {
                                    BeData.GetController().SetTabItemHeader(BuildUIResources.CompileTab, BuildUIResources.CompileTab);
                                    return;
                                }
                                // _displayTab is set to true first and cleared on each empty-data
                                // exit below. The finally block still enables the tab and raises
                                // the completion event on every path.
                                _displayTab = true;
                                DisableTab();

                                BeData.GetController().SetTabItemHeader(BuildUIResources.CompileTab, BuildUIResources.CompileTab);

                                // A null or empty result leaves the tree unbound, and the tab is
                                // flagged as not worth showing.
                                if (wrappers == null || wrappers.Count == 0) {
                                    _displayTab = false;
                                    return;
                                }

                                BeData.SetCompileContributorData(tab.Dispatcher, wrappers);

                                if (BeData.CompileViewObject == null) {
                                    _displayTab = false;
                                    return;
                                }

                                // Roots are built from the view object that
                                // SetCompileContributorData has just filled in, rather than from
                                // the raw wrappers.
                                List<TreeItem> treeItems = dataProvider.CreateRootItems(BeData.CompileViewObject.contributionWrappers);
                                SetItems(treeItems);
                                // DataContext is assigned only after the items are in place, so
                                // the tree binds once to the populated collection.
                                DataContext = DisplayItems;

                            } catch (Exception ex) {
                                RTCTrace.Exception(ex);
                            } finally {
                                EnableTab();
                                BeData.GetController().OnTabCompletedLoadingEvent(this, new EventArgs());
                            }
                        }
                    }));

        }

        private void CheckBox_Click(object sender, RoutedEventArgs e) {
            Reevaluate(SuccessfulCheckBox.IsChecked.Value, WarningsCheckBox.IsChecked.Value);
        }

        /*
         *    Called when one of the checkboxes is clicked
         *    Simply rebinds the treeview's children using the new filter flags
         */
        private void Reevaluate(bool showSuccessful, bool showWarnings) {

            // It returns if a click arrives before the collection exists. Note that dataProvider
            // is only set in Initialize.
            if (DisplayItems == null) {
                return;
            }

            dataProvider.SetFlags(showSuccessful, showWarnings);
            List<TreeItem> treeItems = dataProvider.GetRootItems();
            SetItems(treeItems);
        }

        /// <summary>
        /// A null list leaves the current items in place. An empty list clears the tree.
        /// </summary>
        private void SetItems(List<TreeItem> treeItems) {
            if (treeItems == null) {
                return;
            }
            DisplayItems.Clear();

            foreach (TreeItem ti in treeItems) {
                DisplayItems.Add(ti);
            }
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


        private void OnCreateNewWorkItemClicked(object sender, RoutedEventArgs e) {
            // Only a FrameworkElement sender, meaning the menu item, is handled. The target comes
            // from the tree's current selection, not from the sender.
            if (!(sender is FrameworkElement))
                return;

            CompileTreeViewItem compileTreeViewItem = CompileTreeView.SelectedItem as CompileTreeViewItem;

            if (compileTreeViewItem == null)
                return;

            // Only source-file nodes qualify. Component and problem nodes have other Handle types
            // and do nothing here.
            CompileSourceWrapper sourceWrapper = compileTreeViewItem.Handle as CompileSourceWrapper;

            if (sourceWrapper != null) {
                /*We need two things to create a work item, a summary,
                * and and description. Lets set these two variables
                * before we create the event time.
                */
                if (sourceWrapper.ErrorCount != 0 || sourceWrapper.WarningCount != 0) {

                    string summary = string.Format(BuildUIResources.CompileWorkItemSummary, sourceWrapper.FileName);

                    // lets shove our all of our error/warning messages
                    // into a string that we can use for the Description of the work item.
                    StringBuilder descriptionText = new StringBuilder();

                    // Warnings are listed before errors, one "line : message" per line. For
                    // example, a warning on line 12 followed by an error on line 40 gives two
                    // lines: "12 : ..." and then "40 : ...".
                    foreach (CompileProblemWrapper warning in sourceWrapper.WarningsWrappers) {
                        descriptionText.AppendLine(warning.LineNumber + " : " + warning.MessageText);
                    }
                    foreach (CompileProblemWrapper error in sourceWrapper.ErrorsWrappers) {
                        descriptionText.AppendLine(error.LineNumber + " : " + error.MessageText);
                    }

                    CreateAssociateWorkItemWithTextEventArgs newWorkItemEvent =
                        new CreateAssociateWorkItemWithTextEventArgs(BeData.GetBuildResultWrapper(),
                                                              summary,
                                                              descriptionText.ToString());

                    // The work item is created by whoever listens to the mediator event; this tab
                    // only supplies the build result and the text.
                    BuildsEventMediator.DefaultInstance.RaiseCreateAssociateWorkItemWithTextEvent(this, newWorkItemEvent);

                }
            }
        }

        /// <summary>
        /// Event handler for when a user right mouse clicks on the Compile Tree view.
        /// Allows the flexiblity to perform the Context Menu actions relative to 
        /// what was selected in the Compile TreeView.
        /// </summary>
        private void CompileTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            FrameworkElement myControl = sender as FrameworkElement;
            if (myControl == null)
                return;

            //first disable all menu items, and then enable only the ones that need to be enabled...
            DisableMenuItems(myControl.ContextMenu);

            CompileTreeViewItem compileTreeViewItem = CompileTreeView.SelectedItem as CompileTreeViewItem;

            if (compileTreeViewItem == null)
                return;

            CompileSourceWrapper sourceWrapper = compileTreeViewItem.Handle as CompileSourceWrapper;

            BuildResultWrapper compileBuildResultWrapper = BeData.GetBuildResultWrapper();
            // A null build result counts as not personal, so only a confirmed personal build keeps
            // the item disabled.
            bool isPersonalBuild = null != compileBuildResultWrapper && compileBuildResultWrapper.PersonalBuild;

            if (sourceWrapper != null) {
                if (sourceWrapper.ErrorCount != 0 || sourceWrapper.WarningCount != 0) {
                    //See if this is a personal build here...
                    if (!isPersonalBuild) {
                        EnableMenuItems(myControl.ContextMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Every menu item is reset to disabled on each opening, so a previous selection never
        /// leaves an item enabled.
        /// </summary>
        private void DisableMenuItems(ContextMenu menu) {
            foreach (Object o in menu.Items) {
                MenuItem item = o as MenuItem;

                if (item != null) {
                    item.IsEnabled = false;
                }
            }
        }

        private void EnableMenuItems(ContextMenu menu) {
            foreach (Object o in menu.Items) {
                MenuItem item = o as MenuItem;

                if (item != null) {
                    item.IsEnabled = true;
                }
            }
        }
    }

}
