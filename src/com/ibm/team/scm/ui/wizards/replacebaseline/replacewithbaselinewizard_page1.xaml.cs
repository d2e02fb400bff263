/*
 * Lets the user pick a baseline and choose whether to replace its hierarchy as well. Initialize
 * fills the picker from the wizard data's repository, component and workspace. Each change of
 * selection or of the checkbox turns Finish on for a valid selection, and turns Next on only when
 * the hierarchy box is also checked. Next, Finish and double-click copy the picker's selection
 * into the shared data. Finish and double-click also unhook the picker's handlers and return
 * Finished with the wizard data. The checkbox value is written to both the shared data and the
 * preference store.
 */
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.baselinepicker;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.replacebaseline
{
    public partial class ReplaceWithBaselineWizard_Page1: RTCPage
    {

        /// <summary>
        /// Null if the controller's WizardData is not a ReplaceWithBaselineWizardData.
        /// </summary>
        private readonly ReplaceWithBaselineWizardData data;

        public ReplaceWithBaselineWizard_Page1(ReplaceWithBaselineWizardController controller) : base(controller)
        {
            InitializeComponent();

            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
            
            baselinePicker.Initialize(controller.Parent, SCMUILibraryResources.BaselinePicker_BaselineToReplaceLabel);
            RegisterActionDelegates();
            
            data = controller.WizardData as ReplaceWithBaselineWizardData;
            Loaded += new System.Windows.RoutedEventHandler(OnPageLoaded);
        }

        public void Initialize()
        {
            // When there is no data, nothing is fetched and the picker stays empty.
            if (data != null)
            {
                baselinePicker.FetchBaselines(data.RepositoryUrl, data.ComponentId, data.WorkspaceId, data.WorkspaceName, data.IsStreamContext);
            }
        }

        private void RegisterActionDelegates()
        {
            this.baselinePicker.SelectionChangedActionHandler += OnBaselineSelectionChange;
            this.baselinePicker.DoubleClickActionHandler += this.OnMouseDoubleClick;
        }

        private void DeRegisterActionDelegates()
        {
            // Assigning null drops every subscriber on these handlers, not only the ones added by
            // RegisterActionDelegates.
            this.baselinePicker.SelectionChangedActionHandler = null;
            this.baselinePicker.DoubleClickActionHandler = null;
        }

        void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // The checkbox is set from the stored preference on every load, including when the
            // user comes back from the second page.
            this.checkbox_replaceHierarchy.IsChecked = ScmPreferences.Instance.ReplaceBaselineWithHierarchy;
        }

        internal virtual void EnableNextButton(bool isEnable) { Button_Next.IsEnabled = isEnable; }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // The selection must be copied before GoNext, because the second page uses it to fetch
            // the hierarchy when it loads.
            data.SelectedBaseline = baselinePicker.SelectedBaseline;
            GoNext();
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            data.SelectedBaseline = baselinePicker.SelectedBaseline;

            //Remember the user preference for the checkbox between sessions:
			ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.ReplaceWithHierarchy;

            // Handlers are unhooked before returning so later picker events no longer reach this
            // page.
            DeRegisterActionDelegates();
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, this.Controller.WizardData));
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            DeRegisterActionDelegates();
            Cancel();
        }

        void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            // ChangeButtonEnablement reads the checkbox directly, so running it before the data
            // update still uses the new state.
            ChangeButtonEnablement();
            data.ReplaceWithHierarchy = checkbox_replaceHierarchy.IsChecked.Value;

            //Remember the user preference for the checkbox between sessions:
            ScmPreferences.Instance.ReplaceBaselineWithHierarchy = checkbox_replaceHierarchy.IsChecked.Value;
        }

        void OnBaselineSelectionChange()
        {
            ChangeButtonEnablement();
        }

        /// <summary>
        /// A double-click finishes just like the Finish button but does not write the preference
        /// here. Checkbox changes were already stored by OnPreferenceChanged.
        /// </summary>
        void OnMouseDoubleClick()
        {
            data.SelectedBaseline = baselinePicker.SelectedBaseline;
            DeRegisterActionDelegates();
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, this.Controller.WizardData));
        }

        private void ChangeButtonEnablement()
        {
            bool hasValidSelection = baselinePicker.HasValidSelection;
            Button_Finish.IsEnabled = hasValidSelection;
            // For example, a valid selection with the box unchecked turns Finish on and Next off.
            // Next needs both conditions, and a null IsChecked counts as unchecked.
            Button_Next.IsEnabled = hasValidSelection && checkbox_replaceHierarchy.IsChecked == true;
        }
    }

}
