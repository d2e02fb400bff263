/*
 * Shows the hierarchy of the baseline chosen on the first page, refreshing it each time the page
 * loads. The page remembers which baseline it is showing. It fetches again only when the selected
 * baseline's item ID differs, and it clears the view when nothing is selected. Unchecking the
 * hierarchy box clears the flag in the shared data and goes back to the first page. Finish stores
 * the flag as the preference and returns Finished with the wizard data.
 */
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.replacebaseline
{
    public partial class ReplaceWithBaselineWizard_Page2: RTCPage
    {
        /// <summary>
        /// The baseline whose hierarchy is currently on screen, or null if none has been fetched
        /// yet or the view was cleared.
        /// </summary>
        private BaselineListDialogData showingHierarchyForBaseline;
        private readonly ReplaceWithBaselineWizardData data;

        public ReplaceWithBaselineWizard_Page2(ReplaceWithBaselineWizardController controller) : base(controller)
        {
            InitializeComponent();
            data = controller.WizardData as ReplaceWithBaselineWizardData;

            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
            Loaded += new System.Windows.RoutedEventHandler(OnPageLoad);
        }

        internal virtual void EnableNextButton(bool isEnable) { Button_Next.IsEnabled = isEnable; }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
        }


        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            GoBack();
        }


        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            //Remember the user preference for the checkbox between sessions:
			ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.ReplaceWithHierarchy;

            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, this.Controller.WizardData));
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            Cancel();
        }


        private void OnPageLoad(object sender, RoutedEventArgs e)
        {
            // The checkbox mirrors the shared flag rather than the stored preference.
            checkbox_replaceHierarchy.IsChecked = data.ReplaceWithHierarchy;

            // For example, choosing A and going next fetches A. Going back, choosing B and
            // returning refetches, because the IDs differ. Returning again with B still selected
            // fetches nothing.
            if (data.SelectedBaseline != null && NotShowingHierarchyForSelectedBaseline())
            {
                baselineHierarchyUserControl.FetchBaselineHierarchy(data.RepositoryUrl, data.SelectedBaseline.Baseline.ItemId);
                showingHierarchyForBaseline = data.SelectedBaseline;
            }
            else if (data.SelectedBaseline == null)
            {
                baselineHierarchyUserControl.ClearResultSection();
                showingHierarchyForBaseline = null;
            }
        }

        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            data.ReplaceWithHierarchy = checkbox_replaceHierarchy.IsChecked == true;
            // The hierarchy view only applies while the box is checked, so clearing it sends the
            // user back to the first page.
            if (!data.ReplaceWithHierarchy)
            {
                GoBack();
            }
        }

        private bool NotShowingHierarchyForSelectedBaseline()
        {
            if (showingHierarchyForBaseline == null)
            {
                return true;
            }
            // Item IDs are compared instead of references, so a different BaselineListDialogData
            // instance for the same baseline does not trigger a refetch.
            return !data.SelectedBaseline.Baseline.ItemId.Equals(showingHierarchyForBaseline.Baseline.ItemId);
        }
    }
}
