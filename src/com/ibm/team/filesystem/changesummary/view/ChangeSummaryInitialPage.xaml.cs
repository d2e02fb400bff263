using System.Windows.Controls;

namespace com.ibm.team.filesystem.changesummary.view
{
    /// <summary>
    /// The page the change summary shows before results and for messages.
    /// </summary>
    public partial class ChangeSummaryInitialPage : UserControl
    {
        public ChangeSummaryInitialPage()
        {
            InitializeComponent();
        }

        public void SetMessage(string message)
        {
            m_message.Text = message;
        }
    }
}
