/*
 * Declares the routed commands that the build menus and lists raise, each named and owned by this
 * type. The fields are created once, when the class is first used, and the five whose text comes
 * from BuildUIResourceUtil read that text at that moment. The rest use the command name as their
 * text as well. An exception thrown during any of these reads makes the whole type unusable, not
 * just one command.
 */
using System.Windows.Input;
using com.ibm.team.build.ui;

namespace com.ibm.team.build.resources
{
    /// <summary>
    /// The routed commands of the build menus (tree nodes, result lists, editor lists); the
    /// handlers are bound by BuildUICommandHandlers. Text is the menu string where the resources
    /// have one, else the command's name.
    /// </summary>
    public static class BuildUICommands
    {
        /// <summary>
        /// A menu item bound to this command shows this text when it has no header of its own; here
        /// the text is the localized menu string.
        /// </summary>
        public static readonly RoutedUICommand AbandonBuild = new RoutedUICommand(BuildUIResourceUtil.AbandonBuild_Menu, "AbandonBuild", typeof(BuildUICommands));
        public static readonly RoutedUICommand CancelBuild = new RoutedUICommand(BuildUIResourceUtil.CancelBuild_Menu, "CancelBuild", typeof(BuildUICommands));
        /// <summary>
        /// With no resource string, the name doubles as the text, so a menu item relying on the
        /// command text would show 'CopyBuildResult' as it is.
        /// </summary>
        public static readonly RoutedUICommand CopyBuildResult = new RoutedUICommand("CopyBuildResult", "CopyBuildResult", typeof(BuildUICommands));
        public static readonly RoutedUICommand CopyBuildResultUrl = new RoutedUICommand("CopyBuildResultUrl", "CopyBuildResultUrl", typeof(BuildUICommands));
        /// <summary>
        /// The two list-item copy commands are separate instances from the build-result ones, so a
        /// handler bound for one does not answer the other.
        /// </summary>
        public static readonly RoutedUICommand CopyListItem = new RoutedUICommand("CopyListItem", "CopyListItem", typeof(BuildUICommands));
        public static readonly RoutedUICommand CopyListItemURL = new RoutedUICommand("CopyListItemURL", "CopyListItemURL", typeof(BuildUICommands));
        public static readonly RoutedUICommand DeleteBuildResult = new RoutedUICommand(BuildUIResourceUtil.DeleteBuildResult_Menu, "DeleteBuildResult", typeof(BuildUICommands));
        public static readonly RoutedUICommand MoveBuildDefinition = new RoutedUICommand("MoveBuildDefinition", "MoveBuildDefinition", typeof(BuildUICommands));
        public static readonly RoutedUICommand MoveBuildFolder = new RoutedUICommand("MoveBuildFolder", "MoveBuildFolder", typeof(BuildUICommands));
        public static readonly RoutedUICommand OpenBuildDefinition = new RoutedUICommand("OpenBuildDefinition", "OpenBuildDefinition", typeof(BuildUICommands));
        public static readonly RoutedUICommand OpenBuildEngine = new RoutedUICommand("OpenBuildEngine", "OpenBuildEngine", typeof(BuildUICommands));
        /// <summary>
        /// OpenBuildResult and OpenBuildResultInBrowser are distinct commands, so each needs its
        /// own binding even when both act on the same result.
        /// </summary>
        public static readonly RoutedUICommand OpenBuildResult = new RoutedUICommand("OpenBuildResult", "OpenBuildResult", typeof(BuildUICommands));
        public static readonly RoutedUICommand OpenBuildResultInBrowser = new RoutedUICommand("OpenBuildResultInBrowser", "OpenBuildResultInBrowser", typeof(BuildUICommands));
        public static readonly RoutedUICommand OpenLatestBuildDetails = new RoutedUICommand("OpenLatestBuildDetails", "OpenLatestBuildDetails", typeof(BuildUICommands));
        public static readonly RoutedUICommand OpenListItem = new RoutedUICommand("OpenListItem", "OpenListItem", typeof(BuildUICommands));
        public static readonly RoutedUICommand OpenWithExternalListItem = new RoutedUICommand("OpenWithExternalListItem", "OpenWithExternalListItem", typeof(BuildUICommands));
        /// <summary>
        /// Each refresh target has its own command, so the handler bound for one kind of node does
        /// not run for another.
        /// </summary>
        public static readonly RoutedUICommand RefreshBuildDefinition = new RoutedUICommand("RefreshBuildDefinition", "RefreshBuildDefinition", typeof(BuildUICommands));
        public static readonly RoutedUICommand RefreshBuildDefinitionChildFolder = new RoutedUICommand("RefreshBuildDefinitionChildFolder", "RefreshBuildDefinitionChildFolder", typeof(BuildUICommands));
        public static readonly RoutedUICommand RefreshBuildDefinitionFolder = new RoutedUICommand("RefreshBuildDefinitionFolder", "RefreshBuildDefinitionFolder", typeof(BuildUICommands));
        public static readonly RoutedUICommand RefreshBuildEngine = new RoutedUICommand("RefreshBuildEngine", "RefreshBuildEngine", typeof(BuildUICommands));
        public static readonly RoutedUICommand RefreshBuildEngineFolder = new RoutedUICommand("RefreshBuildEngineFolder", "RefreshBuildEngineFolder", typeof(BuildUICommands));
        public static readonly RoutedUICommand RefreshBuildsFolder = new RoutedUICommand("RefreshBuildsFolder", "RefreshBuildsFolder", typeof(BuildUICommands));
        /// <summary>
        /// RequestBuild takes its text from the resources, as AbandonBuild, CancelBuild,
        /// DeleteBuildResult and TagBuildResult do. These five are the only commands that do not
        /// show their raw names.
        /// </summary>
        public static readonly RoutedUICommand RequestBuild = new RoutedUICommand(BuildUIResourceUtil.RequestBuild_Menu, "RequestBuild", typeof(BuildUICommands));
        public static readonly RoutedUICommand SearchForTaggedBuilds = new RoutedUICommand("SearchForTaggedBuilds", "SearchForTaggedBuilds", typeof(BuildUICommands));
        public static readonly RoutedUICommand ShowBuildActivity = new RoutedUICommand("ShowBuildActivity", "ShowBuildActivity", typeof(BuildUICommands));
        public static readonly RoutedUICommand ShowBuildQueue = new RoutedUICommand("ShowBuildQueue", "ShowBuildQueue", typeof(BuildUICommands));
        public static readonly RoutedUICommand ShowBuildResults = new RoutedUICommand("ShowBuildResults", "ShowBuildResults", typeof(BuildUICommands));
        public static readonly RoutedUICommand ShowBuildResultsForEngine = new RoutedUICommand("ShowBuildResultsForEngine", "ShowBuildResultsForEngine", typeof(BuildUICommands));
        public static readonly RoutedUICommand SubscribeToBuildFeed = new RoutedUICommand("SubscribeToBuildFeed", "SubscribeToBuildFeed", typeof(BuildUICommands));
        /// <summary>
        /// Like every field here, this one is static and read-only, so all handlers and bindings
        /// share the same instance.
        /// </summary>
        public static readonly RoutedUICommand TagBuildResult = new RoutedUICommand(BuildUIResourceUtil.TagBuildResult_Menu, "TagBuildResult", typeof(BuildUICommands));
    }
}
