/*
 * Runs the first page of a wizard, where the user either creates a new work item or picks an
 * existing one, and passes that choice on through the shared wizard data. The constructor clears
 * any earlier result and wires the picker's events. On load, a blocking background operation looks
 * up the project area that owns the target workspace; if none is found, the picker is limited to
 * the repository instead. The two radio buttons switch between the creation button and the picker,
 * and every search, selection and option change works out again whether Next is enabled. GoNext
 * writes at most one work item, from whichever option is checked, into the wizard data.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.process.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.scm.workitem.util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using System.Web;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.dialogs.workitemselection;


namespace com.ibm.team.scm.workitem.wizards
{
    public partial class DeliverResolveOrSubmitReviewWizard_Page1 : RTCPage
    {

        private readonly DependencyObject parentControl;
        /// <summary>
        /// Shared wizard data, cast with "as" from the controller; the controller must hold a
        /// DeliverResolveOrSubmitReviewWizardData, or later member access fails.
        /// </summary>
        private DeliverResolveOrSubmitReviewWizardData data;
        /// <summary>
        /// Project area handed to the type-selection dialog: set on load, on a picker project area
        /// change and after a successful creation, and cleared when creation throws.
        /// </summary>
        private ProjectAreaWorkingCopy projectAreaForNewWorkItemCreation;
        /// <summary>
        /// First item of the picker's current selection; it is refreshed only while Select Existing
        /// is checked.
        /// </summary>
        private WorkItemSummary selectedWorkItem = null;
        /// <summary>
        /// Work item created on this page; it survives radio button switches, so switching back to
        /// Create New enables Next again.
        /// </summary>
        private WorkItemSummary newlyCreatedWorkItem = null;

        public DeliverResolveOrSubmitReviewWizard_Page1(DependencyObject parent, string title, WizardController wizardController, bool multiSelection)
            : base(title, wizardController)
        {
            this.parentControl = parent;
            // Data must be assigned before InitializeWizardPage, because
            // InitializeWizardDataForPage1 writes to data.WorkItems.
            this.data = this.Controller.WizardData as DeliverResolveOrSubmitReviewWizardData;
            // Builds the named XAML controls, which InitializeWizardPage needs.
            this.InitializeComponent();
            Loaded += new RoutedEventHandler(OnLoaded);
            InitializeWizardPage(parent, multiSelection);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var runner = new OperationRunner<object,object>(new ProgressMonitorDialog(this, this.Title));
            // Blocking, so that Run finishes before projArea is read below; projArea is assigned
            // only inside the operation lambda.
            runner.IsBlocking = true;

            ProjectAreaWorkingCopy projArea = null;
            
            runner.Run((object input, IProgressMonitor monitor) =>
            {
                projArea = com.ibm.team.scm.workitem.util.ScmWorkItemUtil.GetOwnerProjectArea(this.data.RepositoryUrl, this.data.TargetWorkspaceItemId, monitor);
                return null;
            }, null, delegate(object input, object output, Boolean isCancelled, Exception error)
            {
                // Cancellation and errors both leave projArea null, so the repository fallback
                // below runs.
                if(isCancelled)
                {
                    return;
                }
                
                if(error != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not retrieve project area details.");
                    return;
                }
            });
            
            if(projArea != null)
            {
                workItemSelectionUserControl.SetProjectArea(projArea);
            }
            else
            {
                // Fallback path: without an owning project area, the picker is restricted to the
                // repository at the wizard's URL.
                ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(this.data.RepositoryUrl);
                workItemSelectionUserControl.RestrictToRepository(teamRepository);
            }
            
            
            // Read back from the control, which can still report no project area after the
            // fallback; in that case the user is told, and the creation project area stays unset.
            var foundProjectArea = workItemSelectionUserControl.ProjectArea;
            if (foundProjectArea == null) 
            {
                MessageDialog.Info(this, Title, WorkItemUIResourceUtil.SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA);
                return;
            }
            projectAreaForNewWorkItemCreation = foundProjectArea;                
        }


        private void InitializeWizardPage(DependencyObject parent, Boolean multiSelection)
        {
            //setup workitem selection user control
            workItemSelectionUserControl.parentObject = parent;
            workItemSelectionUserControl.multipleSelection = multiSelection;

            //setup button panel
            ButtonPanel.SetNavigationHandler(this);

            SetResourceStrings();

            InitializeWizardDataForPage1();

            //hook up work item selection user control events
            workItemSelectionUserControl.OnSearchCompleted += new EventHandler<EventArgs>(SelectionControl_OnSearchCompleted);
            workItemSelectionUserControl.OnWorkItemsSelected += new EventHandler<EventArgs>(SelectionControl_OnWorkItemsSelected);
            workItemSelectionUserControl.OnWorkItemsDeselected += new EventHandler<EventArgs>(SelectionControl_OnWorkItemsDeselected);
            workItemSelectionUserControl.OnWorkItemDoubleClicked += new EventHandler<EventArgs>(SelectionControl_OnWorkItemDoubleClicked);
            workItemSelectionUserControl.OnChangeProjectArea += new EventHandler<EventArgs>(SelectionControl_OnChangeProjectArea);
        }

        private void InitializeWizardDataForPage1()
        {
            // Clears results from an earlier pass through the wizard; GoNext later replaces this
            // with a new list.
            this.data.WorkItems = null;
        }

        private void SetResourceStrings()
        {
            //Set string into resources
            TextBlock_NewWorkItemCreationFailedError.Text = WorkItemUIResourceUtil.ERROR_WorkItemCreationFailed;

            this.TopStackPanel.PanelName = WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_PannelName;
            this.TopStackPanel.PanelSummary = WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_PannelSummary;

            this.RadioButton_CreateNew.Content = " " + WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_RadioButton_CreateNew;
            this.RadioButton_SelectExisting.Content = " " + WorkItemUIResourceUtil.DeliverAndResolveWizardPage1_RadioButton_SelectExisting;
        }

        //ensure that the wizard next button is set right
        private void handleWizardNextButtonEnablement()
        {
            // IsChecked is a nullable bool, so a null value counts as unchecked; if neither button
            // is checked, the Next state is left unchanged.
            if (RadioButton_CreateNew.IsChecked == true)
            {
                ButtonPanel.EnableNextButton = this.newlyCreatedWorkItem != null;
            }

            else if (RadioButton_SelectExisting.IsChecked == true)
            {
                // Refreshes selectedWorkItem from the picker before deciding.
                populateSelectedWorkItem();
                ButtonPanel.EnableNextButton = selectedWorkItem != null;
            }

        }

        public override void GoNext()
        {
            // A fresh list with zero or one entries. For example, a double-click calls GoNext
            // without checking the button state, so Create New with nothing created passes on an
            // empty list.
            this.data.WorkItems = new List<WorkItemSummary>();

            if (RadioButton_CreateNew.IsChecked == true)
            {
                if (this.newlyCreatedWorkItem != null)
                {
                    this.data.WorkItems.Add(newlyCreatedWorkItem);
                }
            }
            else if (RadioButton_SelectExisting.IsChecked == true)
            {
                if (this.selectedWorkItem != null)
                {
                    this.data.WorkItems.Add(selectedWorkItem);
                }
            }
            base.GoNext();
        }

        private void OnNewWorkItem(object sender, RoutedEventArgs e)
        {
            try
            {
                // Before any item exists, this disables Next while the dialogs are open.
                if (newlyCreatedWorkItem == null)
                {
                    handleWizardNextButtonEnablement();
                }

                Uri wiTypeIconUri;
                WorkItemSummary newWorkItem;
                // Both outputs come back null when either dialog is cancelled, leaving the earlier
                // display and item untouched; a missing project area throws into the catch below.
                this.CreateNewWorkItem(projectAreaForNewWorkItemCreation, out newWorkItem, out wiTypeIconUri);
                if (newWorkItem != null)
                {
                    WorkItemSelector.AddToHistory(newWorkItem);
                    // Uses a generic icon when the chosen type supplies no icon URL.
                    Uri imgUri = wiTypeIconUri ?? com.ibm.team.workitem.ui.WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/");
                    NewWorkItemImage.Source = new BitmapImage(imgUri);
                    String label = String.Format(WorkItemUIResourceUtil.WorkItemLabel, newWorkItem.Id, newWorkItem.Summary);
                    // The formatted id and summary are HTML-decoded, so entity-encoded characters
                    // show as plain text.
                    NewWorkItemLabel.Text = HttpUtility.HtmlDecode(label);
                    NewWorkItemGrid.Visibility = Visibility.Visible;
                    // Must be set before the enablement check so that Next turns on.
                    this.newlyCreatedWorkItem = newWorkItem;
                    this.handleWizardNextButtonEnablement();

                    if (StackPanel_NewWorkItemCreationFailedError.Visibility == Visibility.Visible)
                    {
                        StackPanel_NewWorkItemCreationFailedError.Visibility = Visibility.Collapsed;
                    }

                }
            }
            catch (Exception)
            {
                // Any failure, including the exception thrown for a missing project area, clears
                // the creation project area and shows the error panel; an item created earlier is
                // kept.
                this.projectAreaForNewWorkItemCreation = null;
                this.StackPanel_NewWorkItemCreationFailedError.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs two modal dialogs in turn, first type selection and then lightweight creation. It
        /// yields the created item and its type icon only when both dialogs are confirmed;
        /// otherwise both outputs stay null.
        /// </summary>
        private void CreateNewWorkItem(ProjectAreaWorkingCopy projectArea, out WorkItemSummary newWorkItem, out Uri wiTypeIconUri)
        {
            newWorkItem = null;
            wiTypeIconUri = null;

            var repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(this.data.RepositoryUrl);

            // Get the work item type
            NewWorkItemWizardMain newWorkItemWizardMain = new NewWorkItemWizardMain(Parent, repository, projectArea);

            WorkItemType type = null;

            // The first dialog may switch project area, so the parameter is reassigned from its
            // result.
            WPFUtil.ShowModalDialog(newWorkItemWizardMain);
            if (newWorkItemWizardMain.DialogResult == true)
            {
                projectArea = newWorkItemWizardMain.ProjectArea;
                type = newWorkItemWizardMain.Type;
            }
            else
            {
                // Cancelled at type selection, so both outputs remain null.
                return;
            }

            LightweightWorkItemCreationContext context = new LightweightWorkItemCreationContext(projectArea);

            if (!context.IsProjectAreaSet)
            {
                // Caught by OnNewWorkItem, which shows the creation-failed panel.
                throw new Exception(WorkItemUIResourceUtil.LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL);
            }
            
            // Builds the type descriptor for the creation dialog from the type chosen in the first
            // dialog.
            context.WorkItemType = new UIItemDTO() { Id = type.Identifier, Label = type.DisplayName, IsArchived = false };
            var workItemCreator = LightWeightWorkitemHelper.LightWeightWorkitemUIProvider;
            var dialog = workItemCreator.GetLightWeightWorkitemCreationDialog(Parent, context);

            // If the provider supplies no dialog, nothing is created and the outputs stay null.
            if (dialog != null)
            {
                WPFUtil.ShowModalDialogOverridableByChildren(dialog);
                if (dialog.DialogResult == true)
                {
                    newWorkItem = workItemCreator.CreatedWorkItem;
                    wiTypeIconUri = newWorkItemWizardMain.Type.IconURL;
                    // Remembers the area used, so the next creation starts from it.
                    this.projectAreaForNewWorkItemCreation = projectArea;
                }
            }
        }

        private void SelectionControl_OnSearchCompleted(object sender, EventArgs e)
        {
            // Shows the picker's result description, then works out the Next state again, since
            // the selection may have changed.
            foundDescription.Text = workItemSelectionUserControl.GetSearchResultDescription();
            handleWizardNextButtonEnablement();
        }

        private void SelectionControl_OnWorkItemsSelected(object sender, EventArgs e)
        {
            handleWizardNextButtonEnablement();
        }

        private void SelectionControl_OnWorkItemsDeselected(object sender, EventArgs e)
        {
            handleWizardNextButtonEnablement();
        }
        
        private void SelectionControl_OnWorkItemDoubleClicked(object sender, EventArgs e)
        {
            // A double-click refreshes the selection and advances at once, without waiting for the
            // Next button.
            handleWizardNextButtonEnablement();
            GoNext();
        }

        private void SelectionControl_OnChangeProjectArea(object sender, EventArgs e)
        {
            // Keeps the creation project area in step with the area chosen in the picker.
            this.projectAreaForNewWorkItemCreation = this.workItemSelectionUserControl.ProjectArea;
        }

        private void populateSelectedWorkItem()
        {
            List<WorkItemSummary> selectedWorkItems = workItemSelectionUserControl.GetWorkItems();
            if (selectedWorkItems != null && selectedWorkItems.Count > 0)
            {              
                // Only the first item is kept, even when multiple selection is allowed.
                selectedWorkItem = selectedWorkItems[0];
            }
            else
            {
                selectedWorkItem = null;
            }                     
        }

        /// <summary>
        /// Shared handler for both radio buttons: it enables only the active option's controls,
        /// then works out the Next state for that option again.
        /// </summary>
        private void OptionSelected(object sender, RoutedEventArgs e)
        {
            if (RadioButton_CreateNew.IsChecked == true)
            {
                NewWorkItemGrid.IsEnabled = true;
                WorkItemCreationButton.IsEnabled = true;
                this.workItemSelectionUserControl.EnableWorkItemPicker(false);
            }
            else if (RadioButton_SelectExisting.IsChecked == true)
            {
                NewWorkItemGrid.IsEnabled = false;
                WorkItemCreationButton.IsEnabled = false;
                this.workItemSelectionUserControl.EnableWorkItemPicker(true);
            }
            handleWizardNextButtonEnablement();
        }
    }
}
