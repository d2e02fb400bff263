/*
 * Lets the user attach the combined or duplicated change sets to one work item, either by creating
 * a new one or by choosing one from the search control. The constructor sets the shared wizard
 * data as DataContext, configures the search control and wires its events. OnLoaded then limits
 * searches to the destination repository and records the project area for creation. Every
 * selection event and option change calls handleWizardFinishButtonEnablement, which enables Finish
 * only when the checked option has a work item. Creating a work item opens two modal dialogs in
 * turn: a type picker, then a creation dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.dialogs.workitemselection;

namespace com.ibm.team.scm.workitem.wizards
{
    /// <summary>
    /// Interaction logic for CombineOrDuplicateChangeSetsWizard_Page3.xaml
    /// </summary>
    public partial class CombineOrDuplicateChangeSetsWizard_Page3 : RTCPage
    {
        // The data set
        CombineOrDuplicateChangeSetsWizardData data;

        /// <summary>
        /// Holds the project area used to open the creation dialogs. It is set on load, when the
        /// search control changes project area, and after each successful creation, and it is
        /// cleared when creation throws.
        /// </summary>
        private ProjectAreaWorkingCopy projectAreaForNewWorkItemCreation = null;
        /// <summary>
        /// Holds the first work item currently selected in the search control, refreshed by
        /// populateSelectedWorkItem.
        /// </summary>
        private WorkItemSummary selectedWorkItem = null;
        /// <summary>
        /// Holds the most recent work item created on this page. A later successful creation
        /// replaces it.
        /// </summary>
        private WorkItemSummary newlyCreatedWorkItem = null;

        public CombineOrDuplicateChangeSetsWizard_Page3(DependencyObject parent, String title, WizardController wizardController,
            bool multiSelection)
            : base(title, wizardController)
        {
            // stash the wizardData in the datacontext
            data = Controller.WizardData as CombineOrDuplicateChangeSetsWizardData;
            this.DataContext = data;

            // Layout the contents of the wizard page
            InitializeComponent();
            // The repository restriction and project area lookup are deferred to Loaded instead of
            // running in the constructor.
            this.Loaded += OnLoaded;

            InitializeWizardPage(parent, multiSelection);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(new ProgressMonitorDialog(this, base.Title));
            runner.IsBlocking = true;

            // Get destination repository
            ITeamRepository destinationRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryUrl);

            // Restrict the search operations to return only work items from the destination repository
            workItemSelectionUserControl.RestrictToRepository(destinationRepo);

            // If the control has no project area, the user is told, and
            // projectAreaForNewWorkItemCreation keeps whatever value it already had.
            ProjectAreaWorkingCopy projectArea = workItemSelectionUserControl.ProjectArea;
            if (projectArea == null)
            {
                MessageDialog.Info(this, base.Title, WorkItemUIResourceUtil.SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA);
            }
            else
            {
                this.projectAreaForNewWorkItemCreation = projectArea;
            }
        }

        void InitializeWizardPage(DependencyObject parent, bool multiSelection)
        {
            // These values configure the search control before its event handlers are attached
            // below.
            workItemSelectionUserControl.parentObject = parent;
            workItemSelectionUserControl.multipleSelection = multiSelection;

            ButtonPanel.SetNavigationHandler(this);

            this.SetResourceStrings();
            this.InitializeWizardDataForPage3();

            // add callbacks for the work item search controls
            this.workItemSelectionUserControl.OnSearchCompleted += new EventHandler<EventArgs>(this.SelectionControl_OnSearchCompleted);
            this.workItemSelectionUserControl.OnWorkItemsSelected += new EventHandler<EventArgs>(this.SelectionControl_OnWorkItemsSelected);
            this.workItemSelectionUserControl.OnWorkItemsDeselected += new EventHandler<EventArgs>(this.SelectionControl_OnWorkItemsDeselected);
            this.workItemSelectionUserControl.OnWorkItemDoubleClicked += new EventHandler<EventArgs>(this.SelectionControl_OnWorkItemDoubleClicked);
            this.workItemSelectionUserControl.OnChangeProjectArea += new EventHandler<EventArgs>(this.SelectionControl_OnChangeProjectArea);
        }

        // This function initialize the wizard data object that will be exchanged with the underlying main wizard
        void InitializeWizardDataForPage3()
        {
            // The list stays null until Finish builds it.
            data.WorkItems = null;
        }

        private void SetResourceStrings()
        {
            // miscellaneous
            this.TextBlock_NewWorkItemCreationFailedError.Text =
                WorkItemUIResourceUtil.ERROR_WorkItemCreationFailed;

            // TopStackPane
            this.TopStackPanel.PanelName = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage3_PannelName;
            this.TopStackPanel.PanelSummary = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage3_PannelSummary;

            // RadioButton_CreateNew
            this.RadioButton_CreateNew.Content = " " + WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage3_RadioButton_CreateNew;

            // RadioButton_SelectExisting
            this.RadioButton_SelectExisting.Content = " " + WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage3_RadioButton_SelectExisting;
        }

        void populateSelectedWorkItem()
        {
            // Only the first selected item is used, even when multiple selection is on. A null or
            // empty result leaves no selection.
            List<WorkItemSummary> result = workItemSelectionUserControl.GetWorkItems();
            if (result != null && result.Count > 0)
            {
                selectedWorkItem = result[0];
            }
            else
            {
                selectedWorkItem = null;
            }
        }

        private void handleWizardFinishButtonEnablement()
        {
            // Comparing the nullable IsChecked with true treats null as unchecked. If neither
            // option is checked, the Finish state is left as it was.
            if (RadioButton_CreateNew.IsChecked == true)
            {
                ButtonPanel.EnableFinishButton = (newlyCreatedWorkItem != null);
            }
            else if (RadioButton_SelectExisting.IsChecked == true)
            {
                // The selection is re-read from the control on every call, so the cached field
                // never lags behind a selection change.
                populateSelectedWorkItem();
                ButtonPanel.EnableFinishButton = (selectedWorkItem != null);
            }
        }

        /// <summary>
        /// data.WorkItems ends with at most one entry, taken from whichever option is checked. It
        /// is empty if that option has no work item yet.
        /// </summary>
        public override void Finish()
        {
            data.IsFinished = true;
            data.WorkItems = new List<WorkItemSummary>();

            // Set result and criteria
            if (RadioButton_CreateNew.IsChecked == true)
            {
                if (newlyCreatedWorkItem != null)
                {
                    data.WorkItems.Add(newlyCreatedWorkItem);
                }
            }
            else if (RadioButton_SelectExisting.IsChecked == true)
            {
                if (selectedWorkItem != null)
                {
                    data.WorkItems.Add(selectedWorkItem);
                }
            }
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, data));
        }

        void OnNewWorkItem(Object sender, RoutedEventArgs e)
        {
            try
            {
                // Before any work item exists, this leaves Finish disabled in create mode while
                // the dialogs are open.
                if (newlyCreatedWorkItem == null)
                {
                    // need to disable finish now, because dialog may have cancelled the finish button
                    handleWizardFinishButtonEnablement();
                }
                Uri wiTypeIconUri;
                WorkItemSummary newWorkItem;
                // Both out values stay null when either dialog is cancelled, and then the page is
                // left unchanged.
                CreateNewWorkItem(projectAreaForNewWorkItemCreation, out newWorkItem, out wiTypeIconUri);
                if (newWorkItem != null)
                {
                    // stash result for finish operation
                    WorkItemSelector.AddToHistory(newWorkItem);
                    // If the chosen type has no icon URL, a general work item icon is used
                    // instead.
                    Uri wiIconUri = wiTypeIconUri ?? WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/");
                    this.NewWorkItemImage.Source = new BitmapImage(wiIconUri);
                    String wiLabel = String.Format(WorkItemUIResourceUtil.WorkItemLabel, newWorkItem.Id, newWorkItem.Summary);
                    // The formatted id and summary are HTML-decoded before display, so entities in
                    // the summary show as plain characters.
                    this.NewWorkItemLabel.Text = System.Web.HttpUtility.HtmlDecode(wiLabel);

                    this.NewWorkItemGrid.Visibility = Visibility.Visible;

                    // Cover the corner cases in which the wizard starts from altered initial conditions, e.g., the wizard is called again
                    // without exiting the code that creates the wizard instance.
                    this.newlyCreatedWorkItem = newWorkItem;
                    handleWizardFinishButtonEnablement();
                    // A successful creation hides any error left over from an earlier failed
                    // attempt.
                    if (this.StackPanel_NewWorkItemCreationFailedError.Visibility == Visibility.Visible)
                    {
                        this.StackPanel_NewWorkItemCreationFailedError.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including the one thrown when the creation context has no project
                // area, clears the remembered project area and shows the error panel. A work item
                // created earlier stays in newlyCreatedWorkItem.
                projectAreaForNewWorkItemCreation = null;
                StackPanel_NewWorkItemCreationFailedError.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Both out values are set only when the type picker and the creation dialog are both
        /// confirmed. The picker may switch project area, and the project area it returns is the
        /// one used for the creation context.
        /// </summary>
        private void CreateNewWorkItem(ProjectAreaWorkingCopy projectArea, out WorkItemSummary newWorkItem, out Uri wiTypeIconUri)
        {
            newWorkItem = null;
            wiTypeIconUri = null;

            ITeamRepository destinationRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryUrl);
            NewWorkItemWizardMain picker = new NewWorkItemWizardMain(this.Parent, destinationRepo, projectArea);

            WorkItemType type = null;
            WPFUtil.ShowModalDialog(picker);
            // DialogResult is a nullable bool, so both cancel (false) and null end the method with
            // null outputs.
            if (picker.DialogResult == true)
            {
                projectArea = picker.ProjectArea;
                type = picker.Type;
            }
            else
            {
                return;
            }

            LightweightWorkItemCreationContext context = new LightweightWorkItemCreationContext(projectArea);

            if (!context.IsProjectAreaSet)
            {
                throw new Exception(WorkItemUIResourceUtil.LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL);
            }

            // The picked type's identifier and display name become the type for the lightweight
            // creation context.
            context.WorkItemType = new com.ibm.team.workitem.query.rest.dto.UIItemDTO { Id = type.Identifier, Label = type.DisplayName, IsArchived = false };

            ILightWeightWorkitemUIProvider uiProvider = LightWeightWorkitemHelper.LightWeightWorkitemUIProvider;
            // If no dialog is returned, nothing is created and both outputs remain null.
            Window workitemCreationDialog = uiProvider.GetLightWeightWorkitemCreationDialog(this.Parent, context);

            if (workitemCreationDialog != null)
            {
                WPFUtil.ShowModalDialogOverridableByChildren(workitemCreationDialog);
                if (workitemCreationDialog.DialogResult == true)
                {
                    newWorkItem = uiProvider.CreatedWorkItem;
                    wiTypeIconUri = picker.Type.IconURL;
                    // Remembering the picker's project area makes the next creation start there.
                    projectAreaForNewWorkItemCreation = projectArea;
                }
            }
        }

        // Callback handlers for work item search controls.
        private void SelectionControl_OnSearchCompleted(Object sender, EventArgs e)
        {
            // A finished search can change the selection, so Finish is re-evaluated afterwards.
            foundDescription.Text = workItemSelectionUserControl.GetSearchResultDescription();
            handleWizardFinishButtonEnablement();
        }

        private void SelectionControl_OnWorkItemsSelected(Object sender, EventArgs e)
        {
            handleWizardFinishButtonEnablement();
        }

        private void SelectionControl_OnWorkItemsDeselected(Object sender, EventArgs e)
        {
            handleWizardFinishButtonEnablement();
        }

        private void SelectionControl_OnWorkItemDoubleClicked(Object sender, EventArgs e)
        {
            // Finish runs right after the selection is refreshed, so a double-click completes the
            // wizard with whatever work item the checked option holds.
            handleWizardFinishButtonEnablement();
            Finish();
        }

        private void SelectionControl_OnChangeProjectArea(Object sender, EventArgs e)
        {
            // Keeps the creation project area in step with the area chosen in the search control.
            projectAreaForNewWorkItemCreation = workItemSelectionUserControl.ProjectArea;
        }

        /// <summary>
        /// Enables only the controls of the checked option. It then re-evaluates Finish, so
        /// returning to create mode after making a work item re-enables Finish.
        /// </summary>
        private void OptionSelected(Object sender, RoutedEventArgs e)
        {
            if (RadioButton_CreateNew.IsChecked == true)
            {
                this.NewWorkItemGrid.IsEnabled = true;
                this.WorkItemCreationButton.IsEnabled = true;
                this.workItemSelectionUserControl.EnableWorkItemPicker(false);
            }
            else if (RadioButton_SelectExisting.IsChecked == true)
            {
                this.NewWorkItemGrid.IsEnabled = false;
                this.WorkItemCreationButton.IsEnabled = false;
                this.workItemSelectionUserControl.EnableWorkItemPicker(true);
            }
            handleWizardFinishButtonEnablement();
        }
    }
}
