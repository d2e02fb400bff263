/*
 * Supplies the command bindings behind the favorites tree's context menu (refresh, new folder,
 * remove and rename), each pairing a can-execute test with an execute handler. All handlers take
 * the tree view as the command parameter, read its selected item, and enable themselves only for
 * certain TATreeItemType values from GetSelectedItemType. Edits change the in-memory tree through
 * FavoritesDataManager or the TreeItem itself and then hand the whole tree root to
 * PersistenceManager; refresh goes through FavoritesDataManager or the resolver registry and
 * persists nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.process.ui.favorites.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.process.ui.favorites.handler
{
    class FavoritesMenuItemHandlers
    {
       
        /// <summary>
        /// A new binding on each call, so every menu item that adds one gets its own instance tied
        /// to the shared command.
        /// </summary>
        public static CommandBinding CreateRefreshCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.RefreshFavoritesCommand, CmdExecutedRefresh, CmdCanExecuteRefresh);
        }

        private static void CmdCanExecuteRefresh(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null type, meaning no tree view or an unrecognised selection, matches none of the
            // three cases and disables the command.
            TATreeItemType? selType = GetSelectedItemType(e.Parameter as TreeView);
            if (selType == TATreeItemType.FAVOURITES_ROOT || selType == TATreeItemType.FAVOURITES_OBJECT || selType == TATreeItemType.FAVOURITES_FOLDER)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }            
        }

        private static void CmdExecutedRefresh(object sender, ExecutedRoutedEventArgs e)
        {
            TATreeItemType? selType = GetSelectedItemType(e.Parameter as TreeView);
            // The root reloads the whole tree from the data manager; objects and folders are
            // refreshed through the resolver registry instead.
            if (selType == TATreeItemType.FAVOURITES_ROOT)
            {
                FavoritesDataManager.Instance.ReloadFavoritesTree();
            } 
            else if (selType == TATreeItemType.FAVOURITES_OBJECT)
            {
                // The direct cast holds here because a non-null selType implies the parameter was
                // a TreeView.
                FavoritesTreeViewItem fTWI = ((TreeView)e.Parameter).SelectedItem as FavoritesTreeViewItem;
                if (fTWI != null && fTWI.Handle is WrapperData)
                {
                    WrapperData wd = fTWI.Handle as WrapperData;                    
                    // The connection is checked against the stored URL, and the item is updated
                    // only when that repository's id equals the stored RepoId; a missing
                    // connection or a different id leaves the item untouched.
                    ITeamRepository teamRepository = RepositoryConnectionUtils.ValidateRepositoryConnection((e.Parameter as TreeView), wd.RepoURL);
                    if (teamRepository != null && teamRepository.RepositoryId != null && teamRepository.RepositoryId.Equals(wd.RepoId))
                    {                    
                        //we pass it in as a list so if for instance report resolver needs to add some extra
                        //items to update they can do so this just resolves to default behavior where
                        //only the wrapped item is updated.
                        FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(((WrapperData)fTWI.Handle).TypeId, new List<com.ibm.team.foundation.ui.TreeItem>() { fTWI });
                    }
                }
            }
            else if (selType == TATreeItemType.FAVOURITES_FOLDER)
            {
                FavoritesTreeViewItem cTi = ((TreeView)e.Parameter).SelectedItem as FavoritesTreeViewItem;
                if (cTi != null)
                {
                    //have to update the whole tree in this case                    
                    IDictionary<string, List<com.ibm.team.foundation.ui.TreeItem>> tMap = new Dictionary<string, List<com.ibm.team.foundation.ui.TreeItem>>();
                    // GetChildItems fills tMap from the folder's subtree, grouping items under
                    // string keys, and the whole map is then updated in one call.
                    FavoritesObjectResolverRegistry.DefaultInstance.GetChildItems(cTi, tMap, true);
                    FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(tMap);
                }
            }
            // Marked handled in every branch, including when nothing was selected or the checks
            // failed.
            e.Handled = true;
        }       

        public static CommandBinding CreateNewFolderCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.NewFavoritesFolderCommand, CmdExecutedNewFolder, CmdCanExecuteNewFolder);
        }
        private static void CmdCanExecuteNewFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            TATreeItemType? selType = GetSelectedItemType(e.Parameter as TreeView);
            // Only folders and the root may hold new folders; an object cannot.
            if (selType == TATreeItemType.FAVOURITES_FOLDER || selType == TATreeItemType.FAVOURITES_ROOT)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        private static void CmdExecutedNewFolder(object sender, ExecutedRoutedEventArgs e)
        {
            // The selected item becomes the parent of the new folder.
            TreeItem item = GetSelectedItem(e.Parameter as TreeView);
            if (item != null)
            {

                string newFolderName = FavoritesUtil.GetNewFolderName(e.Parameter as TreeView);
                // A null or empty name adds nothing and skips persisting.
                if (!String.IsNullOrEmpty(newFolderName))
                {
                    FavoritesDataManager.Instance.AddFolderToFavoriteTree(newFolderName, item);
                    // Each edit passes the whole tree from its root to the persistence manager,
                    // not just the changed node.
                    PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
                }
            }
        }

        public static CommandBinding CreateDeleteItemCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.RemoveFavoritesItemCommand, CmdExecutedDeleteItem, CmdCanExecuteDeleteItem);
        }

        private static void CmdCanExecuteDeleteItem(object sender, CanExecuteRoutedEventArgs e)
        {
            TATreeItemType? selType = GetSelectedItemType(e.Parameter as TreeView);
            // The root is excluded, so it is never offered for removal.
            if (selType == TATreeItemType.FAVOURITES_FOLDER || selType == TATreeItemType.FAVOURITES_OBJECT)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private static void CmdExecutedDeleteItem(object sender, ExecutedRoutedEventArgs e)
        {
            TreeItem item = GetSelectedItem(e.Parameter as TreeView);
            if (item != null)
            {
                TreeItem itemParent = item.Parent;
                // An item without a parent is left alone and nothing is persisted.
                if (itemParent != null)
                {
                    itemParent.Remove(item);
                    // Both links are cleared so the removed node no longer points back into the
                    // tree.
                    item.Parent = null;
                    PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
                }
            }
        }

        public static CommandBinding CreateRenameFolderCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.RenameFavoritesFolderCommand, CmdExecutedRenameFolder, CmdCanExecuteRenameFolder);
        }

        private static void CmdCanExecuteRenameFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            TATreeItemType? selType = GetSelectedItemType(e.Parameter as TreeView);
            if (selType == TATreeItemType.FAVOURITES_FOLDER)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private static void CmdExecutedRenameFolder(object sender, ExecutedRoutedEventArgs e)
        {
            TreeItem item = GetSelectedItem(e.Parameter as TreeView);
            if (item != null)
            {
                string folderName = FavoritesUtil.GetFolderNameForRename(e.Parameter as TreeView);
                if (!String.IsNullOrEmpty(folderName))
                {
                    // The name is set on the tree item directly, then the whole tree is persisted.
                    item.Name = folderName;                  
                    PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
                }
            }
        }

        /// <summary>
        /// Recognises the two tree item classes that carry a TATreeItemType; any other selection or
        /// a null tree view gives null.
        /// </summary>
        private static TATreeItemType? GetSelectedItemType(TreeView item)
        {
            if (item != null)
            {
                TreeItem selection = item.SelectedItem as TreeItem;
                if (selection is TATreeItem)
                {
                    return ((TATreeItem)selection).Type;
                }
                else if (selection is FavoritesTreeViewItem)
                {
                    return ((FavoritesTreeViewItem)selection).Type;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the selection as a TreeItem, or null when there is no tree view or the selection
        /// is of another type.
        /// </summary>
        private static TreeItem GetSelectedItem(TreeView item)
        {
            if (item != null)
            {
                return item.SelectedItem as TreeItem;
            }
            return null;
        }
    }
}
