using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// NewsEvent instances are used to communicate changes of a channel. News items may be added, changed or
    /// removed.
    /// </summary>

    public class NewsEvent
    {
        private Channel fChannel;
        private NewsItem[] fAddedNews;
        private NewsItem[] fChangedNews;
        private NewsItem[] fRemovedNews;

        /// <summary>
        /// Constructs a NewsEvent.
        /// </summary>
        /// <param name="channel">
        /// the channel that has been updated.
        /// </param>
        public NewsEvent(Channel channel)
        {
            fChannel = channel;
        }

        /// <summary>
        /// Returns the channel.
        /// </summary>
        /// <returns>
        /// the channel that was updated.
        /// </returns>
        public Channel getChannel()
        {
            return fChannel;
        }

        /// <summary>
        /// Returns the added news items.
        /// </summary>
        /// <returns>
        /// all newly added news item.
        /// </returns>
        public NewsItem[] getAddedNews()
        {
            if (fAddedNews != null)
            {
                return fAddedNews;
            }
            // A fresh empty array is returned on each call, so callers can loop without a null
            // check.
            return new NewsItem[0];
        }

        /// <summary>
        /// Returns the changed news items.
        /// </summary>
        /// <returns>
        /// all changed news items.
        /// </returns>
        public NewsItem[] getChangedNews()
        {
            if (fChangedNews != null)
            {
                return fChangedNews;
            }
            return new NewsItem[0];
        }

        /// <summary>
        /// Returns the removed news items.
        /// </summary>
        /// <returns>
        /// all removed news items.
        /// </returns>
        public NewsItem[] getRemovedNews()
        {
            if (fRemovedNews != null)
            {
                return fRemovedNews;
            }
            return new NewsItem[0];
        }

        public void setChannel(Channel channel)
        {
            fChannel = channel;
        }

        /// <summary>
        /// The array is stored as given rather than copied, so later changes by the caller show
        /// through this event.
        /// </summary>
        public void setAddedNews(NewsItem[] addedNews)
        {
            fAddedNews = addedNews;
        }

        public void setChangedNews(NewsItem[] changedNews)
        {
            fChangedNews = changedNews;
        }

        public void setRemovedNews(NewsItem[] removedNews)
        {
            fRemovedNews = removedNews;
        }
    }
}
