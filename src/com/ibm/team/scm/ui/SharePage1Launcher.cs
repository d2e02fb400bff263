/*
 * Defines the input for the share wizard and a navigation window that hosts it. WizardDialogBox
 * navigates to a ShareWizardLauncher built from the input, parents itself to the given Win32
 * window, and listens for the launcher's WizardReturn event. When that event fires, the output
 * data is stored for the caller and DialogResult is set to true only for a finished wizard, which
 * closes a window shown with ShowDialog.
 */
using com.ibm.team.foundation.ui.wizards;
using System.Collections;
using System.Windows;
using System.Windows.Navigation;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui {

    public class ShareWizardInput {
        public string Sandbox { get; set; }
        public IList<string> ShareRoots { get; set; }
        public IList<string> SelectedShareRoots { get; set; }
        public IList<Pattern> DefaultIgnoreList { get; set; }
        /// <summary>
        /// When true, the wizard starts at the ignore review page instead of the component
        /// selection page.
        /// </summary>
        public bool ReviewIgnores { get; set; }
        public IList<string> SubDirectoriesList { get; set; }
        public Hashtable RootProperties { get; set; }
        public Hashtable ProjectNames { get; set; }
        public bool ShowConnect2PaButton { get; set; }
        public string SetComponentCreateVisibility { get; set; }
        public ShareTypes ShareType { get; set; }
        public bool ShareFolders { get; set; }
        public List<string> SelectedItems { get; set; }
    }
    /// <summary>
    /// Interaction logic for WizardDialogBox.xaml
    /// </summary>
    public partial class WizardDialogBox : NavigationWindow {
        private ShareWizardOutput wizardOutput;

         /// <summary>
        /// Access for the Wizard Output on close
        /// </summary>
        public ShareWizardOutput WizardOutput {
            get 
            {
                return this.wizardOutput;
            }
        }

        public WizardDialogBox( DependencyObject parent, ShareWizardInput wizardInput) {
            this.InitializeComponent();

            ShareWizardLauncher wizardLauncher = new ShareWizardLauncher(wizardInput);
            wizardLauncher.WizardReturn += new WizardReturnEventHandler(this.wizardLauncher_WizardReturn);
            this.Navigate(wizardLauncher);

            WPFUtil.ParentToWin32Window(parent, this);
        }

        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            // The as cast yields null when the event data is not a ShareWizardOutput, so
            // WizardOutput can be null after the window closes.
            this.wizardOutput = e.Data  as ShareWizardOutput;
            // DialogResult is set only once, so a later return does not overwrite an earlier
            // result.
            if(! DialogResult.HasValue) 
            {
                this.DialogResult = e.Result == WizardResult.Finished;
            }
        }
    }
}
