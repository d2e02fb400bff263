/*
 * History view settings: the number of entries to show and whether undone changes appear.
 */
namespace com.ibm.team.scm.common
{
    public interface IHistoryOptions
    {
        int EntriesToShow
        {
            get;
            set;
        }

        bool ShowUndoneChanges
        {
            get;
            set;
        }
    }
}
