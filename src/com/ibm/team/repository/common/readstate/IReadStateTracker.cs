/*
 * Per-item read state: mark read, mark unread, or query, with no arguments.
 */
namespace com.ibm.team.repository.common.readstate
{
    public interface IReadStateTracker
    {
        void markRead();
        void markUnread();
        bool isMarkedRead();
    }

}
