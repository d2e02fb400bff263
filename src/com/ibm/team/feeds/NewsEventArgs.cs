/*
 * Carries one channel change to event handlers. It holds the channel, arrays of added, removed,
 * changed, read and unread items, a mark-all-read flag and an optional Dispatcher. Unlike
 * NewsEvent, which returns empty arrays, every array here stays null until set, so handlers must
 * check each one.
 */
using com.ibm.team.feeds.model;
using System;
using System.Windows.Threading;

namespace com.ibm.team.feeds
{
    public class NewsEventArgs : EventArgs
    {
        private Channel fChannel;
        private NewsItem[] fAddedNews;
        private NewsItem[] fChangedNews;
        private NewsItem[] fRemovedNews;
        private NewsItem[] fReadNews;
        private NewsItem[] fUnreadNews;

        /// <summary>
        /// Returns or sets the dispatcher.
        /// </summary>
        public Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Only the channel is set here; the arrays, the flag and the Dispatcher come through their
        /// setters.
        /// </summary>
        public NewsEventArgs(Channel channel)
        {
            fChannel = channel;
        }

        public Channel Channel
        {
            get { return fChannel; }
            set { fChannel = value; }
        }

        public NewsItem[] AddedNews
        {
            get { return fAddedNews; }
            set { fAddedNews = value; }
        }

        public NewsItem[] RemovedNews
        {
            get { return fRemovedNews; }
            set { fRemovedNews = value; }
        }

        public NewsItem[] ChangedNews
        {
            get
            {
                return fChangedNews;
            }
            set
            {
                fChangedNews = value;
            }
        }

        public NewsItem[] ReadNews
        {
            get { return fReadNews; }
            set { fReadNews = value; }
        }

        public NewsItem[] UnreadNews
        {
            get { return fUnreadNews; }
            set { fUnreadNews = value; }
        }

        /// <summary>
        /// False unless a sender sets it.
        /// </summary>
        private bool isMarkedAllRead;
        public bool IsMarkedAllRead
        {
            get { return isMarkedAllRead; }
            set { isMarkedAllRead = value; }
        }
    }
}
