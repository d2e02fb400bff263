/*
 * Hides an aggregation bin whose most recent item was last updated more than one whole day before
 * the local clock's current time. Include is the negation of Exclude, so non-bins and empty bins
 * are shown.
 */
using System;

using  com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.filters;

namespace com.ibm.team.feeds.filters
{
    public class OldItemsFilter : IFilter
    {
        public bool Include(object item)
        {
            return !Exclude(item);
        }

        public bool Exclude(object item)
        {
            return Exclude(item, 1); // Default is 1 day
        }

        private bool Exclude(Object item, int day)
        {
            if (item is NewsitemAggregationBin)
            {
                NewsItemWrapper latest = ((NewsitemAggregationBin)item).GetMostRecent();

                if (latest != null)
                {
                    DateTime lastUpdated = latest.LastUpdateDate;

                    TimeSpan span = System.DateTime.Now.Subtract(lastUpdated);
                    
                    // span.Days counts whole days and truncates, so with day = 1 an item 1 day 23
                    // hours old is kept and one 2 days old is excluded. A date in the future gives
                    // a negative span and is kept.
                    if (span.Days > day)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
	
	
}
