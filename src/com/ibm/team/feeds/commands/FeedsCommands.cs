/*
 * Declares the routed commands for the feed context menus as shared static instances, so that
 * command bindings elsewhere can attach handlers to them. Each command has a display text taken
 * from resources and a name from FeedsConstants.
 */
using System.Windows.Input;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.commands
{
    /// <summary>
    /// The commands of the feed menus in the Team Artifacts tree (a feed and the Feeds folder);
    /// FeedsCommandHandler binds them. The names are those of FeedsConstants.
    /// </summary>
    public static class FeedsCommands
    {
        public static readonly RoutedUICommand OpenFeed = new RoutedUICommand(FeedsResources.Open_Feed_ContextMenu, FeedsConstants.OPEN, typeof(FeedsCommands));
        public static readonly RoutedUICommand MarkFeedRead = new RoutedUICommand(FeedsResources.Mark_Read, FeedsConstants.MARK_READ, typeof(FeedsCommands));
        public static readonly RoutedUICommand DeleteFeed = new RoutedUICommand(FeedsResources.Delete_Feed_ContextMenu, FeedsConstants.DELETE, typeof(FeedsCommands));
        public static readonly RoutedUICommand RefreshFeed = new RoutedUICommand(FeedsResources.Title_Refresh, FeedsConstants.REFRESH, typeof(FeedsCommands));
        public static readonly RoutedUICommand OpenFeedProperties = new RoutedUICommand(FeedsResources.PROPERTIES_ContextMenu, FeedsConstants.PROPERTIES, typeof(FeedsCommands));
        public static readonly RoutedUICommand AddNewFeedSubscription = new RoutedUICommand(FeedsResources.AddFeedSubscription, FeedsConstants.NEW_FEED_SUBSCRIPTION, typeof(FeedsCommands));
        /// <summary>
        /// Uses the constant as both display text and name, unlike the others, which take their
        /// text from resources.
        /// </summary>
        public static readonly RoutedUICommand NewTeamEventSubscription = new RoutedUICommand(FeedsConstants.NEW_TEAM_EVENT_SUBSCRIPTION, FeedsConstants.NEW_TEAM_EVENT_SUBSCRIPTION, typeof(FeedsCommands));
        /// <summary>
        /// Shares its display text with RefreshFeed but gets its own name by adding "Folder", so
        /// the two commands can be told apart.
        /// </summary>
        public static readonly RoutedUICommand RefreshFeedsFolder = new RoutedUICommand(FeedsResources.Title_Refresh, FeedsConstants.REFRESH + "Folder", typeof(FeedsCommands));
    }
}
