/*
 * Hosts a wizard in a navigation window. Each constructor parents the window, by WPF object or by
 * raw window handle, builds the first page from the controller, subscribes to the controller's
 * return event and navigates to that page. When the controller raises its return event, the dialog
 * result becomes true for Finished and false for any other result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.wizards
{
    //    A wizard page starts show when Navigate() is called for the
    //    first time. In NavigationWindow, back and forward operations
    //    are also supported (save history)

    public partial class WizardMainDialogBox : System.Windows.Navigation.NavigationWindow
    {
        public WizardMainDialogBox(DependencyObject parent, WizardController wizController)
        {
            WPFUtil.ParentToWin32Window(parent, this);
            InitializeComponent();

            Page firstPage = wizController.CreateFirstPage();
            wizController.WizardReturnHandler += wizardLauncher_WizardReturn;
            Navigate(firstPage);
        }


        public WizardMainDialogBox(System.IntPtr parentHwnd, WizardController wizController)
        {
            WPFUtil.ParentToWin32Window(parentHwnd, this);
            InitializeComponent();

            Page firstPage = wizController.CreateFirstPage();
            wizController.WizardReturnHandler += wizardLauncher_WizardReturn;
            Navigate(firstPage);
        }


        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            // Only the first return sets DialogResult, so a later event cannot overwrite it.
            if (null == this.DialogResult)
            {
                this.DialogResult = e.Result == WizardResult.Finished;
            }
        }
    }
}
