/*
 * A Filter over aggregation bins that excludes nothing: Exclude always returns false, so Select
 * accepts every bin.
 */
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.impl
{
    class UpdatedByMeFilter : Filter
    {
        public override bool Exclude(NewsitemAggregationBin item)
        {
            return false;
        }

        public override bool Select(NewsitemAggregationBin item)
        {
            return !Exclude(item);
        }
    }
}
