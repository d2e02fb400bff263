/*
 * Runs a dialog in which the user picks a favorites folder as the destination and can create new
 * folders. It shows a separate tree of TreeItem wrappers that mirror the folders under
 * FavoritesDataManager's root. Each wrapper's Handle points at its model node, and the display
 * root's Handle points at the model root itself. Selecting a node stores that model node in
 * DestinationFolder and enables the buttons. A new folder is added to the model first and only
 * then shown in the display tree.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.process.ui.internalimpl;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.favorites.ui
{
    /// <summary>
    /// Interaction logic for AddToFavoritesDialog.xaml
    /// </summary>
    public partial class AddToFavoritesDialog : RTCDialog
    {
        private TreeItem favoritesRoot;
        public TreeItem DestinationFolder {get; set;}

        /// <summary>
        /// Serves as DataContext and holds only the display root, so the tree view binds to a
        /// single top node.
        /// </summary>
        readonly WorkerThreadObservableCollection<TreeItem> rootItems;

        public AddToFavoritesDialog()
        {
            InitializeComponent();
            this.DestinationFolder = null;
            
            rootItems = new WorkerThreadObservableCollection<TreeItem>();
            DataContext = rootItems;
            
            // Because this Handle is the model root, choosing the top node makes the root itself
            // the destination.
            favoritesRoot = new TreeItem(FavoritesResources.FavoritesRoot, TATreeItemUtil.GetIconUri(TATreeItemType.FAVOURITES_ROOT), null, FavoritesDataManager.Instance.GetRootTreeItem());
            rootItems.Add(favoritesRoot);
            CreateFolderTree(favoritesRoot);

            ButtonPanel.SetActionHandler(this);
            // The action and new-folder buttons stay disabled until OnItemSelected sees a
            // selection.
            ButtonPanel.EnableActionButton = false;
            ButtonPanel.EnableCancelButton = true;

            this.newFolderBtn.IsEnabled = false;
        }

        /// <summary>
        /// The passed item only receives the folders; the model root is fetched again here rather
        /// than read from the display item's Handle.
        /// </summary>
        private void CreateFolderTree(TreeItem treeItem)
        {
            TATreeItem rootItem = FavoritesDataManager.Instance.GetRootTreeItem();
            if (rootItem != null)
            {
                foreach (TreeItem childRoot in rootItem)
                {
                    AddFolder(treeItem, childRoot as FavoritesTreeViewItem);
                }
            }
        }

        /// <summary>
        /// Mirrors folder nodes only: an object, or a child that is not a FavoritesTreeViewItem,
        /// fails the check and is skipped along with its subtree.
        /// </summary>
        private void AddFolder(TreeItem treeItem, FavoritesTreeViewItem folderNode)
        {
            if (treeItem != null && folderNode != null && folderNode.Type == TATreeItemType.FAVOURITES_FOLDER)
            {
                TreeItem childNode = new TreeItem(folderNode.Name, TATreeItemUtil.GetIconUri(TATreeItemType.FAVOURITES_FOLDER), treeItem, folderNode);
                treeItem.Add(childNode);

                foreach (TreeItem childItem in folderNode)
                {
                    AddFolder(childNode, childItem as FavoritesTreeViewItem);
                }
            }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            //if tree has been clicked without a folder selection, we cannot create new folder
            TreeView_DestinationsFolders.Tag = e.OriginalSource;

            TreeItem treeItem = (TreeItem)TreeView_DestinationsFolders.SelectedItem;
            if(treeItem != null)
            {
                DestinationFolder= treeItem.Handle as TreeItem;
                ButtonPanel.EnableActionButton = true;
                this.newFolderBtn.IsEnabled = true;
            }
        }

        private void NewFolderBtn_OnClick(object sender, RoutedEventArgs e)
        {
            TreeItem selectedItem = (TreeItem)TreeView_DestinationsFolders.SelectedItem;
            // The name prompt appears only when the selected wrapper carries a model node, and a
            // cancelled or empty name creates nothing.
            if (selectedItem != null && (selectedItem.Handle is TreeItem))
            {
                string newFolderName = FavoritesUtil.GetNewFolderName(this);
                if (!string.IsNullOrEmpty(newFolderName))
                {
                    // The model is changed first; when this returns null, the display tree is left
                    // unchanged.
                    FavoritesTreeViewItem addedToModel = FavoritesDataManager.Instance.AddFolderToFavoriteTree(newFolderName, selectedItem.Handle as TreeItem);
                    if(addedToModel != null)
                    {
                        TreeItem newNode = new TreeItem(newFolderName, TATreeItemUtil.GetIconUri(TATreeItemType.FAVOURITES_FOLDER), selectedItem, addedToModel);
                        selectedItem.Add(newNode);
                        TreeViewItem selectedTreeViewItem = CustomTreeView.ContainerFromItem(TreeView_DestinationsFolders, selectedItem);
                        if (selectedTreeViewItem != null)
                        {
                            //highlight the new node only when it is generated -- in sync
                            selectedTreeViewItem.ItemContainerGenerator.StatusChanged += (sender1, e1) =>
                            {
                                ItemContainerGeneratorStatusChanged(newNode);
                            };


                            selectedTreeViewItem.IsExpanded = true;
                        }
                    }
                   
                }
            }
        }

        /// <summary>
        /// Status changes can fire before the new node's container can be found, and the null check
        /// skips those calls.
        /// </summary>
        private void ItemContainerGeneratorStatusChanged(TreeItem newNode)
        {
            if (null != newNode)
            {
                TreeViewItem newTreeViewItem = CustomTreeView.ContainerFromItem(TreeView_DestinationsFolders, newNode);
                
                if (null != newTreeViewItem)
                {
                    //bring tree item on top
                    newTreeViewItem.BringIntoView();
                    newTreeViewItem.Focus();                    
                }
            }       
        }
        
    }
}
