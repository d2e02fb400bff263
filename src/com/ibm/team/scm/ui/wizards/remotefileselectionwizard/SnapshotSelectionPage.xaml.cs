/*
 * Lists the snapshots of the workspace picked earlier in the wizard and turns the chosen snapshot
 * into the baseline of the current component. The constructor binds the page to the shared
 * RemoteFileSelectionData and empties its snapshot collection. It then runs
 * GetSnapshotsForSelection, which loads the workspace and its snapshots behind a progress dialog
 * and fills AllSnapshotsFromWS on the dispatcher thread. Picking a list entry stores it in
 * SelectedBaselineSet and toggles Finish. Finish fetches the snapshot's baselines in the
 * background, and GetBaselineFromSnapshotCompleted either keeps the one whose component matches
 * ComponentId and completes the wizard, or shows an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.service.rest;
using rest_dto = com.ibm.team.filesystem.rest.client.core;
using rest_client = com.ibm.team.filesystem.client;


namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary>
    /// Interaction logic for SnapshotSlectionPage.xaml
    /// </summary>
    public partial class SnapshotSlectionPage : RTCPage
    {
        /// <summary>
        /// Parameterless delegate type used to hand collection updates to Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateSnapshotSource();

        #region Constructor

        private RemoteFileSelectionData data;
        public SnapshotSlectionPage(SelectRemoteFileWizardController controller)
        {
            Controller = controller;

            data = controller.WizardData as RemoteFileSelectionData;

            InitializeComponent();

            // wire up page navigation
            ButtonPanel.SetNavigationHandler(this);

            DataContext = data;

            // Next stays off on this page; the wizard is left through Finish.
            ButtonPanel.EnableNextButton = false;

            // Clear the entire working collection.
            ((ICollection<ListBox_BaselineSetItem>)data.AllSnapshotsFromWS).Clear();

            // The snapshot collection has just been emptied, so snapshots from an earlier visit
            // are gone before the fetch starts.
            GetSnapshotsForSelection();
        }
        #endregion
        #region Snapshot fetching and handling
        private void GetSnapshotsForSelection()
        {
           

            // Get the snapshots from the selected workspace
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS);

            // The delegate below ignores its repository argument and resolves its own
            // repositories, and it returns only null; the snapshots reach the page through the
            // shared collection, not through the result.
            OperationRunner<ITeamRepository, object> getSnapshotsRunner = new OperationRunner<ITeamRepository, object>(pmd);
            getSnapshotsRunner.IsBlocking = true;
            getSnapshotsRunner.Run(delegate(ITeamRepository repository, IProgressMonitor monitor)
            {
                // Work is counted in 100 units: 10 up front, 20 for loading the workspace, 60 for
                // the snapshot query and 10 in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE, 100);
                monitor.Worked(10);
                // The steps run in order: take the workspace chosen in the picker, resolve its
                // repository from its URL, load the full workspace, then ask for its snapshots. A
                // throw in any step ends the run before the list is updated.
                try
                {
                    //SelectedWorkspace
                    BasicWorkspaceDetails wspace = data.WorkspaceStreamPickerData.SelectedWorkspace.Workspace;
                    
                    // Get the repository for the selected workspace
                    ITeamRepository wsRepository =  TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wspace.repositoryUrl);
                    
                    // Get the full workspace details from the API
                    com.ibm.team.scm.Workspace fullworkspace = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetWorkspace(wsRepository, wspace.ItemId, new SubProgressMonitor(monitor, 20)).Workspace;

                    // Get the snapshots from the selected workspace via the API
                    List<BaselineSetWorkingCopy> baselineSets = rest_client.FilesystemClient.DefaultInstance.GetSnapshots(data.WorkspaceStreamPickerData.SearchCriteria.Repository, fullworkspace, new SubProgressMonitor(monitor, 60));

                    // Wrap the final snapshots to display to the user 
                    UpdateSnapshotSource updateSourceSnapshots = delegate()
                    {
                        ((ICollection<ListBox_BaselineSetItem>)data.AllSnapshotsFromWS).Clear();

                        // This update runs on the page's dispatcher thread through Invoke, which
                        // waits for it. Because the list is cleared again here, it ends up holding
                        // exactly the snapshots of this fetch, and an empty result leaves it
                        // empty.
                        if (baselineSets.Count > 0)
                        {
                            foreach (BaselineSetWorkingCopy baselineSet in baselineSets)
                            {

                                ListBox_BaselineSetItem bl = new ListBox_BaselineSetItem(baselineSet);

                                data.AllSnapshotsFromWS.Add(bl);
                            }

                        }
                    };
                    

                    // push a snapshots update to the UI
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, updateSourceSnapshots);
                }
                finally
                {
                    // The finally block completes the monitor even when a step above throws.
                    monitor.Worked(10);
                    monitor.Done();
                }

                return null;
            }, data.Repository, new OperationRunner<ITeamRepository, object>.RunCompleted(GetSnapshotsComplete));
        }
        private void GetSnapshotsComplete(ITeamRepository repository, Object result, bool isCancelled, Exception error)
        {
                        try
            {
                // On cancel or error the list is emptied and Finish disabled on the dispatcher
                // thread; an error is then also reported to the user.
                if (isCancelled || error != null)
                {
                    // clear any snapshots in the list, and disable the finish button
                    UpdateSnapshotSource updateSnapshotList = delegate()
                    {
                        ((ICollection<ListBox_BaselineSetItem>)data.AllSnapshotsFromWS).Clear();
                        ButtonPanel.EnableFinishButton = false;
                    };

                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, updateSnapshotList);

                }
                if (error != null)
                {
                    // handle the error
                    ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS,
                       SCMUILibraryResources.FETCHING_SNAPSHOTS_ERROR, error);

                    ButtonPanel.EnableFinishButton = false;

                }


            }
            catch (Exception e)
            {
                // Failures inside this handler are only traced.
                RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "AddComponent_Page2_2_1::GetComponentsComplete: error " + e);
            }


        }


        #endregion

        private void ListBox_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Error text from an earlier Finish attempt is cleared as soon as the selection
            // changes.
            this.TopStackPanel.ClearError();
            data.SelectedBaselineSet = this.ListBox_Snapshots.SelectedItem as ListBox_BaselineSetItem;
            if (data.SelectedBaselineSet != null)
            {
                ButtonPanel.EnableFinishButton = true;
            }
            else
            {
                ButtonPanel.EnableFinishButton = false;
            }

        }

        /// <summary>
        /// Gets the baseline from the selected snapshot.  if there's multiple baselines
        /// associated to that snapshot, use the one that matches the component id that
        /// is currently selected.
        /// </summary>
        public override void Finish()
        {
            // Clears any earlier error before a new attempt. The lookup runs with a hidden
            // progress viewer, and its result goes to GetBaselineFromSnapshotCompleted.
            this.TopStackPanel.ClearError();

            OperationRunner<RemoteFileSelectionData, rest_dto.BaselineDTO[]> baselinesFromSnapshot = new OperationRunner<RemoteFileSelectionData,rest_dto.BaselineDTO[]>(new HiddenProgressViewer());

            baselinesFromSnapshot.Run(GetBaselineFromSnapshot, data, new OperationRunner<RemoteFileSelectionData,rest_dto.BaselineDTO[]>.RunCompleted(GetBaselineFromSnapshotCompleted));

        }

        /// <summary>
        /// Gets the Baseline from the Snapshot (REST call)
        /// </summary>
        private rest_dto.BaselineDTO[] GetBaselineFromSnapshot(RemoteFileSelectionData argument,IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CompareWithRemote, 100);
            try
            {
                IFilesystemRestClient client = rest_client.FSServiceInterfaceManager
                       .DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));

                monitor.Worked(20);

                // One item id is collected for each baseline in the snapshot, in a list sized to
                // their count. repoUrl is overwritten on each pass, so the request uses the
                // repository URI of the last baseline; with no baselines it stays null and the id
                // array is empty.
                var baselineItemIds = new List<string>(data.SelectedBaselineSet.Handle.Baselines.Count);
                string repoUrl = null;
                foreach (var baseline in data.SelectedBaselineSet.Handle.Baselines )
                {
                    repoUrl = baseline.Repository.ConnectionInfo.RepositoryURI;
                    baselineItemIds.Add(baseline.ItemId);
                }
                // A single request asks the server for the DTOs of all these baselines at once.
                rest_client.rest.parameters.ParmsGetBaselines getRemoteBaselineURL = new rest_client.rest.parameters.ParmsGetBaselines
                {
                    repositoryUrl = repoUrl,
                    baselineItemIds = baselineItemIds.ToArray()
                };
                return client.postGetBaselines(getRemoteBaselineURL, new SubProgressMonitor(monitor, 70)).BaselinesInRepository;
            }
            finally
            {
                // Done runs even if getting the client or the request throws.
                monitor.Done();
            }
        }

        private void GetBaselineFromSnapshotCompleted(RemoteFileSelectionData argument, rest_dto.BaselineDTO[] baselines, bool iscanceled, Exception exception)
        {
            //Check for exceptions
            if ( exception != null)
            {
                // An exception shows its message in the page's error area and disables Finish,
                // leaving the user on this page.
                TopStackPanel.OnError(exception.Message);
                ButtonPanel.EnableFinishButton = false;
                return;
            }

            rest_dto.BaselineDTO selBaseline = null;

            // The first DTO whose ComponentItemId equals ComponentId wins. For a snapshot holding
            // baselines of components A and B with ComponentId B, B's baseline is chosen. A
            // cancelled run or a null array skips the search and leaves selBaseline null.
            if ((baselines != null) && (!iscanceled))
            {
                foreach (rest_dto.BaselineDTO baseline in baselines)
                {
                    if (baseline.ComponentItemId.Equals(argument.ComponentId))
                    {
                        selBaseline = baseline;
                        break;                         
                    }
                }                
            }
            //check for correct baseline
            if (selBaseline != null)
            {                
                // The match is stored, with SelectBaselineAsSource set, in the same
                // SelectedBaseline field that BaselineSelectionPage fills, so the controller reads
                // a baseline result either way.
                data.SelectBaselineAsSource = true;
                data.SelectedBaseline = new ListBox_BaselineItem(selBaseline);
                ((SelectRemoteFileWizardController)Controller).RunCompleted();
            }
            else
            {                
                // A snapshot with no baseline of the current component, or a cancelled lookup,
                // ends here with an error and Finish disabled.
                TopStackPanel.OnError(SCMUILibraryResources.IncorrectSnapshotSelected);
                ButtonPanel.EnableFinishButton = false;
            }
        }
    }
}
