using com.ibm.team.feeds.model;
using com.ibm.team.foundation.notificationframework;

namespace com.ibm.team.feeds.notifications
{
    /// <summary>
    /// Opens the news item a notification was raised for (its Detail) when the notification is
    /// clicked: in an editor of a listener that handles it, else its link in the browser.
    /// </summary>
    public class OpenNotificationEventHandler : IOpenNotificationEventHandler
    {
        private static readonly OpenNotificationEventHandler instance = new OpenNotificationEventHandler();

        public static OpenNotificationEventHandler Instance
        {
            get { return instance; }
        }

        public void OpenNotification(object notification)
        {
            NewsItem newsItem = notification as NewsItem;
            if (newsItem == null)
            {
                return;
            }
            Channel channel = newsItem.getChannel();
            OpenNotification(notification, channel != null && channel.Info != null ? channel.Info.RepositoryId : null);
        }

        public void OpenNotification(object notification, string repositoryUri)
        {
            NewsItem newsItem = notification as NewsItem;
            if (newsItem != null)
            {
                VisualStudioFeedsUtils.OpenItem(newsItem, repositoryUri);
            }
        }
    }
}
