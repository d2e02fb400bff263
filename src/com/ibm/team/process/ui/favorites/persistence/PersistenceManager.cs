/*
 * Saves the favorites tree to an XML file in the preferences directory under the user's
 * application-data folder, and rebuilds the tree from that file. Saving converts the TATreeItem
 * hierarchy into a FavNodeInfo tree and serializes it. Loading deserializes that tree, turns each
 * node into a FavoritesTreeViewItem, sorts each level with FavNodeComparator and attaches it under
 * the given root, then passes a map of type id to object items to the resolver registry. One
 * lazily created instance is shared, and read or write failures are logged rather than thrown.
 */
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace com.ibm.team.process.ui.favorites.persistence
{
    internal class PersistenceManager
    {
        /// <summary>
        /// Guards only the lazy creation in Instance; reading and writing the file take no lock.
        /// </summary>
        private static object dataLock = new object();
        private static string prefFileName = "favorites_pref_list.xml";
        private static PersistenceManager instance = null;

        #region Constructor
        private PersistenceManager()
        { }

        /// <summary>
        /// Creates the preferences directory when it is missing, so the folder exists before either
        /// read or write opens the file.
        /// </summary>
        private static string GetPrefFilePath()
        {
            string toReturn = Path.Combine(
                  Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                  PreferencesPersistenceManager.GetAppPreferencesDir());

            if (!Directory.Exists(toReturn))
            {
                Directory.CreateDirectory(toReturn);
            }

            return Path.Combine(toReturn, prefFileName);
        }
       
        #endregion

        #region Access
        internal static PersistenceManager Instance
        {
            get
            {
                // The check and the creation both happen under the lock, so concurrent first calls
                // still end up with a single instance.
                lock (dataLock)
                {
                    if (instance == null)
                    {
                        instance = new PersistenceManager();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// The root becomes the top folder node named after root.Name, its children are converted
        /// recursively, and the whole file is then replaced with the result.
        /// </summary>
        internal void PersistFavoriteData(TATreeItem root)
        {
            FavNodeInfo favNode = new FavNodeInfo()
            {
                Name = root.Name,
                NodeType = FavNodeType.FOLDER
            };

            CreateInfoTree(root, favNode);
            WriteToFile(favNode);

        }

        /// <summary>
        /// Appends the loaded nodes to root without clearing it first. When the file is missing or
        /// unreadable, or root is null, nothing is added and the registry is not updated.
        /// </summary>
        internal void LoadFromFile(TATreeItem root)
        {
            FavNodeInfo favNode = ReadFromFile();
            IDictionary<string, List<TreeItem>> tmpMap = new Dictionary<string, List<TreeItem>>();

            if (favNode != null && root != null)
            {
                CreateTaTree(root, favNode, tmpMap);

                //update type-tree map
                FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(tmpMap);
            }
        }

        #endregion

        #region Tree Creation
        /// <summary>
        /// Builds one level at a time: each child is created, parented and, if it is a folder,
        /// filled recursively. The level is then sorted by SortAttribute and added to root in that
        /// order. A child whose node type yields no tree item is dropped together with its subtree.
        /// </summary>
        private void CreateTaTree(TreeItem root, FavNodeInfo favNode, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            if (root != null && favNode != null && favNode.Children != null)
            {
                List<FavoritesTreeViewItem> tmpTree = new List<FavoritesTreeViewItem>();

                foreach (FavNodeInfo childItem in favNode.Children)
                {
                    FavoritesTreeViewItem treeItem = CreateTreeNode(childItem, typeTreeMap);
                    if (treeItem != null)
                    {
                        tmpTree.Add(treeItem);
                        treeItem.Parent = root;

                        if (childItem.NodeType == FavNodeType.FOLDER)
                        {
                            CreateTaTree(treeItem, childItem, typeTreeMap);
                        }
                    }
                }

                //sort the tree
                tmpTree.Sort(new FavNodeComparator());

                //add to the root
                foreach (FavoritesTreeViewItem childNode in tmpTree)
                {
                    root.Add(childNode);
                }
            }
        }
       

        /// <summary>
        /// Object nodes become items backed by a WrapperData built from the stored attributes.
        /// Folder nodes get the standard folder icon and no handle. Any other node type returns
        /// null.
        /// </summary>
        private FavoritesTreeViewItem CreateTreeNode(FavNodeInfo item, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            if (item.NodeType == FavNodeType.OBJECT)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(item.RepositoryId);
                WrapperData data = new WrapperData()
                {
                    ItemId = item.ItemID,
                    Name = item.Name,
                    TypeId = item.DataType,
                    OwiningPA = item.OwningPA,
                    RepoId = item.RepositoryId
                };

                // A repository the client knows supplies its current URI; otherwise the URL saved
                // in the file is kept.
                data.RepoURL = repository != null ? repository.ConnectionInfo.RepositoryURI : item.RepoURL;
                data.IconUri = FavoritesObjectResolverRegistry.DefaultInstance.GetIconUri(data);
                // When the registry supplies no icon for the type, the constructor without an icon
                // argument is used.
                FavoritesTreeViewItem finalItem = data.IconUri != null ?
                     new FavoritesTreeViewItem(data.Name, TATreeItemType.FAVOURITES_OBJECT, data.IconUri, null, data) :
                     new FavoritesTreeViewItem(data.Name, TATreeItemType.FAVOURITES_OBJECT, null, data);

                AddToTypeMap(finalItem, data, typeTreeMap);
                return finalItem;
            }
            else if (item.NodeType == FavNodeType.FOLDER)
            {
                return new FavoritesTreeViewItem(item.Name, TATreeItemType.FAVOURITES_FOLDER, TATreeItemUtil.GetIconUri(TATreeItemType.FAVOURITES_FOLDER), null, null);
            }

            return null;
        }

        /// <summary>
        /// Groups object items by TypeId, but only for repositories that are currently logged in;
        /// items from unknown or logged-out repositories stay out of the map. The Contains check
        /// keeps an item from being listed twice under one type.
        /// </summary>
        private void AddToTypeMap(FavoritesTreeViewItem treeItem, WrapperData data, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            List<TreeItem> treeItemList = null;
            if (typeTreeMap != null && data != null && treeItem != null)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(data.RepoId);
                if (repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    if (!typeTreeMap.ContainsKey(data.TypeId))
                    {
                        typeTreeMap[data.TypeId] = new List<TreeItem>();
                    }

                    typeTreeMap.TryGetValue(data.TypeId, out treeItemList);
                    if (treeItemList != null && !treeItemList.Contains(treeItem))
                    {
                        treeItemList.Add(treeItem);
                    }
                }
            }
        }

        #endregion

        #region TA Tree to Info tree
        /// <summary>
        /// Only FavoritesTreeViewItem children are written, and only folders are descended into, so
        /// nothing under an object item is saved.
        /// </summary>
        private void CreateInfoTree(TreeItem root, FavNodeInfo favNode)
        {
            if (root != null && favNode != null)
            {
                foreach (TreeItem childItem in root)
                {
                    if (childItem is FavoritesTreeViewItem)
                    {
                        FavoritesTreeViewItem taItem = childItem as FavoritesTreeViewItem;
                        FavNodeInfo childNode = CreateInfoNode(taItem);
                        if (childNode != null)
                        {
                            favNode.AddChild(childNode);
                            if (taItem.Type == TATreeItemType.FAVOURITES_FOLDER)
                            {
                                CreateInfoTree(taItem, childNode);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Load/Save
        private FavNodeInfo ReadFromFile()
        {
            string filePath = GetPrefFilePath();
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            // When no file exists yet, this tries to migrate older preferences to this path, and
            // returns null if that also fails.
            if (!File.Exists(filePath) && !PreferencesPersistenceManager.MigratePreferences(filePath))
            {
                return null;
            }


            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FavNodeInfo));
                using (Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // Malformed XML makes Deserialize throw, which ends in the catch below with a
                    // null result, and the caller's tree is left unchanged.
                    FavNodeInfo rootNode = (FavNodeInfo)serializer.Deserialize(fileStream);
                    return rootNode;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error reading Favorite data");
                RTCTrace.Exception(e);
                return null;
            }
            
        }

        /// <summary>
        /// FileMode.Create replaces any existing file. An error is logged and not passed on, so
        /// PersistFavoriteData gives its caller no sign of failure.
        /// </summary>
        private void WriteToFile(FavNodeInfo favNodeRoot)
        {
            if(null != favNodeRoot)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(FavNodeInfo));
                    using (Stream fileStream = new FileStream(GetPrefFilePath(), FileMode.Create))
                    {
                        serializer.Serialize(fileStream, favNodeRoot);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error Saving Favorite data");
                    RTCTrace.Exception(e);
                }
            }
        }

        /// <summary>
        /// Any type other than FAVOURITES_FOLDER is saved as an object. Object details are copied
        /// only when the item's Handle is a WrapperData, and an empty TypeId or ItemId keeps the
        /// empty default from the FavNodeInfo constructor.
        /// </summary>
        private FavNodeInfo CreateInfoNode(FavoritesTreeViewItem treeNode)
        {
            FavNodeInfo item = new FavNodeInfo
            (){
                Name = treeNode.Name,
                NodeType = treeNode.Type == TATreeItemType.FAVOURITES_FOLDER ? FavNodeType.FOLDER: FavNodeType.OBJECT
            };

            WrapperData data = treeNode.Handle as WrapperData;

            if (item.NodeType == FavNodeType.OBJECT && data != null)
            {
                if (!string.IsNullOrEmpty(data.TypeId))
                {
                    item.DataType = data.TypeId;
                }

                if (!string.IsNullOrEmpty(data.ItemId))
                {
                    item.ItemID = data.ItemId;
                }

                if (!string.IsNullOrEmpty(data.ItemId))
                {
                    item.ItemID = data.ItemId;
                }

                item.RepoURL = data.RepoURL;
                // RepositoryId comes from looking up the saved URL among the client's
                // repositories; if none matches, it stays empty in the file.
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(data.RepoURL);
                if (repository != null)
                {
                    item.RepositoryId = repository.RepositoryId;
                }

                item.OwningPA = data.OwiningPA;
            }

            return item;
        }    
        #endregion                
    }
}
