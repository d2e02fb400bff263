/*
 * Subscribes the user to a feed of events for one contributor. A handler instance is built for a
 * given contributor and tree. Its CmdExecuted resolves the contributor's repository by URL and
 * builds a feed URL from FeedsConstants and the user id. It then registers a new channel with the
 * default FeedManager unless a channel for that URL already exists. Failures while adding the feed
 * are reported through ExceptionHandler with the parent view as owner.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Text;
using System.Windows;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class SubscribeToContributorEventsHandler
    {

        readonly DependencyObject parentView;
        private readonly ContributorWrapper contributor;
        /// <summary>
        /// Static, so every new handler overwrites it, and all instances pass the most recently
        /// constructed tree to addChannel.
        /// </summary>
        private static CustomTreeView tree;

        public SubscribeToContributorEventsHandler(ContributorWrapper contributor, DependencyObject treeview) {
            this.parentView = treeview;
            this.contributor = contributor;
            // tree becomes null when the view is not a CustomTreeView, while parentView still
            // keeps the view for error reporting.
            tree = treeview as CustomTreeView;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            if (contributor != null) {
                // A repository that cannot be found for the URL is only traced as a warning, and
                // the user sees nothing.
                com.ibm.team.repository.common.ITeamRepository repo = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(contributor.RepositoryURL);
                if (repo == null) {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Failed to get repository for url: " + contributor.RepositoryURL);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Contributor feed will not be added");
                    return;
                }

                try {
                    AddContributorFeed(repo, contributor);
                }
                catch (System.Exception exception) {
                    ExceptionHandler.Handle(parentView, TeamArtifactsResources.Error_Event_Subscription_Failed, TeamArtifactsResources.Message_Failed_Contributor_Event_Subscription, exception);
                }
            }
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {

            e.CanExecute = true;

        }


        /// <summary>
        /// The URL is the repository URI followed by SERVICE, URI_SEPARATOR, FEED_SERVICE_NAME and
        /// URI_PARAMETER_SEPARATOR. After these come the PROVIDER_NAME=PROVIDER_CONTRIBUTOR and
        /// USER_NAME=UserId parameters, joined by PARAMETER_SEPARATOR. A new channel is added,
        /// refreshed and loaded. If FeedManager already has one for that URL, an error dialog is
        /// shown instead, so the same contributor is not added twice.
        /// </summary>
        static void AddContributorFeed(com.ibm.team.repository.common.ITeamRepository repository, ContributorWrapper contributor) {
            com.ibm.team.feeds.FeedManager feedmanager = com.ibm.team.feeds.FeedManager.getDefault();

            StringBuilder builder = new StringBuilder(com.ibm.team.feeds.FeedsConstants.SERVICE);

            builder.Append(com.ibm.team.feeds.FeedsConstants.URI_SEPARATOR);
            builder.Append(com.ibm.team.feeds.FeedsConstants.FEED_SERVICE_NAME);
            builder.Append(com.ibm.team.feeds.FeedsConstants.URI_PARAMETER_SEPARATOR);
            builder.Append(com.ibm.team.feeds.FeedsConstants.PROVIDER_NAME + "=" + com.ibm.team.feeds.FeedsConstants.PROVIDER_CONTRIBUTOR);
            builder.Append(com.ibm.team.feeds.FeedsConstants.PARAMETER_SEPARATOR);
            builder.Append(com.ibm.team.feeds.FeedsConstants.USER_NAME + "=" + contributor.UserId);

            string url = repository.ConnectionInfo.RepositoryURI + builder.ToString();

            Channel channel = feedmanager.getChannel(url);
            if (channel == null) {
                channel = CreateChannel(repository, url, System.String.Format(TeamArtifactsResources.Title_Contributor_Feed, contributor.UserName), System.String.Format(TeamArtifactsResources.Title_Contributor_Feed, contributor.UserName));
                feedmanager.addChannel(channel, tree);
                feedmanager.fireRefreshFeedEvent(channel);
                feedmanager.loadNews(channel);
            }
            else {
                MessageDialog.SimpleErrorMessage(null, TeamArtifactsResources.UserQueryFeedMessageTitle, TeamArtifactsResources.UserQueryFeedMessage);
            }
        }

        /// <summary>
        /// Builds a system-category channel that forces download, auto-updates with an interval of
        /// 10 and loads on startup. It keeps at most 1000 items, and age limiting is switched off.
        /// Level is left at the enum's default, and the repository URI and name are recorded in the
        /// channel's Info.
        /// </summary>
        static Channel CreateChannel(com.ibm.team.repository.common.ITeamRepository repository, string url, string title, string description) {

            Channel channel = com.ibm.team.feeds.FeedFactory.DefaultInstance().CreateChannel();

            channel.setUrl(url);
            channel.setTitle(title);
            channel.setDescription(description);

            channel.setForceDownload(true);

            // set this as a system feed
            channel.setCategory(com.ibm.team.feeds.FeedsConstants.SYSTEM_FEED_CATEGORY);

            channel.setUpdateInterval(10);
            channel.IsAutoUpdate = true;
            channel.IsLoadOnStartup = true;
            channel.IsLimitItem = true;
            channel.IsLimitAge = false;
            channel.setItemLimit(1000);
            channel.setAgeLimit(0);

            channel.Info.Level = default(com.ibm.team.feeds.model.Level);
            channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
            channel.Info.RepositoryName = repository.ConnectionInfo.Name;

            return channel;
        }

    }
}
