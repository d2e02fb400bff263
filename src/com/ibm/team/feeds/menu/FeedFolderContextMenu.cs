/*
 * Builds a fresh three-item context menu each time the Feeds folder is right-clicked, and opens it
 * at once. Every item carries the tree view as its command parameter. Each item also has its own
 * command binding from FeedsCommandHandler, attached to the item itself, so its command runs for
 * that tree view without a window-level binding. The menu is attached to the TreeViewItem held in
 * the tree view's Tag when there is one, otherwise to the tree view.
 */
using System.Windows.Controls;
using com.ibm.team.feeds.commands;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.menu
{
    /// <summary>
    /// The context menu of the Feeds folder of the Team Artifacts tree: new subscription, new
    /// team subscription, refresh all feeds. Opened over the right-clicked node as the feed
    /// item menu is.
    /// </summary>
    class FeedFolderContextMenu
    {
        internal static void CreateFeedFolderContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem menuItemNew = new MenuItem();
            menuItemNew.Command = FeedsCommands.AddNewFeedSubscription;
            menuItemNew.Header = FeedsResources.AddFeedSubscription;
            menuItemNew.CommandParameter = selectedTreeView;
            // The binding sits on the menu item itself, so routing from the item finds a handler
            // while the menu is open.
            menuItemNew.CommandBindings.Add(FeedsCommandHandler.NewFeedSubscription(selectedTreeView));
            contextMenu.Items.Add(menuItemNew);

            MenuItem menuItemNewTeam = new MenuItem();
            menuItemNewTeam.Command = FeedsCommands.NewTeamEventSubscription;
            menuItemNewTeam.CommandParameter = selectedTreeView;
            menuItemNewTeam.CommandBindings.Add(FeedsCommandHandler.CreateNewTeamSubscriptionCommandBinding(selectedTreeView));
            contextMenu.Items.Add(menuItemNewTeam);

            contextMenu.Items.Add(new Separator());

            MenuItem menuItemRefresh = new MenuItem();
            menuItemRefresh.Command = FeedsCommands.RefreshFeedsFolder;
            menuItemRefresh.Header = FeedsResources.Title_Refresh;
            menuItemRefresh.CommandParameter = selectedTreeView;
            menuItemRefresh.CommandBindings.Add(FeedsCommandHandler.CreateRefreshCommandBinding(selectedTreeView));
            menuItemRefresh.Icon = FeedImagePool.GetIconImage("refresh.gif");
            contextMenu.Items.Add(menuItemRefresh);

            // Tag is read as the right-clicked node; a null Tag or any other type falls back to
            // the tree view.
            TreeViewItem tItem = selectedTreeView.Tag as TreeViewItem;
            if (tItem != null)
            {
                tItem.ContextMenu = contextMenu;
            }
            else
            {
                selectedTreeView.ContextMenu = contextMenu;
            }
            contextMenu.IsOpen = true;
            // Marks the event as done, because the menu was already opened by hand above.
            e.Handled = true;
        }
    }
}
