/*
 * Opens a delivery notification whose payload is a list of feed news items. The first item's
 * category picks the action: change-set deliveries open every change set listed in the
 * notification. Baseline deliveries open only the first item. With no repository given, the
 * repository is taken from the first item's channel. Payloads of any other type, and empty lists,
 * are ignored.
 */
using com.ibm.team.feeds.model;
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.feeds;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.scm.ui.feeds;

namespace com.ibm.team.scm.ui.notifications
{
  internal class OpenDeliverNotificationEventHandler : IOpenNotificationEventHandler
  {
    public enum Context
    {
      ChangeSet, Baseline, Default
    }

    public void OpenNotification(object notification)
    {
      // A payload that is not a list of NewsItem does nothing.
      if (notification is IList<NewsItem>)
      {
        var newsItems = notification as IList<NewsItem>;
        if (newsItems.Count < 1) { return; }
        // The repository id comes from the first item's channel, so all items are assumed to share
        // that repository.
        var repositoryUri = newsItems[0].getChannel().Info.RepositoryId;
        OpenNotification(notification, repositoryUri);
      }
    }

    public void OpenNotification(object notification, string repositoryUri)
    {
      if (notification is IList<NewsItem>)
      {
        var newsItems = notification as IList<NewsItem>;

        if (newsItems.Count < 1) { return; }

        var item = newsItems[0];
        // The context is taken from the first item only; a mixed list is handled according to its
        // first element.
        if (GetContext(item) == Context.ChangeSet)
        {
          OpenChangesetNotification(newsItems, repositoryUri);
        }
        else if (GetContext(item) == Context.Baseline)
        {
          // A baseline notification opens just the first item, even if the list holds several.
          OpenScmEventUtils.OpenBaselineNotification(item, repositoryUri);
        }
      }
    }

    private void OpenChangesetNotification(IList<NewsItem> newsItems, string repositoryUri)
    {
      IList<string> items = new List<string>(newsItems.Count);
      foreach (var item in newsItems)
      {
        // Items of other categories are filtered out, so only change-set deliveries contribute
        // ids.
        if (GetContext(item) == Context.ChangeSet)
        {
          var activityId = item.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_ITEM_ID);
          // Items with a missing or empty item id are skipped rather than passed on.
          if (!string.IsNullOrEmpty(activityId))
          {
            items.Add(activityId);
          }
        }
      }

      // If no usable ids were collected, nothing is opened.
      if (items.Count > 0)
      {
        OpenScmEventUtils.OpenChangeSets(repositoryUri, items.ToArray());
      }
    }

    /// <summary>
    /// Matching is exact and case-sensitive on the category string; any other category, including
    /// unknown ones, yields Default, which OpenNotification ignores.
    /// </summary>
    public static Context GetContext(NewsItem item)
    {
      if (item.getCategory().Equals("com.ibm.team.scm.eventCategory.delivery"))
      {
        return Context.ChangeSet;
      }
      if (item.getCategory().Equals("com.ibm.team.scm.eventCategory.baselineDelivery"))
      {
        return Context.Baseline;
      }
      return Context.Default;
    }
  }
}
