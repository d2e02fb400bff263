using System;
using System.IO;
using System.Net;
using System.ServiceModel.Syndication;
using System.Xml;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.web;


using com.ibm.team.feeds.rest;
using com.ibm.team.feeds.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
namespace com.ibm.team.feeds
{
    public class FeedCreator
    {
        /// <summary>
        /// Last feed returned by parseFeed or returnCached; set to null when the substituted user
        /// changes.
        /// </summary>
        private SyndicationFeed fCachedFeed;
        private Channel fChannel;
        private readonly LoadManager fLoadManager;
        /// <summary>
        /// User id last substituted into the URL or sent as external credentials; a change from one
        /// non-null id to another clears the channel's items.
        /// </summary>
        private String fCachedUserId;

        /// <summary>
        /// Sent as maxResults on incremental loads once the channel holds an item dated after
        /// DateTime(0).
        /// </summary>
        private const int MAX_RESULTS_PER_REQUEST = 1000;
        /// <summary>
        /// On a full reload, an item limit below this value is sent as maxResults; a limit at or
        /// above it is not sent.
        /// </summary>
        private const int DEFAULT_RESULTS_PER_REQUEST = 100;

        /// <summary>
        /// Created only for channels that are external at construction, and read only on the
        /// external-feed path of FetchFeedsData.
        /// </summary>
        private readonly WebConnectionInfo webConnectionInfo;

        public FeedCreator(Channel channel, LoadManager loadManager)
        {
            this.fChannel = channel;
            this.fLoadManager = loadManager;

            if (channel.IsExternalFeed)
            {
                // The credential starts empty; FetchFeedsData fills in the user name and password
                // before requests that need authentication.
                this.webConnectionInfo = new WebConnectionInfo()
                {
                    ServerUrl = channel.getUrl(),
                    NetworkCredentials = new NetworkCredential()
                };
            }

        }

        /// <summary>
        /// Returns the cached feed when no request URL can be built, otherwise the freshly loaded
        /// feed, or an empty SyndicationFeed when the response is missing or not valid XML; it
        /// throws instead of loading when the last error was an authentication failure and this
        /// refresh was not explicit.
        /// </summary>
        public SyndicationFeed parseFeed(IProgressMonitor monitor)
        {
            String oldError = fChannel.getLastError();

            // The explicit-refresh flag is consumed here, so only the single load right after an
            // explicit refresh bypasses the authentication-error check below.
            bool explicitRefresh = fChannel.isExplicitRefresh();
            fChannel.setExplicitRefresh(false);

            // Abort load if already errored.
            if (!explicitRefresh && oldError != null
                && oldError.StartsWith(FeedsLibraryResources.MESSAGE_AUTHENTICATION_ERROR))
            {
                // Throwing here means a channel whose last error is an authentication failure
                // issues no further request until an explicit refresh.
                throw new Exception("-401");
            }

            // parse parameters and replace
            String requestUri = PrepareRequestUri();

            if (requestUri == null)
            {
                // Any error PrepareRequestUri recorded stays on the channel, because this return
                // skips the setLastError(null) at the end.
                return returnCached();
            }

            byte[] responseStr = null;

            SyndicationFeed feed = null;
            // PrepareRequestUri has already run for local feeds too, so user substitution and any
            // cache reset happen before the file is read.
            if (isLocalFeed(fChannel))
            {
                // file:///drive path for local
                feed = ParseLocal(monitor);
            }
            else
            {
                // dispatched request
                responseStr = FetchFeedsData(requestUri);
                // scoped request

                if (responseStr != null)
                {
                    // FetchFeedsData returns null after a request failure or a cancelled login, so
                    // parsing only runs on a received body.
                    try
                    {
                        MemoryStream mStream = new MemoryStream(responseStr);
                        XmlReaderSettings settings = XmlParserUtil.GetSafeXmlReaderSettings();
                        feed = SyndicationFeed.Load(XmlReader.Create(mStream, settings));
                        mStream.Close();
                    }
                    catch (XmlException e)
                    {
                        //This exception may be caused by data return from feed service is not a valid XML string.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Exception occurred while parsing feed: " + e);
                    }
                }
            }
            // make sure we always return a feed object
            if (feed == null)
            {
                // An empty feed still replaces the cache and clears the last error, just like a
                // successful load.
                feed = new SyndicationFeed();
            }
            fCachedFeed = feed;
            fChannel.setLastError(null);

            return feed;
        }

        /// <summary>
        /// Reads the channel URL directly as the XML location; unlike the network path in
        /// parseFeed, exceptions from XmlReader.Create or SyndicationFeed.Load are not caught here.
        /// </summary>
        public SyndicationFeed ParseLocal(IProgressMonitor monitor)
        {
            String oldError = fChannel.getLastError();
            String requestLocation = fChannel.getUrl();
            if (requestLocation == null)
            {
                return returnCached();
            }

            return SyndicationFeed.Load(XmlReader.Create(requestLocation));
        }

