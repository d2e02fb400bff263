/*
 * Builds a plain Page whose content stacks, top to bottom, a TopPanel with the page title and
 * summary, the caller's control, and a WizardButtonPanel. WizardReturnEventArgs carries a wizard's
 * result and data to its return handlers.
 */
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.ui.usercontrols;

namespace com.ibm.team.foundation.ui.wizards
{
    public class WizardPage
    {
        public static Page CreateWizardPage(string windowTitle, string pageTitle,
                                  string summary,
                                  UserControl centerControl)
        {
            Page page = new Page();
            page.Content = CreatePageContent(pageTitle, summary, centerControl);
            return page;
        }

        private static FrameworkElement CreatePageContent(string pageTitle, string summary,
                                           UserControl centerControl)
        {
            StackPanel spanel = new StackPanel();
            spanel.Orientation = Orientation.Vertical;
            
            TopPanel topPanel = new TopPanel(pageTitle, summary);
            spanel.Children.Add(topPanel);

            // The caller's control is added as given; a control that already has a logical parent
            // cannot be placed in this panel.
            spanel.Children.Add(centerControl);

            WizardButtonPanel buttonPanel = new WizardButtonPanel();
            spanel.Children.Add(buttonPanel);
            return spanel;
        }

    }


    // <summary>
    // It is a return value for the NestedWizard.
    //  </summary>
    public class WizardReturnEventArgs
    {
        /// <summary>
        /// Both fields are set only in the constructor and exposed read-only, so an instance cannot
        /// change after it is raised.
        /// </summary>
        private WizardResult result;
        private object data;

        public WizardReturnEventArgs(WizardResult result, object data)
        {
            this.result = result;
            this.data = data;
        }

        public WizardResult Result
        {
            get { return result; }
        }

        public object Data
        {
            get { return data; }
        }

    }
}
