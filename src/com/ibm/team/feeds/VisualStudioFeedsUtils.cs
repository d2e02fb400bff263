/*
 * Opens a news item either in an editor, by passing it to the registered feeds listeners, or in
 * the web browser through the current web client UI provider using the item's link. The browser is
 * used when the repository URI is null or empty or when NotifyListeners returns false. A null item
 * opens nothing.
 */
using System;

using com.ibm.team.feeds.model;
using com.ibm.team.process.ui;

namespace com.ibm.team.feeds
{
    public class VisualStudioFeedsUtils
    {
        public static void OpenItem(NewsItem newsItem, String repositoryUri)
        {
            if (newsItem == null)
            {
                return;
            }

            //Try to open file in editor if repositoryUri is not empty and file is supported.
            if (!String.IsNullOrEmpty(repositoryUri) && OpenNewsItemInEditor(newsItem, repositoryUri))
            {
                return;
            }

            OpeItemInWebBrowser(newsItem.getLink());
        }

        public static void OpeItemInWebBrowser(String uri)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri);
        }

        private static bool OpenNewsItemInEditor(NewsItem newsItem, string repositoryUri)
        {
            FeedsListenerRegistry feedsListenerRegistry = FeedsListenerRegistry.DefaultInstance;
            return feedsListenerRegistry.NotifyListeners(newsItem, repositoryUri);
        }

        public static void OpenItem(String url)
        {
            OpeItemInWebBrowser(url);
        }
    }
}
