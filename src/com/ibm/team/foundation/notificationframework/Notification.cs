using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.notificationframework.preferences;

namespace com.ibm.team.foundation.notificationframework
{
    /// <summary>
    /// Entry point for parts that raise notifications. The first send merges the trigger
    /// settings the user saved into the triggers contributed by then.
    /// </summary>
    public static class Notification
    {
        static Notification()
        {
            NotificationManager.Instance.ConfigureTriggers(NotificationPreferenceManager.Instance.LoadTriggers());
        }

        public static void send(string eventTypeId, NotificationInfo info)
        {
            NotificationManager.Instance.SendNotification(eventTypeId, info);
        }
    }
}
