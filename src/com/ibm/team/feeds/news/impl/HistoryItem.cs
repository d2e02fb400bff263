using System;
using System.Collections.Generic;

namespace com.ibm.team.feeds.news.impl
{
    /// <summary>One period of a HistoryBin (e.g. today) with its elements, newest first.</summary>
    public class HistoryItem
    {
        private readonly List<object> items = new List<object>();

        public HistoryItem(DateTime from)
        {
            From = from;
        }

        /// <summary>The start of the period (its elements are at or after it, before the previous period).</summary>
        public DateTime From { get; private set; }

        public int GetItemCount()
        {
            return items.Count;
        }

        public List<object> GetItems()
        {
            return items;
        }
    }
}
