/*
 * Adds a workspace-search item to the context menu when the selection passes the all-contributors
 * type check. The item is added for any such selection, but it gets a command and binding only
 * when exactly one contributor is selected; otherwise it appears disabled. The provider passed to
 * the constructor is handed to that handler.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.searchui;

namespace com.ibm.team.filesystem.ui.menucontributions
{

    public class SearchInContributorContextMenuContribution : MenuContribution
    {
        /// <summary>
        /// The provider is stored once and passed to every handler that CreateMenuItems creates.
        /// </summary>
        private ISearchViewProvider searchViewProvider;

        /// Contsructor
        public SearchInContributorContextMenuContribution(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // onlt wrapps contributor
            if (!selection.AreAllOfType(typeof(ContributorWrapper)))
                return;

            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = FilesystemUIResources.SearchWorkspace_Menu;
            menuItem.MenuGroup = MenuGroup.NEW;
            menuItem.Icon = SCMImageCollection.GetImage("workspace_obj.gif");
            menuItem.Relevance = 100;

            // A multi-contributor selection still shows the item, but disabled and with no command
            // or binding.
            if (selection.Count != 1)
            {
                menuItem.IsEnabled = false;
            }
            else
            {
                // The handler receives the single selected contributor, so its binding runs the
                // search scoped to that contributor.
                SearchWorkspaceStreamInContextHandler handler = new SearchWorkspaceStreamInContextHandler(selection.SelectedElements[0] as ContributorWrapper, this.searchViewProvider);

                // The command is a shared SearchCommands entry, and the handler's binding added
                // next ties it to this contributor.
                menuItem.Command = SearchCommands.SearchWorkspaceStreams;
                menuItem.CommandBindings.Add(handler.Binding);
            }

            result.Add(menuItem);
        }
    }
}
