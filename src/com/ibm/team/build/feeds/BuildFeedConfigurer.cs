/*
 * Sets up build news feeds. Once the singleton exists, it listens for newly added repositories and
 * adds a default build feed channel for each one. On request, it also adds a feed for a single
 * build definition. Both paths build a channel URL, look it up in the FeedManager, and only when
 * no channel exists create one with CreateChannel, then register it, fire a refresh and load its
 * news. Every created channel gets the same fixed settings: forced download, the system category,
 * auto-update with an interval of 3, load on startup, a 400-item limit and no age limit.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.ui;
using System.Text;
using System.Windows;

namespace com.ibm.team.build.feeds
{
    public class BuildFeedConfigurer
    {
        private static BuildFeedConfigurer Instance;

        private BuildFeedConfigurer()
        {
            // Subscription happens here, so the default feed is only added for repositories added
            // after CreateInstance or DefaultInstance first runs.
            FeedsEventMediator.DefaultInstance.NewRepositoryAdded += RepositoryAdded;
        }

        public static void CreateInstance()
        {
            // Creates the instance once, and later calls reuse it. The check carries no lock.
            if (Instance == null)
            {
                Instance = new BuildFeedConfigurer();
            }
        }

        public static BuildFeedConfigurer DefaultInstance
        {
            get
            {
                CreateInstance();
                return Instance;
            }
        }

        private void RepositoryAdded(object sender, com.ibm.team.repository.common.RepositoryOperationEventArgs e)
        {
            com.ibm.team.repository.common.ITeamRepository repository = e.repository;
            AddDefaultBuildFeed(repository);
        }

        private void AddDefaultBuildFeed(com.ibm.team.repository.common.ITeamRepository repository)
        {
            FeedManager feedManager = FeedManager.getDefault();
            StringBuilder buildFeedUrl = new StringBuilder(FeedsConstants.SERVICE);
            buildFeedUrl.Append(FeedsConstants.URI_SEPARATOR);
            buildFeedUrl.Append(FeedsConstants.FEED_SERVICE_NAME);
            buildFeedUrl.Append(FeedsConstants.URI_PARAMETER_SEPARATOR);
            buildFeedUrl.Append(FeedsConstants.PROVIDER_NAME + "=" + FeedsConstants.PROVIDER_BUILD);
            buildFeedUrl.Append(FeedsConstants.PARAMETER_SEPARATOR);
            buildFeedUrl.Append(FeedsConstants.USER_NAME + "=" + FeedsConstants.USER_PARAMETER);
            // The URL is the repository URI followed by the service path, the feed service name,
            // and the provider and user parameters joined with the FeedsConstants separators.
            string channelUrl = repository.ConnectionInfo.RepositoryURI + buildFeedUrl.ToString();

            Channel channel = feedManager.getChannel(channelUrl);
            // An existing channel is left as it is, so the same repository being added again does
            // not create a second channel.
            if (channel == null)
            {
                channel = CreateChannel(repository, channelUrl,
                                            FeedsConstants.DEAFULT_BUILD_FEED_TITLE,
                                            FeedsConstants.DEAFULT_BUILD_FEED_TITLE);

                // The order matters: the channel is registered first, then the refresh event is
                // fired, then its news is loaded.
                feedManager.addChannel(channel);
                feedManager.fireRefreshFeedEvent(channel);
                feedManager.loadNews(channel);
            }
        }

        /**
         * Adds a Build Definition Specific Feed if it is not already present
         * @return Feeds Channel Instance
         */
        public Channel AddBuildDefinitionFeed(string buildDefinitionId, BuildDefinitionWrapper buildDefinitionHandle)
        {
            FeedManager feedManager = FeedManager.getDefault();
            string url = buildDefinitionHandle.RepositoryURL;
            var client = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient();
            // The repository is looked up by the definition's repository URL, so that
            // CreateChannel can fill in its URI and name.
            var repo = client.GetTeamRepository(url);
            string buildDefinitionChannelUrl = getBuildDefinitionChannelUrl(url,
                                buildDefinitionHandle);

            Channel channel = feedManager.getChannel(buildDefinitionChannelUrl);
            if (channel == null)
            {
                channel = CreateChannel(repo, buildDefinitionChannelUrl,
                                            string.Format(BuildUIResources.BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_TITLE, buildDefinitionId),
                                            string.Format(BuildUIResources.BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_DESCRIPTION, buildDefinitionId));

                feedManager.addChannel(channel);
                feedManager.fireRefreshFeedEvent(channel);
                feedManager.loadNews(channel);
            }else
            {
                // When the definition feed already exists, the user sees an error dialog, but the
                // existing channel is still returned.
                MessageDialog.SimpleErrorMessage(null, BuildUIResources.BuildFeedMessageTitle, BuildUIResources.BuildFeedMessage);
            }
            return channel;
        }

        private string getBuildDefinitionChannelUrl(string repositoryUri, BuildDefinitionWrapper buildDefinitionHandle)
        {

            StringBuilder buf = new StringBuilder();
            buf.Append(repositoryUri);
            buf.Append("service/");
            buf.Append(FeedsConstants.FEED_SERVICE_NAME);
            buf.Append("?");
            buf.Append("provider");
            buf.Append("=");
            buf.Append(BuildFeedConstants.BUILD_FEED_PROVIDER_ID);
            buf.Append("&");
            buf.Append(BuildFeedConstants.QUERY_PARAMETER_BUILD_DEFINITION_UUID);
            buf.Append("=");
            buf.Append(buildDefinitionHandle.ItemId);
            buf.Append("&user=").Append(
                    FeedsConstants.USER_VARIABLE);
            return buf.ToString();
        }

        private Channel CreateChannel(com.ibm.team.repository.common.ITeamRepository repository, string url, string title, string description)
        {
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl(url);
            channel.setTitle(title);
            channel.setDescription(description);
            // These settings are the same for the default feed and for definition feeds.
            channel.setForceDownload(true);
            channel.setCategory(FeedsConstants.SYSTEM_FEED_CATEGORY);
            channel.setUpdateInterval(3);
            channel.IsAutoUpdate = true;
            channel.IsLoadOnStartup = true;
            channel.IsLimitItem = true;
            channel.IsLimitAge = false;
            // At most 400 items are kept. The age limit is switched off, and the age value is set
            // to 0.
            channel.setItemLimit(400);
            channel.setAgeLimit(0);

            channel.Info.Level = default(Level);
            // The repository URI stored here is what BuildNewsListener later uses to find the
            // current user for a channel's news.
            channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            channel.Info.RepositoryName = repository.ConnectionInfo.Name;
            channel.FeedType = FeedTypes.USER_FEED;
            return channel;
        }
    }
}
