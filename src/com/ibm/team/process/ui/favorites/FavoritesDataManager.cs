/*
 * Keeps one favorites root node and its subtree. It adds or removes that root in a supplied tree
 * collection, refills it from PersistenceManager, and inserts favorite objects and folders under
 * chosen parents. UpdateFavoritesNodeInTAN must run with isActive true before the insert methods
 * do anything, because they are skipped while the root is null. Inserting an object first checks
 * the parent's children for a duplicate, then writes the whole tree through PersistenceManager.
 * When the item's repository is reachable and its id matches, the resolver registry then refreshes
 * the new node. Tree edits lock on the root node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.favorites.resources;
using System.Windows;
using com.ibm.team.process.ui.favorites.menu;

namespace com.ibm.team.process.ui.favorites
{
    public class FavoritesDataManager
    {
        /// <summary>
        /// Null while favorites are inactive. Each activation replaces it with a fresh node, so a
        /// reference taken earlier from GetRootTreeItem can point at a root that is no longer in
        /// the tree.
        /// </summary>
        private TATreeItem favoritesRoot;
        /// <summary>
        /// Guards creation of the single instance.
        /// </summary>
        private static object dataLock = new object();

        private static FavoritesDataManager instance;
        private FavoritesDataManager()
        {
            favoritesRoot = null;
        }

        /// <summary>
        /// Created on first access; every later access returns the same object.
        /// </summary>
        internal static FavoritesDataManager Instance
        {
            get
            {
                lock (dataLock)
                {
                    if (instance == null)
                    {
                        instance = new FavoritesDataManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Locks the supplied collection so the remove and add happen as one step. On activation,
        /// any existing root is removed first so the collection never holds two favorites roots. A
        /// new root is then added and filled from the persisted file. On deactivation the root is
        /// removed and the field is set back to null.
        /// </summary>
        internal void UpdateFavoritesNodeInTAN(bool isActive, TreeItems items)
        {
            lock (items)
            {
                if (isActive)
                {
                    if (favoritesRoot != null && items.Contains(favoritesRoot))
                    {
                        items.Remove(favoritesRoot);
                        favoritesRoot = null;
                    }

                    favoritesRoot = new TATreeItem(FavoritesResources.FavoritesRoot, TATreeItemType.FAVOURITES_ROOT, null);
                    items.Add(favoritesRoot);
                 
                    // Loading after the Add means the loaded children hang off a root that is
                    // already in the collection.
                    PersistenceManager.Instance.LoadFromFile(favoritesRoot);
                }
                else
                {
                    if (favoritesRoot != null)
                    {
                        items.Remove(favoritesRoot);
                        favoritesRoot = null;
                    }
                }
            }
        }


        /// <summary>
        /// Empties the current root and reads the file again. Both steps run under the root's lock
        /// so no insertion can interleave with the reload. Favorites must be active, so that the
        /// root is set.
        /// </summary>
        internal void ReloadFavoritesTree()
        {
            lock (favoritesRoot)
            {
                favoritesRoot.Clear();
                PersistenceManager.Instance.LoadFromFile(favoritesRoot);
            }
        }
        internal TATreeItem GetRootTreeItem()
        {
            return favoritesRoot;
        }
        /// <summary>
        /// Does nothing unless the root, parent and data are all set. If the parent already holds
        /// the same item from the same repository URL, it shows a dialog and returns early.
        /// </summary>
        internal void AddToFavoriteTree(WrapperData data, TreeItem parent)
        {
            if (favoritesRoot!= null && parent != null && data != null)
            {
                if (CheckAndWarnForDuplicate(parent, data))
                {
                    return;
                }
                lock (favoritesRoot)
                {
                    // The icon from the registered resolver is stored back on data, so it is saved
                    // with the item.
                    data.IconUri = FavoritesObjectResolverRegistry.DefaultInstance.GetIconUri(data);
                    // The constructor that takes an icon is used only when an icon was found;
                    // otherwise the node has no icon.
                    FavoritesTreeViewItem item = (data.IconUri!=null)? new FavoritesTreeViewItem(data.Name, TATreeItemType.FAVOURITES_OBJECT, data.IconUri, parent, data):new FavoritesTreeViewItem(data.Name, TATreeItemType.FAVOURITES_OBJECT, parent, data);
                    // Placed by its sort attribute, which the FavoritesTreeViewItem constructor
                    // has already set from the name.
                    parent.InsertBySortAttribute(item);
                    // The whole tree is written out, not just the new node, so the file matches
                    // the tree after every addition.
                    PersistenceManager.Instance.PersistFavoriteData(favoritesRoot);
                    if (!String.IsNullOrEmpty(data.RepoId) && !String.IsNullOrEmpty(data.RepoURL))
                    {
                        ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, data.RepoURL);
                        
                        // The resolver refresh runs only when the repository found at the stored
                        // URL reports the same id that was stored with the favorite. When the ids
                        // differ, the new node is left as inserted.
                        if (repository != null && repository.RepositoryId != null && repository.RepositoryId.Equals(data.RepoId))
                        {
                            FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(data.TypeId, new List<TreeItem>{item});
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Matches on repository URL plus item id, so the same item id under a different URL is
        /// allowed. Children whose handle is not WrapperData, such as folders, are ignored. Shows
        /// an info dialog before returning true.
        /// </summary>
        private bool CheckAndWarnForDuplicate(TreeItem parent, WrapperData data)
        {
            foreach (TreeItem treeItem in parent)
            {
                WrapperData childData = treeItem.Handle as WrapperData;
                if (childData !=null && String.Equals(data.RepoURL, childData.RepoURL) && data.ItemId.Equals(childData.ItemId))
                {
                    MessageDialog.Info(null, FavoritesResources.PreventingDuplicates, FavoritesResources.PreventingDuplicatesMsg);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the new folder node. Returns null when favorites are inactive, when parent is
        /// null, or when a folder of that name already exists under parent. Unlike objects, folders
        /// are appended with Add rather than a sorted insert, and nothing is persisted here.
        /// </summary>
        internal FavoritesTreeViewItem AddFolderToFavoriteTree(String folderName, TreeItem parent)
        {
            FavoritesTreeViewItem item = null;
            if (favoritesRoot != null && parent != null)
            {
                if (CheckAndWarnForDuplicateFolder(parent, folderName))
                {
                    return null;
                }
                lock (favoritesRoot)
                {
                    item = new FavoritesTreeViewItem(folderName, TATreeItemType.FAVOURITES_FOLDER, TATreeItemUtil.GetIconUri(TATreeItemType.FAVOURITES_FOLDER, null), parent, null);
                    parent.Add(item);
                }
            }
            return item;
        }

        /// <summary>
        /// Uses exact, case-sensitive name matching among folder children only, so an object with
        /// the same name does not block the folder.
        /// </summary>
        private bool CheckAndWarnForDuplicateFolder(TreeItem parent, string folderName)
        {
            foreach (FavoritesTreeViewItem treeItem in parent)
            {
                if (treeItem.Type == TATreeItemType.FAVOURITES_FOLDER && folderName.Equals(treeItem.Name))
                {
                    MessageDialog.Info(null, FavoritesResources.PreventingDuplicates, FavoritesResources.DuplicateFolderMsg);
                    return true;
                }
            }
            return false;
        }

    }

}
