using System;
using System.Collections.Generic;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Decides for one channel which aggregated bins are shown, using the shared filter registry
    /// and a per-channel enabled state.
    /// </summary>
    public class FeedFilterManager
    {
        private readonly Channel fChannel;

        List<ItemViewerFilter> InclusionFilters;
        List<ItemViewerFilter> ExclusionFilters;
        List<ItemViewerFilter> ScopeFilters;

        /// <summary>
        /// This holds the enablement status of the filter. Based on the filter enablement in the
        /// checkbox and its location in this dictionary determines if the filter is enabled or not.
        /// </summary>
        private Dictionary<ItemViewerFilter, bool> FilterStatus;

        /// <summary>
        /// Guards FilterStatus writes; reads in IsFilterEnabled do not take this lock.
        /// </summary>
        private object lockinstance = new object();

        public FeedFilterManager(Channel channel)
        {
            fChannel = channel;
            this.FilterStatus = new Dictionary<ItemViewerFilter, bool>();
        }

        /// <summary>
        /// This method adds a filter with its enablement value to the status store, or updates
        /// the value if the filter is already present.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="isEnabled"></param>
        public void AddFilterStatus(ItemViewerFilter filter, bool isEnabled)
        {
            lock (lockinstance)
            {
                if (!FilterStatus.ContainsKey(filter))
                {
                    this.FilterStatus.Add(filter, isEnabled);
                }
                else
                {
                    this.FilterStatus[filter] = isEnabled;
                }
            }
        }

        /// <summary>
        /// This method is responsible for Enabling the filter, by infact modifying the Filter Status
        /// store maintained in the same (FeedFilterManager) class. Filters not yet in the store are ignored.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="isEnabled"></param>
        public void EnableFilter(ItemViewerFilter filter, bool isEnabled)
        {
            lock (lockinstance)
            {
                if (this.FilterStatus != null && this.FilterStatus.ContainsKey(filter))
                {
                    this.FilterStatus[filter] = isEnabled;
                }

            }
        }

        /// <summary>
        /// A bin is shown only if it passes scope and inclusion filters and no enabled exclusion
        /// filter removes it. Bins whose filter throws are left as they are.
        /// </summary>
        public void ApplyFilter()
        {
            List<NewsitemAggregationBin> filteredItems = new List<NewsitemAggregationBin>();
            List<NewsitemAggregationBin> unselectedItems = new List<NewsitemAggregationBin>();

            foreach (NewsitemAggregationBin item in fChannel.AggregatedNewsItems.GetAllElements())
            {
                bool includeItem;
                try
                {

                    includeItem = ApplyScopeFilter(item) &&
                           ApplyInclusionFilter(item) &&
                           !ApplyExclusionFilter(item);

                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Applying filter on following newsitem threw exception: " + e);
                    RTCTrace.Msg(TraceLevel.Error, "This element will not be visible on newsitem view");
                    RTCTrace.Msg(TraceLevel.Error, "Element Details:::");
                    RTCTrace.Msg(TraceLevel.Error, "item == null : " + (item == null));
                    if (item != null)
                    {
                        com.ibm.team.feeds.impl.NewsItemWrapper mostRecent = item.GetMostRecent();
                        RTCTrace.Msg(TraceLevel.Error, "MostRecentElement == null : " + (mostRecent == null));
                        if (mostRecent != null)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "Title:::" + mostRecent.Handle.getTitle());
                        }
                        RTCTrace.Msg(TraceLevel.Error, "--------***---------");
                    }
                    continue;
                }

                // A bin already visible is added again when it has new items, so the view picks up
                // the change.
                if ((includeItem && !item.IsVisible) ||
                    (includeItem && item.HasNewItem))
                {
                    item.IsVisible = true;
                    //modifying the HasNewItem flag to make sure the line doesn't show up even if the filter didn't excluded items
                    item.HasNewItem = false;
                    filteredItems.Add(item);
                }
                else if (!includeItem && item.IsVisible)
                {
                    item.IsVisible = false;
                    unselectedItems.Add(item);
                }
                // The new-item mark is cleared for every bin that was checked, shown or not.
                item.HasNewItem = false;
            }

            //adding the newsitems that already added before, but are not included in AggregatedNewsItems
            foreach (var item in fChannel.FilteredItems)
            {
                if (!fChannel.AggregatedNewsItems.ContainsBin(item))
                {
                    unselectedItems.Add(item);
                }
            }


            //removing the unselected bins from the current list
            if (unselectedItems.Count > 0)
            {
                // Removals run before additions so a bin in both lists ends up shown.
                foreach (NewsitemAggregationBin item in unselectedItems)
                {
                    fChannel.FilteredItems.Remove(item);
                    
                }
            }

            //adding the selected bins
            if (filteredItems.Count > 0)
            {
                foreach (NewsitemAggregationBin item in filteredItems)
                {
                    fChannel.FilteredItems.Add( item);
                }
            }
        }


        /// <summary>
        /// Scope filters limit the items to those of interest. If no scope filter is enabled,
        /// every item passes.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ApplyScopeFilter(NewsitemAggregationBin item)
        {
            ScopeFilters = FeedsFilterRegistry.INSTANCE.ScopeFilters;

            //checking if any of the filters are enabled          
            int enabledCount = 0;
            foreach (ItemViewerFilter iFilter in ScopeFilters)
            {
                if (IsFilterEnabled(iFilter))
                {
                    enabledCount++;
                }

            }

            // With no scope filter enabled every bin passes; otherwise a bin needs at least one
            // enabled filter to include it.
            if (ScopeFilters.Count == 0 || enabledCount == 0)                                                    //returns true if no filters are selected
            {
                return true;
            }
            else
            {    //continue as normal with the Include method call
                foreach (ItemViewerFilter iFilter in ScopeFilters)
                {
                    if (IsFilterEnabled(iFilter))
                    {
                        if (iFilter.Filter.Include(item))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Inclusion filters define a set of what to include.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ApplyInclusionFilter(NewsitemAggregationBin item)
        {
            // The registry lists are read again on each call, so filters added later take effect
            // at once.
            InclusionFilters = FeedsFilterRegistry.INSTANCE.InclusionFilters;

            //checking if any of the filters are enabled          
            int enabledCount = 0;
            foreach (ItemViewerFilter iFilter in InclusionFilters)
            {
                if (IsFilterEnabled(iFilter))
                {
                    enabledCount++;
                }

            }

            // As in the scope check, no enabled inclusion filter lets every bin pass.
            if (InclusionFilters.Count == 0 || enabledCount == 0)
            {
                return true;
            }
            else
            {    //continue as normal with the Include method call
                foreach (ItemViewerFilter iFilter in InclusionFilters)
                {
                    if (IsFilterEnabled(iFilter))
                    {
                        if (iFilter.Filter.Include(item))
                        {

                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// another filter that does the things to exclude, so we need the invert of it!
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ApplyExclusionFilter(NewsitemAggregationBin item)
        {
            ExclusionFilters = FeedsFilterRegistry.INSTANCE.ExclusionFilters;
            // The first enabled filter that excludes the bin decides; the order does not change
            // the result.
            foreach (ItemViewerFilter iFilter in ExclusionFilters)
            {
                if (IsFilterEnabled(iFilter) && iFilter.Filter.Exclude(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if FilterStatus is not null and if it containsKey and contains a true value for
        /// the filter that we are initially passing to it. Return true or false based on if we get
        /// atrue value or not back.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private bool IsFilterEnabled(ItemViewerFilter filter)
        {
            // Filters never added to FilterStatus count as disabled.
            if (this.FilterStatus != null && this.FilterStatus.ContainsKey(filter) && this.FilterStatus[filter])
            {
                return true;
            }
            return false;
        }
    }
}
