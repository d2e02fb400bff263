/*
 * Defines the shared routed command that buttons use to rerun a search.
 */
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.search.Commands
{
    class SearchCommands
    {
        public static RoutedUICommand RerunSearch = new RoutedUICommand("Rerun", "Rerun", typeof(SearchCommands));
    }
}
