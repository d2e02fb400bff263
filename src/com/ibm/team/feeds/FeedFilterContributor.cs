/*
 * Registers the feed view's filters, category icons and skip categories once feeds start up.
 * CreateInstance makes the single instance, whose constructor subscribes to the mediator's
 * FeedsInitialized event; only when that event fires does Configure fill FeedsFilterRegistry,
 * FeedsIconRegistry and the FeedManager's skip list. CreateInstance therefore has to run before
 * the event is raised, or nothing is registered.
 */
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.filters;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.filters;
using System;
using com.ibm.team.process.common;

namespace com.ibm.team.feeds
{
    public class FeedFilterContributor
    {
        private static FeedFilterContributor INSTANCE;

        public static void CreateInstance()
        {
            // Repeated calls reuse the existing instance, so the handler is subscribed only once.
            if (INSTANCE == null)
            {
                INSTANCE = new FeedFilterContributor();
            }
        }

        private FeedFilterContributor()
        {
            // The mediator holds this handler, so every raise of FeedsInitialized runs Configure
            // again.
            FeedsEventMediator.DefaultInstance.FeedsInitialized += ContributeFilters;
        }

        private void ContributeFilters(object sender, EventArgs args)
        {
            Configure();
        }

        /// <summary>
        /// Adds six filters: three in the hide group, off by default and marked as exclusion
        /// filters (read, old, modified by me), and three in the display group, on by default (team
        /// process changes, messages at me, other items). Icons and skip categories are registered
        /// after the filters.
        /// </summary>
        private void Configure()
        {
            FeedsFilterRegistry feedsFilterRegistry = FeedsFilterRegistry.INSTANCE;

            feedsFilterRegistry.AddFilter(CreateUnreadItemsFilter());
            feedsFilterRegistry.AddFilter(CreateOldItemsFilter());
            // The DisplayFilter receives the process change categories; several individual process
            // service categories also get the same process icon below.
            feedsFilterRegistry.AddFilter(CreateDisplayFilter("com.ibm.team.process.filter", FeedsLibraryResources.TeamProcessChanges, ProcessEventCategories.CHANGE_EVENT_CATEGORIES, true, FeedImagePool.GetImageUri("processspec_obj.gif")));
            // The category id given here is also registered with the messages-at-me image in the
            // icon registry.
            feedsFilterRegistry.AddFilter(CreateDisplayFilter("com.ibm.team.message.filter", FeedsLibraryResources.MessagesAtMe, new string[] { "com.ibm.team.feeds.messagesAtMe" }, true, FeedImagePool.GetImageUri("messagesatme.gif"))); 
            feedsFilterRegistry.AddFilter(CreateOtherItemsFilter()); 
            feedsFilterRegistry.AddFilter(CreateModifiedByMeFilter()); 

            // Configure registry to correspond to the filters selected above.
            FeedsIconRegistry iconRegistry = FeedsIconRegistry.INSTANCE;
            iconRegistry.AddImage("com.ibm.team.feeds.messagesAtMe", FeedImagePool.GetImageUri("messagesatme.gif"));
            // The interop categories are registered with an extra false argument, unlike the
            // process categories, and are also added to the skip list.
            iconRegistry.AddImage("com.ibm.team.interop.event.error", FeedImagePool.GetImageUri("proxy_obj.gif"), false);
            iconRegistry.AddImage("com.ibm.team.interop.event.info", FeedImagePool.GetImageUri("proxy_obj.gif"), false);
            iconRegistry.AddImage("com.ibm.team.interop.event.success", FeedImagePool.GetImageUri("proxy_obj.gif"), false);
            iconRegistry.AddImage("com.ibm.team.process.service.currentIterationChanged", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.processCustomizationChanged", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.projectAreaCreated", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.projectAreaDeleted", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.processSpecificationChanged", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.teamAreaCreated", FeedImagePool.GetImageUri("processspec_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.process.service.teamAreaDeleted", FeedImagePool.GetImageUri("processspec_obj.gif"));
            CategoriesToSkipOpenItem();

        }

        #region Create Filter Methods
        /// <summary>
        /// Wraps a DisplayFilter over the given categories in an ItemViewerFilter in the display
        /// group; IsExclusionFilter is left at its default.
        /// </summary>
        private ItemViewerFilter CreateDisplayFilter(string id, string name, string[] categories,
            bool isEnabledByDefault, Uri imageUri)
        {
            ItemViewerFilter filter = new ItemViewerFilter(new com.ibm.team.feeds.filters.DisplayFilter(categories),
                id, name, ItemViewerFilter.GROUP_DISPLAY, isEnabledByDefault, imageUri);
            return filter;
        }

        private ItemViewerFilter CreateTextToSearchFilter()
        {
            ItemViewerFilter filter = new ItemViewerFilter(new TextToSearchFilter { SearchText = string.Empty },
            "com.ibm.team.feed.ui.internal.itemview.SearchTextFilter", FeedsLibraryResources.SearchFilterText, ItemViewerFilter.GROUP_SEARCH, false, null);
            filter.IsExclusionFilter = false;
            return filter;
        }

        /// <summary>
        /// The old, read and modified-by-me filters share one shape: hide group, disabled by
        /// default, no icon, and IsExclusionFilter set to true.
        /// </summary>
        private ItemViewerFilter CreateOldItemsFilter()
        {
            ItemViewerFilter filter = new ItemViewerFilter(new OldItemsFilter(),
            "com.ibm.team.feed.ui.internal.itemview.OldItemFilter", FeedsLibraryResources.OldItemFilterText, ItemViewerFilter.GROUP_HIDE, false, null);
            filter.IsExclusionFilter = true;
            return filter;
        }

        private ItemViewerFilter CreateUnreadItemsFilter()
        {
            ItemViewerFilter filter = new ItemViewerFilter(new UnreadItemsFilter(),
            "com.ibm.team.feed.ui.internal.itemview.ReadItemFilter", FeedsLibraryResources.ReadItemFilterText, ItemViewerFilter.GROUP_HIDE, false, null);
            filter.IsExclusionFilter = true;
            return filter;
        }

        private ItemViewerFilter CreateModifiedByMeFilter()
        {
            ItemViewerFilter filter = new ItemViewerFilter(new ModifiedByMeFilter(),
            "com.ibm.team.feed.ui.internal.ModifiedFilter", FeedsLibraryResources.MODIFIED_BY_ME, ItemViewerFilter.GROUP_HIDE, false, null);
            filter.IsExclusionFilter = true;
            return filter;
        }

        private ItemViewerFilter CreateOtherItemsFilter()
        {
            // Like the two category display filters it starts enabled, but it uses the generic
            // news icon and sets IsExclusionFilter to false.
            ItemViewerFilter filter = new ItemViewerFilter(new OtherItemsFilter(),
            "com.ibm.team.feed.ui.internal.OtherItemsFilter", FeedsLibraryResources.OtherItemsFilterText, ItemViewerFilter.GROUP_DISPLAY, true, FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON));
            filter.IsExclusionFilter = false;
            return filter;
        }
        #endregion


        /// <summary>
        /// Adds the three interop event categories and four report event categories to the
        /// FeedManager's skip-item list.
        /// </summary>
        private void CategoriesToSkipOpenItem()
        {
            FeedManager feedMgr = FeedManager.getDefault();

            feedMgr.AddSkipItemCategory("com.ibm.team.interop.event.error");
            feedMgr.AddSkipItemCategory("com.ibm.team.interop.event.info");
            feedMgr.AddSkipItemCategory("com.ibm.team.interop.event.success");

            feedMgr.AddSkipItemCategory("com.ibm.team.reports.eventCategory.createTemplate");
            feedMgr.AddSkipItemCategory("com.ibm.team.reports.eventCategory.modifyTemplate");
            feedMgr.AddSkipItemCategory("com.ibm.team.reports.eventCategory.deleteTemplate");
            feedMgr.AddSkipItemCategory("com.ibm.team.reports.eventCategory.deleteReport");
        }

        public static void ClearFeedFilters()
        {
        }

    }
}