        /// <summary>
        /// Lazily creates and caches an empty feed, so callers always get a non-null result.
        /// </summary>
        private SyndicationFeed returnCached()
        {
            if (fCachedFeed == null)
            {
                SyndicationFeed newFeed = new SyndicationFeed();
                fCachedFeed = newFeed;
                return newFeed;
            }
            return fCachedFeed;
        }

        /// <summary>
        /// Cuts the URL at the user placeholder and appends the URL-encoded user id, so any text
        /// after the placeholder is dropped: prefix + USER_PARAMETER + suffix becomes prefix +
        /// encoded id. The placeholder is only recognised after index 0, and a null or empty user
        /// id leaves the URL unchanged.
        /// </summary>
        private string ReplaceUserParameter(String url, String userId)
        {
            if (String.IsNullOrEmpty(userId))
            {
                return url;
            }
            int occurance = url.IndexOf(FeedsConstants.USER_PARAMETER);
            if (occurance > 0)
            {
                // Switching from one known user to another drops the items and cached feed loaded
                // for the old user; the first user seen is only recorded.
                if (!userId.Equals(fCachedUserId))
                {
                    if (fCachedUserId != null)
                    {
                        fChannel.clearNewsItems();
                        fCachedFeed = null;
                    }
                    fCachedUserId = userId;
                }
                return url.ToString().Substring(0, occurance) + FeedsUtils.EncodeURLPart(userId);
            }
            return url;
        }

        private bool isLocalFeed(Channel channel)
        {

            String requestURL = channel.getUrl();
            if (!String.IsNullOrEmpty(requestURL) && requestURL.StartsWith("file:///"))
            {
                return true;
            }
            return false;
        }


        #region Implementation methods
        /// <summary>
        /// Builds the request URL, or returns null when no request should be made. Repository
        /// channels need a logged-in repository and take the user from its connection URI; external
        /// channels use the channel's own user name. Every path that yields a URL appends the
        /// since/maxResults suffix.
        /// </summary>
        private String PrepareRequestUri()
        {
            String requestURL = fChannel.getUrl();

            if (!fChannel.IsExternalFeed)
            {
                // We now have a download request. 
                if (String.IsNullOrEmpty(fChannel.Info.RepositoryId))
                {
                    // A missing repository id yields null without recording any error.
                    return null;
                }

                ITeamRepository repository = GetRepository(fChannel.Info.RepositoryId);
                // GetRepository also returns null for repositories that exist but are not logged
                // in, so those end up here with FailedToContact.
                if (repository == null)
                {
                    fChannel.setLastError(FeedsLibraryResources.FailedToContact);
                    return null;
                }
                else if (repository.ErrorState != TeamRepositoryErrorState.NONE)
                {
                    fChannel.setLastError(FeedsLibraryResources.LoadManager_AUTH_REQUIRED);
                    return null;
                }
                else if (repository.State != TeamRepositoryState.STATE_LOGGED_IN)
                {
                    fChannel.setLastError(FeedsLibraryResources.LoadManager_AUTH_REQUIRED);
                    return null;
                }


                String user = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(repository.ConnectionInfo.RepositoryURI);
                requestURL = ReplaceUserParameter(requestURL, user);
            }
            else
            {
                requestURL = ReplaceUserParameter(requestURL, fChannel.Username);
            }

            // for feed service query, need to replace maxResult and since parameters according to the latest modified date.
            requestURL = requestURL + GetSinceAndMaxResultsParam();
            return requestURL;
        }

