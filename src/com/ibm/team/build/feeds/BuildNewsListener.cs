/*
 * Watches feed news for build result changes and notifies the user. When news status changes on a
 * channel whose URL contains "provider=build", it keeps only the build-result-changed items, sorts
 * them oldest first, and keeps the newest item for each build result id. It then shows a popup for
 * each item updated since the channel's last download. Through the dispatcher, it also asks any
 * open build result editor for that id to show an update hint. The singleton must exist before
 * news arrives, because its constructor does the subscribing.
 */
using com.ibm.team.build.notifications;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace com.ibm.team.build.feeds
{
    public class BuildNewsListener
    {
        private readonly object lockinstance = new object();
        private readonly List<string> BuildChannelUrls;
        private static BuildNewsListener instance;

        public static BuildNewsListener Instance
        {
            // The first read creates the instance with the same constructor as
            // InitBuildNewsListener, so either one starts the listener.
            get { return instance ?? (instance = new BuildNewsListener()); }
        }

        public static void InitBuildNewsListener()
        {
            if (instance == null)
            {
                instance = new BuildNewsListener();
            }
        }

        private BuildNewsListener()
        {
            BuildChannelUrls = new List<string>();
            FeedsEventMediator.DefaultInstance.NewsStatusChanged += OnNewsStatusChanged;
        }

        private void OnNewsStatusChanged(object sender, NewsEventArgs args)
        {
            if (IsNewsItemFromBuildProvider(args.Channel))
            {
                var sortedBuildNews = CollectBuildNews(args.AddedNews);
                ProcessBuildNews(sortedBuildNews, args.Dispatcher);
            }
        }

        private bool IsNewsItemFromBuildProvider(Channel channel)
        {
            string buildChannelUrl = channel.getUrl();
            // The check is a case-sensitive substring match anywhere in the URL, so
            // ".../service/x?provider=build&user=..." matches.
            string testString = "provider=build";
            if (buildChannelUrl.Contains(testString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Filters out non-build news items and orders them by Last Updated date.
        /// </summary>
        private List<NewsItem> CollectBuildNews(NewsItem[] newsItems)
        {
            var collectedBuildNews = new List<NewsItem>();

            // A null array gives an empty list.
            if (newsItems != null)
            {
                foreach (NewsItem newsItem in newsItems)
                {
                    if (BuildFeedConstants.BUILD_RESULT_CHANGED_EVENT_CATEGORY.Equals(newsItem.getCategory()))
                    {
                        collectedBuildNews.Add(newsItem);
                    }
                }

                // Sort them by LastUpdated date
                collectedBuildNews.Sort((n1, n2) => n1.LastUpdatedDate.CompareTo(n2.LastUpdatedDate));
            }

            return collectedBuildNews;
        }

        /// <summary>
        /// Displays a popup notification for the news items and shows an update hint in all open Build result editors, if news items id is found within list of open editors.
        /// </summary>
        private void ProcessBuildNews(IEnumerable<NewsItem> sortedBuildNews, Dispatcher dispatcher)
        {
            var latestBuildNews = new Dictionary<string, NewsItem>();

            foreach (NewsItem newsItem in sortedBuildNews)
            {
                // Keep only latest status changed event for a build result item in array. Sorted array is required to guarantee correct sorting order..
                string itemId = newsItem.getCustomAttribute(BuildFeedConstants.NS_URI, BuildFeedConstants.ITEMID);
                // Items without an itemId are dropped. For example, items A at t1, B at t2 and A
                // at t3 end up as A at t3 and B at t2.
                if (itemId != null)
                {
                    if (latestBuildNews.ContainsKey(itemId))
                    {
                        latestBuildNews[itemId] = newsItem;
                    }
                    else
                    {
                        latestBuildNews.Add(itemId, newsItem);
                    }
                }
            }

            // If no item carried an id, nothing is shown.
            if (latestBuildNews.Count > 0)
            {
                DisplayPopup(latestBuildNews.Values, dispatcher);
                DisplayUpdateHintInEditors(latestBuildNews.Keys, dispatcher);
            }
        }

        /// <summary>
        /// Inform open BuildResultEditors that there is an update
        /// </summary>
        private void DisplayUpdateHintInEditors(ICollection<string> resultUUIDs, Dispatcher dispatcher)
        {
            foreach (string resultUUID in resultUUIDs)
            {
                var theController = RtcEditorManager.DefaultInstance.GetController(resultUUID);
                // A missing controller, or one of another type, fails this test and is skipped.
                if (theController is BuildResultEditViewController)
                {
                    var controller = theController as BuildResultEditViewController;
                    // The hint is queued at Background priority on the dispatcher's thread, with
                    // the controller passed as the delegate argument.
                    dispatcher.BeginInvoke((ParameterizedThreadStart)(args =>
                    {
                        if (args != null)
                        {
                            (args as BuildResultEditViewController).DisplayUpdateHint();
                        }
                    }), DispatcherPriority.Background, controller);
                }
            }
        }

        /// <summary>
        /// Displays popup notifications for news items updated since the last download of their channel
        /// </summary>
        private void DisplayPopup(IEnumerable<NewsItem> newsItems, Dispatcher dispatcher)
        {
            // The last download time is read once, from the first item's channel and user, and
            // then applied to every item in this call.
            var firstTime = true;
            DateTime lastDownloadTime = new DateTime(0);
            if (newsItems == null)
            {
                return;
            }
            foreach (NewsItem newsItem in newsItems)
            {
                try
                {
                    if (firstTime)
                    {
                        //FeedTimeStampManager lastDownloadTime and download date of news are always compared in UTC time, so convert it to UTC time.
                        var user = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(newsItem.getChannel().Info.RepositoryId);
                        lastDownloadTime = FeedTimeStampManager.Instance.GetLastDownloadTime(newsItem.getChannel().getUrl(), user).ToUniversalTime();
                        firstTime = false;
                    }
                    // Items last updated before the last download are skipped, and equal times
                    // still show a popup. For example, with a last download at 10:00 UTC, an item
                    // updated at 09:59 is skipped and one updated at 10:00 is shown.
                    if (lastDownloadTime.CompareTo(newsItem.LastUpdatedDate.UtcDateTime) > 0)
                    {
                        continue;
                    }

                    var buildnotification = new BuildNotification(newsItem, dispatcher);
                    buildnotification.DisplayPopup();
                }
                catch (Exception ex)
                {
                    // A failure is traced and the loop moves to the next item. If the failure
                    // happened before the timestamp was read, firstTime is still true, so the next
                    // item tries to read it again.
                    RTCTrace.Msg(TraceLevel.Warning, "Failed to show pop-up notification for Build Event" + ex);
                }
            }
        }
    }
}
