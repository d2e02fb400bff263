/*
 * Declares an empty class that has no members and no behavior.
 */
namespace com.ibm.team.foundation.notificationframework.contributions
{
    class EventTypeContributions
    {
    }
}
