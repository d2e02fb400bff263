/*
 * Static helpers that the feed menus call to act on channels through the feed manager, the feed
 * model and the feed event mediator. Refreshing marks a channel as explicitly refreshed and asks
 * the manager to load it. Editing stores the settings, clears the items and then refreshes. The
 * team feed factories build a service URL from the repository URI and the area ids, then create a
 * channel with fixed system-feed settings and tag it with its level and ids.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// What the feed menus and dialogs do to channels: add, refresh, mark read, edit, delete,
    /// and make the team feeds of a project area or team area (the server's feed service with
    /// provider=team, scoped by the area ids).
    /// </summary>
    public static class FeedHelper
    {
        public static void AddFeed(Channel channel)
        {
            // Only hands the channel to the feed manager; loading is a separate refresh.
            FeedManager.getDefault().addChannel(channel);
        }

        /// <summary>Loads the channel now, even after an earlier authentication error.</summary>
        public static void RefreshFeed(Channel channel)
        {
            // A null channel is ignored, so callers may pass an unresolved selection.
            if (channel == null)
            {
                return;
            }
            // The flag is set before loadNews so the load sees this request as explicit.
            channel.setExplicitRefresh(true);
            FeedManager.getDefault().loadNews(channel);
        }

        public static void RefreshFeedsFolder()
        {
            FeedModel model = FeedModel.DefaultInstance;
            // No model means no channels are loaded yet, so there is nothing to refresh.
            if (model == null)
            {
                return;
            }
            // ToArray takes a snapshot, so the loop keeps working if refreshing changes the
            // channel collection.
            foreach (Channel channel in model.GetChannels().GetInternalContents().ToArray())
            {
                RefreshFeed(channel);
            }
        }

        public static void MarkAllNewsRead(Channel channel)
        {
            if (channel == null)
            {
                return;
            }
            List<NewsItem> unread = new List<NewsItem>();
            // getAllItems returns a copy, so items added while this runs are not marked.
            foreach (NewsItem item in channel.getAllItems())
            {
                if (!item.isIsRead())
                {
                    unread.Add(item);
                }
            }
            // The manager is only called when something is unread, but the event below is always
            // raised, with an empty array when nothing changed.
            if (unread.Count > 0)
            {
                FeedManager.getDefault().SetNewsRead(channel, unread.ToArray(), true);
            }
            NewsEventArgs args = new NewsEventArgs(channel);
            args.ReadNews = unread.ToArray();
            args.IsMarkedAllRead = true;
            FeedsEventMediator.DefaultInstance.OnAllNewsReadStateChanged(args);
        }

        /// <summary>Stores the edited settings and loads the channel again from scratch.</summary>
        public static void EditChannel(Channel channel)
        {
            FeedModel model = FeedModel.DefaultInstance;
            if (model != null)
            {
                // Settings are stored before the reload so the load below uses the edited URL and
                // options.
                model.EditChannel(channel, true);
            }
            FeedManager.getDefault().fireChannelStatusChangedEvent(new ChannelEventArgs(channel, false));
            // ReloadAll and clearing the items make the next load fetch everything again instead
            // of merging into the old items.
            channel.ReloadAll = true;
            channel.clearNewsItems();
            RefreshFeed(channel);
        }

        public static void DeleteFeed(Channel channel)
        {
            FeedManager.getDefault().removeChannel(channel);
        }

        public static void FireFeedsInitializedEvent()
        {
            FeedsEventMediator.DefaultInstance.OnFeedsInitialized(EventArgs.Empty);
        }

        public static Channel CreateFeedForProjectArea(ITeamRepository repository, ProjectAreaDTO projectArea)
        {
            string url = TeamFeedUrl(repository, projectArea.ItemId, null);
            Channel channel = CreateTeamChannel(repository, url, projectArea.Name);
            // A project area feed has no team area id, so only the project area is set.
            channel.Info.Level = Level.PROJECT_AREA;
            channel.Info.ProjectAreaId = projectArea.ItemId;
            return channel;
        }

        public static Channel CreateFeedForTeamArea(ITeamRepository repository, TeamAreaWorkingCopy teamArea)
        {
            // The project area id comes from the team area's parent.
            return CreateDefaultTeamAreaFeed(repository, teamArea.Parent.DTO.ItemId, teamArea.ItemId, teamArea.Name);
        }

        public static Channel CreateDefaultTeamAreaFeed(ITeamRepository repository, string projectAreaId, string teamAreaId, string teamAreaName)
        {
            string url = TeamFeedUrl(repository, projectAreaId, teamAreaId);
            Channel channel = CreateTeamChannel(repository, url, teamAreaName);
            channel.Info.Level = Level.TEAM_AREA;
            channel.Info.ProjectAreaId = projectAreaId;
            channel.Info.TeamAreaId = teamAreaId;
            return channel;
        }

        private static string TeamFeedUrl(ITeamRepository repository, string projectAreaId, string teamAreaId)
        {
            // Appends, in order: the service path, provider=team, the project area id, and the
            // team area id only when it is given. A project area feed therefore has one area
            // parameter and a team area feed has two.
            StringBuilder url = new StringBuilder(repository.ConnectionInfo.RepositoryURI);
            url.Append(FeedsConstants.SERVICE).Append(FeedsConstants.URI_SEPARATOR).Append(FeedsConstants.FEED_SERVICE_NAME);
            url.Append(FeedsConstants.URI_PARAMETER_SEPARATOR).Append(FeedsConstants.PROVIDER_NAME).Append("=").Append(FeedsConstants.PROVIDER_TEAM);
            // Ids are URL-encoded so characters in them can't break the query string.
            url.Append(FeedsConstants.PARAMETER_SEPARATOR).Append(FeedsConstants.PROJECT_AREA_ID).Append("=").Append(FeedsUtils.EncodeURLPart(projectAreaId));
            if (teamAreaId != null)
            {
                url.Append(FeedsConstants.PARAMETER_SEPARATOR).Append(FeedsConstants.TEAM_AREA_ID).Append("=").Append(FeedsUtils.EncodeURLPart(teamAreaId));
            }
            return url.ToString();
        }

        /// <summary>The settings the other system feeds (build, contributor) are made with: every 10 minutes, at most 1000 items.</summary>
        private static Channel CreateTeamChannel(ITeamRepository repository, string url, string title)
        {
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl(url);
            channel.setTitle(title);
            channel.setDescription(title);
            // Every team feed uses the same fixed settings: forced download, system category, auto
            // update, load at startup, and an item limit of 1000 with no age limit, so the age
            // limit of 0 has no effect.
            channel.setForceDownload(true);
            channel.setCategory(FeedsConstants.SYSTEM_FEED_CATEGORY);
            channel.setUpdateInterval(10);
            channel.IsAutoUpdate = true;
            channel.IsLoadOnStartup = true;
            channel.IsLimitItem = true;
            channel.IsLimitAge = false;
            channel.setItemLimit(1000);
            channel.setAgeLimit(0);
            // The repository id stored is the repository URI, which is the same base the URL was
            // built from.
            channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            channel.Info.RepositoryName = repository.ConnectionInfo.Name;
            return channel;
        }
    }
}
