/*
 * Matches feed aggregation bins by comparing the category of each bin's most recent news item
 * against a fixed list of category IDs.
 */
using com.ibm.team.feeds.aggregator;
using System;

using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.scm.ui.feeds.filters
{
	class DisplayFilter : IFilter
    {
        private readonly String[] categories;

        public DisplayFilter(String[] categories) {
            this.categories = categories;
        }

        public bool Include(Object item) {
            // Anything that is not an aggregation bin, and any bin with no most recent item, is
            // rejected; a match needs Equals with one listed ID.
            if (item is NewsitemAggregationBin) {
                var ait = ((NewsitemAggregationBin)item).GetMostRecent();
                if (ait != null) {
                    foreach (var category in categories) {
                        if (ait.Handle.getCategory().Equals(category)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool Exclude(Object item) {
            // Exclude is the exact complement of Include, so non-bin items are always excluded.
            return !Include(item);
        }
    }
}
