/*
 * Declares a handler type that receives a sender and notification event arguments.
 */
namespace com.ibm.team.filesystem.service.fsdaemon
{
    public delegate void ChannelNotificationHandler (object sender, NotificationEventArgs msg);
}
