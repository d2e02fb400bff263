using com.ibm.team.feeds.model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.utils;
using com.ibm.team.filesystem.ui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.preferences;

using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;
using Workspace = com.ibm.team.scm.Workspace;

namespace com.ibm.team.scm.ui.notifications
{
  /// <summary>
  /// Singleton that turns delivered change-set and baseline news into a popup and an optional
  /// pending-changes refresh. It subscribes once, on first initialisation, and never unsubscribes.
  /// </summary>
  public class NewsListener
  {
    #region Constants

    /// <summary>
    /// Only news in these two categories raises a notice; any other category is ignored even when
    /// it is newer than the last download.
    /// </summary>
    private static readonly HashSet<string> CATEGORIES = new HashSet<string>
                                                           {
                                                             "com.ibm.team.scm.eventCategory.delivery",
                                                             "com.ibm.team.scm.eventCategory.baselineDelivery"
                                                           };

    private const string WORKSPACE_ATTRIBUTE_NAME = "Workspace";

    #endregion Constants
    #region Property Statics

    // Singleton Instance
    private static NewsListener instance;

    #endregion Property Statics
    #region Fields

    /// <summary>
    /// Holds the Workspaces used in the News Items to avoid some REST calls
    /// </summary>
    private readonly Dictionary<string, Workspace> WorkspaceCache;

    #endregion Fields
    #region CTors

    /// <summary>
    /// Private so that InitNewsListener is the only way in. A second instance would subscribe again
    /// and pop every notice twice.
    /// </summary>
    private NewsListener()
    {
      WorkspaceCache = new Dictionary<string, Workspace>();

      // The handler stays attached for the life of the mediator, so this listener and its
      // workspace cache are never released.
      FeedsEventMediator.DefaultInstance.NewsStatusChanged += OnNewsStatusChanged;
    }

    #endregion CTors
    #region Public Methods

    /// <summary>
    /// Repeated calls are harmless, because only the first one creates the listener and subscribes
    /// it. There is no locking, so two threads calling at once could each create one.
    /// </summary>
    public static void InitNewsListener()
    {
      if (instance == null)
      {
        instance = new NewsListener();
      }
    }

    #endregion Public Methods
    #region Private Methods

    /// <summary>
    /// Filters a batch of added news down to new delivery events and shows a single popup for the
    /// whole batch. A null AddedNews means nothing was added. Any exception drops notification for
    /// the entire batch and is only traced.
    /// </summary>
    private void OnNewsStatusChanged(object sender, NewsEventArgs args)
    {
      NewsItem[] added = args.AddedNews;

      if (added == null)
      {
        return;
      }

      // The download-time cache lives for one batch only. Each channel's last download time is
      // looked up once per batch, not once per item.
      var downloadTimeCache = new Dictionary<string,DateTime>(5);
      var notificationsToPop = new List<NewsItem>();

      try
      {


        foreach (var newsItem in added)
        {
          // The category check runs first, so IsEventNew, and its repository lookup, only runs for
          // delivery and baseline news.
          if (CATEGORIES.Contains(newsItem.getCategory()) && IsEventNew(newsItem, downloadTimeCache))
          {
            notificationsToPop.Add(newsItem);
          }
        }
        //Clear the DownloadTimeCache since FeedsTimeStampManager.LastDownloadTime only reports time at the beginning of the 
        //batch of news items being received by the FeedsEventMediator
        downloadTimeCache = null;

        // An empty result produces no popup and no refresh.
        if (notificationsToPop.Count > 0)
        {
          ProcessDeliverEvents(notificationsToPop, args.Dispatcher);
        }

      }
      catch (Exception e)
      {
        var message = "Error processing news items. Notification skipped for these events" ;
        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, message + e);
      }
    }

    /// <summary>
    /// The whole batch is shown against the workspace of its first item, so items from other
    /// workspaces in the same batch share that popup. When no workspace resolves, neither the popup
    /// nor the refresh happens.
    /// </summary>
    private void ProcessDeliverEvents(IList<NewsItem> items, Dispatcher dispatcher)
    {
      // First get the workspace
      Workspace workspace = GetWorkspace(items);
      if (workspace != null)
      {
        // show the notification
        DeliverEventNotification popup = new DeliverEventNotification(items, workspace, dispatcher);
        popup.DisplayPopup();

        // sync pending change view if appropriate
        if (ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents)
        {
          // The following will honor the Show Only relevant changes and only refresh the changes is the preferences
          // allow it.
          var pendingChangesView = PendingChangesView();
          if (pendingChangesView != null)
          {
            pendingChangesView.RefreshIfRequired(workspace);
          }
        }
      }
    }

