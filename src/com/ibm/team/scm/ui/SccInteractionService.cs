/*
 * Supplies the share workflow with its dialogs: a progress dialog, a modal text prompt for the
 * sandbox location, and the share wizard hosted in a navigation window. Results come back to the
 * caller through ref and out parameters.
 */
using System.Windows;
using System.Windows.Navigation;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// The dialogs of the share workflow, created by JazzSccProvider.CreateService for
    /// SSccInteractionService: a progress dialog, the sandbox location prompt and the share
    /// wizard (ShareWizardLauncher) in a navigation window.
    /// </summary>
    public class SccInteractionService : ISccInteractionService
    {
        private readonly JazzSccProvider sccProvider;

        public SccInteractionService(JazzSccProvider sccProvider)
        {
            this.sccProvider = sccProvider;
        }

        public IProgressViewer GetProgressViewer(string title)
        {
            // The dialog is created with no owner, and each call gives a new one.
            return new ProgressMonitorDialog(null, title);
        }

        public bool? GetSandboxLocation(ref string sandbox)
        {
            // The current sandbox value is the prompt's initial text. A non-empty answer replaces
            // it; an empty answer leaves it unchanged and returns false, so an empty answer counts
            // as cancel and null is never returned.
            InputDialog dialog = new InputDialog(null, ScmUIResources.SandboxLocationTitle, ScmUIResources.SandboxLocationMessage, sandbox);
            WPFUtil.ShowModalDialog(dialog);
            if (string.IsNullOrEmpty(dialog.Result))
            {
                return false;
            }
            sandbox = dialog.Result;
            return true;
        }

        public bool GetWizardOutput(ShareWizardInput input, out ShareWizardOutput output)
        {
            NavigationWindow window = new NavigationWindow { ShowsNavigationUI = false, Title = ScmUIResources.SHARE_TITLE };
            ShareWizardLauncher launcher = new ShareWizardLauncher(input);
            WizardReturnEventArgs result = null;
            // The wizard's return event is the only place the result is captured. Closing the
            // window here ends the modal loop in ShowModalDialog.
            launcher.WizardReturn += (sender, e) =>
            {
                result = e;
                window.Close();
            };
            window.Navigate(launcher);
            WPFUtil.ShowModalDialog(window);
            output = result == null ? null : result.Data as ShareWizardOutput;
            // True only when the wizard finished and its data is a ShareWizardOutput. If the
            // window is closed by hand, result stays null, output is null and false is returned.
            return result != null && result.Result == WizardResult.Finished && output != null;
        }
    }
}
