using System;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// One notification received from the daemon on a notification channel: the key it was sent
    /// under and its content (null for a plain refresh signal).
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        public readonly string key;
        public readonly object notification;

        public NotificationEventArgs(string key, object notification)
        {
            this.key = key;
            this.notification = notification;
        }
    }
}
