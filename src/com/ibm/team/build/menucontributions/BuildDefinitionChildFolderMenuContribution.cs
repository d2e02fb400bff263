/*
 * Builds the context menu for a build folder node in the build tree, attaches it to the tree view
 * item and opens it at once. The menu has two items, move and refresh, and both receive the tree
 * view as their command parameter. Each item carries its own command binding, so the command runs
 * from this menu.
 */
using System.Windows.Controls;
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
	internal class BuildDefinitionChildFolderMenuContribution : IBuildItemContributions
	{
		public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle) {
			var menu = new ContextMenu();

			var actionMenuItemMove = new ContributedMenuItem {
				SnapsToDevicePixels = true,
				Command = BuildUICommands.MoveBuildFolder,
				CommandParameter = selectedTreeView,
				Header = BuildUIResources.MoveMenu,
				Icon = null
			};
			actionMenuItemMove.CommandBindings.Add(BuildUICommandHandlers.CreateMoveBuildFolderCommandBinding());
			actionMenuItemMove.MenuGroup = MenuGroup.Manage;
			menu.Items.Add(actionMenuItemMove);

            var refreshMenuItem = new ContributedMenuItem {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.RefreshBuildDefinitionChildFolder,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.Refresh_Menu,
                Icon = BuildImageCollection.GetImage("refresh.gif")
            };
            refreshMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildDefinitionChildFolderCommandBinding());
            refreshMenuItem.MenuGroup = MenuGroup.Manage;
            refreshMenuItem.Relevance = 10;
            menu.Items.Add(refreshMenuItem);

			// The tree view's Tag must hold the TreeViewItem that the menu attaches to. Any other
			// Tag type makes this cast throw.
			var tviResult = (TreeViewItem) selectedTreeView.Tag;
			tviResult.ContextMenu = menu;
			tviResult.ContextMenu.IsOpen = true;
			tviResult.ContextMenu.IsEnabled = true;
			// Marking the event handled stops the default context menu from opening over the one
			// just shown.
			e.Handled = true;
		}
	}
}
