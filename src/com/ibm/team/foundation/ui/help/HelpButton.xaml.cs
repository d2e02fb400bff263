namespace com.ibm.team.foundation.ui.help
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HelpButton.xaml
    /// </summary>
    public partial class HelpButton : UserControl
    {
        /// <summary>
        /// call back to the client for help action
        /// </summary>
        private IContextHelpAction helpActionHandler;

        /// <summary>
        /// help panel reference
        /// </summary>
        private IHelpPanel relatedHelpPanel;

        /// <summary>
        /// A reference to the context help manager that created this help button
        /// </summary>
        private IContextHelpManager helpManager;

        /// <summary>
        /// constructor:
        /// </summary>
        public HelpButton()
        {
            InitializeComponent();
            // Default handler until SetHelpActionHandler replaces it, so a click never meets a
            // null handler.
            this.helpActionHandler = new NoOpHelpActionHandler();
        }

        /// <summary>
        /// Stores the reference to the IContextHelpManager. This is used to keep track of whether the help has been
        /// invoked, so that any new help panels can be collapsed appropriately.
        /// </summary>
        /// <param name="manager"></param>
        public void SetHelpManager(IContextHelpManager manager)
        {
            this.helpManager = manager;
        }

        /// <summary>
        /// Register the help action handler. Called from IContextHelpManager
        /// </summary>
        /// <param name="handler"></param>
        public void SetHelpActionHandler(IContextHelpAction handler)
        {
            this.helpActionHandler = handler;
        }

        /// <summary>
        /// API to set the help panel that is associated with this help button. Called from IContextHelpMaanger.
        /// </summary>
        /// <param name="panel"></param>
        public void SetRelatedHelpPanel(IHelpPanel panel)
        {
        }

        /// <summary>
        /// Invoke the actionhandler callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickHelpButton(object sender, RoutedEventArgs e)
        {
            // SetHelpManager must run before the first click, because helpManager stays null until
            // then. The flag is set before Help() so that panels created afterwards start visible.
            this.helpManager.IsHelpInvoked = true;
            this.helpActionHandler.Help();
        }
    }
}
