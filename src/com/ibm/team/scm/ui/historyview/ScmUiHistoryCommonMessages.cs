/*
 * Exposes three history view title strings as static fields, each read once from
 * ScmUIHistoryViewResources when the class is initialized, so later resource changes are not seen.
 */
namespace com.ibm.team.scm.ui.historyview
{
    public static class ScmUiHistoryCommonMessages
    {
        public static string History_Standalone_Title = ScmUIHistoryViewResources.History_Standalone_Title;
        public static string HistoryView_viewtitle_simple = ScmUIHistoryViewResources.HistoryView_viewtitle_simple;
        public static string HistoryView_viewtitle_composed = ScmUIHistoryViewResources.HistoryView_viewtitle_composed;
    }
}