        /// <summary>
        /// Looks the repository up through the default TeamRepositoryClient and returns it only in
        /// the logged-in state; an empty id or any other state gives null.
        /// </summary>
        public ITeamRepository GetRepository(string repositoryUri)
        {

            if (!String.IsNullOrEmpty(repositoryUri))
            {

                ITeamRepository createRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUri);

                if (createRepository != null && createRepository.State == TeamRepositoryState.STATE_LOGGED_IN)
                {
                    return createRepository;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the raw response bytes, or null when the request fails or the user cancels the
        /// login dialog. External feeds go through webConnectionInfo; repository channels go
        /// through the repository looked up again here.
        /// </summary>
        private byte[] FetchFeedsData(string requestUri)
        {
            byte[] responseStr;

            if (fChannel.IsExternalFeed)
            {
                // Credentials are copied on every request that needs authentication.
                if (fChannel.ExternalAuthenticationNeeded)
                {
                    if (webConnectionInfo.NetworkCredentials != null)
                    {
                        webConnectionInfo.NetworkCredentials.UserName = fChannel.Username;
                        webConnectionInfo.NetworkCredentials.Password = fChannel.Password;
                    }
                    // Recording the name here means a later ReplaceUserParameter call with the
                    // same name does not clear the channel's items.
                    fCachedUserId = fChannel.Username;
                }

                try
                {
                    responseStr = FeedsUtils.Invoke(null, requestUri, this.webConnectionInfo);
                }
                catch (WebAuthenticationFailedException)
                {
                    byte[] result = null;

                    // The delegate runs on the FeedManager dispatcher and writes the retried bytes
                    // into result through the closure.
                    ShowAuthenticationDialog t = delegate()
                    {
                        //URI : Dialog show model requires a url. If not set null reference exception will occur.
                        SimpleAuthenticationDialog simpleDial = new SimpleAuthenticationDialog(webConnectionInfo.ServerUrl,"Feeds");
                        WPFUtil.ShowModalDialog(simpleDial);

                        if (simpleDial.DialogResult ?? false)
                        {
                            // Saving the credentials and marking authentication needed makes the
                            // recursive call copy them into webConnectionInfo; another
                            // authentication failure there shows the dialog again.
                            fChannel.Username = simpleDial.Username;
                            fChannel.Password = simpleDial.Password;
                            fChannel.ExternalAuthenticationNeeded = true;

                            // try again
                            result = FetchFeedsData(requestUri);
                        }
                        else
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Authentication failed, and user has cancelled authentication dialog. There is no need to load data again, since it will fail anyway. So unscheduling the feed.");
                            // Cancelling removes the channel from the load manager's schedule and
                            // leaves result null, so parseFeed falls back to an empty feed.
                            fLoadManager.unschedule(fChannel);
                        }
                    };

                    // Invoke waits for the dialog and the retry, so result holds the retried data.
                    FeedManager.getDefault().Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input, t);
                  
                    responseStr = result;
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to Invoke GetFeedContent: " + ex);
                    responseStr = null;
                }
            }
            else
            {
                // GetRepository can return null here if the repository left the logged-in state
                // after PrepareRequestUri checked it.
                ITeamRepository repository = GetRepository(fChannel.Info.RepositoryId);
                try
                {
                    responseStr = FeedsUtils.Invoke(null, requestUri, repository);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to Invoke GetFeedContent: " + ex);
                    responseStr = null;
                }
            }
            return responseStr;
        }

        /// <summary>
        /// Builds the query suffix for feed-service URLs (those containing FEED_SERVICE_NAME) and
        /// returns an empty string for others. On a normal load since is the newest LastUpdatedDate
        /// among the channel's items, and maxResults=1000 is added once an item is dated after
        /// DateTime(0); with no items only &amp;since= with DateTime(0) is sent. The suffix starts
        /// with &amp;, so it is appended straight after the URL's existing parameters.
        /// </summary>
        private string GetSinceAndMaxResultsParam()
        {
            if (fChannel.getUrl().IndexOf(FeedsConstants.FEED_SERVICE_NAME) == -1)
            {
                return string.Empty;
            }

            bool maxResultsNeeded = false;
            //WorkItemChannel reload experience. 
            NewsItem[] newsitems = fChannel.getAllItems();
            DateTime latestModifiedDate = new DateTime(0);
            if (!fChannel.ReloadAll)
            {
                foreach (NewsItem newsitem in newsitems)
                {

                    DateTime tmpDate = newsitem.LastUpdatedDate.DateTime;
                    if (latestModifiedDate.CompareTo(tmpDate) < 0)
                    {
                        maxResultsNeeded = true;
                        latestModifiedDate = tmpDate;
                    }
                }
            }
            else
            {
                // ReloadAll is cleared here, so only this load skips the incremental since date. A
                // reload sends since as DateTime(0): with IsLimitItem set and a limit of 50 the
                // suffix carries &maxResults=50, while a limit of 100 or more falls through and
                // sends only &since=.
                fChannel.ReloadAll = false;

                //return Construct item limit url.
                if (fChannel.IsLimitItem && fChannel.getItemLimit() < FeedCreator.DEFAULT_RESULTS_PER_REQUEST)
                {
                    return "&maxResults=" + fChannel.getItemLimit() + "&since=" + DateUtils.FormatTimeISO8601(latestModifiedDate);
                }

            }

            // If date formatting fails, the request goes out with no since or maxResults parameter
            // at all.
            try
            {
                return maxResultsNeeded ? "&maxResults=" + FeedCreator.MAX_RESULTS_PER_REQUEST + "&since=" + DateUtils.FormatTimeISO8601(latestModifiedDate) :
                    "&since=" + DateUtils.FormatTimeISO8601(latestModifiedDate);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Failed to set since query parameter in feed request: " + e);
                return string.Empty;
            }
        }
        #endregion

        private delegate void ShowAuthenticationDialog();
    }
}
