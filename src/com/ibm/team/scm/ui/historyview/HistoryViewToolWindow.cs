using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview
{
    /// <summary>
    /// The History tool window the source control package provides (ProvideToolWindow, several
    /// instances): a pane hosting one HistoryView. JazzSccProvider.GetToolWindow_HistoryView
    /// reuses a window already showing the input, else an unpinned one.
    /// </summary>
    public class HistoryViewToolWindow : WpfToolWindowPane
    {
        private readonly HistoryView historyView;

        public HistoryViewToolWindow()
            : base(null)
        {
            historyView = new HistoryView();
            Content = historyView;
        }

        public HistoryView GetHistoryView()
        {
            return historyView;
        }

        public bool IsPinned
        {
            get { return historyView.IsPinned; }
        }

        public bool HasSameInput(IHistoryInput input)
        {
            return historyView.HasSameInput(input);
        }
    }
}
