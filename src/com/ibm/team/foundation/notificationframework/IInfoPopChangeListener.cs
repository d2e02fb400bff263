/*
 * Callback that InfoPop invokes on each registered listener after stacking a new, non-duplicate
 * event.
 */
namespace com.ibm.team.foundation.notificationframework
{
    public interface IInfoPopChangeListener
    {
        void EventAdded();
    }
}
