/*
 * Builds and opens a one-item context menu for a builds folder node. The single item is a refresh
 * command whose parameter is the tree view, bound through its own command binding. The menu is
 * attached to the TreeViewItem stored in the tree's Tag and opened directly.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;

using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.build.menucontributions
{
    public class BuildsFolderMenuContributions : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {
            ContextMenu cm = new ContextMenu();

            ContributedMenuItem refreshBuildFolder = new ContributedMenuItem();
            refreshBuildFolder.SnapsToDevicePixels = true;
            refreshBuildFolder.Command = BuildUICommands.RefreshBuildsFolder;
            refreshBuildFolder.CommandParameter = selectedTreeView;
            refreshBuildFolder.Header = BuildUIResources.Refresh_Menu;
            refreshBuildFolder.Icon = BuildImageCollection.GetImage("refresh.gif");
            // The binding is added to the item itself, so executing the routed command from this
            // item reaches the folder refresh handler.
            refreshBuildFolder.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildsFolderCommandBinding());
            refreshBuildFolder.MenuGroup = MenuGroup.OBJECT_MODIFICATION;

            cm.Items.Add(refreshBuildFolder);

            // The tree's Tag must hold a TreeViewItem. Any other value throws here or on the next
            // line.
            TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
            tvi.ContextMenu = cm;
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
        }
    }
}
