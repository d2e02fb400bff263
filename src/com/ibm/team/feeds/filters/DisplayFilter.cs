/*
 * Keeps an aggregation bin only when the category of its most recent news item matches one of the
 * categories given at construction. Anything else is rejected, including bins with no recent item
 * and objects that are not bins. Exclude is the exact negation of Include.
 */
using System;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;



namespace com.ibm.team.feeds.filters
{
    class DisplayFilter : IFilter
    {
        /// <summary>
        /// Category names compared with case-sensitive string equality against the category of the
        /// bin's latest item.
        /// </summary>
        private readonly String[] categories;

        //Constructor
        public DisplayFilter(String[] categories)
        {
            this.categories = categories;
        }

        public bool Include(object item)
        {
            if (item is NewsitemAggregationBin)
            {
                NewsItemWrapper latest = ((NewsitemAggregationBin)item).GetMostRecent();

                if (latest != null)
                {
                    String cat = latest.Handle.getCategory();
                    foreach (String c in categories)
                    {
                        if (c.Equals(cat))
                        {
                            return true;
                        }
                    }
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
