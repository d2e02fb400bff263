namespace com.ibm.team.foundation.ui.help
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// This is an implementation of the IContextHelpManager API.
    /// This creates the helpActionHandler and sets up the reference to the help button and the help panels.
    /// It also registers this help action handler with the help button.
    /// </summary>
    public class SimpleContextHelpManager : IContextHelpManager
    {
        /// <summary>
        /// map that stores the mapping of a given wizard page to its associated callback handlers
        /// </summary>
        private Dictionary<FrameworkElement, IContextHelpAction> helpPanelMap = new Dictionary<FrameworkElement, IContextHelpAction>();

        /// <summary>
        /// Flag to check if the help has been invoked
        /// </summary>
        public bool IsHelpInvoked { get; set; }

        /// <summary>
        /// Interface API to create the call back handler that is responsible for displaying the context help panels
        /// when the help button is pressed on the UI
        /// </summary>
        /// <param name="wizardPage"></param>
        /// <param name="button"></param>
        /// <param name="helpPanel"></param>
        /// <returns></returns>
        public IContextHelpAction CreateContextHelpActionHandler(System.Windows.FrameworkElement wizardPage, HelpButton button, ContextHelpPanel helpPanel)
        {
            // The context help action handler is reponsible for setting up the heloButton and the heloPanel
            SimpleContextHelpActionHandler handler = new SimpleContextHelpActionHandler();
            handler.SetupHelpSystem(wizardPage, button, helpPanel);
            // The handler clears IsHelpInvoked through this reference when its panel is closed.
            handler.SetHelpManager(this);

            // Also let the manager know of the current handler so that the handler can be stored in the map
            button.SetHelpManager(this);
            // Dictionary.Add throws ArgumentException if the same wizard page is registered twice,
            // so each page can get only one handler.
            this.helpPanelMap.Add(wizardPage, handler);
           
            // IsHelpInvoked is shared by all pages of this manager: the help button sets it and
            // closing a panel clears it, so a new panel opens in the current state.
            if (this.IsHelpInvoked)
            {
                // If help was invoked earlier, then show the help when a new context help panel is created
                helpPanel.Visibility = Visibility.Visible;
            }
            else
            {
                helpPanel.Visibility = Visibility.Collapsed;
            }

            return handler;
        }
    }
}
