/*
 * Hosts a wizard page that lets the user pick a stream or workspace as a flow target for the
 * active workspace, and then saves that choice. Construction starts a background fetch of the
 * active workspace's current flow targets and flow entries from the source repository. When the
 * fetch completes, the targets are split into stream and workspace lists and handed to the
 * embedded picker. Picker selection events and the two radio buttons keep the OK button in step
 * with whether a save is possible. Finish resolves the target repository and runs the save in the
 * background through a view model; on success it raises refresh events and closes the wizard as
 * Finished.
 */
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using WorkspaceDetailsDTO = com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO;
using WorkspaceFlowEntryDTO = com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;
using FilesystemClient = com.ibm.team.filesystem.client.FilesystemClient;
using SyncCache = com.ibm.team.filesystem.client.SyncCache;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    /// <summary>
    /// Change Flow Target wizard
    /// </summary>
    public partial class ChangeFlowTargetWizard : Page
    {
        /// <summary>
        /// Shared wizard state: its Input carries the repositories, the active workspace id and the
        /// WorkspaceToBeChanged mode that every step here reads, and its OnReturn closes the
        /// wizard.
        /// </summary>
        private readonly ChangeFlowWizardData data;
        /// <summary>
        /// Set by PerformSaveFlowTarget when the default checkbox is checked in
        /// WorkspaceToBeChanged mode. It only ever moves from false to true, so a box seen checked
        /// on any Finish stays in effect for later attempts.
        /// </summary>
        private bool isSetAsDefault = false;
        /// <summary>
        /// Flow entries of the active workspace as fetched by GetFlowTarget. It stays null until
        /// that fetch completes and is then passed to the picker's data context.
        /// </summary>
        private List<WorkspaceFlowEntryDTO> sourceWorkspaceFlowTargets = null;
        /// <summary>
        /// True while the 'same as repository workspace' radio is chosen. In that case the save
        /// targets the source repository and passes a null selection.
        /// </summary>
        private bool isSameAsRepositoryWorkspace;
        /// <summary>
        /// Result of the background fetch: the existing flow targets as picker details plus the raw
        /// flow entries, returned together because the runner yields a single value.
        /// </summary>
        private struct FlowTargetDetails
        {
            public List<BasicWorkspaceDetails> wsDetails;
            public List<WorkspaceFlowEntryDTO> flowEntries;
        }

        /// <summary>
        /// Existing flow targets, split by their Stream flag in GetFlowTargetRunCompleted; the
        /// picker receives both lists.
        /// </summary>
        private List<BasicWorkspaceDetails> cachedWorkspaceTargets = new List<BasicWorkspaceDetails>();
        private List<BasicWorkspaceDetails> cachedStreamTargets = new List<BasicWorkspaceDetails>();

        public BasicWorkspaceDetails SelectedWorkspace { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">Data capturing user input and the type of Flow Target function</param>
        public ChangeFlowTargetWizard(ChangeFlowWizardData data)
        {
            this.data = data;

            InitializeComponent();

            // Must follow InitializeComponent, because the progress viewer it builds attaches to
            // picker.Block_Progress, a named element created by the XAML.
            Init();
            // A double-click in the picker acts as Finish, so it goes through the same repository
            // check and background save.
            picker.WorkspaceStreamDoubleClicked += this.OnFinish;
            picker.WorkspaceStreamSelected += this.PerformWorkspaceStreamSelected;
            picker.WorkspaceStreamUnselected += this.PerformWorkspaceStreamUnselected;
            isSameAsRepositoryWorkspace = false;
            // Outside WorkspaceToBeChanged mode the user chooses between the source repository
            // workspace and an explicit target, and the explicit choice is preselected. In that
            // mode only the picker applies, so both radios are hidden.
            if (!data.Input.WorkspaceToBeChanged)
            {
                // Set As Default checkbox is visible only when we are Changing Flow Target and hence shown active workspace is a Source workspace
                cbox_isdefault.Visibility = Visibility.Hidden;
                this.Radio_SelectFlowTarget.IsChecked = true;
            }
            else
            {
                this.Radio_SameAsWorkspace.Visibility = Visibility.Hidden;
                this.Radio_SelectFlowTarget.Visibility = Visibility.Hidden;
            }
            // Stays disabled until the picker reports a selection or the 'same as' radio is
            // clicked.
            Button_Ok.IsEnabled = false;
        }

        /// <summary>
        /// Initialize 
        /// </summary>
        private void Init()
        {
            EmbeddedProgressViewer progress = new EmbeddedProgressViewer(this.picker.Block_Progress, true);
            OperationRunner<string, FlowTargetDetails> runner = new OperationRunner<string, FlowTargetDetails>(progress);
            // Fetches using the active workspace id; GetFlowTargetRunCompleted then fills the
            // caches and initialises the picker.
            runner.Run(GetFlowTarget, data.Input.ActiveWorkspaceItemId, GetFlowTargetRunCompleted);
        }

        /// <summary>
        /// Handle click on Cancel button
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void OnCancel(object sender, EventArgs e)
        {
            // Closes the wizard with a Canceled result; nothing is saved.
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        /// <summary>
        /// Handle click on Finish button
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void OnFinish(object sender, EventArgs e)
        {
            PerformSaveFlowTarget(sender, e);
        }

        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            Button_Ok.IsEnabled = true;
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            Button_Ok.IsEnabled = false;
        }

        private void PerformSaveFlowTarget(object sender, EventArgs e)
        {
            // Only WorkspaceToBeChanged mode shows the default checkbox, so only in that mode can
            // the checkbox set the flag.
            if (data.Input.WorkspaceToBeChanged)
            {
                if (isSetAsDefault == false && cbox_isdefault.IsChecked == true)
                {
                    isSetAsDefault = true;
                }
            }

            // Whenever the picker is in use, the target repository comes from its repository combo
            // box. If no repository is selected, Finish is ignored and nothing runs.
            if (data.Input.WorkspaceToBeChanged || isSameAsRepositoryWorkspace == false)
            {
                if (picker.SearchRepository.SelectedItem == null) { return; }
                // The selected combo item's text content is used to look up the team repository.
                data.Input.TargetRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository((picker.SearchRepository.SelectedItem as ComboBoxItem).Content as string);

            }
            else
            {
                // 'Same as repository workspace' keeps the flow inside the source repository.
                data.Input.TargetRepository = data.Input.SourceRepository;
            }

            FlowTargetInputObject target = this.data.Input;

            EmbeddedProgressViewer progress = new EmbeddedProgressViewer(this.picker.Block_Progress, true);
            OperationRunner<FlowTargetInputObject, object> runner = new OperationRunner<FlowTargetInputObject, object>(progress);
            runner.IsBlocking = false;
            // The save runs in WorkerRunSave with progress shown in the picker's block;
            // WorkerCompletedSave handles the outcome.
            runner.Run(WorkerRunSave, target, WorkerCompletedSave);
        }

        /// <summary>
        /// Runs in the operation runner with 10 units of work: 5 for loading the workspace and its
        /// FlowTargets, and 5 for loading the workspace details with FlowEntries. Each target is
        /// tagged with the source repository URI. Cancellation is checked after each stage and
        /// surfaces as OperationCanceledException, and Done runs in every case through finally.
        /// </summary>
        private FlowTargetDetails GetFlowTarget(string workspaceId, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(SCMUILibraryResources.SearchingAddedFlowTargets, 10);
                ScmClient client = ScmClient.DefaultInstance;
                //For retrieving flow targets of an existing flow target             
                WorkspaceDTO workspace = client.GetWorkspace(data.Input.SourceRepository, workspaceId, new SubProgressMonitor(monitor, 5));
                List<BasicWorkspaceDetails> wsDetails = new List<BasicWorkspaceDetails>();
                foreach (com.ibm.team.scm.Workspace ws in workspace.FlowTargets)
                {
                    wsDetails.Add(new BasicWorkspaceDetails(
                        ws.ItemId,
                        data.Input.SourceRepository.ConnectionInfo.RepositoryURI,
                        ws.Name,
                        ws.Stream,
                        ws.Owner)
                    );
                }

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                // For retrieving default flow target of workspace
                FilesystemClient fsclient = FilesystemClient.DefaultInstance;
                WorkspaceDetailsDTO wsdtTarget = fsclient.GetWorkspaceDetails(
                                                            data.Input.SourceRepository,
                                                            workspaceId,
                                                            false,
                                                            true,
                                                            new SubProgressMonitor(monitor, 5));

                List<WorkspaceFlowEntryDTO> flowEntries = new List<WorkspaceFlowEntryDTO>();
                // FlowEntries may be null, in which case an empty list is returned instead of
                // null.
                if (wsdtTarget.FlowEntries != null)
                {
                    foreach (WorkspaceFlowEntryDTO target in wsdtTarget.FlowEntries)
                    {
                        flowEntries.Add(target);
                    }
                }

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                FlowTargetDetails details;
                details.wsDetails = wsDetails;
                details.flowEntries = flowEntries;
                return details;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs when the fetch finishes. On cancel it returns before reaching the picker setup, so
        /// the picker gets no data context. On error it logs and carries on, so the picker still
        /// opens, with cached lists that may be empty.
        /// </summary>
        private void GetFlowTargetRunCompleted(string workspaceId, FlowTargetDetails flowTargetDetails, bool isCancelled, Exception error)
        {
            try
            {
                // user cancel indicator
                if (isCancelled)
                {
                    return;
                }

                if (error != null && error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Change Flow Target dialog - Failed to fetch workspace DTO from active workspace ID: " + error);
                }

                // Guards the case where the details carry no list, so a fetch that produced none
                // does not throw here.
                if(flowTargetDetails.wsDetails != null)
                {
                    foreach (BasicWorkspaceDetails workspace in flowTargetDetails.wsDetails)
                    {
                      if (workspace.Stream)
                      {
                          cachedStreamTargets.Add(workspace);
                      }
                      else
                      {
                            cachedWorkspaceTargets.Add(workspace);
                      }
                    }
                }
                // May be null here, which leaves the picker without flow entries.
                sourceWorkspaceFlowTargets = flowTargetDetails.flowEntries;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ChangeFlowTargetWizard::GetFlowTargetRunCompleted: error " + e);
            }
            // Built even after a caught exception, so the picker opens in every case except
            // cancellation. It starts from the old target repository when one was set, and
            // otherwise from the source repository.
            WorkspaceStreamPickerDataContext workspaceStreamPickerDataContext = new WorkspaceStreamPickerDataContext(
                                                                                    data.Input.WasTargetSet? data.Input.OldTargetRepository : data.Input.SourceRepository, 
                                                                                    cachedWorkspaceTargets, 
                                                                                    cachedStreamTargets,
                                                                                    true,
                                                                                    sourceWorkspaceFlowTargets,
                                                                                    data.Input.WorkspaceToBeChanged);
            picker.InitPicker(workspaceStreamPickerDataContext);

        }

        /// <summary>
        /// Executes the save on the runner with 100 units, of which 50 go to the view model's Save
        /// command. The selection is null in 'same as repository workspace' mode. The incoming and
        /// outgoing flags come from the picker, and isSetAsDefault from the flag set earlier.
        /// </summary>
        private object WorkerRunSave(FlowTargetInputObject ftObject, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(CommonMessages.SavingProgressMsg, 100);

                ChangeFlowTargetViewModel model = new ChangeFlowTargetViewModel(this.data);

                BasicWorkspaceDetails selectedWorkspace = data.Input.WorkspaceToBeChanged || isSameAsRepositoryWorkspace == false ?
                                                            picker.GetSelectedWorkspaceStream() :
                                                            null;
                model.Save.Execute(new ParmsSaveFlowTarget(
                                    selectedWorkspace,
                                    picker.isIncomingFlow(),
                                    picker.isOutgoingFlow(),
                                    isSetAsDefault,
                                    new SubProgressMonitor(monitor, 50)));

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void WorkerCompletedSave(FlowTargetInputObject ftobject, object result, bool isCancelled, Exception error)
        {
            try
            {
                // A cancelled save returns without closing, so the user can press Finish again.
                if (isCancelled)
                {
                    return;
                }
                // A failed save is reported and the wizard closes as Canceled.
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.ChangeFlowTarget, SCMUILibraryResources.GenericErrorSearchingStreams, error);
                    data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
                    return;
                }

                // Raise events so that others (e.g. the sync table) can refresh themselves
                SyncCache.Instance.RaiseSyncViewEvent();
                // Announces the new flow targets for the active workspace before the wizard closes
                // with Finished.
                ScmEventMediator.DefaultInstance.OnFlowTargetsAdded(ftobject.ActiveWorkspaceItemId);

                data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ChangeFlowTargetWizard::WorkerCompletedSave: error " + e);
            }
        }

        /// <summary>
        /// Choosing 'same as repository workspace' disables the picker and allows OK at once, since
        /// no picker selection is needed.
        /// </summary>
        private void OnClickSameAsRepositoryWorkspace(object sender, RoutedEventArgs e)
        {
            picker.IsEnabled = false;
            Button_Ok.IsEnabled = true;
            isSameAsRepositoryWorkspace = true;            
        }

        private void OnClickSelectFlowTarget(object sender, RoutedEventArgs e)
        {
            picker.IsEnabled = true;
            // Switching back to an explicit target allows OK only if the picker already holds a
            // selection.
            Button_Ok.IsEnabled = picker.GetSelectedWorkspaceStream() == null ? false : true;
            isSameAsRepositoryWorkspace = false;
        }
    }
}
