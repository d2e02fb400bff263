using com.ibm.team.foundation.ui.wizards;
using System.Windows;
using System.Windows.Navigation;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.wizards
{
    public partial class WizardMainDialogBox : System.Windows.Navigation.NavigationWindow
    {
        public WizardMainDialogBox(DependencyObject parent, WizardData wizData)
        {
            // Parenting happens before InitializeComponent so the window is owned by the caller's
            // window when it is created.
            WPFUtil.ParentToWin32Window(parent, this);
            InitializeComponent();

            // create first page of wizard
            var firstPage = wizData.CreateFirstPage();

            // set our return handler
            wizData.WizardReturnHandler += wizardLauncher_WizardReturn;

            // set first page
            Navigate(firstPage);
        }

        /// <summary>
        /// DialogResult is set only once; finish maps to true and any other result to false, which
        /// closes the modal window.
        /// </summary>
        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            // always end the wizard dialog and set result to indicate if finish or cancel
            if (DialogResult == null)
                DialogResult = e.Result == WizardResult.Finished;
        }
    }
}
