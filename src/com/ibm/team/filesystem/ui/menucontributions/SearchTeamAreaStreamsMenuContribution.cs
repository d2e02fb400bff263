/*
 * Adds a stream-search item to the context menu when every selected element passes the team-area
 * type check. Only a single team area wires the item to a command and handler; larger selections
 * get the item disabled. The search view provider from construction goes to that handler.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;


namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class SearchTeamAreaStreamsMenuContribution : MenuContribution
    {
        /// <summary>
        /// The provider is kept for the contribution's lifetime and passed to each handler built in
        /// CreateMenuItems.
        /// </summary>
        private ISearchViewProvider searchViewProvider;

        /// Contsructor
        public SearchTeamAreaStreamsMenuContribution(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // only handle team area
            if (!selection.AreAllOfType(typeof(TeamAreaWrapper)))
                return;

            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = FilesystemUIResources.SearchStreams;
            menuItem.MenuGroup = MenuGroup.NEW;
            menuItem.Icon = SCMImageCollection.GetImage("stream_obj.gif");
            menuItem.Relevance = 100;

            // With two or more team areas, the item is added without a command or binding and is
            // greyed out.
            if (selection.Count != 1)
            {
                menuItem.IsEnabled = false;
            }
            else
            {
                // The handler is scoped to the single selected team area, and its binding carries
                // that context to the search.
                SearchWorkspaceStreamInContextHandler handler = new SearchWorkspaceStreamInContextHandler(selection.SelectedElements[0] as TeamAreaWrapper, this.searchViewProvider);
                // SearchStreams is a shared command, and the binding added next is what connects
                // it to this team area.
                menuItem.Command = SearchCommands.SearchStreams;
                menuItem.CommandBindings.Add(handler.Binding);
            }

            result.Add(menuItem);
        }
    }
}
