/*
 * Marks all news items of each selected feed as read. Like the other tree handlers, it needs a
 * CustomTreeView and is enabled only when the tree's selected item is a feed.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.foundation.ui;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.process.client;
using com.ibm.team.repository.client;

namespace com.ibm.team.feeds.handlers
{
    public class MarkFeedReadCommandHandler
    {
        private readonly CustomTreeView parent;

        public MarkFeedReadCommandHandler(TreeView parent)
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
                        // Iterates GetSelectedItems, so a multi-selection marks every selected
                        // feed while items that are not FeedTreeItems are skipped.
                        FeedHelper.MarkAllNewsRead(((TreeItem)selectedFeed).Handle as Channel);
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enablement looks only at SelectedItem, so a multi-selection is judged by that one
            // item.
            if (this.parent != null && this.parent.SelectedItem is TreeItem && this.parent.SelectedItem is FeedTreeItem)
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
