/*
 * Provides the wizard page where the user searches for snapshots in the wizard's repository and
 * picks one to seed the new workspace. When the page loads, it fixes the search control to the
 * repository and listens for completed searches. Each search creates a fresh list, runs the
 * snapshot query under a progress dialog and fills the list from the results. Selecting a snapshot
 * copies its baseline ids into the shared wizard data, and CreateNewWorkspace reads those ids to
 * create the workspace from the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using com.ibm.team.foundation.ui.search;
namespace com.ibm.team.scm.ui.wizards.NewRepositoryWorkspace
{
    public partial class NewRepositoryWorkspace_PageSnapshot : RTCPage
    {
        readonly newrepositoryworkspace.NewWorkspaceWizardData data;
        public NewRepositoryWorkspace_PageSnapshot(newrepositoryworkspace.NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            // DataContext is set before InitializeComponent so bindings see the data. If
            // WizardData is not a NewWorkspaceWizardData, the page still shows but skips the
            // search setup and the Loaded handler.
            data = Controller.WizardData as newrepositoryworkspace.NewWorkspaceWizardData;
            DataContext = data;
            InitializeComponent();
            if (data == null) return;
            SearchControl.HideCancelButton();
            SearchControl.HideRepositorySelection();
            // The result panel is visible from the start, so an empty list shows instead of the
            // no-results message.
            ShowResultPanel();
            this.Loaded += NewRepositoryWorkspace_PageSnapshot_Loaded;
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            GoBack();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            GoNext();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Finish returns the shared wizard data directly with a Finished result.
        /// </summary>
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, Controller.WizardData));
        }

        /// <summary>
        /// Runs the search through an operation runner that shows a progress dialog;
        /// WorkerCompleted receives the same input object after the search.
        /// </summary>
        private void FetchAndLoadResults(ISearchInput input)
        {
            IProgressViewer viewer = new ProgressMonitorDialog(this, SCMUILibraryResources.FetchingSnapshots);
            OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(viewer);
            runner.Run(WorkerRun, input, WorkerCompleted);
        }
        
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            // Compute fills arg.SearchEntries; the null return value is not used, because
            // WorkerCompleted reads the entries from the input.
            arg.Compute(monitor);
            return null;
        }
        
        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            // A cancelled search leaves the list as it was.
            if (isCancelled) return;
            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.FetchingSnapshots, SCMUILibraryResources.ErrorFetchingSnapshots, error);
                return;
            }
            // The collection comes from SearchControl_OnSearchCompleted. If it is missing or the
            // list is not on the calling thread, nothing is added.
            ObservableCollection<SnapshotViewObject> snapshots = snapshotListView.DataContext as ObservableCollection<SnapshotViewObject>;
            if (snapshots != null && snapshotListView.CheckAccess())
            {
                snapshots.Clear();
                // With no entries the list is hidden and the no-results message is shown.
                if (input.SearchEntries.Count > 0)
                {
                    ShowResultPanel();
                    foreach (ISearchResultObject entry in input.SearchEntries)
                    {
                        snapshots.Add(entry as SnapshotViewObject);
                    }
                }
                else
                {
                    HideResultPanel();
                }
            }
            // Selects the first row so its baseline ids reach the wizard data through
            // SnapshotListView_OnSelectionChanged without a click.
            snapshotListView.SetValue(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, 0);
        }
        
        private void NewRepositoryWorkspace_PageSnapshot_Loaded(object sender, RoutedEventArgs e)
        {
            // Restricts the search to the wizard's MyRepository and attaches the completed-search
            // handler when the page loads.
            SearchControl.SetRepositorySelection(data.MyRepository);
            SearchControl.OnSearchCompleted += new EventHandler<System.EventArgs>(SearchControl_OnSearchCompleted);
        }

        private void SearchControl_OnSearchCompleted(object sender, EventArgs e)
        {
            // A new collection for each search, so results from an earlier search are not mixed
            // in.
            snapshotListView.DataContext = new ObservableCollection<SnapshotViewObject>();

            FetchAndLoadResults(new SnapshotSearchData("Snapshot", data.MyRepository.ConnectionInfo.RepositoryURI, SearchControl.CriteriaPaneData.GetSearchCriteria()));
        }

        private void SnapshotListView_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Next is enabled only while a snapshot row is selected.
            Button_Next.IsEnabled = snapshotListView.SelectedItem != null;
            SnapshotViewObject snapshotViewObject = snapshotListView.SelectedItem as SnapshotViewObject;
            if (snapshotViewObject != null)
            {
                BaselineSetDTO snapshot = snapshotViewObject.DTO as BaselineSetDTO;
                if (snapshot != null)
                {
                    // Clear then AddRange replaces the earlier pick, so the list holds only the
                    // current snapshot's baselines.
                    data.SeedBaselineIds.Clear();
                    data.SeedBaselineIds.AddRange(snapshot.BaselineItemIds);
                }
            }
        }

        private void ShowResultPanel()
        {
            noResultsMessagePanel.Visibility = System.Windows.Visibility.Collapsed;
            snapshotListViewPanel.Visibility = System.Windows.Visibility.Visible;
        }

        private void HideResultPanel()
        {
            noResultsMessagePanel.Visibility = System.Windows.Visibility.Visible;
            snapshotListViewPanel.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
