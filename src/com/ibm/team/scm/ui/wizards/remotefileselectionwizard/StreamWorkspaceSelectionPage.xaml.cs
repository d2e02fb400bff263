/*
 * Lets the user pick a stream or workspace as the compare source. The picker's events keep
 * SelectedWorkspace and the Next/Finish buttons in step: Next is enabled when a snapshot must
 * still be chosen, Finish otherwise. Finish fetches the workspace in the background and accepts it
 * only if it contains the wizard's component, then ends the wizard through the controller.
 * Otherwise it shows an error naming a wrong stream or a wrong workspace.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    public partial class StreamWorkspaceSelectionPage : RTCPage
    {
        /// <summary>
        /// The controller's RemoteFileSelectionData, also bound as DataContext, so page and
        /// controller see the same selection.
        /// </summary>
        private RemoteFileSelectionData data;

        public StreamWorkspaceSelectionPage(SelectRemoteFileWizardController controller)
        {
            Controller = controller;
            data = Controller.WizardData as RemoteFileSelectionData;
            InitializeComponent();
            DataContext = data;

            ButtonPanel.SetNavigationHandler(this);

            // The picker is set up from the shared data before its events are hooked, so its
            // initial state comes from that data.
            Picker.InitPicker(data.WorkspaceStreamPickerData);
            Picker.WorkspaceStreamDoubleClicked += new EventHandler(PerformOpenWorkspaceStream);
            Picker.WorkspaceStreamSelected += new EventHandler(PerformWorkspaceStreamSelected);
            Picker.WorkspaceStreamUnselected += new EventHandler(PerformWorkspaceStreamUnselected);
        }

        /// <summary>
        /// A double-click navigates onward only when a snapshot page follows; otherwise it just
        /// records the selection.
        /// </summary>
        private void PerformOpenWorkspaceStream(object sender, EventArgs e)
        {
            TopStackPanel.ClearError();
            data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            if (data.SelectedWorkspace != null && data.SelectBaselineSetAsSource)
            {
                NavigationService.Navigate(Controller.CreateNextPage(this));
            }
        }

        /// <summary>
        /// Finish is enabled directly only when no snapshot page follows, so exactly one of the two
        /// buttons is enabled per selection.
        /// </summary>
        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            TopStackPanel.ClearError();
            data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            if (data.SelectedWorkspace != null)
            {
                if (data.SelectBaselineSetAsSource)
                {
                    ButtonPanel.EnableNextButton = true;
                }
                else
                {
                    ButtonPanel.EnableFinishButton = true;
                }
            }
        }

        /// <summary>
        /// Deselecting clears the stored choice and disables both buttons, so neither Next nor
        /// Finish can run without a selection.
        /// </summary>
        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            TopStackPanel.ClearError();
            data.SelectedWorkspace = null;
            ButtonPanel.EnableNextButton = false;
            ButtonPanel.EnableFinishButton = false;
        }

        /// <summary>
        /// Validation runs on an OperationRunner; the outcome arrives in GetWorkspaceInfoCompleted.
        /// </summary>
        public override void Finish()
        {
            TopStackPanel.ClearError();
            OperationRunner<RemoteFileSelectionData, WorkspaceDTO> runner = new OperationRunner<RemoteFileSelectionData, WorkspaceDTO>(null);
            runner.Run(GetWorkspaceInfo, data, GetWorkspaceInfoCompleted);
        }

        /// <summary>
        /// Loads the selected item from its own repository so its component list can be checked;
        /// the progress monitor is always closed in finally.
        /// </summary>
        private static WorkspaceDTO GetWorkspaceInfo(RemoteFileSelectionData argument, IProgressMonitor monitor)
        {

            //progressmonitor  fraction is 100%, because here you are using scm service for fetching Components for the selected Workspace and selected Stream Item
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CompareWithRemote, 100);
            try
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.SelectedWorkspace.repositoryUrl);

                WorkspaceDTO workspace = ScmClient.DefaultInstance.GetWorkspace(repository, argument.SelectedWorkspace.ItemId,
                            new SubProgressMonitor(monitor, 50));

                return workspace;

            }
            finally
            {

                monitor.Done();

            }
        }

        /// <summary>
        /// A fetch error is shown on the page and Finish is disabled. Otherwise the item is
        /// accepted only if one of its components has the wizard's component id.
        /// </summary>
        private void GetWorkspaceInfoCompleted(RemoteFileSelectionData argument, WorkspaceDTO result, bool iscanceled, Exception exception)
        {
            if (exception != null)
            {
                TopStackPanel.OnError(exception.Message);
                ButtonPanel.EnableFinishButton = false;
                return;
            }

            bool isValid = false;
            // A null result or a null component list counts as not containing the component.
            if (result != null && result.Components != null)
            {
                foreach (Component component in result.Components)
                {
                    if (component.ItemId.Equals(argument.ComponentId)) 
                    {
                        isValid = true;
                        break;
                    }
                }
            }

            if (isValid)
            {
                ((SelectRemoteFileWizardController)Controller).RunCompleted();
            }
            else
            {
                // The Stream flag of the selection picks which error message is shown; both
                // buttons are then disabled until a new selection is made.
                if(argument.SelectedWorkspace.Stream)
                    TopStackPanel.OnError(SCMUILibraryResources.IncorrectStreamSelected);
                else
                    TopStackPanel.OnError(SCMUILibraryResources.IncorrectWorkspacSelected);
                ButtonPanel.EnableFinishButton = false;
                ButtonPanel.EnableNextButton = false;
            }
        }
    }
}
