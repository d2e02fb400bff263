/*
 * Builds and opens a one-item context menu for a build definition folder node. The single item
 * runs the refresh command for the folder, with the tree view as its parameter. The menu is
 * attached to the TreeViewItem taken from the tree's Tag and opened directly.
 */
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.registry;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.build.menucontributions
{
    public class BuildDefinitonFolderMenuContribution : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {
            ContextMenu cm = new ContextMenu();

            // Whatever the variable name says, this item refreshes the definition folder.
            ContributedMenuItem openBuilder = new ContributedMenuItem();
            openBuilder.SnapsToDevicePixels = true;
            openBuilder.Command = BuildUICommands.RefreshBuildDefinitionFolder;
            openBuilder.CommandParameter = selectedTreeView;
            openBuilder.Header = BuildUIResources.Refresh_Menu;
            openBuilder.Icon = BuildImageCollection.GetImage("refresh.gif");
            openBuilder.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildsDefFolderCommandBinding());
            openBuilder.MenuGroup = MenuGroup.OBJECT_MODIFICATION;

            cm.Items.Add(openBuilder);

            // The tree's Tag must hold the clicked TreeViewItem. Otherwise the cast or the
            // following assignment throws.
            TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
            tvi.ContextMenu = cm;
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
        }
    }
}
