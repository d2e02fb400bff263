using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.foundation.ui.wizards
{
    public class RTCPage: System.Windows.Controls.Page , IWizardNavigation , ITopPanelAction
    {
        protected WizardController Controller { get; set; }

        public RTCPage()
        {
            //The default dialog size.
            WindowHeight = 400.0;
            // Window size is taken from the first page navigated to in the hosting window.
            WindowWidth = 500.0;
            //Set this Property to be false if we don't want to show Forward/Back button
            //in the title bar of the wizard dialog.
            ShowsNavigationUI = false;
            
            //The default background for SWT is WidgetBackground
            //For WPF, we use the default as SystemColors.ControlBrushKey
            //When use SystemColors.ControlBrush as the default background,
            //it will listen to system color change. So we don't need to write
            //extra code for listening the background color change.
            this.SetResourceReference(Page.BackgroundProperty, SystemColors.ControlBrushKey);
            // Snapping to device pixels keeps page edges sharp on the system background brush.
            this.SnapsToDevicePixels = true;
        }

        public RTCPage(string windowTitle, WizardController wizardController) : this()
        {
            WindowTitle = windowTitle;
            Controller = wizardController;
        }

        public RTCPage(WizardController wizardController) : this()
        {
            Controller = wizardController;
        }

        virtual public void GoBack()
        {
            // NavigationService is null until the page is hosted in a navigation container, so
            // navigation is skipped before then.
            if (null != NavigationService)
            {
                NavigationService.GoBack();
            }
        }

        virtual public void GoNext()
        {
            if (null != NavigationService)
            {
                // The controller decides the next page. Navigate keeps this page in the journal so
                // GoBack can return to it.
                NavigationService.Navigate(Controller.CreateNextPage(this));
            }
        }

        /// <summary>
        /// Finish does nothing by default. Subclasses must raise OnReturn with a Finished result
        /// themselves.
        /// </summary>
        virtual public void Finish()
        {
        }

        virtual public void Cancel()
        {
            if (Controller != null)
            {
                // Cancel reports the current wizard data with a Canceled result. Without a
                // controller, nothing is reported.
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, Controller.WizardData));
            }
        }

        virtual public void OnHyperLinkClick()
        {
            //Do nothing default
            return;
        }

        virtual public void Cleanup()
        {

        }

    }
}
