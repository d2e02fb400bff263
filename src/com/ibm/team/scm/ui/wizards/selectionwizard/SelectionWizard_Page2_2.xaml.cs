/*
 * Lets the user pick a workspace or stream from a picker control, as the source for the wizard
 * operation. The constructor prepares the picker data so the current workspace is excluded,
 * initializes the picker, and subscribes to its select, unselect and double-click events.
 * Selecting or unselecting a workspace updates SelectedWorkspace and enables either Finish or
 * Next. Double-clicking either finishes directly or moves to the page the controller creates next.
 * In replace mode, Finish first runs the go-next validator and stops with an error if it fails.
 * Otherwise it passes the data to the controller's RunBeforeOperation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizard_Page2_2.xaml
    /// </summary>
    public partial class SelectionWizard_Page2_2 : com.ibm.team.foundation.ui.wizards.RTCPage
    {
        SelectionWizardData data;
        /// <summary>
        /// Checks whether Finish may proceed in replace mode; the one-argument constructor supplies
        /// a default, and the two-argument one accepts any instance.
        /// </summary>
        private SelectionWizardGoNextValidator Validator;

        public SelectionWizard_Page2_2(SelectionWizardController controller)
            : this(controller, new SelectionWizardGoNextValidator())
        {
        }

        public SelectionWizard_Page2_2(SelectionWizardController controller, SelectionWizardGoNextValidator validator)
            : base()
        {
            Controller = controller;
            data = controller.WizardData as SelectionWizardData;
            InitializeComponent();

            if (data.ReplaceComponent)
            {
                TopStackPanel.PanelSummary = SCMUILibraryResources.SELECT_A_WORKSPACE_OR_STREAM_SUMMARY;
                WindowTitle = data.title;
            }
            
            this.Validator = validator;
            validator.SetWizadPageToValidate(this);
            
            if (data != null && !string.IsNullOrEmpty(data.title))
            {
                WindowTitle = data.title;
            }
            DataContext = data;
            
            ButtonPanel.SetNavigationHandler(this);

            if (data.WorkspaceStreamPickerData != null)
            {
                // The list is created on demand so the Add below never runs against null.
                if (data.WorkspaceStreamPickerData.TobeExcludedItemIds == null)
                {
                    data.WorkspaceStreamPickerData.TobeExcludedItemIds = new System.Collections.Generic.List<string>();
                }

                if (data.Workspace != null)
                {
                    // Keeps the workspace already in the data out of the picker's choices.
                    data.WorkspaceStreamPickerData.TobeExcludedItemIds.Add(data.Workspace.ItemId);
                }
            }
            // Called after the exclusion list is ready, so the picker sees it.
            Picker.InitPicker(data.WorkspaceStreamPickerData);

            Picker.WorkspaceStreamDoubleClicked += new EventHandler(PerformOpenWorkspaceStream);
            Picker.WorkspaceStreamSelected += new EventHandler(PerformWorkspaceStreamSelected);
            Picker.WorkspaceStreamUnselected += new EventHandler(PerformWorkspaceStreamUnselected);
        }

        private void PerformOpenWorkspaceStream(object sender, EventArgs e)
        {
            data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();

            if (data.SelectedWorkspace != null)
            {
                // A double-click does nothing unless the controller accepts the workspace or a
                // baseline set is the source.
                if (((SelectionWizardController)Controller).IsValidWorkspace() || data.SelectBaselineSetAsSource)
                {
                    // Example: in replace mode with a workspace as the source, a double-click
                    // finishes at once; with a baseline set as the source, it navigates to the
                    // next page instead.
                    if (!data.SelectBaselineSetAsSource && data.ReplaceComponent)
                    {
                        Finish();
                    }
                    else
                    {
                        NavigationService.Navigate(Controller.CreateNextPage(this));
                    }
                }
            }
        }

        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();

            if (data.SelectedWorkspace != null)
            {
                TopStackPanel.ClearError();

                // Finish is offered only when a workspace, not a baseline set, is the source and
                // either a component is already chosen or a replace is running; every other
                // selection enables Next.
                if (!data.SelectBaselineSetAsSource)
                {
                    if (data.IsComponentSelected || data.ReplaceComponent)
                    {
                        ButtonPanel.EnableFinishButton = true;
                        return;
                    }
                }
                ButtonPanel.EnableNextButton = true;
            }
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            TopStackPanel.ClearError();
            data.SelectedWorkspace = null;
            // With no selection, neither navigation button may be used.
            ButtonPanel.EnableNextButton = false;
            ButtonPanel.EnableFinishButton = false;
        }

        public override void Finish()
        {
            bool performFinishOperation = true;
            if (data.ReplaceComponent)
            {
                string error;
                // On failure, error receives the message shown in the panel, and Finish stays
                // disabled until it passes.
                if (!Validator.Validate(out error))
                {
                    TopStackPanel.OnError(error);
                    performFinishOperation = false;
                    ButtonPanel.EnableFinishButton = false;
                }
                else
                {
                    TopStackPanel.ClearError();
                    ButtonPanel.EnableFinishButton = true;
                }
                // The hierarchical flag is copied from the picker even when validation fails.
                data.IsHierarchicalOperation = Picker.IsHierarchicalReplace;
            }

            if (performFinishOperation)
            {
                com.ibm.team.foundation.core.operationrunner.OperationRunner<SelectionWizardData, bool> runner =
                    new com.ibm.team.foundation.core.operationrunner.OperationRunner<SelectionWizardData, bool>(new com.ibm.team.foundation.core.operationrunner.HiddenProgressViewer());
                runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
            }
        }
    }
}
