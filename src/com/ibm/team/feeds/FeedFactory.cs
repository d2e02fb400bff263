/*
 * Shared factory that creates channel, channel-list and news-item objects, and builds project-area
 * and team-area feed channels through FeedHelper, registering each with the default FeedManager
 * under its repository.
 */
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

using System.ServiceModel.Syndication;

namespace com.ibm.team.feeds
{
	public class FeedFactory
	{
		private static FeedFactory instance;

		/// <summary>
		/// Creates the instance on the first call and returns that same instance on later calls.
		/// </summary>
		public static FeedFactory DefaultInstance()
		{
			if (instance == null) {
				instance = new FeedFactory();
			}
			return instance;
		}

		public Channel CreateChannel()
		{
			return new ChannelImpl();
		}

		public Channels CreateChannels()
		{
			return new ChannelsImpl();
		}

		public NewsItem CreateNewsItem()
		{
			// The news item wraps a new, empty SyndicationItem.
			return new NewsItemImpl(new SyndicationItem());
		}

        public NewsItem CreateNewsItem(SyndicationItem item)
		{
			return new NewsItemImpl(item);
        }

		/// <summary>
		/// The created channel is returned through channel after it has been added to the project
		/// area's repository; no tree view is passed.
		/// </summary>
		public void AddProjectAreaFeed(ProjectAreaWorkingCopy projectArea,
				out Channel channel)
		{
			ITeamRepository repository = projectArea.Parent;
			channel = FeedHelper.CreateFeedForProjectArea(repository, projectArea.DTO);
			FeedManager.getDefault().AddFeedToRepository(repository, channel, null);
		}

        

		public void AddTeamAreaFeed(TeamAreaWorkingCopy teamArea,
				out Channel channel)
		{
			ITeamRepository repository = teamArea.Repository;
            channel = FeedHelper.CreateFeedForTeamArea(repository, teamArea);
			FeedManager.getDefault().AddFeedToRepository(repository, channel, null);
		}

        /// <summary>
        /// Unlike the overload above, this builds the default team-area feed from ids and a name
        /// and passes the given tree view on to the FeedManager.
        /// </summary>
        public void AddTeamAreaFeed(ITeamRepository repository, string projectAreaId, string teamAreaId, string teamAreaName, com.ibm.team.foundation.ui.CustomTreeView tree)
        {
            Channel channel = FeedHelper.CreateDefaultTeamAreaFeed(repository, projectAreaId, teamAreaId, teamAreaName);

            FeedManager.getDefault().AddFeedToRepository(repository, channel, tree);
        }
     

        public void AddBuildDefinitionFeed()
        {
        }
    }
}
