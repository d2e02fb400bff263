/*
 * Includes an aggregation bin when its most recent item's title contains SearchText, ignoring case
 * by lowercasing both sides. Exclude is the negation of Include, and non-bins or empty bins are
 * excluded.
 */
using System;
using System.Linq;

using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    public class TextToSearchFilter : IFilter
    {
        /// <summary>
        /// Must be set before Include runs, because its ToLower call needs a non-null value. An
        /// empty string matches every title, since Contains("") is true.
        /// </summary>
        public String SearchText 
        { 
            get;
            set;
        }

        public bool Include(object item)
        {
            if (item is NewsitemAggregationBin)
            {
                NewsItemWrapper latest = ((NewsitemAggregationBin)item).GetMostRecent();
                if (latest != null)
                {
                    return (latest.Handle.Title.ToLower().Contains(SearchText.ToLower()));
                }
            }

            return false;
        }

        public bool Exclude(object item)
        {
            return !Include(item);
        }

	}
}
