/*
 * Refreshes each feed selected in a CustomTreeView through FeedHelper.RefreshFeed, and is enabled
 * when the tree's primary selected item is a feed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds.handlers
{
    public class RefreshFeedItemHandler
    {
        private readonly CustomTreeView parent;

        public RefreshFeedItemHandler(TreeView parent)
        {
            this.parent = parent as CustomTreeView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.parent != null)
            {
				foreach (object selectedFeed in this.parent.GetSelectedItems())
				{
					if (selectedFeed is TreeItem && selectedFeed is FeedTreeItem)
                    {
                        // Every selected feed item is refreshed with its own call; items of other
                        // types are skipped.
                        FeedHelper.RefreshFeed(((FeedTreeItem)selectedFeed).Handle as Channel);
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.parent != null)
            {
                TreeItem selectedItem = this.parent.SelectedItem as TreeItem;
                // A null or non-feed selected item disables the command even if other selected
                // items are feeds.
                if (selectedItem != null && selectedItem is FeedTreeItem)
                {
                         e.CanExecute = true;
                }
                else
                {
                        e.CanExecute = false;
                }
            }
        }
    }
}
