/*
 * Identifies the history tab and the properties tab by their numbers.
 */
namespace com.ibm.team.scm.ui.historyview.standalone
{
    public enum TabItemType : uint
    {
        HISTORY = 0,
        PROPERTIES = 1,
    }
}
