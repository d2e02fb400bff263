/*
 * Builds an Add to Favorites context-menu entry whose command binding comes from a handler made
 * for the clicked element, so the shared favorites command acts on that element.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.favorites.handler;
using com.ibm.team.process.ui.favorites.resources;

namespace com.ibm.team.process.ui.favorites.menu
{
    public class AddToFavoritesContextMenu : MenuContribution
    {
        /// <summary>
        /// The entry is offered only for Wrapper elements that support favorites; returning null
        /// adds no menu item for anything else.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            Wrapper item = element as Wrapper;
            if (item != null && item.SupportsFavorites)
            {
                // A fresh handler is created each time the menu is built, tying its binding to
                // this particular item.
                AddToFavoritesHandler handler = new AddToFavoritesHandler(item);

                // The entry starts enabled because favorites support was already checked above.
                return new ContributedMenuItem
                {
                    Command = FavoritesCommands.AddToFavoritesCommand,
                    Header = FavoritesResources.AddToFavoritesMenu,
                    CommandBindings = { handler.Binding },
                    MenuGroup = MenuGroup.Utility,
                    Relevance = 3,
                    IsEnabled = true
                };
            }

            return null;
        }
    }
}
