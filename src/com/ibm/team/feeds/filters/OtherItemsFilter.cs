/*
 * Selects bins that belong to no known category: a bin is included unless its latest item's
 * category appears in the filter registry's known categories. Non-bins and bins without a recent
 * item count as other, and Exclude is the negation of Include.
 */
using System;
using System.Linq;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;


using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.filters
{
    class OtherItemsFilter : IFilter
    {
        public bool Include(object item)
        {
            if (item is NewsitemAggregationBin)
            {
                NewsItemWrapper latest = ((NewsitemAggregationBin)item).GetMostRecent();
				
                if (latest != null)
                {
                    string cat = latest.Handle.getCategory();
					
					//Get the list of known categories from the Filter Registry
					if(FeedsFilterRegistry.INSTANCE.KnownCategories.Contains(cat))
                        return false;
                }
            }
			
			//This item is Other
			return true;
        }

        public bool Exclude(object item)
        {
            return !Include(item);
        }
    }
}
