using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The search commands of the context menus: the streams of a team area, the workspaces and
    /// streams of a contributor.
    /// </summary>
    public static class SearchCommands
    {
        public static readonly RoutedUICommand SearchStreams = new RoutedUICommand("SearchStreams", "SearchStreams", typeof(SearchCommands));

        public static readonly RoutedUICommand SearchWorkspaceStreams = new RoutedUICommand("SearchWorkspaceStreams", "SearchWorkspaceStreams", typeof(SearchCommands));
    }
}
