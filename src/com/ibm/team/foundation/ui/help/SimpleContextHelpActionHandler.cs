namespace com.ibm.team.foundation.ui.help
{
    using System;
    using System.Windows;

    /// <summary>
    /// A default implementation of the context help action handler which toggles the visibility
    /// of the associated help panel on click of the associated actionHandler
    /// </summary>
    public class SimpleContextHelpActionHandler : IContextHelpAction
    {
        /// <summary>
        /// Object to the help button
        /// </summary>
        private HelpButton helpButton;

        /// <summary>
        /// Object to the context help panel
        /// </summary>
        private ContextHelpPanel contextHelpPanel;

        /// <summary>
        /// The UI control that is the parent to the help button, help panel and the usecontrols that need help
        /// </summary>
        private FrameworkElement parentControl;

        /// <summary>
        /// Reference to the manager that created this handler
        /// </summary>
        private IContextHelpManager helpManager;

        /// <summary>
        /// API called by the context help manager to seup the help button and the help panel
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="button"></param>
        /// <param name="helpPanel"></param>
        public void SetupHelpSystem(FrameworkElement parent, HelpButton button, ContextHelpPanel helpPanel)
        {
            // All three references must be set before Help or OnHelpClosing is used, because those
            // methods read contextHelpPanel without a check.
            this.helpButton = button;
            this.contextHelpPanel = helpPanel;
            this.parentControl = parent;

            // Tell the help button that this is the help action handler. When the help button is pressed,
            // this class's method named Help() will be called
            button.SetHelpActionHandler(this);
            button.SetRelatedHelpPanel(helpPanel);

            // Register the event handler so that callbacks can be got when the help panel is closed
            helpPanel.HelpClosingEvent += new EventHandler<EventArgs>(this.helpPanel_HelpClosingEvent);
        }

        /// <summary>
        /// Called from the IContextHelpManager that creates this instance
        /// </summary>
        /// <param name="manager"></param>
        public void SetHelpManager(IContextHelpManager manager)
        {
            this.helpManager = manager;
        }

        /// <summary>
        /// This function gets called when the HelpPanel sends out notifcations saying that it is about
        /// to close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void helpPanel_HelpClosingEvent(object sender, EventArgs e)
        {
            // Clearing the shared flag makes panels created later by the same manager start
            // collapsed. SetHelpManager must have run before the panel can be closed.
            this.helpManager.IsHelpInvoked = false;
            this.OnHelpClosing();
        }

        /// <summary>
        /// This is the callback associated with the helpButton. 
        /// </summary>
        public void Help()
        {
            // This only shows the panel; hiding happens through the panel's close button, not by
            // clicking help again.
            this.contextHelpPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// This callback to be invoked when the help panel closes
        /// </summary>
        public void OnHelpClosing()
        {
            // Collapsed rather than Hidden, so the panel also gives up its layout space.
            this.contextHelpPanel.Visibility = Visibility.Collapsed;
        }
    }
}
