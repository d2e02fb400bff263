/*
 * Adds feed-specific behaviour to the team artifacts tree. Creating an instance subscribes two
 * handlers to the shared ProcessUIEventMediator default instance. When a context menu opens, the
 * selected tree item decides the menu: a FeedTreeItem gets the feed item menu, a FEEDS_ROOT item
 * gets the feed folder menu, and other items get no menu from this class. A double click passes
 * the selected item to VisualStudioFeedsHelper.OpenSelectedFeed, along with the sender when the
 * sender is an IFeedsToolWindowProvider.
 */
using com.ibm.team.feeds.menu;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.feeds.teamartifact
{
    public class FeedTeamArtifactMenuContributions
    {
        public FeedTeamArtifactMenuContributions()
        {
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += FeedContextMenuOpening;
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += FeedDoubleClicked;
        }

        private void FeedContextMenuOpening(object sender, ContextMenuEventArgs args)
        {
            TreeView treeView = (TreeView)args.Source;

            if (treeView != null)
            {
                TreeItem treeitem = treeView.SelectedItem as TreeItem;
                if (treeitem == null)
                {
                    // With no tree item selected, the context menu is left unchanged.
                    return;
                }
                lock (treeitem)
                {
                    if (treeitem is FeedTreeItem)
                    {
                        FeedItemContextMenu.CreateFeedItemContextMenu(sender, args, treeView);
                    }
                    else if (treeitem is TATreeItem)
                    {
                        // Only the FEEDS_ROOT type adds a menu; every other TATreeItem type falls
                        // through with nothing added.
                        switch (((TATreeItem)treeitem).Type)
                        {
                            case TATreeItemType.FEEDS_ROOT:
                                FeedFolderContextMenu.CreateFeedFolderContextMenu(args, treeView);
                                break;
                        }
                    }
                }
            }
        }

        private void FeedDoubleClicked(object sender, RoutedEventArgs e)
        {
            TreeItem treeItem = ((TreeView)e.Source).SelectedItem as TreeItem;

            IFeedsToolWindowProvider toolWindowProvider = null;
            if (sender is IFeedsToolWindowProvider)
            {
                toolWindowProvider = sender as IFeedsToolWindowProvider;
            }

            // This runs on every double click, including ones on items that are not feeds.
            VisualStudioFeedsHelper.OpenSelectedFeed(treeItem, toolWindowProvider);

            // The event is marked handled only for feed items, which stops its further routing;
            // other nodes keep their normal double-click handling.
            if (treeItem != null && treeItem is FeedTreeItem)
            {
                e.Handled = true;
            }
         }
    }
}
