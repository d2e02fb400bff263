/*
 * Hides an aggregation bin when its most recent news item was last modified by the current
 * contributor. It compares the contributor id from ClientFeedUtils with a modifier value read from
 * the item's feed extension elements. Include is the negation of Exclude, so non-bins, empty bins
 * and items with no known contributor stay shown.
 */
using System;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    public class ModifiedByMeFilter : IFilter
    {
	    public bool Include(object item)
	    {
            return !Exclude(item);
	    }

        public bool Exclude(object element)
        {
            if (element is NewsitemAggregationBin)
            {
                NewsItemWrapper latest =  ((NewsitemAggregationBin)element).GetMostRecent();
                if (latest != null)
                {
                    NewsItem item = latest.Handle;
                    //Figure out who is the current contributor

                    String contributor = ClientFeedUtils.INSTANCE.GetCurrentContributorId(item);
                    // With no contributor id there is nothing to match, so the item stays visible.
                    if (contributor == null)
                        return false;

                    // A missing extension element gives null here; contributor.Equals(null) is
                    // false, so the item is kept.
                    String modifierId = item.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);

                    if (contributor.Equals(modifierId))
                    {
                        return true;
                    }
                }

            }
            return false;
        }
    }
}
