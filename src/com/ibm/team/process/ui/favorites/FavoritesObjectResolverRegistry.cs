/*
 * Maps type ids to IFavoriteObjectResolver implementations and sends each favorite-item request to
 * the resolver registered for the item's TypeId. The requests cover icon lookup, wrapper and drag
 * objects, double-click handling and refreshing tree nodes. The registry also walks the favorites
 * tree held by FavoritesDataManager, recursing into folders, to group object nodes into a map from
 * type id to node list. That map is then passed to the matching resolvers. Every call into a
 * resolver sits inside a catch that traces the exception, so a failing resolver yields null or no
 * action. A type with no registered resolver gets no action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.ui.dragdrop;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.process.ui.favorites
{
    /// <summary>
    /// Registration Point for Favorites Resolvers
    /// </summary>
    public class FavoritesObjectResolverRegistry
    {
        /// <summary>
        /// Created lazily by DefaultInstance.
        /// </summary>
        private static FavoritesObjectResolverRegistry instance;
        /// <summary>
        /// Keyed by type id; the TypeId of each WrapperData selects its resolver.
        /// </summary>
        private IDictionary<String, IFavoriteObjectResolver> resolvers;
        public static FavoritesObjectResolverRegistry DefaultInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FavoritesObjectResolverRegistry();
                }
                return instance;
            }
        }

        private FavoritesObjectResolverRegistry()
        {
            resolvers = new Dictionary<String, IFavoriteObjectResolver>();
        }

        /// <summary>
        /// Register Contribution
        /// </summary>
        /// <param name="key">ContributionId</param> <param name="listener">FavoriteObjectResolver Implementor</param>
        public void Register(String key, IFavoriteObjectResolver listener)
        {
            // Empty keys and null resolvers are ignored. Registering an existing key replaces the
            // earlier resolver.
            if (!String.IsNullOrEmpty(key) && listener != null)
            {
                resolvers[key] = listener;
            }
        }

        public void Unregister(String key)
        {
            // Keys that are not registered are ignored.
            if (resolvers.ContainsKey(key))
            {
                resolvers.Remove(key);
            }
        }

        /// <summary>
        /// Asks the resolver only when the data has no icon yet, and writes the answer back into
        /// wrapperData. Returns whatever IconUri holds afterwards, so a stored icon takes
        /// precedence. If the resolver throws, the icon stays null.
        /// </summary>
        internal System.Uri GetIconUri(WrapperData wrapperData)
        {
            try
            {
                if (wrapperData.IconUri == null && !String.IsNullOrEmpty(wrapperData.TypeId) && resolvers.ContainsKey(wrapperData.TypeId))
                {
                    wrapperData.IconUri= resolvers[wrapperData.TypeId].GetIconUri(wrapperData);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            return wrapperData.IconUri;
        }

        internal Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            Wrapper wrapper = null;
            try
            {
                // Needs both a repository known for the item's URL and a resolver for its type;
                // otherwise the result is null.
                if (wrapperData != null && !String.IsNullOrEmpty(wrapperData.TypeId) && TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapperData.RepoURL) != null && resolvers.ContainsKey(wrapperData.TypeId))
                {
                    wrapper = resolvers[wrapperData.TypeId].GetWrapperObject(wrapperData);
                    if (wrapper != null)
                    {
                        // Sets the view hint to OPEN_SERVICE on every wrapper returned from here.
                        wrapper.ViewHint = WrapperViewContext.OPEN_SERVICE;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            return wrapper;
        }

        internal RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            RTCDragObject dragObject = null;
            try
            {
                // Same conditions as GetWrapperObject; the resolver's drag object is returned
                // unchanged.
                if (wrapperData != null && !String.IsNullOrEmpty(wrapperData.TypeId) && TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapperData.RepoURL) != null && resolvers.ContainsKey(wrapperData.TypeId))
                {
                    dragObject = resolvers[wrapperData.TypeId].GetDragObject(wrapperData);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            return dragObject;
        }

        /// <summary>
        /// Acts only when the repository found for the stored URL reports the stored repository id.
        /// Before the resolver runs, RepoURL is overwritten with the connection's own URI, so the
        /// resolver sees the repository's form of the URL. A mismatch or a missing connection is
        /// written to the trace as a warning and not shown to the user.
        /// </summary>
        public void ExecuteDblClickAcction(WrapperData wrapperData, DependencyObject source)
        {
            try
            {
                if (wrapperData != null && !string.IsNullOrEmpty(wrapperData.TypeId) && resolvers.ContainsKey(wrapperData.TypeId))
                {
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(source, wrapperData.RepoURL);
                    if (repository != null && repository.RepositoryId != null && repository.RepositoryId.Equals(wrapperData.RepoId))
                    {
                        wrapperData.RepoURL = repository.ConnectionInfo.RepositoryURI;                                          
                        resolvers[wrapperData.TypeId].ExecuteDblClickAction(wrapperData);
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Error opening Favorite Item {0}", wrapperData.Name));
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Passes each list to the resolver for its key; keys with no registered resolver are
        /// skipped.
        /// </summary>
        public void UpdateTreeItems(IDictionary<String, List<TreeItem>> typeTreeMap)
        {
            try
            {
                if (typeTreeMap != null)
                {
                    foreach (String typeId in typeTreeMap.Keys)
                    {
                        if (resolvers.ContainsKey(typeId))
                        {
                            List<TreeItem> treeList = typeTreeMap[typeId];
                            UpdateTreeItems(typeId, treeList);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Null lists, empty type ids and unregistered types are ignored.
        /// </summary>
        public void UpdateTreeItems(String typeId, List<TreeItem> treeList)
        {
            try
            {
                if (treeList != null && !string.IsNullOrEmpty(typeId) && resolvers.ContainsKey(typeId))
                {
                    resolvers[typeId].UpdateTreeItems(treeList);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Saves the tree again from the root currently held by FavoritesDataManager.
        /// </summary>
        public void WorkspaceRenamed()
        {
            PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
        }

        /// <summary>
        /// Collects the object nodes stored for this repository id across all folders, grouped by
        /// type, and lets each type's resolver refresh them.
        /// </summary>
        public void UpdateTreeItemsForRepository(ITeamRepository repository)
        {
            if (repository != null)
            {
                IDictionary<String, List<TreeItem>> typeTreeMap = new Dictionary<String, List<TreeItem>>();
                GetTreeItemsMapForRepositpry(repository.RepositoryId, FavoritesDataManager.Instance.GetRootTreeItem(), typeTreeMap);
                UpdateTreeItems(typeTreeMap);
            }
        }


        /// <summary>
        /// Depth-first over the root's children. Object nodes whose RepoId matches go into the map,
        /// folders are searched recursively, and children that are not FavoritesTreeViewItem are
        /// skipped.
        /// </summary>
        private void GetTreeItemsMapForRepositpry(String repositoryId, TreeItem root, IDictionary<String, List<TreeItem>> typeTreeMap)
        {
            if (root != null)
            {
                foreach (TreeItem childitem in root)
                {
                    if (childitem is FavoritesTreeViewItem)
                    {
                        FavoritesTreeViewItem item = childitem as FavoritesTreeViewItem;
                        if (item.Type == TATreeItemType.FAVOURITES_OBJECT)
                        {
                            WrapperData wrapperData = item.Handle as WrapperData;
                            if (wrapperData != null)
                            {
                                if (repositoryId.Equals(wrapperData.RepoId))
                                { 
                                    AddToMap(childitem, wrapperData, typeTreeMap);
                                }
                            }
                        }
                        else if (item.Type == TATreeItemType.FAVOURITES_FOLDER)
                        {
                            GetTreeItemsMapForRepositpry(repositoryId, childitem, typeTreeMap);
                        }
                      
                    }
                    
                }

            }
        }

        /// <summary>
        /// When checkRepository is set, only items whose repository is connected are kept. The
        /// repository must be known by id, otherwise the item is skipped.
        /// </summary>
        public void GetChildItems(TreeItem root, IDictionary<String, List<TreeItem>> typeTreeMap, bool checkRepository)
        {
            if (root != null)
            {
                foreach (TreeItem childitem in root)
                {
                    if (childitem is FavoritesTreeViewItem)
                    {
                        FavoritesTreeViewItem item = childitem as FavoritesTreeViewItem;
                        if (item.Type == TATreeItemType.FAVOURITES_OBJECT)
                        {
                            WrapperData wrapperData = item.Handle as WrapperData;
                            if (wrapperData != null)
                            {
                                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(wrapperData.RepoId);
                                // With the flag set, an object whose repository id is unknown or
                                // whose repository is not in the CONNECTED state is left out of
                                // the map. Without the flag, every object node with WrapperData is
                                // added.
                                if (checkRepository)
                                {
                                    if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                                    {
                                        AddToMap(childitem, wrapperData, typeTreeMap);
                                    }
                                }
                                else
                                {
                                    AddToMap(childitem, wrapperData, typeTreeMap);
                                }
                            }

                        }
                        else if (item.Type == TATreeItemType.FAVOURITES_FOLDER)
                        {
                            // Folders are searched recursively with the same flag.
                            GetChildItems(childitem, typeTreeMap, checkRepository);
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Walks the whole tree without the connection check and returns the nodes of the given
        /// type. Returns null rather than an empty list when there are none.
        /// </summary>
        public List<TreeItem> GetFavoriteNodesOfType(String typeid)
        {
            IDictionary<String, List<TreeItem>> typeTreeMap = new Dictionary<String, List<TreeItem>>();
            GetChildItems(FavoritesDataManager.Instance.GetRootTreeItem(), typeTreeMap, false);
            if (!typeTreeMap.ContainsKey(typeid))
            {
                return null;
            }
            return typeTreeMap[typeid];
        }

        /// <summary>
        /// Creates the list for a type on first use and skips a node that is already in it. For
        /// example, object nodes n1 and n2 of type A and n3 of type B give A→[n1, n2] and B→[n3],
        /// and adding n1 again leaves A unchanged.
        /// </summary>
        private void AddToMap(TreeItem treeItem, WrapperData data, IDictionary<String, List<TreeItem>> typeTreeMap)
        {
            if (treeItem != null && data != null && typeTreeMap != null)
            {
                List<TreeItem> list = null;
                if (!typeTreeMap.ContainsKey(data.TypeId))
                {
                    typeTreeMap[data.TypeId] = new List<TreeItem>();
                }
                typeTreeMap.TryGetValue(data.TypeId, out list);
                if (list != null && !list.Contains(treeItem))
                {
                    list.Add(treeItem);
                }
            }
        }

    }
}
