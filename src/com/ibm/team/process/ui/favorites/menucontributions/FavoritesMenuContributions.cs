/*
 * Builds and opens the context menus for the three kinds of node in the favorites tree: the root,
 * a folder and a saved object. Each method creates menu items wired to the shared favorites
 * commands, gives each its own command binding, lets ContextMenuHelper assemble them into a new
 * ContextMenu for a one-item selection, then attaches that menu to the TreeViewItem stored in the
 * tree view's Tag and opens it. Root and folder menus pass a placeholder wrapper; object menus
 * pass the wrapper resolved from the stored item data when one is found.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.favorites.handler;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.process.ui.favorites.menucontributions
{
    class FavoritesMenuContributions
    {
        /// <summary>
        /// The root menu offers only new folder and refresh, matching the handlers, which never
        /// allow the root to be renamed or removed.
        /// </summary>
        public static void AddFavoritesRootMenuItems(ContextMenuEventArgs contextMenuEventArgs, TreeView selectedTreeView)
        {
            ContextMenu assembledMenu = new ContextMenu();

            List<ContributedMenuItem> cmItems = new List<ContributedMenuItem>();

            ContributedMenuItem newFolderMenuItem = new ContributedMenuItem();
            newFolderMenuItem.Command = FavoritesCommands.NewFavoritesFolderCommand;
            // The tree view is the command parameter because every handler reads the selection
            // from it.
            newFolderMenuItem.CommandParameter = selectedTreeView;
            newFolderMenuItem.Header = resources.FavoritesResources.NewFolderMenu;
            newFolderMenuItem.MenuGroup = MenuGroup.NEW;            
            // Each menu item carries a fresh binding from FavoritesMenuItemHandlers, which
            // supplies its execute and can-execute logic.
            newFolderMenuItem.CommandBindings.Add(FavoritesMenuItemHandlers.CreateNewFolderCommandBinding());            
            cmItems.Add(newFolderMenuItem);

            ContributedMenuItem refreshMenu = new ContributedMenuItem();
            refreshMenu.Command = FavoritesCommands.RefreshFavoritesCommand;
            refreshMenu.CommandParameter = selectedTreeView;
            refreshMenu.Header = resources.FavoritesResources.RefreshMenu;
            refreshMenu.MenuGroup = MenuGroup.Utility;
            // Refresh (relevance 1) and remove (relevance 2) share the Utility group; Relevance
            // tells them apart there.
            refreshMenu.Relevance = 1;
            refreshMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateRefreshCommandBinding());
            refreshMenu.Icon = FavoritesImageUtil.GetImage("refresh_co.gif");
            cmItems.Add(refreshMenu);

            // The root is not a repository item, so the selection is built with the placeholder
            // wrapper, which does not support favorites.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, new DummyFavoritesWrapper()), cmItems.ToArray(), assembledMenu);
            // The tree view's Tag must hold the TreeViewItem that owns the menu; a Tag of another
            // type makes this cast throw, and a null Tag fails on the next line.
            TreeViewItem tvItem = (TreeViewItem)selectedTreeView.Tag;
            tvItem.ContextMenu = assembledMenu;
            // The menu is opened at once and the event marked handled so the default context menu
            // does not also open.
            tvItem.ContextMenu.IsOpen = true;
            tvItem.ContextMenu.IsEnabled = true;
            contextMenuEventArgs.Handled = true;

        }

        /// <summary>
        /// The folder menu offers new folder, rename, remove and refresh, since a folder allows
        /// every edit.
        /// </summary>
        public static void AddFavoritesFolderMenuItems(ContextMenuEventArgs contextMenuEventArgs, TreeView selectedTreeView)
        {
            ContextMenu assembledMenu = new ContextMenu();

            List<ContributedMenuItem> cmItems = new List<ContributedMenuItem>();

            ContributedMenuItem newFolderMenuItem = new ContributedMenuItem();
            newFolderMenuItem.Command = FavoritesCommands.NewFavoritesFolderCommand;
            newFolderMenuItem.CommandParameter = selectedTreeView;
            newFolderMenuItem.Header = resources.FavoritesResources.NewFolderMenu;
            newFolderMenuItem.MenuGroup = MenuGroup.NEW;            
            newFolderMenuItem.CommandBindings.Add(FavoritesMenuItemHandlers.CreateNewFolderCommandBinding());
            cmItems.Add(newFolderMenuItem);

            ContributedMenuItem renameFolderMenuItem = new ContributedMenuItem();
            renameFolderMenuItem.Command = FavoritesCommands.RenameFavoritesFolderCommand;
            renameFolderMenuItem.CommandParameter = selectedTreeView;
            renameFolderMenuItem.Header = resources.FavoritesResources.RenameMenu;
            renameFolderMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            renameFolderMenuItem.CommandBindings.Add(FavoritesMenuItemHandlers.CreateRenameFolderCommandBinding());
            cmItems.Add(renameFolderMenuItem);

            ContributedMenuItem deleteItemMenu = new ContributedMenuItem();
            deleteItemMenu.Command = FavoritesCommands.RemoveFavoritesItemCommand;
            deleteItemMenu.CommandParameter = selectedTreeView;
            deleteItemMenu.Header = resources.FavoritesResources.RemoveFromFavoritesMenu;
            deleteItemMenu.MenuGroup = MenuGroup.Utility;
            deleteItemMenu.Relevance = 2;
            deleteItemMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateDeleteItemCommandBinding());
            deleteItemMenu.Icon = FavoritesImageUtil.GetImage("delete_edit.gif");
            cmItems.Add(deleteItemMenu);

            ContributedMenuItem refreshMenu = new ContributedMenuItem();
            refreshMenu.Command = FavoritesCommands.RefreshFavoritesCommand;
            refreshMenu.CommandParameter = selectedTreeView;
            refreshMenu.Header = resources.FavoritesResources.RefreshMenu;
            refreshMenu.MenuGroup = MenuGroup.Utility;
            refreshMenu.Relevance = 1;
            refreshMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateRefreshCommandBinding());
            refreshMenu.Icon = FavoritesImageUtil.GetImage("refresh_co.gif");
            cmItems.Add(refreshMenu);

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, new DummyFavoritesWrapper()), cmItems.ToArray(), assembledMenu);
            TreeViewItem tvItem = (TreeViewItem)selectedTreeView.Tag;
            tvItem.ContextMenu = assembledMenu;
            tvItem.ContextMenu.IsOpen = true;
            tvItem.ContextMenu.IsEnabled = true;
            contextMenuEventArgs.Handled = true;
        }

        /// <summary>
        /// The object menu holds remove plus whatever ContextMenuHelper contributes for the item's
        /// resolved wrapper.
        /// </summary>
        public static void AddFavoritesItemMenuItems(ContextMenuEventArgs contextMenuEventArgs, TreeView selectedTreeView)
        {
            ContextMenu assembledMenu = new ContextMenu();

            List<ContributedMenuItem> cmItems = new List<ContributedMenuItem>();            
           
            ContributedMenuItem deleteItemMenu = new ContributedMenuItem();
            deleteItemMenu.Command = FavoritesCommands.RemoveFavoritesItemCommand;
            deleteItemMenu.CommandParameter = selectedTreeView;
            deleteItemMenu.Header = resources.FavoritesResources.RemoveFromFavoritesMenu;
            deleteItemMenu.MenuGroup = MenuGroup.Utility;
            deleteItemMenu.Relevance = 2;
            deleteItemMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateDeleteItemCommandBinding());
            deleteItemMenu.Icon = FavoritesImageUtil.GetImage("delete_edit.gif");
            cmItems.Add(deleteItemMenu);
          
            FavoritesTreeViewItem selectedItem = selectedTreeView.SelectedItem as FavoritesTreeViewItem;
            // When the selection is not a favorites item holding WrapperData, nothing is
            // contributed and the menu opens empty, without even the remove entry.
            if (selectedItem != null && selectedItem.Handle is WrapperData)
            {
                //check if this matches any object resolvers else use dummy wrapper                
                Wrapper w = FavoritesObjectResolverRegistry.DefaultInstance.GetWrapperObject(selectedItem.Handle as WrapperData);

                if (w != null)
                {
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, w), cmItems.ToArray(), assembledMenu);
                }
                else
                {
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, new DummyFavoritesWrapper()), cmItems.ToArray(), assembledMenu);                  
                }

            }

            TreeViewItem tvItem = (TreeViewItem)selectedTreeView.Tag;
            tvItem.ContextMenu = assembledMenu;
            tvItem.ContextMenu.IsOpen = true;
            tvItem.ContextMenu.IsEnabled = true;
            contextMenuEventArgs.Handled = true;
        }
        

        /// <summary>
        /// Placeholder selection wrapper for nodes with no real repository item; because
        /// SupportsFavorites is false, an AddToFavoritesHandler given it reports that it cannot
        /// execute.
        /// </summary>
        internal class DummyFavoritesWrapper : Wrapper
        {
            public DummyFavoritesWrapper()
            {
                SupportsFavorites = false;
            }

            #region implement abstract methods
            public override string RepositoryURL
            {
                get
                {
                    // A fixed value, not a repository URL.
                    return "dummy";
                }
            }
            #endregion
        }

    }
}
