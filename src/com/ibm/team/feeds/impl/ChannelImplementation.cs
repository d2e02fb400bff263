/*
 * Implements a feed channel: plain settings fields, plus the news items kept both in a list and in
 * aggregation bins. One lock guards the list and the bins so they change together. AddNewsItems
 * merges fetched items, keeping the read state of items it replaces. Clone copies the settings but
 * gives the copy its own empty collections, lock and filter manager, so the copy and the original
 * never share item state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.impl
{
    /// <summary>
    /// The channel model: its settings (as feeds.prefs stores them), its news items, the bins
    /// they are grouped into and the bins the filters let through.
    /// </summary>
    public class ChannelImpl : Channel, ICloneable, IDisposable
    {
        private ChannelInfo info = new ChannelInfo();
        private string title = string.Empty;
        private string url;
        private string description;
        private string category;
        private bool forceDownload;
        private int updateInterval;
        private int itemLimit;
        private long ageLimit;
        private Color color = Color.Empty;
        private string lastError;
        private bool explicitRefresh;
        private bool loading;
        private List<NewsItem> items = new List<NewsItem>();
        private object itemsLock = new object();
        private NewsitemAggregationBins aggregatedNewsItems = new NewsitemAggregationBins();
        private ObservableCollection<NewsitemAggregationBin> filteredItems = new ObservableCollection<NewsitemAggregationBin>();
        private FeedFilterManager filterManager;

        public ChannelImpl()
        {
            // The filter manager is given this channel, so each channel has its own.
            filterManager = new FeedFilterManager(this);
        }

        public ChannelInfo Info
        {
            get { return info; }
        }

        public string getTitle() { return title; }
        public void setTitle(string title) { this.title = title; }
        public string getUrl() { return url; }
        public void setUrl(string url) { this.url = url; }
        public string getDescription() { return description; }
        public void setDescription(string description) { this.description = description; }
        public string getCategory() { return category; }
        public void setCategory(string category) { this.category = category; }
        public bool isForceDownload() { return forceDownload; }
        public void setForceDownload(bool forceDownload) { this.forceDownload = forceDownload; }

        public bool IsAutoUpdate { get; set; }
        public bool IsLimitItem { get; set; }
        public bool IsLimitAge { get; set; }
        public bool IsLoadOnStartup { get; set; }
        public bool IsExternalFeed { get; set; }
        public bool ExternalAuthenticationNeeded { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public FeedTypes FeedType { get; set; }
        public bool ReloadAll { get; set; }

        public int getUpdateInterval() { return updateInterval; }
        public void setUpdateInterval(int interval) { updateInterval = interval; }
        public int getItemLimit() { return itemLimit; }
        public void setItemLimit(int limit) { itemLimit = limit; }
        public long getAgeLimit() { return ageLimit; }
        public void setAgeLimit(long limit) { ageLimit = limit; }
        public Color getColor() { return color; }
        public void setColor(Color color) { this.color = color; }
        public string getLastError() { return lastError; }
        public void setLastError(string error) { lastError = error; }
        public bool isExplicitRefresh() { return explicitRefresh; }
        public void setExplicitRefresh(bool explicitRefresh) { this.explicitRefresh = explicitRefresh; }
        public bool isLoading() { return loading; }
        public void setIsLoading(bool loading) { this.loading = loading; }

        public NewsItem[] getAllItems()
        {
            lock (itemsLock)
            {
                // Returns a snapshot, so callers can iterate without holding the lock.
                return items.ToArray();
            }
        }

        public void clearNewsItems()
        {
            lock (itemsLock)
            {
                items.Clear();
                // The bins are cleared with the list so that no bin keeps items the channel no
                // longer holds.
                aggregatedNewsItems.Clear();
            }
        }

        public int getUnreadCount()
        {
            int count = 0;
            // Counts over a snapshot, so the lock is not held while counting.
            foreach (NewsItem item in getAllItems())
            {
                if (!item.isIsRead())
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Takes in fetched items: an item already held (same id, see NewsItem.equals) is replaced
        /// when its content changed and kept otherwise; a new one is added to its bin. Returns the
        /// items added or replaced.
        /// </summary>
        internal List<NewsItem> AddNewsItems(IEnumerable<NewsItem> newItems)
        {
            List<NewsItem> added = new List<NewsItem>();
            lock (itemsLock)
            {
                foreach (NewsItem item in newItems)
                {
                    // A linear search per incoming item. A second incoming item with the same id
                    // as an earlier one in the same batch finds that earlier one, so it is either
                    // skipped or replaces it.
                    NewsItem existing = items.Find(delegate(NewsItem held) { return held.equals(item); });
                    if (existing != null)
                    {
                        if (existing.sameContent(item))
                        {
                            continue;
                        }
                        // The replacement keeps the old read flag; for example, an edited item
                        // that was already read stays read.
                        item.setIsRead(existing.isIsRead());
                        // Calls into itemsLock again while holding it; C# locks are re-entrant, so
                        // this does not deadlock.
                        RemoveNewsItem(existing);
                    }
                    item.setChannel(this);
                    items.Add(item);
                    // Bins are updated in the same locked step as the list, so the two stay
                    // consistent.
                    aggregatedNewsItems.Add(item);
                    added.Add(item);
                }
            }
            return added;
        }

        internal void RemoveNewsItem(NewsItem item)
        {
            lock (itemsLock)
            {
                items.Remove(item);
                aggregatedNewsItems.Remove(item);
            }
        }

        public NewsitemAggregationBins AggregatedNewsItems
        {
            get { return aggregatedNewsItems; }
        }

        public ObservableCollection<NewsitemAggregationBin> FilteredItems
        {
            get { return filteredItems; }
        }

        public FeedFilterManager FilterManager
        {
            get { return filterManager; }
        }

        /// <summary>A copy of the settings (not the items), e.g. to undo an edit.</summary>
        public object Clone()
        {
            // MemberwiseClone copies the references too, so each mutable member is replaced below
            // to keep the copy from sharing them with the original.
            ChannelImpl copy = (ChannelImpl)MemberwiseClone();
            copy.info = new ChannelInfo
            {
                Level = info.Level,
                RepositoryId = info.RepositoryId,
                RepositoryName = info.RepositoryName,
                ProjectAreaId = info.ProjectAreaId,
                TeamAreaId = info.TeamAreaId
            };
            copy.items = new List<NewsItem>();
            // The copy needs its own lock, because the copied reference would make the two
            // channels block each other.
            copy.itemsLock = new object();
            copy.aggregatedNewsItems = new NewsitemAggregationBins();
            copy.filteredItems = new ObservableCollection<NewsitemAggregationBin>();
            // The copy's filter manager is built for the copy, since the copied one would still
            // refer to the original channel.
            copy.filterManager = new FeedFilterManager(copy);
            return copy;
        }

        /// <summary>Drops the items when the channel is no longer loaded.</summary>
        public void Dispose()
        {
            // Only the item list and the bins are cleared; the settings stay as they were.
            clearNewsItems();
        }
    }
}
