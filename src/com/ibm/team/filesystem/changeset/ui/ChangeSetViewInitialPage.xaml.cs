using System.Windows.Controls;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// The page the Change Explorer shows while it has no change sets or is loading them.
    /// </summary>
    public partial class ChangeSetViewInitialPage : UserControl
    {
        private readonly ChangeSetExplorerView explorerView;

        public ChangeSetViewInitialPage(ChangeSetExplorerView explorerView, string text)
        {
            this.explorerView = explorerView;
            InitializeComponent();
            SetMessage(text);
        }

        public void SetMessage(string text)
        {
            message.Text = text;
        }
    }
}
