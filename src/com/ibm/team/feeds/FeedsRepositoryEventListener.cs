using System;
using System.Collections.Generic;
using com.ibm.team.feeds.model;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Keeps the feeds in step with the repository connections: when a repository logs in its
    /// channels marked "load on startup" are loaded (server feeds need a logged-in repository);
    /// when a repository is removed its channels and its feeds.prefs node go.
    /// </summary>
    public class FeedsRepositoryEventListener
    {
        public FeedsRepositoryEventListener()
        {
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn += RepositoryLoggedIn;
            mediator.RepositoryRemoved += RepositoryRemoved;
        }

        private static List<Channel> ChannelsOf(string repositoryUri)
        {
            List<Channel> channels = new List<Channel>();
            FeedModel model = FeedModel.DefaultInstance;
            if (model != null)
            {
                foreach (Channel channel in model.GetChannels().GetInternalContents().ToArray())
                {
                    if (!channel.IsExternalFeed && repositoryUri.Equals(channel.Info.RepositoryId))
                    {
                        channels.Add(channel);
                    }
                }
            }
            return channels;
        }

        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            foreach (Channel channel in ChannelsOf(e.repository.ConnectionInfo.RepositoryURI))
            {
                if (channel.IsLoadOnStartup)
                {
                    FeedManager.getDefault().loadNews(channel);
                }
            }
        }

        private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            string repositoryUri = e.repository.ConnectionInfo.RepositoryURI;
            foreach (Channel channel in ChannelsOf(repositoryUri))
            {
                FeedManager.getDefault().removeChannel(channel);
            }
            FeedModel.DefaultInstance.DeleteRepositoryNode(repositoryUri);
        }
    }
}
