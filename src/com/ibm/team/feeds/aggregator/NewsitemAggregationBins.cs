/*
 * Groups news items into bins by a key taken from the item. A dictionary finds a bin by key and a
 * list keeps bins in the order they were first created. Both are changed only together, under one
 * lock. Adding creates a bin on first use, and removing drops a bin once it is empty.
 */
using System.Collections.Generic;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.aggregator
{
    /// <summary>
    /// A channel's news items grouped into bins: items carrying the same item id (the
    /// syndication extension "itemId"), else the same link, share a bin.
    /// </summary>
    public class NewsitemAggregationBins
    {
        private readonly Dictionary<string, NewsitemAggregationBin> bins = new Dictionary<string, NewsitemAggregationBin>();
        /// <summary>
        /// Holds the same bins as the dictionary, in creation order, which GetAllElements returns.
        /// </summary>
        private readonly List<NewsitemAggregationBin> order = new List<NewsitemAggregationBin>();
        private readonly object binLock = new object();

        public static string GetKey(NewsItem item)
        {
            // Key precedence: the extension item id, else the link, else the item's id. A null id
            // becomes an empty string, so the key is never null and Dictionary.TryGetValue can't
            // throw.
            string key = item.getCustomAttribute(FeedsConstants.NS_URI, FeedsConstants.FEED_EXTENSION_ITEMID);
            if (string.IsNullOrEmpty(key))
            {
                key = item.getLink();
            }
            if (string.IsNullOrEmpty(key))
            {
                key = item.getId() ?? string.Empty;
            }
            return key;
        }

        /// <summary>A copy, so callers may change the bins while walking it.</summary>
        public List<NewsitemAggregationBin> GetAllElements()
        {
            lock (binLock)
            {
                return new List<NewsitemAggregationBin>(order);
            }
        }

        public bool ContainsBin(NewsitemAggregationBin bin)
        {
            lock (binLock)
            {
                return order.Contains(bin);
            }
        }

        internal NewsitemAggregationBin Add(NewsItem item)
        {
            lock (binLock)
            {
                string key = GetKey(item);
                NewsitemAggregationBin bin;
                // Only a new key creates a bin and adds it to both collections, which keeps them
                // in step.
                if (!bins.TryGetValue(key, out bin))
                {
                    bin = new NewsitemAggregationBin(key);
                    bins.Add(key, bin);
                    order.Add(bin);
                }
                bin.Add(item);
                return bin;
            }
        }

        internal void Remove(NewsItem item)
        {
            lock (binLock)
            {
                NewsitemAggregationBin bin;
                // The bin is found by the item's current key, and is dropped from both collections
                // only if the removal succeeded and left it empty.
                if (bins.TryGetValue(GetKey(item), out bin) && bin.Remove(item) && bin.GetItems().Count == 0)
                {
                    bins.Remove(bin.Key);
                    order.Remove(bin);
                }
            }
        }

        internal void Clear()
        {
            lock (binLock)
            {
                bins.Clear();
                order.Clear();
            }
        }
    }
}
