/*
 * Builds the right-click menu for a feed item in the feeds tree and opens it at once. Each entry
 * pairs a routed command with a binding from FeedsCommandHandler, added to that menu item's own
 * CommandBindings. Every entry therefore carries its own handler instance bound to the same tree
 * view. The menu is attached to the TreeViewItem stored in the tree's Tag, and the event is marked
 * handled.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.commands;
using com.ibm.team.feeds.view;
using com.ibm.team.feeds.wrappers;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.registry;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.feeds.handlers;

namespace com.ibm.team.feeds.menu
{
    class FeedItemContextMenu
    {
        /// <summary>
        /// Builds and opens the context menu for one feed item in the tree. No wrapper is passed
        /// along (the menu acts on the tree's selected item).
        /// </summary>
        internal static void CreateFeedItemContextMenu(object sender, ContextMenuEventArgs e, System.Windows.Controls.TreeView selectedTreeView)
        {
            FeedItemObjectWrapper fWrapper = null;

            FeedItemContextMenu.CreateContextMenu(sender, e, selectedTreeView, fWrapper);
        }

        private static void CreateContextMenu(object sender, ContextMenuEventArgs e, System.Windows.Controls.TreeView selectedTreeView, FeedItemObjectWrapper fWrapper)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            MenuItem menuItemOpen = new MenuItem();
            // CommandParameter is the tree view, but the handlers shown read the selection from
            // the tree they were constructed with, not from the parameter.
            menuItemOpen.Command = FeedsCommands.OpenFeed;
            menuItemOpen.Header = FeedsResources.Open_Feed_ContextMenu;
            menuItemOpen.CommandParameter = selectedTreeView;
            // Binding on the menu item itself lets the command find its handler by routing from
            // the item; the open entry also receives the sender so its handler can pick up a tool
            // window provider.
            menuItemOpen.CommandBindings.Add(FeedsCommandHandler.OpenFeedCommandBinding(sender, selectedTreeView));
            contextMenu.Items.Add(menuItemOpen);

            // The separator is tagged with the ACTIONS menu group and splits Open from the action
            // entries.
            contextMenu.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.ACTIONS));

            MenuItem menuItemMarkRead = new MenuItem();
            menuItemMarkRead.Command = FeedsCommands.MarkFeedRead;
            menuItemMarkRead.Header = FeedsResources.Mark_Read;
            menuItemMarkRead.CommandParameter = selectedTreeView;
            menuItemMarkRead.CommandBindings.Add(FeedsCommandHandler.MarkFeedReadCommandBinding(selectedTreeView));
            contextMenu.Items.Add(menuItemMarkRead);

            MenuItem menuItemDelete = new MenuItem();
            menuItemDelete.Command = FeedsCommands.DeleteFeed;
            menuItemDelete.Header = FeedsResources.Delete_Feed_ContextMenu;
            menuItemDelete.CommandParameter = selectedTreeView;
            menuItemDelete.CommandBindings.Add(FeedsCommandHandler.DeleteFeedCommandBinding(selectedTreeView));
            // Icons are looked up in FeedImagePool by file name; entries given no icon show none.
            menuItemDelete.Icon = FeedImagePool.GetIconImage("delete.gif");
            contextMenu.Items.Add(menuItemDelete);

            MenuItem menuItemRefresh = new MenuItem();
            menuItemRefresh.Command = FeedsCommands.RefreshFeed;
            menuItemRefresh.Header = FeedsResources.Title_Refresh;
            menuItemRefresh.CommandParameter = selectedTreeView;
            menuItemRefresh.CommandBindings.Add(FeedsCommandHandler.RefreshFeedCommandBinding(selectedTreeView));
            menuItemRefresh.Icon = FeedImagePool.GetIconImage("refresh.gif");
            contextMenu.Items.Add(menuItemRefresh);

            MenuItem menuItemProperties = new MenuItem();
            menuItemProperties.Command = FeedsCommands.OpenFeedProperties;
            menuItemProperties.Header = FeedsResources.PROPERTIES_ContextMenu;
            menuItemProperties.CommandParameter = selectedTreeView;
            menuItemProperties.CommandBindings.Add(FeedsCommandHandler.OpenFeedPropertiesCommandBinding(selectedTreeView));
            contextMenu.Items.Add(menuItemProperties);

            // Precondition: the tree's Tag must hold the TreeViewItem this menu is for; any other
            // non-null value makes this cast throw.
            TreeViewItem tItem = (TreeViewItem)selectedTreeView.Tag;
            tItem.ContextMenu = contextMenu;
            tItem.ContextMenu.IsOpen = true;
            tItem.ContextMenu.IsEnabled = true;
            // The menu is already open, so marking the event handled keeps WPF from processing
            // this context-menu event any further.
            e.Handled = true;
        }
    }
}
