/*
 * Finds the current user in each connected repository and compares that user with the people named
 * in a news item's custom feed attributes. A lazily created single instance fills two maps keyed
 * by repository URI, one for the contributor and one for its user id, from the repositories
 * already logged in. Login, logout, removal and connection-change events from the repository event
 * mediator then keep both maps current. Lookups read the contributor map and ask the repository
 * client directly when a logged-in repository is missing from it. Dispose clears both maps and
 * detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.feeds.model;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.utils
{
    public class ClientFeedUtils
    {
        /// <summary>
        /// Created on the first access to INSTANCE.
        /// </summary>
        private static ClientFeedUtils fgInstance;
        /**
         * map from repository to its corresponding contributorId
         * The key is the repository URI
         */
        private readonly Dictionary<String, Contributor> fRepoToContributorId;
        /**
        * map from repository to its corresponding contributorId's userId
        * the key is the repository URI
        */
        private readonly Dictionary<String, String> fRepoToContributorUserId;
        /// <summary>
        /// Held while read and the event handlers change the two maps.
        /// </summary>
        private readonly Object fgLock = new Object();


        /// <summary>
        /// The maps are filled from current logins before the handlers subscribe. Because
        /// AddContributor checks ContainsKey, a later login event for a repository that read
        /// already recorded does not throw on a duplicate key.
        /// </summary>
        protected ClientFeedUtils()
        {
            fRepoToContributorId = new Dictionary<String, Contributor>();
            fRepoToContributorUserId = new Dictionary<String, String>();
            read();
            initListeners();
        }

        /// <summary>
        /// Creates the instance on first access. Construction reads the repositories and subscribes
        /// to mediator events, so later accesses return the same populated object.
        /// </summary>
        public static ClientFeedUtils INSTANCE {
            get {
                if (fgInstance == null)
                {
                    fgInstance = new ClientFeedUtils();
                }
                return fgInstance;
            }
        }

        /// <summary>
        /// Classifies the current user's relation to the item by checking owner, creator, modifier,
        /// subscriber and consumer in that order and returning the first match. A user who is both
        /// owner and creator gets SUBJREL_OWNER. The result is SUBJREL_UNKNOWN when the item names
        /// no default repository, no contributor is found there, or nothing matches.
        /// </summary>
        public string getRelation(NewsItem newsItem)
        {
            string fromManager = GetCurrentContributorId(newsItem);
            if (fromManager == null)
            {
                return FeedsConstants.SUBJREL_UNKNOWN;
            }
            string custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_OWNER);
            if (custom != null && fromManager.Equals(custom))
            {
                return FeedsConstants.SUBJREL_OWNER;
            }
            custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_CREATOR);
            if (custom != null && fromManager.Equals(custom))
            {
                return FeedsConstants.SUBJREL_CREATOR;
            }
            custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);
            if (custom != null && fromManager.Equals(custom))
            {
                return FeedsConstants.SUBJREL_MODIFIER;
            }
            // Subscribers are stored as a count plus indexed attributes: a count of 3 makes the
            // loop read CUSTOM_TAG_SUBSCRIBER_INDEXED combined with 0, 1 and 2. int.Parse throws
            // FormatException if the count is not an integer, and a missing indexed attribute is
            // skipped.
            String subscriberCount = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_SUBSCRIBER_COUNT);
            if (subscriberCount != null)
            {
                for (int i = int.Parse(subscriberCount), j = 0; j < i; j++)
                {
                    custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_SUBSCRIBER_INDEXED + j);
                    if (custom != null && fromManager.Equals(custom))
                    {
                        return FeedsConstants.SUBJREL_SUBSCRIBER;
                    }
                }
            }
            // Consumers use the same count-and-index scheme and are checked only after no
            // subscriber matched.
            String consumerCount = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_CONSUMER_COUNT);
            if (consumerCount != null)
            {
                for (int i = int.Parse(consumerCount), j = 0; j < i; j++)
                {
                    custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_CONSUMER_INDEXED + j);
                    if (custom != null && fromManager.Equals(custom))
                    {
                        return FeedsConstants.SUBJREL_CONSUMER;
                    }
                }
            }
            return FeedsConstants.SUBJREL_UNKNOWN;
        }

        /// <summary>
        /// Uses the same comparison as the creator step of getRelation, but returns true for a
        /// creator even when that user is also the owner.
        /// </summary>
        public Boolean IsCreator(NewsItem newsItem)
        {
            string fromManager = GetCurrentContributorId(newsItem);
            if (fromManager == null)
            {
                return false;
            }
            string custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_CREATOR);
            if (custom != null && fromManager.Equals(custom))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same comparison as the modifier step of getRelation, independent of any owner
        /// or creator match.
        /// </summary>
        public Boolean IsModifier(NewsItem newsItem)
        {
            string fromManager = GetCurrentContributorId(newsItem);
            if (fromManager == null)
            {
                return false;
            }
            string custom = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);
            if (custom != null && fromManager.Equals(custom))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears both maps and detaches the four handlers. fgInstance still refers to this object
        /// afterwards, so INSTANCE keeps returning it.
        /// </summary>
        public void Dispose()
        {
            fRepoToContributorId.Clear();
            fRepoToContributorUserId.Clear();
            removeListeners();
        }

        /// <summary>
        /// Records only repositories in STATE_LOGGED_IN that report a current contributor. Add
        /// throws ArgumentException if two connected repositories report the same URI.
        /// </summary>
        private void read()
        {
            lock (fgLock)
            {
                foreach (ITeamRepository repo in TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories())
                {
                    if (repo.State == TeamRepositoryState.STATE_LOGGED_IN)
                    {
                        Contributor userId = TeamPlatform.GetTeamRepositoryClient()
                            .GetCurrentLoggedInContributor(repo);
                        if (userId != null)
                        {
                            fRepoToContributorId.Add(repo.ConnectionInfo.RepositoryURI, userId);
                            String contributorUserId = userId.UserId;
                            if (contributorUserId != null)
                            {
                                fRepoToContributorUserId.Add(repo.ConnectionInfo.RepositoryURI, contributorUserId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logout and removal share RemoveContributor, and a change of connection properties
        /// rebuilds the entry through ReplaceContributor.
        /// </summary>
        private void initListeners() {
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(AddContributor);
            mediator.RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(RemoveContributor);
            mediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RemoveContributor);
            mediator.RepositoryConnectionPropertiesChanged += new EventHandler<RepositoryOperationEventArgs>(ReplaceContributor);
        }

        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates to the same method on
        /// the same target compare equal.
        /// </summary>
        private void removeListeners() {
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn -= new EventHandler<RepositoryOperationEventArgs>(AddContributor);
            mediator.RepositoryLoggedOut -= new EventHandler<RepositoryOperationEventArgs>(RemoveContributor);
            mediator.RepositoryRemoved -= new EventHandler<RepositoryOperationEventArgs>(RemoveContributor);
            mediator.RepositoryConnectionPropertiesChanged -= new EventHandler<RepositoryOperationEventArgs>(ReplaceContributor);
        }

        /// <summary>
        /// Adds entries only for URIs not yet present, so this handler never overwrites an existing
        /// entry; ReplaceContributor is the path that refreshes one. The contributor is fetched
        /// before the lock is taken.
        /// </summary>
        private void AddContributor( Object sender, RepositoryOperationEventArgs args) {
            RTCTrace.Msg(TraceLevel.Info, "ClientFeedUtils : Entering AddContributor event handler");
            ITeamRepository repo = args.repository;
            string uri = repo.ConnectionInfo.RepositoryURI;

            Contributor userId = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo);
            if (userId != null) {
                lock (fgLock) {
                    if (!fRepoToContributorId.ContainsKey(uri)) {
                        fRepoToContributorId.Add(uri, userId);
                    }
                    if (!fRepoToContributorUserId.ContainsKey(uri) && userId.UserId != null) {
                        fRepoToContributorUserId.Add(uri, userId.UserId);
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ClientFeedUtils : Exiting AddContributor event handler");
        }

        /// <summary>
        /// Drops both entries for the repository; keys that are missing are ignored.
        /// </summary>
        private void RemoveContributor(Object sender, RepositoryOperationEventArgs args){
            string uri = args.repository.ConnectionInfo.RepositoryURI;
            lock(fgLock){
                if(fRepoToContributorId.ContainsKey(uri)){
                    fRepoToContributorId.Remove(uri);
                }
                if(fRepoToContributorUserId.ContainsKey(uri)){
                    fRepoToContributorUserId.Remove(uri);
                }
            }
        }

        /// <summary>
        /// Removes the old entries and stores the current contributor if one is still logged in.
        /// Otherwise the repository is left with no entries.
        /// </summary>
        private void ReplaceContributor(object sender, RepositoryOperationEventArgs args){
            ITeamRepository repo = args.repository;
            string uri = repo.ConnectionInfo.RepositoryURI;
            lock(fgLock) {
                if (fRepoToContributorId.ContainsKey(uri)) {
                    fRepoToContributorId.Remove(uri);
                }
                if (fRepoToContributorUserId.ContainsKey(uri)) {
                    fRepoToContributorUserId.Remove(uri);
                }
                Contributor userId = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo);
                if (userId != null) {
                    fRepoToContributorId.Add(uri, userId);
                    if (userId.UserId != null) {
                        fRepoToContributorUserId.Add(uri, userId.UserId);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item id of the current user in the repository the item names as its default.
        /// The result is null when the item lacks that attribute or no logged-in contributor is
        /// found.
        /// </summary>
        public string GetCurrentContributorId(NewsItem newsItem)
        {
            string defaultURL = newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication",
                                              FeedsConstants.CUSTOM_TAG_DEFAULT_REPOSITORY_URL);
            if (defaultURL == null)
            {
                return null;
            }
            Contributor userContributor = GetCurrentContributorForRepository(defaultURL);
            if (userContributor == null)
            {
                return null;
            }
            return userContributor.ItemId;
        }

        /// <summary>
        /// Prefers the logged-in contributor's user id and otherwise falls back to the repository's
        /// login display name. Returns null when the URL names no known repository.
        /// </summary>
        public string GetCurrentUserForRepository(string repositoryURL)
        {
            string username = null;
            Contributor contributorId = GetCurrentContributorForRepository(repositoryURL);
            if (contributorId != null)
            {
                username = contributorId.UserId;
            }
            else
            {
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
                if (repo != null)
                {
                    username = repo.ConnectionInfo.LoginDisplayName;
                }
            }
            return username;
        }

        /// <summary>
        /// Returns null for an unknown URL or a repository that is not logged in. For a logged-in
        /// repository it uses the cached contributor, keyed by the repository's own RepositoryURI
        /// rather than the URL passed in; otherwise it asks the client directly and does not cache
        /// the answer.
        /// </summary>
        private Contributor GetCurrentContributorForRepository(string repositoryURL)
        {
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
            if (repo == null)
            {
                return null;
            }
            string uri = repo.ConnectionInfo.RepositoryURI;
            Contributor userId = null;
            if (repo.State == TeamRepositoryState.STATE_LOGGED_IN)
            {
                if (fRepoToContributorId.ContainsKey(uri))
                {
                    return fRepoToContributorId[uri];
                }
                userId = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo);
            }
            return userId;
        }
    }
}