    /// <summary>
    /// Extracts the workspace from the news items
    /// </summary>
    /// <param name="newsItems"></param>
    private Workspace GetWorkspace(ICollection<NewsItem> newsItems)
    {
      // An empty or null collection yields null, which suppresses the popup.
      Workspace workspace = null;
      if (newsItems == null || newsItems.Count < 1)
      {
        return null;
      }

      var item = newsItems.ElementAt(0);
      var workspaceId = ExtractWorkspaceId(item);
      // The repository comes from the first item's channel. Null is returned when that repository
      // is not known to the client.
      var teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(item.getChannel().Info.RepositoryId);
      if (!string.IsNullOrEmpty(workspaceId) && teamRepository != null)
      {
        workspace = GetWorkspaceFromWorkspaceId(teamRepository,workspaceId);
      }

      return workspace;
    }

    /// <summary>
    /// Determines if the news item originated from the current user
    /// </summary>
    /// <param name="newsItem"></param>
    /// <returns></returns>
    private bool IsMine(NewsItem newsItem)
    {
      // With no current contributor the item counts as the user's own. Otherwise it is the user's
      // own only when the modifier attribute matches exactly.
      string currentUserId = ClientFeedUtils.INSTANCE.GetCurrentContributorId(newsItem);
      if (currentUserId == null)
      {
        return true;
      }

      string artifactModifierId = newsItem.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);
      if (currentUserId.Equals(artifactModifierId))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Determines if the NewsItem has been created after the last download
    /// </summary>
    /// <param name="newsItem"></param>
    /// <param name="downloadTimeCache">cache that maps channel url to last download time</param>
    /// <returns></returns>
    private bool IsEventNew(NewsItem newsItem, Dictionary<string, DateTime> downloadTimeCache)
    {
      // The cache key is the channel URL, so items from the same channel share one download time.
      var channelUrl = newsItem.getChannel().getUrl();

      // This is done the channel's URL
      DateTime downloadTime;
      if (downloadTimeCache.ContainsKey(channelUrl))
      {
        downloadTime = downloadTimeCache[channelUrl];
      }
      else
      {
        var userId = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(newsItem.getChannel().Info.RepositoryId);
        // Both sides of the comparison are in UTC. An item counts as new only when it is strictly
        // later, so an item stamped exactly at the download time is treated as already seen.
        downloadTime = FeedTimeStampManager.Instance.GetLastDownloadTime(channelUrl, userId).ToUniversalTime();
        downloadTimeCache.Add(channelUrl, downloadTime);
      }
      return newsItem.LastUpdatedDate.UtcDateTime.CompareTo(downloadTime) > 0;
    }

    private string ExtractWorkspaceId(NewsItem newsItem)
    {
      return newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, WORKSPACE_ATTRIBUTE_NAME);
    }

    /// <summary>
    /// Resolved workspaces are cached by id for the listener's lifetime, which saves repeated
    /// server calls. Workspaces that fail to resolve are not cached and are retried on the next
    /// batch. Cached entries are never refreshed or removed.
    /// </summary>
    private Workspace GetWorkspaceFromWorkspaceId(ITeamRepository repository, string workspaceId)
    {
      Workspace workspace = null;
      if (!string.IsNullOrEmpty(workspaceId))
      {
        if (WorkspaceCache.ContainsKey(workspaceId))
        {
          return WorkspaceCache[workspaceId];
        }

        var ws = ScmClient.DefaultInstance.GetWorkspace( repository,workspaceId, new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor());
        if (ws != null)
        {
          workspace = ws.Workspace;
          if (!WorkspaceCache.ContainsKey(workspaceId))
          {
            WorkspaceCache.Add(workspaceId, workspace);
          }
        }
      }

      return workspace;
    }

    /// <summary>
    /// Returns the Pending Changes view
    /// </summary>
    /// <returns>Pending Changes view</returns>
    private AbstractPendingChangesControl PendingChangesView()
    {
      return FilesystemClientUIEnvironment.CurrentPendingChangesView;
    }

    #endregion Private Methods
  }
}
