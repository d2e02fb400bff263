/*
 * Opens the preferences dialog for the single feed selected in a CustomTreeView, passing the
 * command sender as a DependencyObject to the dialog launcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.view;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds.handlers
{
    public class OpenFeedPropertiesHandler
    {

        private readonly CustomTreeView parent;

        public OpenFeedPropertiesHandler(TreeView parent)
        {
            this.parent = parent as CustomTreeView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.parent != null ||  !(sender is DependencyObject))
            {
                // Only the primary selected item is read; CmdCanExecute enables the command only
                // when exactly one item is selected.
                TreeItem selectedItem = this.parent.SelectedItem as TreeItem;

                if (selectedItem != null && selectedItem is FeedTreeItem)
                {
                    Channel selectedFeed = ((FeedTreeItem)selectedItem).Handle as Channel;

                    if (selectedFeed != null)
                    {
                        // The sender becomes null here when it is not a DependencyObject.
                        FeedsPreferenceDialog.LaunchFeedPreferenceDialog(sender as DependencyObject, selectedFeed);
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.parent != null)
            {
                System.Collections.Generic.List<object> selectedItems = this.parent.GetSelectedItems();
                // Stricter than the other feed handlers: two selected feeds disable the command,
                // as does a single selected item that is not a feed.
                if (selectedItems.Count == 1 && selectedItems[0] is FeedTreeItem)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            else
            {
                e.CanExecute = false;
            }
        }
    }
}
