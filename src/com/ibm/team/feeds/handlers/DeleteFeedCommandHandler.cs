/*
 * Deletes the feeds selected in a CustomTreeView after asking the user to confirm each one. The
 * command is enabled only when the tree's selected item is a feed.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.handlers
{
    public class DeleteFeedCommandHandler
    {
      
        private readonly CustomTreeView parent;

        public DeleteFeedCommandHandler(TreeView parent)
        {
            // A tree view of any other type leaves parent null, which disables the command and
            // makes Execute do nothing.
            this.parent = parent as CustomTreeView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.parent != null)
            {
                // Asks once per selected feed: with three feeds selected the user sees three
                // dialogs and may keep some of them.
                foreach (object selectedFeed in this.parent.GetSelectedItems())
                {
                    if (selectedFeed is TreeItem && selectedFeed is FeedTreeItem)
                    {
                        Channel feed = ((FeedTreeItem)selectedFeed).Handle as Channel;
                        string feedsDeleteQuestion = string.Format(FeedsResourceProvider.Delete_Feed_Dialog_Box_Msg, feed.getTitle());
                        // Confirm with user
                        if (MessageDialog.OkCancel(this.parent, FeedsResourceProvider.Delete_Feed, feedsDeleteQuestion, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                        {
                            // Only an OK answer deletes; Cancel is given to the dialog as its
                            // default result.
                            FeedHelper.DeleteFeed(feed);
                        }
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks only the primary SelectedItem, while Execute walks every selected item.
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
