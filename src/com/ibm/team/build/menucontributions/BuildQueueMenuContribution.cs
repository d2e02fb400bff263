/*
 * Builds a one-item context menu for a build queue node and opens it at once on the clicked tree
 * item; the item runs the show-build-queue command with the tree view as its parameter.
 */
using System;
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.build.client.wrappers;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
	internal class BuildQueueMenuContribution :IBuildItemContributions
	{

		public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, Object handle) {
			var menu = new ContextMenu();

			// The tree view, not the queue node, is the command parameter, so the command handler
			// must find the node from the tree view.
			var addMenuItem = new ContributedMenuItem {
				SnapsToDevicePixels = true,
				Command = BuildUICommands.ShowBuildQueue,
				CommandParameter = selectedTreeView,
				Header = BuildUIResources.ShowBuildQueue_Menu,
				MenuGroup = MenuGroup.TOP_LEVEL
			};


			addMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildQueueCommandBinding());

			menu.Items.Add(addMenuItem);

			// Unlike the folder menu, the event is not marked handled here, so the default context
			// menu handling still runs.
			var tviResult = (TreeViewItem) selectedTreeView.Tag;
			tviResult.ContextMenu = menu;
			// Setting IsOpen shows the newly attached menu straight away in this event.
			tviResult.ContextMenu.IsOpen = true;
			tviResult.ContextMenu.IsEnabled = true;
		}
	}
}
