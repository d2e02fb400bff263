/*
 * Opens the feeds selected in a CustomTreeView, passing along the tool window provider taken from
 * the object that built the binding.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds.handlers
{
    class OpenFeedCommandHandler
    {
        private CustomTreeView parent;

        private IFeedsToolWindowProvider provider;

        public OpenFeedCommandHandler(object sender, TreeView parent)
        {
            this.parent = parent as CustomTreeView;
            // The provider stays null when the sender is not an IFeedsToolWindowProvider, and that
            // null is still handed to OpenSelectedFeed.
            if (sender is IFeedsToolWindowProvider)
            {               
                this.provider = sender as IFeedsToolWindowProvider;
            }
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.parent != null)
            {
                // Each selected feed item is opened in turn; items of other types are skipped.
                foreach (object selectedFeed in this.parent.GetSelectedItems())
                {
                    if (selectedFeed is TreeItem && selectedFeed is FeedTreeItem)
                    {
                         VisualStudioFeedsHelper.OpenSelectedFeed(selectedFeed as TreeItem, provider);
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as the other feed handlers: a CustomTreeView whose primary selected item
            // is a FeedTreeItem.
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
