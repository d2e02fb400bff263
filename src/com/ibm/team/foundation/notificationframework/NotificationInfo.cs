using System;
using System.Windows.Threading;

namespace com.ibm.team.foundation.notificationframework
{
    /// <summary>
    /// One event to notify. Severity: 0 error, 1 warning, anything else info; Priority: 1 lowest
    /// to 5 highest (a trigger's MinPriority). Unset, they are info and normal, as the callers'
    /// defaults.
    /// </summary>
    public class NotificationInfo
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Category { get; set; }

        public int Severity { get; set; } = 2;

        public int Priority { get; set; } = 3;

        /// <summary>
        /// Raised by the user's own action: the alert notifier shows no popup for it.
        /// </summary>
        public bool TriggeredByUser { get; set; }

        /// <summary>
        /// The UI thread the popup is shown on.
        /// </summary>
        public Dispatcher Dispatcher { get; set; }

        public Uri ImageUrl { get; set; }

        /// <summary>
        /// Handed to OpenNotificationEventHandler when the user clicks the notification.
        /// </summary>
        public object Detail { get; set; }

        public IOpenNotificationEventHandler OpenNotificationEventHandler { get; set; }

        /// <summary>
        /// True when e repeats this event: a popup already holding this one does not stack e.
        /// </summary>
        public virtual bool IsSameTo(NotificationInfo e)
        {
            return e != null && Equals(Title, e.Title) && Equals(Message, e.Message) && Equals(Category, e.Category);
        }
    }
}
