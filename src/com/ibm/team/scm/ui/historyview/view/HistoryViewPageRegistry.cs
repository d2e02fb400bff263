/*
 * Identifier strings for the pages the history view can show: initial, in progress, list, and
 * operations.
 */
namespace com.ibm.team.scm.ui.historyview.view
{
    public static class HistoryViewPageRegistry
    {
        public const string INITIAL_PAGE = "com.ibm.team.scm.ui.historyview.initial";
        public const string IN_PROGRESS_PAGE = "com.ibm.team.scm.ui.historyview.inprogress";
        public const string LIST_VIEW_PAGE = "com.ibm.team.scm.ui.historyview.list";
        public const string OPERATIONS_PAGE = "com.ibm.team.scm.ui.historyview.operations";
    }
}
