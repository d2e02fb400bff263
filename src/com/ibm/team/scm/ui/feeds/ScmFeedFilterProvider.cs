/*
 * Registers the source control feed display filters and category icons once the feeds framework
 * reports that it has initialised. CreateInstance makes a single instance, and its constructor
 * subscribes to FeedsInitialized. Each time that event fires, Configure adds three display
 * filters, maps each event category to an icon, and adds one category to the feed manager's
 * skip-item list. Filters are built through CreateDisplayFilter, which wraps a DisplayFilter that
 * matches category IDs.
 */
using System;

using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.scm.ui.feeds.filters;

using UIResources = com.ibm.team.scm.ui.resources.ScmUIResources;

namespace com.ibm.team.scm.ui.feeds
{
    public class ScmFeedFilterProvider
    {
        /// <summary>
        /// These are the IDs under which the three display filters are registered.
        /// </summary>
        private const String DISPLAY_FILTER_STREAMS = "com.ibm.team.feed.ui.internal.itemview.StreamsFilter";
        private const String DISPLAY_FILTER_CHANGES = "com.ibm.team.feed.ui.internal.itemview.ChangesFilter";
        private const String DISPLAY_FILTER_COMPONENTS = "com.ibm.team.feed.ui.internal.itemview.ComponentsFilter";

        /// <summary>
        /// Set once by CreateInstance; later calls reuse it, so the event is subscribed only once.
        /// </summary>
        private static ScmFeedFilterProvider INSTANCE;

        /// <summary>
        /// Constructor
        /// </summary>
        private ScmFeedFilterProvider()
        {
            // Nothing is registered at construction; registration waits until the feeds framework
            // raises this event.
            FeedsEventMediator.DefaultInstance.FeedsInitialized += ContributeFilters;
        }

        public static void CreateInstance()
        {
            // Repeat calls do nothing, which prevents a second subscription and a second round of
            // registrations.
            if (INSTANCE == null)
            {
                INSTANCE = new ScmFeedFilterProvider();
            }
        }



        private void ContributeFilters(object sender, EventArgs args)
        {
            Configure();
        }

        private void Configure() {
            FeedsFilterRegistry filterRegistry = FeedsFilterRegistry.INSTANCE;
            FeedsIconRegistry iconRegistry = FeedsIconRegistry.INSTANCE;

            // The streams filter covers stream creation, deletion, property, component, baseline
            // set and lock events; all three filters are enabled by default.
            filterRegistry.AddFilter(CreateDisplayFilter(DISPLAY_FILTER_STREAMS,
                UIResources.SOURCE_CONTROL_STREAM, new String[]{
                    "com.ibm.team.scm.eventCategory.newStream",
                    "com.ibm.team.scm.eventCategory.deleteStream",
                    "com.ibm.team.scm.eventCategory.stream.propertyChange",
                    "com.ibm.team.scm.eventCategory.stream.component.add",
                    "com.ibm.team.scm.eventCategory.stream.component.drop",
                    "com.ibm.team.scm.eventCategory.stream.component.replace",
                    "com.ibm.team.scm.eventCategory.stream.baselineset.add",
                    "com.ibm.team.scm.eventCategory.stream.baselineset.remove",
                    "com.ibm.team.scm.eventCategory.stream.lock.acquire",
                    "com.ibm.team.scm.eventCategory.stream.lock.release"
            }, true, ImagePool.GetImageUri("stream_obj.gif")));
            // The changes filter groups delivery and baseline delivery events.
            filterRegistry.AddFilter(CreateDisplayFilter(DISPLAY_FILTER_CHANGES,
                UIResources.SOURCE_CONTROL_CHANGES, new String[]{
                    "com.ibm.team.scm.eventCategory.delivery",
                    "com.ibm.team.scm.eventCategory.baselineDelivery"
                }, true, ImagePool.GetImageUri("change_obj.gif")));
            filterRegistry.AddFilter(CreateDisplayFilter(DISPLAY_FILTER_COMPONENTS,
                UIResources.SOURCE_CONTROL_COMPONENT, new String[]{
                    "com.ibm.team.scm.eventCategory.newComponent"
                }, true, ImagePool.GetImageUri("compont_obj.gif")));

            // Icons are assigned per category, independent of filter membership: delivery and
            // baseline delivery get different images although they share the changes filter, and
            // the baseline set events get their own image rather than the stream one.
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.delivery",
                ImagePool.GetImageUri("change_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.baselineDelivery",
                ImagePool.GetImageUri("baseline_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.newStream",
                ImagePool.GetImageUri("stream_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.deleteStream",
                ImagePool.GetImageUri("stream_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.component.add",
                ImagePool.GetImageUri("compont_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.component.drop",
                ImagePool.GetImageUri("compont_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.component.replace",
                ImagePool.GetImageUri("compont_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.newComponent",
                ImagePool.GetImageUri("compont_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.propertyChange",
                ImagePool.GetImageUri("stream_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.baselineset.add",
                ImagePool.GetImageUri("snapshot_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.baselineset.remove",
                ImagePool.GetImageUri("snapshot_obj.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.lock.acquire",
                ImagePool.GetImageUri("locks.gif"));
            iconRegistry.AddImage("com.ibm.team.scm.eventCategory.stream.lock.release",
                ImagePool.GetImageUri("locks.gif"));
            CategoriesToSkipOpenItem();
        }

        private void CategoriesToSkipOpenItem() {

            // The new component category stays visible through the components filter but is also
            // registered as a skip-item category with the default feed manager.
            FeedManager.getDefault().AddSkipItemCategory("com.ibm.team.scm.eventCategory.newComponent");
        }

        private ItemViewerFilter CreateDisplayFilter(String id, String name,
            String[] categories, bool isEnabledByDefault, Uri imageUri)
        {
            // Every filter joins the display group, and a DisplayFilter over the given category
            // IDs does its matching.
            return new ItemViewerFilter(new DisplayFilter(categories), id, name,
                ItemViewerFilter.GROUP_DISPLAY, isEnabledByDefault, imageUri);
        }
    }
}
