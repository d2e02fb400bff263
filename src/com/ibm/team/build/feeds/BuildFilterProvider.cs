/*
 * Registers build-specific display pieces with the feeds UI once feeds have initialized: icons for
 * two build news categories, a display filter, and a label provider for user feeds. CreateInstance
 * must run before FeedsInitialized is raised, because all the work happens in that event's
 * handler. The display filter decides by the category of the most recent news item in an
 * aggregation bin.
 */
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.feeds;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.foundation.ui.filters;
using System;

namespace com.ibm.team.build.feeds
{
    public class BuildFilterProvider
    {
        private static BuildFilterProvider INSTANCE;

        private BuildFilterProvider()
        {
            // The constructor only subscribes, and nothing is registered until the feeds report
            // that they are initialized.
            FeedsEventMediator.DefaultInstance.FeedsInitialized += ContributeFilters;
        }

        public static void CreateInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new BuildFilterProvider();
            }
        }

        private void ContributeFilters(object sender, EventArgs args)
        {
            // The filters and icons are registered first, then the label provider.
            Configure();
            ContributeLabelProvider();
        }

        #region BuildFilter

        public void Configure()
        {
            FeedsFilterRegistry myFilterRegistry = FeedsFilterRegistry.INSTANCE;
            FeedsIconRegistry myIconRegistry = FeedsIconRegistry.INSTANCE;
            // Both the result-changed and result-deleted categories get the same builds icon and
            // share one filter.
            string[] categories = new string[] { BuildFeedConstants.BUILD_RESULT_CHANGED_EVENT_CATEGORY, "com.ibm.team.build.category.BuildResultDeleted" };
            myIconRegistry.AddImage(BuildFeedConstants.BUILD_RESULT_CHANGED_EVENT_CATEGORY, BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON));
            myIconRegistry.AddImage("com.ibm.team.build.category.BuildResultDeleted", BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON));
            // The filter goes into the display group, is switched on by default, and uses the
            // builds icon.
            myFilterRegistry.AddFilter(CreateDisplayFilter("com.ibm.team.feed.ui.internal.itemview.build.Filter", BuildUIResources.BuildFilterName, categories, true, BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON)));
        }

        private void ContributeLabelProvider()
        {
            BuildItemViewerLabelProvider labelProvider = new BuildItemViewerLabelProvider();
            FeedManager fm = FeedManager.getDefault();
            // BuildItemViewerLabelProvider is registered for every user feed, which is the feed
            // type CreateChannel in BuildFeedConfigurer gives to build channels.
            fm.AddLabelProvider(FeedTypes.USER_FEED, labelProvider, true);
        }

        /**
         * Create the filter that is displayed in the ui
         */

        private ItemViewerFilter CreateDisplayFilter(string id, string name, string[] categories, bool isEnabledByDefault, Uri imageUri)
        {
            ItemViewerFilter filter = new ItemViewerFilter(new DisplayFilter(categories),
                    id,
                    name,
                    ItemViewerFilter.GROUP_DISPLAY,
                    isEnabledByDefault,
                    imageUri);

            return filter;
        }

        /// <summary>
        /// This filter matches a bin if the category of its most recent news item equals one of the categories
        /// </summary>
        private class DisplayFilter : IFilter
        {
            /// <summary>
            /// The array is stored as passed, not copied.
            /// </summary>
            private readonly string[] categories;

            public DisplayFilter(string[] categories)
            {
                this.categories = categories;
            }

            public bool Include(object item)
            {
                // Items that are not aggregation bins, and bins with no most recent item, are
                // never included.
                if (item is NewsitemAggregationBin)
                {
                    NewsItemWrapper newsItemWrapper = ((NewsitemAggregationBin)item).GetMostRecent();
                    if (newsItemWrapper != null)
                    {
                        NewsItem newsItem = newsItemWrapper.Handle;
                        foreach (string category in categories)
                        {
                            // Matching uses exact, case-sensitive string equality against each
                            // category in turn.
                            if (newsItem.getCategory().Equals(category))
                            {
                                return true;
                            }
                        }

                    }
                }
                return false;

            }

            public bool Exclude(object item)
            {
                // Exclude is always the exact opposite of Include.
                return !Include(item);
            }
        }
        #endregion
    }
}
