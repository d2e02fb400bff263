/*
 * Lists the snapshots of the workspace chosen earlier in the selection wizard and lets the user
 * pick one and finish. The constructor sets the title and summary, binds the wizard data as the
 * DataContext, disables Next, clears the snapshot list and starts a blocking fetch. The fetch runs
 * through an OperationRunner behind a progress dialog. Its worker resolves the workspace, reads
 * its snapshots, and rebuilds AllSnapshotsFromWS on the page's dispatcher. If the fetch is
 * cancelled or fails, the completion callback empties the list and disables Finish. Choosing an
 * item stores it as SelectedBaselineSet and toggles Finish. Finish validates first when
 * ReplaceComponent is set, then passes the data to the controller's RunBeforeOperation.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    public partial class SelectionWizard_Page2_2_2 : RTCPage
    {
        private SelectionWizardData data;
        /// <summary>
        /// The shape of the work that is marshalled onto the page's dispatcher.
        /// </summary>
        private delegate void UpdateSnapshotSource();
        /// <summary>
        /// Consulted only in Finish, and only when ReplaceComponent is set.
        /// </summary>
        private SelectionWizardGoNextValidator Validator;

        /// <summary>
        /// Uses the base validator, whose Validate always passes.
        /// </summary>
        public SelectionWizard_Page2_2_2(SelectionWizardController controller)
            : this(controller, new SelectionWizardGoNextValidator())
        {
        }

        public SelectionWizard_Page2_2_2(SelectionWizardController controller, SelectionWizardGoNextValidator validator)
        {
            // Controller is assigned first because WizardData and, later, Controller.Parent are
            // read through it.
            this.Controller = controller;
            this.data = controller.WizardData as SelectionWizardData;
            // In order to have the buttons show up for a 
            // WizardPage, you must call the InitializeComponent
            // method
            InitializeComponent();

            this.Validator = validator;
            // Gives the validator a back-reference to this page so an overriding Validate can
            // inspect it.
            validator.SetWizadPageToValidate(this);
            //Sets the title of the dialog.
            if (data != null && !String.IsNullOrEmpty(data.title))
                WindowTitle = data.title;

            // When a component is being replaced, the summary text is changed to the
            // snapshot-selection message.
            if (data.ReplaceComponent)
                TopStackPanel.PanelSummary = SCMUILibraryResources.SELECT_A_SNAPSHOT_SUMMARY;;

            //Let the button panel navigate this page
            ButtonPanel.SetNavigationHandler(this);

            // Bindings on this page resolve against the wizard data.
            this.DataContext = data;

            //  The Next button is explicitly disable here as you can not go any further.
            ButtonPanel.EnableNextButton = false;

            // Clear the snapshots
            data.AllSnapshotsFromWS.Clear();


            // Fetch the snapshots to select from
            GetSnapshotsForSelection();
        }

        /// <summary>
        /// Starts a blocking fetch of the selected workspace's snapshots behind a progress dialog
        /// titled FETCHING_SNAPSHOTS.
        /// </summary>
        private void GetSnapshotsForSelection()
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(this.Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS);
            OperationRunner<ITeamRepository, Object> operationRunner = new OperationRunner<ITeamRepository, object>(monitorDialog);
            operationRunner.IsBlocking = true;
            operationRunner.Run(delegate(ITeamRepository repository, IProgressMonitor monitor)
            {
                // Progress is split into 100 units: 10 up front, 20 for the workspace lookup, 60
                // for the snapshots and 10 in the finally block.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE, 100);
                monitor.Worked(10);

                try
                {

                    // This requires an earlier page to have set a selected workspace in the picker
                    // data.
                    BasicWorkspaceDetails selectedWorkspace = data.WorkspaceStreamPickerData.SelectedWorkspace.Workspace;

                    // Retrieve workspace associated with given bundle.
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedWorkspace.repositoryUrl);
                    // The workspace is resolved in the repository found from its own URL, while
                    // the snapshots are read with the search criteria's repository.
                    Workspace ws = ScmClient.DefaultInstance.GetWorkspace(repo, selectedWorkspace.ItemId, new SubProgressMonitor(monitor, 20)).Workspace;
                    List<BaselineSetWorkingCopy> baselineSets = FilesystemClient.DefaultInstance.GetSnapshots(data.WorkspaceStreamPickerData.SearchCriteria.Repository, ws, new SubProgressMonitor(monitor, 60));

                    // The list is rebuilt inside a delegate so the change happens on the
                    // dispatcher thread. Dispatcher.Invoke waits until the rebuild has finished.
                    UpdateSnapshotSource updateSnapshot = delegate()
                        {
                            data.AllSnapshotsFromWS.Clear();


                            // An empty result leaves the list cleared.
                            if(baselineSets.Count > 0)
                            {
                                foreach(BaselineSetWorkingCopy baselineSet in baselineSets)
                                {
                                    // Each snapshot is wrapped in a ListBox_BaselineSetItem, which
                                    // is the type the selection handler casts back to.
                                    ListBox_BaselineSetItem baselineSetItem = new ListBox_BaselineSetItem(baselineSet);
                                    data.AllSnapshotsFromWS.Add(baselineSetItem);
                                }
                            }
                        };
                    Dispatcher.Invoke(DispatcherPriority.Normal, updateSnapshot);

                }
                finally
                {
                    // Runs even when a lookup throws, so the monitor is always marked done before
                    // the exception leaves the worker.
                    monitor.Worked(10);
                    monitor.Done();
                }
                return null;
            },
            data.Repository,
            GetSnapshotsComplete);
        }

        /// <summary>
        /// On success there is nothing to do here. On cancel or error, the list is emptied and
        /// Finish is disabled, and an error is also shown to the user.
        /// </summary>
        private void GetSnapshotsComplete(ITeamRepository repository, object result, bool isCancelled, Exception error)
        {
            try
            {

                // if the operation is cancelled or a failure occurred
                if (isCancelled || error != null)
                {
                    UpdateSnapshotSource updateSnapshot = delegate()
                    {
                        data.AllSnapshotsFromWS.Clear();
                        ButtonPanel.EnableFinishButton = false;
                    };
                    Dispatcher.Invoke(DispatcherPriority.Normal, updateSnapshot);
                    if (error != null)
                    {
                        ExceptionHandler.Handle(Controller.Parent,
                                                SCMUILibraryResources.FETCHING_SNAPSHOTS,
                                                SCMUILibraryResources.FETCHING_SNAPSHOTS_ERROR,
                                                error);
                        ButtonPanel.EnableFinishButton = false;
                    }
                }
            }
            catch (Exception error1)
            {
                // Any exception raised while cleaning up or showing the error is only traced and
                // goes no further.
                RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_2_1::GetComponentsComplete: error " + error1);
            }
        }

        private void ListBox_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null when nothing is selected, which disables Finish.
            data.SelectedBaselineSet = this.ListBox_Snapshots.SelectedItem as ListBox_BaselineSetItem;
            this.TopStackPanel.ClearError();
            if (data.SelectedBaselineSet != null)
                ButtonPanel.EnableFinishButton = true;
            else
                ButtonPanel.EnableFinishButton = false;
        }

        /// <summary>
        /// For a component replacement, a failed validation shows its message, disables Finish and
        /// stops. Otherwise the error is cleared and Finish enabled.
        /// </summary>
        public override void Finish()
        {
            bool okToFinish = true;

            if (data.ReplaceComponent)
            {
                string statusMessage;
                // For example, when Validate returns false with a message, that message goes to
                // the top panel and the run below is skipped.
                if (!Validator.Validate(out statusMessage))
                {
                    this.TopStackPanel.OnError(statusMessage);
                    okToFinish = false;
                    this.ButtonPanel.EnableFinishButton = false;
                }
                else
                {
                    this.TopStackPanel.ClearError();
                    this.ButtonPanel.EnableFinishButton = true;
                }
            }

            if (okToFinish)
            {
                OperationRunner<SelectionWizardData, bool> operationRunner = new OperationRunner<SelectionWizardData, bool>(
                new HiddenProgressViewer());
                // The controller's RunBeforeOperation and its completion run with the wizard data
                // under a hidden progress viewer, so no dialog is shown.
                operationRunner.Run((this.Controller as SelectionWizardController).RunBeforeOperation, data, (this.Controller as SelectionWizardController).RunBeforeOperationCompleted);
            }
        }
    }

    /// <summary>
    /// The base Validate always succeeds with a null message. Subclasses can override it and use
    /// PageToValidate to inspect the page.
    /// </summary>
    public class SelectionWizardGoNextValidator
    {
        public RTCPage PageToValidate { get; private set; }

        public virtual bool Validate(out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        public void SetWizadPageToValidate(RTCPage page)
        {
            this.PageToValidate = page;
        }
    }
}
