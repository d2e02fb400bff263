using System;

namespace com.ibm.team.foundation.notificationframework
{
    /// <summary>
    /// Implemented by clients that react when the user clicks a notification. The second overload
    /// also receives the originating repository URI.
    /// </summary>
    public interface IOpenNotificationEventHandler
    {
        /// <summary>
        /// Notifies the handler that a Notification has been clicked.
        /// </summary>
        /// <param name="notification">notification object</param>
        void OpenNotification(object notification);

        /// <summary>
        /// Notifies the handler that a Notification was clicked.
        /// </summary>
        /// <param name="notification">notification object</param>
        /// <param name="repositoryUri">the Uri of the repository address from which the notification originated.</param>
        void OpenNotification(object notification, string repositoryUri);
    }

}
