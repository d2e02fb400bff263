/*
 * Handles the command that adds a feed subscription. It shows a modal dialog owned by the tree
 * view, and when the user confirms it fills in defaults, stores the new channel and refreshes it
 * right away.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.view;
using com.ibm.team.feeds.events;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.feeds.handlers
{
    class AddFeedSubscriptionHandler
    {
        private readonly TreeView parent;

        public AddFeedSubscriptionHandler(TreeView parent)
        {
            this.parent = parent;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.parent != null)
            {
                NewSubscriptionDialog feedDialog = new NewSubscriptionDialog(this.parent);

                WPFUtil.ShowModalDialog(feedDialog);

                // DialogResult is a nullable bool, so a cancelled or closed dialog (false or null)
                // adds nothing.
                if (feedDialog.DialogResult == true)
                {
                    Channel newFeed = feedDialog.GetNewSubscriptionFeed();
                    if (string.IsNullOrEmpty(newFeed.getUrl()))
                    {
                        newFeed.setUrl(FeedsResources.FeedDefaultProtocol);
                    }

                    if (string.IsNullOrEmpty(newFeed.getTitle()))
                    {
                        newFeed.setTitle(FeedsResources.FeedDefaultName);
                    }

                    // Empty URL and title have already fallen back to resource defaults; the
                    // channel is added first and then refreshed so its items are fetched straight
                    // after subscribing.
                    FeedHelper.AddFeed(newFeed);
                    FeedHelper.RefreshFeed(newFeed);
                }
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
