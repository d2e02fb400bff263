/*
 * Shows the baseline hierarchy of the selected baseline and lets the user choose, with a checkbox,
 * whether a component replace should include that hierarchy. The constructor pulls the shared
 * SelectionWizardData from the controller, and every handler reads and writes that object. Each
 * time the page loads, the checkbox is synced from the data, and the hierarchy is fetched only
 * when the selected baseline differs from the one already shown. Unchecking the box clears the
 * hierarchical flag and calls GoBack. Finish stores the choice as a preference in replace mode,
 * then hands the data to the controller's RunBeforeOperation.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;
using IFilesystemRestClientBaselineDTO = com.ibm.team.filesystem.rest.client.core.BaselineDTO;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizard_Page2_1_2.xaml
    /// </summary>
    public partial class SelectionWizard_Page2_1_2 : com.ibm.team.foundation.ui.wizards.RTCPage
    {
        SelectionWizardData data;
        /// <summary>
        /// Handle of the baseline whose hierarchy the control last fetched; null means nothing is
        /// shown, so the next load with a selected baseline fetches.
        /// </summary>
        private IFilesystemRestClientBaselineDTO showingHierarchyForBaseline = null;
        public SelectionWizard_Page2_1_2(SelectionWizardController controller) : base()
        {
           
            Controller = controller;
            data = controller.WizardData as SelectionWizardData;
            InitializeComponent();
                        
            if (data != null && !string.IsNullOrEmpty(data.title))
            {
                WindowTitle = data.title;
            }
            ButtonPanel.SetNavigationHandler(this);
            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
            checkbox_replaceHierarchy.Visibility = (data.ReplaceComponent) ? Visibility.Visible : Visibility.Collapsed;
            this.Loaded += new RoutedEventHandler(OnPageLoad);
        }

        private void OnPageLoad(object sender, RoutedEventArgs e)
        {
            // Runs on every load, so a flag changed on another page is reflected when this page is
            // shown again.
            checkbox_replaceHierarchy.IsChecked = data.IsHierarchicalOperation;
            
            // Example: if hierarchy for item X was fetched and X is still selected, nothing is
            // refetched; if Y is now selected, Y is fetched and remembered.
            if (data.SelectedBaseline != null && NotShowingHierarchyForSelectedBaseline())
            {
                baselineHierarchyUserControl.FetchBaselineHierarchy(data.RepositoryForSelectedComponent.ConnectionInfo.RepositoryURI,
                    data.SelectedBaseline.Handle.ItemId);
                showingHierarchyForBaseline = data.SelectedBaseline.Handle;
            }
            else if (data.SelectedBaseline == null)
            {
                baselineHierarchyUserControl.ClearResultSection();
                showingHierarchyForBaseline = null;
            }
        }

        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; comparing with true turns null into false.
            bool hierarchicalReplace = checkbox_replaceHierarchy.IsChecked == true;
            data.IsHierarchicalOperation = hierarchicalReplace;
            if (!hierarchicalReplace)
            {
                GoBack();
            }
        }

        /// <summary>
        /// checks if the currently selected baseline's hierarchy is already being fetched and displayed in the baseline hierarchy user control
        /// </summary>
        /// <returns>true if the selected baseline's hierarchy needs to be fetched and displayed, false otherwise</returns>
        private bool NotShowingHierarchyForSelectedBaseline()
        {
            if (null == showingHierarchyForBaseline)
            {
                return true;
            }
            // Compares item ids rather than handle objects, so two handles for the same baseline
            // count as already shown. The caller guarantees SelectedBaseline is not null here.
            return !data.SelectedBaseline.Handle.ItemId.Equals(showingHierarchyForBaseline.ItemId);
        }

        public override void Finish()
        {
            if (data.ReplaceComponent)
            {
                // The stored preference is only overwritten in replace mode.
                ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.IsHierarchicalOperation;
            }

            com.ibm.team.foundation.core.operationrunner.OperationRunner<SelectionWizardData, bool> runner =
                new com.ibm.team.foundation.core.operationrunner.OperationRunner<SelectionWizardData, bool>(new com.ibm.team.foundation.core.operationrunner.HiddenProgressViewer());
            // RunBeforeOperationCompleted is passed as the completion callback for the run.
            runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
        }
    }
}
