using System.Collections.Generic;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.aggregator
{
    /// <summary>
    /// The news items of one channel that tell of the same item (same key, see
    /// NewsitemAggregationBins.GetKey). The view shows one row per bin, titled by its newest item.
    /// </summary>
    public class NewsitemAggregationBin
    {
        private readonly List<NewsItemWrapper> items = new List<NewsItemWrapper>();

        public NewsitemAggregationBin(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        /// <summary>Set by the filter manager while the bin is in the channel's FilteredItems.</summary>
        public bool IsVisible { get; set; }

        /// <summary>Set when an item was added since the filters last ran.</summary>
        public bool HasNewItem { get; set; }

        public List<NewsItemWrapper> GetItems()
        {
            return items;
        }

        /// <summary>The item last updated (or, when later, published); null for an empty bin.</summary>
        public NewsItemWrapper GetMostRecent()
        {
            NewsItemWrapper mostRecent = null;
            foreach (NewsItemWrapper item in items)
            {
                if (mostRecent == null || item.LastUpdateDate.CompareTo(mostRecent.LastUpdateDate) > 0)
                {
                    mostRecent = item;
                }
            }
            return mostRecent;
        }

        internal bool Contains(NewsItem newsItem)
        {
            return Find(newsItem) != null;
        }

        internal NewsItemWrapper Find(NewsItem newsItem)
        {
            foreach (NewsItemWrapper item in items)
            {
                if (item.Handle.equals(newsItem))
                {
                    return item;
                }
            }
            return null;
        }

        internal void Add(NewsItem newsItem)
        {
            items.Add(new NewsItemWrapper(null, newsItem.Title, NewsItemType.NEWSITEM, null, newsItem, false));
            HasNewItem = true;
        }

        internal bool Remove(NewsItem newsItem)
        {
            NewsItemWrapper wrapper = Find(newsItem);
            return wrapper != null && items.Remove(wrapper);
        }
    }
}
