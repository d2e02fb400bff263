using System;
using System.Collections.ObjectModel;
using com.ibm.team.feeds.aggregator;

namespace com.ibm.team.feeds.model
{
    /// <summary>
    /// A subscribed feed: where it is fetched from, how often and how much of it is kept, its
    /// news items grouped into bins, and the bins its filters let through.
    /// </summary>
    public interface Channel
    {
        ChannelInfo Info { get; }
        string getTitle();
        void setTitle(string title);
        string getUrl();
        void setUrl(string url);
        void setDescription(string description);
        void setCategory(string category);
        void setForceDownload(bool forceDownload);

        bool IsAutoUpdate { get; set; }
        bool IsLimitItem { get; set; }
        bool IsLimitAge { get; set; }
        bool IsLoadOnStartup { get; set; }
        bool IsExternalFeed { get; set; }
        bool ExternalAuthenticationNeeded { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        FeedTypes FeedType { get; set; }
        bool ReloadAll { get; set; }

        /// <summary>Positive: minutes; negative: seconds; zero: no automatic refresh.</summary>
        int getUpdateInterval();
        void setUpdateInterval(int interval);
        int getItemLimit();
        void setItemLimit(int limit);
        /// <summary>Age limit in days.</summary>
        long getAgeLimit();
        void setAgeLimit(long limit);
        System.Drawing.Color getColor();
        void setColor(System.Drawing.Color color);

        string getLastError();
        void setLastError(string error);
        bool isExplicitRefresh();
        void setExplicitRefresh(bool explicitRefresh);
        bool isLoading();
        void setIsLoading(bool loading);

        NewsItem[] getAllItems();
        void clearNewsItems();
        int getUnreadCount();

        NewsitemAggregationBins AggregatedNewsItems { get; }
        ObservableCollection<NewsitemAggregationBin> FilteredItems { get; }
        FeedFilterManager FilterManager { get; }
    }
}
