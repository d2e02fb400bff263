/*
 * Builds and opens the context menu for the Streams folder node in a tree view. Unlike the
 * per-stream menus, it creates its items directly instead of passing a selection to
 * ContextMenuHelper. The menu has new-stream and new-folder commands, a separator, and a refresh
 * command. It is attached to the TreeViewItem that the tree view keeps in its Tag.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation;

using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.teamartifact.stream
{
    class StreamsContextMenu
    {
        //*********************************************************************
        //This method takes in eventargs for the 'Streams' folder.
        //It creates the context menu for the 'Streams' folder with
        //the new stream, new folder and refresh menu items.
        #region  Create Menu Items in  the context menu of 'Streams'
        internal static void CreateStreamsContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            // Create the context menu for the 'Streams' folder
            ContextMenu streamsContextMenu = new ContextMenu();
            // Gives UI automation a fixed identifier for finding this menu.
            AutomationProperties.SetAutomationId(streamsContextMenu, "RtcNetSCM_Stream(s)ContextMenu");

            ContributedMenuItem newStreamMenuItem = new ContributedMenuItem();

            newStreamMenuItem.Command = SCMUILibraryCommands.NewStream;
            newStreamMenuItem.Header = ScmUIResources.NEW_STREAM_MENU;
            newStreamMenuItem.CommandParameter = selectedTreeView;
            newStreamMenuItem.Icon = SCMImageCollection.GetImage("new_strm_pal16.gif");
            // Each item's command binding is attached to the item itself, so the command is
            // handled where it is raised.
            newStreamMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewStreamCommandBinding());
            AutomationProperties.SetAutomationId(newStreamMenuItem, "RtcNetSCM_newStreamMenu");

            streamsContextMenu.Items.Add(newStreamMenuItem);

            ContributedMenuItem container1MenuItem = new ContributedMenuItem();

            container1MenuItem.Command = SCMUILibraryCommands.NewContainer;
            container1MenuItem.Header = ScmUIResources.NEW_CONTAINER;
            container1MenuItem.CommandParameter = selectedTreeView;
            container1MenuItem.Icon = SCMImageCollection.GetImage("Folder_create_folder.gif");
            container1MenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewContainerCommandBinding());
            AutomationProperties.SetAutomationId(container1MenuItem, "RtcNetSCM_newFolderMenu");

            streamsContextMenu.Items.Add(container1MenuItem);

            // ========== Refresh Menu Group Items ==========
            streamsContextMenu.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.LOWEST_LEVEL));

            ContributedMenuItem refreshStreamsMenuItem = new ContributedMenuItem();

            refreshStreamsMenuItem.Command = SCMUILibraryCommands.RefreshStreams;
            refreshStreamsMenuItem.CommandParameter = selectedTreeView;
            refreshStreamsMenuItem.Header = ScmUIResources.REFRESH_MENU;
            refreshStreamsMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshStreamsCommandBinding());
            refreshStreamsMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            AutomationProperties.SetAutomationId(refreshStreamsMenuItem, "RtcNetSCM_refreshStreamsMenu");

            streamsContextMenu.Items.Add(refreshStreamsMenuItem);

            // Set the TreeView's context menu, make it visible, and mark
            // that event as handled
            TreeViewItem streamsContextMenuHolder = (TreeViewItem)selectedTreeView.Tag;

            
            // The tree view's Tag must hold a TreeViewItem. Any other object makes the cast above
            // throw, and a null Tag fails on this assignment.
            streamsContextMenuHolder.ContextMenu = streamsContextMenu;
            // The menu is opened only after it is attached to the holder, so it shows on the
            // Streams node.
            streamsContextMenuHolder.ContextMenu.IsOpen = true;
            streamsContextMenuHolder.ContextMenu.IsEnabled = true;
          
            // Marking the routed event handled stops it from bubbling to ancestor elements and
            // opening another context menu.
            e.Handled = true;
        }
        #endregion
    }

}
