/*
 * Connects the favorites feature to the team artifacts view. The constructor registers an "add to
 * favorites" context menu for wrapper items and subscribes handlers to the view's load, context
 * menu, double-click and drag events and to repository login. Tree loading rebuilds the favorites
 * root through FavoritesDataManager. Double-click, drag and login refresh are passed to
 * FavoritesObjectResolverRegistry, which picks a resolver by the item's type id. The handlers work
 * only after this object has been constructed, because that is when they get subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.ibm.team.process.ui.events;
using com.ibm.team.foundation.ui.events;
using System.Windows;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.process.ui.favorites.menucontributions;
using System.Windows.Controls;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.favorites.menu;
using com.ibm.team.repository.client.internalimpl;


namespace com.ibm.team.process.ui.favorites
{
    /// <summary>
    /// Wires favorites into the team artifacts view: the context menu, loading, double-click, drag,
    /// and refresh on repository login.
    /// </summary>
    public class FavoritesTeamArtifactsContributions
    {
        private object dataLock = new object();

        /// <summary>
        /// Each construction adds another set of handlers with +=, so two instances would make
        /// every event run its handler twice.
        /// </summary>
        public FavoritesTeamArtifactsContributions()
        {
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(Wrapper), new AddToFavoritesContextMenu());
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsLoaded += TeamArtifacts_Loaded;
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += TeamArtifacts_ContextMenuOpening;
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += FavrotitesNodes_DoubleOrEnterClicked;
            ProcessUIEventMediator.DefaultInstance.OnDragTreeViewItem += FavoritesNode_OnDragTreeViewItem;
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += RepositoryLoggedIn;
        }
        private void FavoritesNode_OnDragTreeViewItem(object sender,MouseEventArgs e)
        {
            try
            {
                // Drags from any source other than a CustomTreeView are ignored here and left for
                // other handlers.
                CustomTreeView treeView = e.Source as CustomTreeView;
                if (treeView == null)
                {
                    return;
                }
                List<Object> selectedItemList = treeView.GetSelectedItems();
                CreateDragObjects(treeView, selectedItemList, e);
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning with only its message, and no drag starts.
                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :DefaultInstance_OnDragTreeViewItem " + ex.Message);
            }
        }

        /// <summary>
        /// The payload is a single object for one selection and an array for several. Plain text
        /// holding the descriptions is added for drop targets that accept text.
        /// </summary>
        private void CreateDragObjects(CustomTreeView selectedTreeView, List<Object> selectedItemList, MouseEventArgs e)
        {
            if (selectedItemList != null)
            {

                StringBuilder dragDescription = new StringBuilder();
                List<RTCDragObject> dragObjects;
                // Nothing is dragged unless every selected favorite produced a drag object.
                if (GetDragObjects(selectedItemList, out dragObjects))
                {
                    DataObject dragdrobject = new DataObject();
                    // For example, a single selected item stores one RTCDragObject under this
                    // format, while a folder holding three connected items stores an array of
                    // three.
                    if (dragObjects.Count == 1)
                    {
                        dragdrobject.SetData("RTCDragDataFormat", dragObjects[0]);
                    }
                    else
                    {
                        dragdrobject.SetData("RTCDragDataFormat", dragObjects.ToArray());
                    }
                    // Each description goes on its own line of the text payload.
                    foreach (RTCDragObject obj in dragObjects)
                    {
                        dragDescription.AppendLine(obj.Description);
                    }
                    if (!String.IsNullOrEmpty(dragDescription.ToString()))
                    {
                        dragdrobject.SetData(DataFormats.Text, dragDescription.ToString());
                    }

                    // Marked handled before the blocking drag call so the tree doesn't also
                    // process the mouse move.
                    e.Handled = true;
                    DragDrop.DoDragDrop(selectedTreeView, dragdrobject, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// All or nothing: if any selected node, or any item inside a selected folder, yields no
        /// drag object, or the node is of another kind, no drag starts.
        /// </summary>
        private bool GetDragObjects(List<Object> selectedItemList, out List<RTCDragObject> dragObjects)
        {
            // The list is created before any check so the out parameter is assigned even on the
            // early false returns.
            dragObjects = new List<RTCDragObject>();
            if (selectedItemList != null)
            {
                // OfType drops selected nodes that aren't favorites. In a mixed selection those
                // nodes are left out rather than blocking the drag.
                foreach (FavoritesTreeViewItem item in selectedItemList.OfType<FavoritesTreeViewItem>())
                {
                    TATreeItemType type = item.Type;
                    switch (type)
                    {
                        case TATreeItemType.FAVOURITES_FOLDER:
                            Dictionary<String, List<TreeItem>> childGrps = new Dictionary<String, List<TreeItem>>();
                            // Passing true keeps only items whose repository is connected. A
                            // folder holding two items, one in a disconnected repository, yields
                            // one drag object instead of failing.
                            FavoritesObjectResolverRegistry.DefaultInstance.GetChildItems(item, childGrps, true);
                            // The projection is lazy, so GetDragObject runs as the loop below
                            // enumerates, and the first null stops the work for the rest of the
                            // items.
                            var objs = childGrps.SelectMany(pair => pair.Value).Select((treeItem) =>
                            {
                                return (FavoritesObjectResolverRegistry.DefaultInstance.GetDragObject(treeItem.Handle as WrapperData));
                            });
                            foreach (RTCDragObject obj in objs)
                            {
                                if (obj == null)
                                {
                                    return false;
                                }
                                dragObjects.Add(obj);
                            }
                            break;
                        case TATreeItemType.FAVOURITES_OBJECT:
                            RTCDragObject robj = FavoritesObjectResolverRegistry.DefaultInstance.GetDragObject(item.Handle as WrapperData);
                            if (robj == null)
                            {
                                return false;
                            }
                            dragObjects.Add(robj);
                            break;
                        default:
                            // The favorites root and any other node type end the drag attempt.
                            return false;
                    }
                }
            }
            // A selection made up only of empty folders, or of folders whose repositories are all
            // disconnected, collects nothing and so returns false.
            return dragObjects.Count > 0;
        }

        private void TeamArtifacts_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The direct cast requires the event source to be a CustomTreeView.
            CustomTreeView treeView = (CustomTreeView)e.Source;
            List<Object> selectItems = treeView.GetSelectedItems();
            // Favorites menus apply only to a single selected node; other selections fall through
            // to the default menus.
            if (selectItems.Count != 1)
            {
                return;
            }
            Object selectedItem = selectItems[0];

            // The favorites root is created with the FAVOURITES_ROOT type, which is how it is
            // recognized here.
            if (selectedItem is TATreeItem && ((TATreeItem)selectedItem).Type == TATreeItemType.FAVOURITES_ROOT)
            {
                FavoritesMenuContributions.AddFavoritesRootMenuItems(e, treeView);
                e.Handled = true;
            }
            else if (selectedItem is FavoritesTreeViewItem)
            {
                // A FavoritesTreeViewItem of any other type matches no case and leaves the event
                // unhandled for the default menus.
                switch ((selectedItem as FavoritesTreeViewItem).Type)
                {
                    case TATreeItemType.FAVOURITES_FOLDER:
                        FavoritesMenuContributions.AddFavoritesFolderMenuItems(e, treeView);
                        e.Handled = true;
                        break;
                    case TATreeItemType.FAVOURITES_OBJECT:
                        FavoritesMenuContributions.AddFavoritesItemMenuItems(e, treeView);
                        e.Handled = true;
                        break;
                }
            }
        }

       

        private void FavrotitesNodes_DoubleOrEnterClicked(object sender, MouseButtonEventArgs e)
        {
            // Only the tree's single SelectedItem is used, even when several nodes are selected.
            TreeView sourceTreeView = (TreeView)e.Source;
            FavoritesTreeViewItem selectedItem = sourceTreeView.SelectedItem as FavoritesTreeViewItem;
            // Folders are created with a null handle, so double-clicking a folder does nothing
            // here.
            if (selectedItem == null || !(selectedItem.Handle is WrapperData))
            {
                return;
            }
            WrapperData data = selectedItem.Handle as WrapperData;
            // The registry opens the item only after the repository connection is validated and
            // its id matches the stored id.
            FavoritesObjectResolverRegistry.DefaultInstance.ExecuteDblClickAcction(data, sourceTreeView);
        }

        private void TeamArtifacts_Loaded(object sender, TreeLoadedEventArgs e)
        {
            // Every load passes true, so the favorites root is replaced and refilled from the
            // saved file each time the tree loads.
            FavoritesDataManager.Instance.UpdateFavoritesNodeInTAN(true, e.items);
        }


        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            try
            {
                // Looks the repository up again by URI so the client's registered instance is the
                // one used.
                String uri = e.repository.ConnectionInfo.RepositoryURI;
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(uri);
                // A null repo, when the client has no repository for that URI, is ignored by
                // UpdateTreeItemsForRepository.
                FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItemsForRepository(repo);
            }
            catch (Exception ex)
            {
                // Failures here, such as missing connection info, are logged as errors so a failed
                // refresh doesn't break the login.
                RTCTrace.Msg(TraceLevel.Error, "FavoritesTeamArtifactsContributions:RepositoryLoggedIn " + ex.Message);
            }
        }
       
    }
}
