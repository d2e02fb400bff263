/*
 * Shows a message with a refresh link and keeps the callback passed to ShowHint until HideHint
 * clears it. Clicking the link hides the message and runs that callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for BuildEditorUpdateHintControl.xaml
    /// </summary>
    /// 
    internal delegate void RefreshHandler();

    partial class BuildEditorUpdateHintControl : UserControl
    {
        /// <summary>
        /// Holds the callback from the most recent ShowHint call; it is null before the first call
        /// and after HideHint.
        /// </summary>
        private RefreshHandler Handler;

        public BuildEditorUpdateHintControl()
        {
            InitializeComponent();
            MessageBlock.Visibility = Visibility.Hidden;
        }

        public void ShowHint(string message, RefreshHandler _handler)
        {
            Message.Text = message;
            MessageBlock.Visibility = Visibility.Visible;
            Handler = _handler;
        }

        public void HideHint()
        {
            Message.Text = "";
            MessageBlock.Visibility = Visibility.Hidden;
            Handler = null;
        }

        /// <summary>
        /// Click handler for refresh link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshLink_Click(object sender, RoutedEventArgs e)
        {
            // The message is hidden before the callback runs. Handler and the text stay set, so a
            // later ShowHint overwrites them.
            MessageBlock.Visibility = Visibility.Hidden;

            if (Handler != null)
            {
                Handler();
            }
        }
    }
}
