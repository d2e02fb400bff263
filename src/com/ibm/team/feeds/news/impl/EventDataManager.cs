using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.teamdashboard;
using com.ibm.team.foundation.ui.filters;

namespace com.ibm.team.feeds.news.impl
{
    /// <summary>
    /// The channels and filters of one Team Dashboard events section: which subscribed channels
    /// it shows and which of the feed filters are on. Filtering follows the feed view's rules
    /// (a bin passes when an enabled scope filter and an enabled show filter include it, where no
    /// enabled filter of a kind lets every bin through, and no enabled hide filter excludes it).
    /// </summary>
    public class EventDataManager
    {
        private const string FILTER_TYPE_SCOPE = "scopetype";
        private const string FILTER_TYPE_SHOW = "showtype";

        private readonly List<ChannelWrapper> channels = new List<ChannelWrapper>();
        private readonly Dictionary<ItemViewerFilter, bool> filterStatus = new Dictionary<ItemViewerFilter, bool>();
        private List<PersistedFilterOptionsInfo> persistedFilters;
        private readonly object stateLock = new object();

        public List<ItemViewerFilter> ShowFilters
        {
            get { return FeedsFilterRegistry.INSTANCE.InclusionFilters; }
        }

        public List<ItemViewerFilter> HideFilters
        {
            get { return FeedsFilterRegistry.INSTANCE.ExclusionFilters; }
        }

        public List<ItemViewerFilter> ScopeFilters
        {
            get { return FeedsFilterRegistry.INSTANCE.ScopeFilters; }
        }

        public List<ChannelWrapper> GetChannels()
        {
            lock (stateLock)
            {
                return new List<ChannelWrapper>(channels);
            }
        }

        /// <summary>
        /// Every subscribed channel shown and every filter at its default. With keepExisting the
        /// channels and filters the section already has keep their state; only new ones get the
        /// defaults.
        /// </summary>
        public void InitializeChannelsAndFilterstoDefault(bool keepExisting)
        {
            lock (stateLock)
            {
                if (!keepExisting)
                {
                    channels.Clear();
                    filterStatus.Clear();
                }
                foreach (Channel channel in SubscribedChannels())
                {
                    if (Find(channel.getUrl()) == null)
                    {
                        channels.Add(new ChannelWrapper(channel) { IsSelected = true });
                    }
                }
                foreach (ItemViewerFilter filter in AllFilters())
                {
                    if (!filterStatus.ContainsKey(filter))
                    {
                        filterStatus[filter] = filter.IsEnabledByDefault;
                    }
                }
            }
        }

        /// <summary>
        /// The subscribed channels, shown where the section had them (by URL). False when none of
        /// the section's channels is subscribed (any more).
        /// </summary>
        public bool InitializeChannelStatusonPersistedData(List<PersistedEventChannelInfo> persisted)
        {
            bool loaded = false;
            lock (stateLock)
            {
                channels.Clear();
                foreach (Channel channel in SubscribedChannels())
                {
                    bool selected = persisted != null && persisted.Any(p => p.ChannelId == channel.getUrl());
                    loaded |= selected;
                    channels.Add(new ChannelWrapper(channel) { IsSelected = selected });
                }
            }
            return loaded;
        }

        /// <summary>Filters at the state the section stored (show, hide or scope filter by id); the others at their default.</summary>
        public void InitializeFiltersOnPersistedData(List<PersistedFilterOptionsInfo> persisted)
        {
            lock (stateLock)
            {
                persistedFilters = persisted;
                filterStatus.Clear();
                foreach (ItemViewerFilter filter in AllFilters())
                {
                    filterStatus[filter] = filter.IsEnabledByDefault;
                }
                if (persisted == null)
                {
                    return;
                }
                foreach (PersistedFilterOptionsInfo info in persisted)
                {
                    string group = info.Type == FILTER_TYPE_SCOPE ? ItemViewerFilter.GROUP_SCOPE
                        : info.Type == FILTER_TYPE_SHOW ? ItemViewerFilter.GROUP_DISPLAY : ItemViewerFilter.GROUP_HIDE;
                    ItemViewerFilter filter = FeedsFilterRegistry.INSTANCE.GetFilterById(info.Id, group);
                    if (filter != null)
                    {
                        filterStatus[filter] = info.Status;
                    }
                }
            }
        }

        /// <summary>Takes in channels subscribed or dropped since (new ones shown), keeping the others' state.</summary>
        public void UpdateChannelsOnProjectChange()
        {
            lock (stateLock)
            {
                List<Channel> subscribed = SubscribedChannels();
                channels.RemoveAll(wrapper => !subscribed.Contains(wrapper.ChannelInfo));
                foreach (Channel channel in subscribed)
                {
                    if (Find(channel.getUrl()) == null)
                    {
                        channels.Add(new ChannelWrapper(channel) { IsSelected = true });
                    }
                }
            }
        }

        /// <summary>Applies the stored filter states again (to filters registered since).</summary>
        public void UpdateFiltersOnPersistedData()
        {
            if (persistedFilters != null)
            {
                InitializeFiltersOnPersistedData(persistedFilters);
            }
            else
            {
                InitializeChannelsAndFilterstoDefault(true);
            }
        }

        public void AddFilterStatus(ItemViewerFilter filter, bool isEnabled)
        {
            lock (stateLock)
            {
                filterStatus[filter] = isEnabled;
            }
        }

        public bool IsFilterEnabled(ItemViewerFilter filter)
        {
            lock (stateLock)
            {
                bool enabled;
                return filterStatus.TryGetValue(filter, out enabled) && enabled;
            }
        }

        /// <summary>The channel's bins this section shows.</summary>
        public List<NewsitemAggregationBin> ApplyFilter(Channel channel)
        {
            List<ItemViewerFilter> scope = ScopeFilters.Where(IsFilterEnabled).ToList();
            List<ItemViewerFilter> show = ShowFilters.Where(IsFilterEnabled).ToList();
            List<ItemViewerFilter> hide = HideFilters.Where(IsFilterEnabled).ToList();
            return channel.AggregatedNewsItems.GetAllElements()
                .Where(bin => (scope.Count == 0 || scope.Any(f => f.Filter.Include(bin)))
                    && (show.Count == 0 || show.Any(f => f.Filter.Include(bin)))
                    && !hide.Any(f => f.Filter.Exclude(bin)))
                .ToList();
        }

        private ChannelWrapper Find(string url)
        {
            return channels.FirstOrDefault(wrapper => wrapper.ChannelInfo.getUrl() == url);
        }

        private static List<Channel> SubscribedChannels()
        {
            FeedModel model = FeedModel.DefaultInstance;
            return model == null ? new List<Channel>() : new List<Channel>(model.GetChannels().GetInternalContents());
        }

        private IEnumerable<ItemViewerFilter> AllFilters()
        {
            return ShowFilters.Concat(HideFilters).Concat(ScopeFilters);
        }
    }
}
