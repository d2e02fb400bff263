using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Runs the feeds: adds channels to the model, loads them through the LoadManager (in the
    /// background), takes in the fetched news (marking what was read before) and raises the
    /// feed events. It also keeps the label provider per feed type and the categories the team
    /// dashboard leaves out.
    /// </summary>
    public class FeedManager
    {
        private static FeedManager instance;
        private static readonly object instanceLock = new object();

        private readonly LoadManager loadManager;
        private readonly Dictionary<FeedTypes, IItemViewerLabelProvider> labelProviders = new Dictionary<FeedTypes, IItemViewerLabelProvider>();
        private readonly HashSet<string> skipItemCategories = new HashSet<string>();
        private readonly FeedModel model;

        /// <summary>A manager over the given model; getDefault() is the one over FeedModel.DefaultInstance.</summary>
        public FeedManager(FeedModel model)
        {
            this.model = model;
            loadManager = new LoadManager(this);
        }

        public static FeedManager getDefault()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new FeedManager(FeedModel.DefaultInstance);
                    FeedsEventMediator.DefaultInstance.FeedsInitialized += instance.LoadStartupChannels;
                }
                return instance;
            }
        }

        /// <summary>The UI dispatcher (set by the host's window) that dialogs raised by loads run on.</summary>
        public Dispatcher Dispatcher { get; set; }

        public LoadManager LoadManager
        {
            get { return loadManager; }
        }

        public HashSet<string> SkipItemCategories
        {
            get { return skipItemCategories; }
        }

        public void AddSkipItemCategory(string category)
        {
            lock (skipItemCategories)
            {
                skipItemCategories.Add(category);
            }
        }

        public void AddLabelProvider(FeedTypes feedType, IItemViewerLabelProvider provider, bool replace)
        {
            lock (labelProviders)
            {
                if (replace || !labelProviders.ContainsKey(feedType))
                {
                    labelProviders[feedType] = provider;
                }
            }
        }

        /// <summary>The provider added for the type, else the default one.</summary>
        public IItemViewerLabelProvider GetLabelProvider(FeedTypes feedType)
        {
            lock (labelProviders)
            {
                IItemViewerLabelProvider provider;
                if (labelProviders.TryGetValue(feedType, out provider))
                {
                    return provider;
                }
                return new DefaultItemViewerLabelProvider();
            }
        }

        /// <summary>
        /// When the feeds start, the outside channels marked "load on startup" are loaded (the
        /// repository channels load when their repository logs in).
        /// </summary>
        private void LoadStartupChannels(object sender, EventArgs e)
        {
            if (model == null)
            {
                return;
            }
            foreach (Channel channel in model.GetChannels().GetInternalContents().ToArray())
            {
                if (channel.IsExternalFeed && channel.IsLoadOnStartup)
                {
                    loadNews(channel);
                }
            }
        }

        public Channel getChannel(string url)
        {
            return model == null ? null : model.GetChannel(url);
        }

        /// <summary>Adds the channel to the model and tells the listeners (the model stores it in feeds.prefs).</summary>
        public void addChannel(Channel channel)
        {
            addChannel(channel, null);
        }

        public void addChannel(Channel channel, CustomTreeView tree)
        {
            if (model == null || model.GetChannel(channel.getUrl()) != null)
            {
                return;
            }
            model.AddChannel(channel, new HashSet<string>(), false);
            ChannelEventArgs args = new ChannelEventArgs(channel, true, tree);
            args.ReadItems = model.GetReadItemsTable(channel.Info.RepositoryId ?? string.Empty);
            FeedsEventMediator.DefaultInstance.OnChannelAdded(args);
        }

        /// <summary>Adds a channel made for the repository, shows it and loads its news.</summary>
        public void AddFeedToRepository(ITeamRepository repository, Channel channel, CustomTreeView tree)
        {
            if (repository != null && string.IsNullOrEmpty(channel.Info.RepositoryId))
            {
                channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
                channel.Info.RepositoryName = repository.ConnectionInfo.DisplayName;
            }
            addChannel(channel, tree);
            fireRefreshFeedEvent(channel);
            loadNews(channel);
        }

        /// <summary>Stops loading the channel and removes it from the model and from feeds.prefs.</summary>
        public void removeChannel(Channel channel)
        {
            loadManager.CancelChannel(channel);
            if (model != null)
            {
                model.RemoveChannel(channel, false);
            }
            FeedsEventMediator.DefaultInstance.OnChannelRemoved(new ChannelEventArgs(channel, true));
        }

        /// <summary>Loads the channel's news in the background; the LoadManager then keeps it on its update interval.</summary>
        public void loadNews(Channel channel)
        {
            channel.setIsLoading(true);
            fireChannelStatusChangedEvent(new ChannelEventArgs(channel, false));
            OperationRunner<Channel, object> runner = new OperationRunner<Channel, object>(new HiddenProgressViewer());
            runner.Run(
                delegate(Channel ch, IProgressMonitor monitor)
                {
                    loadManager.LoadChannel(ch, monitor);
                    return null;
                },
                channel,
                delegate(Channel ch, object result, bool isCancelled, Exception error)
                {
                    if (error != null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "FeedManager: loading " + ch.getUrl() + " failed: " + error);
                    }
                    ch.setIsLoading(false);
                    fireChannelStatusChangedEvent(new ChannelEventArgs(ch, false));
                });
        }

        /// <summary>
        /// Takes in fetched items: items read before (by id, per repository) come marked read;
        /// items past the channel's age limit are left out, and past its item limit the oldest
        /// are dropped. Listeners get the added items (NewsStatusChanged) and the new unread count.
        /// </summary>
        public void AddNews(Channel channel, List<NewsItem> items)
        {
            HashSet<string> readItems = model == null ? new HashSet<string>() : model.GetReadItemsTable(channel.Info.RepositoryId ?? string.Empty);
            DateTime now = DateTime.Now;
            List<NewsItem> accepted = new List<NewsItem>();
            foreach (NewsItem item in items)
            {
                if (channel.IsLimitAge && channel.getAgeLimit() > 0
                    && item.getPublishDate().AddDays(channel.getAgeLimit()) < now)
                {
                    continue;
                }
                item.setReceiveDate(now);
                if (item.getId() != null && readItems.Contains(item.getId()))
                {
                    item.setIsRead(true);
                }
                accepted.Add(item);
            }

            ChannelImpl impl = (ChannelImpl)channel;
            List<NewsItem> added = impl.AddNewsItems(accepted);

            if (channel.IsLimitItem && channel.getItemLimit() > 0)
            {
                List<NewsItem> all = new List<NewsItem>(channel.getAllItems());
                // An item's time is the later of its last-update and publish times; an RSS item has only the latter.
                Func<NewsItem, DateTime> latest = delegate(NewsItem n) { return n.LastUpdatedDate.LocalDateTime > n.getPublishDate() ? n.LastUpdatedDate.LocalDateTime : n.getPublishDate(); };
                all.Sort(delegate(NewsItem a, NewsItem b) { return latest(b).CompareTo(latest(a)); });
                for (int i = channel.getItemLimit(); i < all.Count; i++)
                {
                    impl.RemoveNewsItem(all[i]);
                    added.Remove(all[i]);
                }
            }

            if (added.Count > 0)
            {
                NewsEventArgs args = new NewsEventArgs(channel);
                args.AddedNews = added.ToArray();
                args.Dispatcher = Dispatcher;
                FeedsEventMediator.DefaultInstance.OnNewsStatusChanged(args);
                FeedsEventMediator.DefaultInstance.OnNewsUnreadCountChanged(new NewsEventArgs(channel));
            }
        }

        /// <summary>Marks the items read or unread, and has the model keep that in feeds.prefs.</summary>
        public void SetNewsRead(Channel channel, NewsItem[] news, bool read)
        {
            foreach (NewsItem item in news)
            {
                item.setIsRead(read);
            }
            NewsEventArgs args = new NewsEventArgs(channel);
            if (read)
            {
                args.ReadNews = news;
            }
            else
            {
                args.UnreadNews = news;
            }
            FeedsEventMediator.DefaultInstance.OnNewsStatusChanged(args);
            FeedsEventMediator.DefaultInstance.OnNewsUnreadCountChanged(new NewsEventArgs(channel));
        }

        public void fireRefreshFeedEvent(Channel channel)
        {
            FeedsEventMediator.DefaultInstance.OnRefreshFeeds(channel);
        }

        public void fireChannelStatusChangedEvent(ChannelEventArgs args)
        {
            FeedsEventMediator.DefaultInstance.OnChannelStatusChanged(args);
        }

        /// <summary>The channel's title or settings changed: listeners redraw it and the model stores it.</summary>
        public void fireChannelEditedEvent(ChannelEventArgs args)
        {
            if (args.Store && model != null && model.GetChannel(args.Channel.getUrl()) == args.Channel)
            {
                model.EditChannel(args.Channel, true);
            }
            FeedsEventMediator.DefaultInstance.OnChannelStatusChanged(args);
        }
    }
}
