/*
 * Passes a news item to the first registered listener that says it can handle it, and offers
 * static helpers for matching URIs against templates and items against category lists.
 * NotifyListeners builds a dictionary from the item's fields and the repository URI, asks each
 * listener's CanHandle with it, and returns the Handle result of the first one that accepts. The
 * listeners are kept in a HashSet, so which listener is asked first follows set order, not the
 * order of registration. The single instance is created on first access to DefaultInstance.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.feeds.model;
using System;

namespace com.ibm.team.feeds {

    public class FeedsListenerRegistry {

        private static FeedsListenerRegistry instance;
        private HashSet<IFeedsListener> listeners;

        public static FeedsListenerRegistry DefaultInstance {
            get {
                if (instance == null) {
                    instance = new FeedsListenerRegistry();
                }
                return instance;
            }
        }
        
        private FeedsListenerRegistry() {
            listeners = new HashSet<IFeedsListener>();
        }
            
        /// <summary>
        /// The HashSet keeps a listener once, however often it is registered.
        /// </summary>
        public void Register(IFeedsListener listener) {
            listeners.Add(listener);
        }

        public void Unregister(IFeedsListener listener) {
            if (listeners.Contains(listener)) {
                listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Only one listener ever handles an item; false means none accepted it, or the one that
        /// did returned false.
        /// </summary>
        public bool NotifyListeners(NewsItem newsItem, String repositoryUri) {
            Dictionary<String, String> parms = new Dictionary<String, String>(6);
            InitParams(parms, newsItem, repositoryUri);
            foreach (IFeedsListener listener in listeners) {
                if (listener.CanHandle(parms)) {
                    return listener.Handle(parms);
                }
            }
            return false;
        }

        public static bool Match(Uri baseAddress, Uri fullUri, UriTemplate template) {
            UriTemplateMatch match;
            return Match(baseAddress, fullUri, template, out match);
        }

        /// <summary>
        /// UriTemplate.Match gives null when fullUri does not fit the template under baseAddress;
        /// the bindings it finds are passed back in result.
        /// </summary>
        public static bool Match(Uri baseAddress, Uri fullUri, UriTemplate template, out UriTemplateMatch result) {
            result = template.Match(baseAddress, fullUri);
            return (result != null);
        }

        /// <summary>
        /// True only when the item's category exactly equals one of the values (case-sensitive); a
        /// null item, null list or empty category gives false.
        /// </summary>
        public static bool Match(NewsItem item, String[] categories) {
            if (item != null && categories != null) {
                String category = item.getCategory();
                if (!String.IsNullOrEmpty(category)) {
                    foreach (String value in categories) {
                        if (value.Equals(category)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void InitParams(Dictionary<String, String> newsItemParms, NewsItem newsItem, String repositoryUri) {
            // Dictionary.Add throws on a key that already exists, so clearing first lets a
            // dictionary already in use be filled again.
            newsItemParms.Clear();
            newsItemParms.Add("repositoryUri", repositoryUri);
            // Keys listeners read: repositoryUri, resourceURL, category, itemId, workspaceId,
            // componentId and newsLink. resourceURL is read under the process namespace, while the
            // item, workspace and component ids use the default extension namespace.
            newsItemParms.Add("resourceURL", newsItem.getCustomAttribute(FeedsConstants.PROCESS_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_RESOURCE_URL));

            newsItemParms.Add("category", newsItem.getCategory());
            newsItemParms.Add("itemId", newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_ITEM_ID));
            newsItemParms.Add("workspaceId", newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_WORKSPACE));
            newsItemParms.Add("componentId", newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_COMPONENT));
            newsItemParms.Add("newsLink", newsItem.getLink() );
        }
    }
}
