/*
 * Entry points for getting the history view and showing an input's history in it.
 */
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview
{
    public interface IHistoryViewPackage
    {
        HistoryView GetHistoryView();

        HistoryView GetHistoryView(IHistoryInput input);

        void ShowHistory(IHistoryInput input);

        /// <summary>
        /// The window handle identifies the caller's window.
        /// </summary>
        void ShowHistory(IHistoryInput input, System.IntPtr hwnd);

        bool IsThereAnActiveSolution();
    }
}
