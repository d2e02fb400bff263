/*
 * Refreshes the whole feeds folder through FeedHelper, whatever the tree's selection, and is
 * always enabled.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.feeds.handlers
{
    class RefreshFeedsFolderHandler
    {
        private TreeView parent;

        public RefreshFeedsFolderHandler(TreeView parent)
        {
            this.parent = parent;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
			FeedHelper.RefreshFeedsFolder();
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
			e.CanExecute = true;
        }
    }
}
