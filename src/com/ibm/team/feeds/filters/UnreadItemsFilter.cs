/*
 * Hides an aggregation bin whose most recent item is marked read, so only unread items remain.
 * Non-bins and bins with no recent item are kept, because Exclude falls through to false.
 */
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;

namespace com.ibm.team.feeds.filters
{
    public class UnreadItemsFilter : IFilter
    {
        public bool Include(object item)
        {
            return !Exclude(item);
        }

        public bool Exclude(object item)
        {
            if (item is NewsitemAggregationBin)
            {
                NewsItemWrapper latest = ((NewsitemAggregationBin)item).GetMostRecent();
                if (latest != null)
                {
                    return latest.Handle.isIsRead();
                }
            }

            return false;
        }
    }
}
