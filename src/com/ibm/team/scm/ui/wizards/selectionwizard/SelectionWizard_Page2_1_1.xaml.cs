/*
 * Fetches the baselines of the component picked earlier and lets the user pick one to complete the
 * wizard. The constructor resets the selection and the list, then runs a blocking fetch behind a
 * progress dialog. When the fetch completes, errors are reported; otherwise
 * data.AllBaselinesForComponent is refilled on the UI dispatcher. Picking a list item stores it in
 * the shared SelectionWizardData and turns Finish on or off. Finish validates a replace first when
 * one is requested, then passes data to the controller's before-operation step.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Last page of the baseline branch: lists the baselines of the component chosen on page 2_1
    /// (from the repository chosen there) and records the one picked as data.SelectedBaseline.
    /// Finish runs the controller's prechecks as the snapshot page does.
    /// </summary>
    public partial class SelectionWizard_Page2_1_1 : RTCPage
    {
        private readonly SelectionWizardData data;
        /// <summary>
        /// Checks a replace before Finish goes ahead; the second constructor lets a different
        /// validator be passed in.
        /// </summary>
        private readonly SelectionWizardGoNextValidator validator;

        public SelectionWizard_Page2_1_1(SelectionWizardController controller)
            : this(controller, new SelectionWizardGoNextValidator())
        {
        }

        public SelectionWizard_Page2_1_1(SelectionWizardController controller, SelectionWizardGoNextValidator validator)
        {
            Controller = controller;
            // data is used without a null check just below, so the controller's WizardData must be
            // a SelectionWizardData.
            data = controller.WizardData as SelectionWizardData;
            InitializeComponent();

            this.validator = validator;
            // The validator is told which page it checks before any Finish can call Validate.
            validator.SetWizadPageToValidate(this);
            if (!String.IsNullOrEmpty(data.title))
            {
                WindowTitle = data.title;
            }
            ButtonPanel.SetNavigationHandler(this);
            DataContext = data;

            // Nothing follows this page; Finish waits for a baseline.
            ButtonPanel.EnableNextButton = false;
            ButtonPanel.EnableFinishButton = false;
            // Clearing both first means a reopened page shows no stale baseline and Finish stays
            // off until a new pick.
            data.SelectedBaseline = null;
            data.AllBaselinesForComponent.Clear();
            // Runs last, once the data context and buttons are set up.
            GetBaselinesForSelection();
        }

        /// <summary>
        /// Blocking behind a progress dialog; the list is filled on the UI thread.
        /// </summary>
        private void GetBaselinesForSelection()
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(Controller.Parent, SCMUILibraryResources.FETCHING_BASELINES_MESSAGE);
            OperationRunner<ListBox_ComponentWithOwnerItem, GetBaselinesDTO> operationRunner = new OperationRunner<ListBox_ComponentWithOwnerItem, GetBaselinesDTO>(monitorDialog);
            operationRunner.IsBlocking = true;
            // The selected component is the runner's input and comes back here as the component
            // argument.
            operationRunner.Run(delegate(ListBox_ComponentWithOwnerItem component, IProgressMonitor monitor)
            {
                // No workspace: every baseline of the component in the repository.
                return FilesystemClient.DefaultInstance.GetBaselines(data.RepositoryForSelectedComponent, null, component.ComponentId, monitor);
            },
            data.SelectedComponentForBaseline,
            GetBaselinesComplete);
        }

        /// <summary>
        /// An error is both traced and shown to the user. Then, like a cancel or an empty result,
        /// it leaves the list empty, as the constructor cleared it.
        /// </summary>
        private void GetBaselinesComplete(ListBox_ComponentWithOwnerItem component, GetBaselinesDTO result, bool isCancelled, Exception error)
        {
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "SelectionWizard_Page2_1_1::GetBaselinesComplete: error " + error);
                ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FetchingBaselinesTitle, SCMUILibraryResources.FETCHING_BASELINES_ERROR, error);
            }
            if (isCancelled || error != null || result == null || result.BaselinesInRepository == null)
            {
                return;
            }
            // The list is bound to the page, so it is changed on the dispatcher thread; Invoke
            // waits until the refill is done.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                data.AllBaselinesForComponent.Clear();
                foreach (BaselineDTO baseline in result.BaselinesInRepository)
                {
                    data.AllBaselinesForComponent.Add(new ListBox_BaselineItem(baseline));
                }
            }));
        }

        private void ListBox_Baselines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // as gives null when the selection is cleared, which turns Finish off.
            data.SelectedBaseline = ListBox_Baselines.SelectedItem as ListBox_BaselineItem;
            // Any earlier validation message is removed once the selection changes.
            TopStackPanel.ClearError();
            ButtonPanel.EnableFinishButton = data.SelectedBaseline != null;
        }

        /// <summary>
        /// A replace run is validated first; a failed check shows its message and keeps the page.
        /// </summary>
        public override void Finish()
        {
            // Only a component replace is validated; every other run goes straight to the
            // controller.
            if (data.ReplaceComponent)
            {
                string statusMessage;
                if (!validator.Validate(out statusMessage))
                {
                    TopStackPanel.OnError(statusMessage);
                    // After a failed check, Finish stays off until the user picks a baseline
                    // again.
                    ButtonPanel.EnableFinishButton = false;
                    return;
                }
                TopStackPanel.ClearError();
            }
            SelectionWizardController controller = (SelectionWizardController)Controller;
            // No progress is shown here, and the controller's completion callback decides what
            // happens next.
            OperationRunner<SelectionWizardData, bool> operationRunner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
            operationRunner.Run(controller.RunBeforeOperation, data, controller.RunBeforeOperationCompleted);
        }
    }
}
