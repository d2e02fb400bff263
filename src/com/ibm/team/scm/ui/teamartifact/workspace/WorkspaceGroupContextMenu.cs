/*
 * Builds and opens the context menu for a workspace group node. A new-container item and a
 * separator appear only when fewer than two tree items are selected; a refresh item always
 * appears. Each item gets the tree view as its command parameter and its own binding. The menu is
 * assigned to the TreeViewItem held in the tree's Tag, opened right away, and the event is marked
 * handled.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using System.Windows.Automation;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
    class WorkspaceGroupContextMenu
    {
        internal static void CreateWorkspaceGroupContextMenu(System.Windows.Controls.ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            ContextMenu parentContextMenu = new ContextMenu();

            // The tree must be a CustomTreeView or the cast throws. A count of 0 or 1 shows New
            // container; with 2 selected, only Refresh is offered.
            if (((CustomTreeView)selectedTreeView).GetSelectedItems().Count < 2)
            {
				ContributedMenuItem addContainerMenuItem = new ContributedMenuItem();
				addContainerMenuItem.Command = SCMUILibraryCommands.NewContainer;
				addContainerMenuItem.Header = ScmUIResources.NEW_CONTAINER;
				addContainerMenuItem.CommandParameter = selectedTreeView;
				addContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_create_folder.gif");
				addContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewContainerCommandBinding());
				AutomationProperties.SetAutomationId(addContainerMenuItem, "RtcNetSCM_newFolderMenu");
				parentContextMenu.Items.Add(addContainerMenuItem);

			    Separator menuItemSeperator = new Separator();
			    parentContextMenu.Items.Add(menuItemSeperator);
            }

            ContributedMenuItem refreshFolderMenuItem = new ContributedMenuItem();
			// The refresh uses the RefreshWorkspaces command paired with the workspace-group
			// binding.
			refreshFolderMenuItem.Command = SCMUILibraryCommands.RefreshWorkspaces;
			refreshFolderMenuItem.CommandParameter = selectedTreeView;
			refreshFolderMenuItem.Header = ScmUIResources.REFRESH_MENU;
			refreshFolderMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshWorkspaceGroupCommandBinding());
			refreshFolderMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            
            parentContextMenu.Items.Add(refreshFolderMenuItem);

            // The tree's Tag is expected to hold the TreeViewItem that was right-clicked; its menu
            // is replaced by this one.
            TreeViewItem selectedTreeViewItem = (TreeViewItem)selectedTreeView.Tag;
            selectedTreeViewItem.ContextMenu = parentContextMenu;
            selectedTreeViewItem.ContextMenu.IsOpen = true;
            selectedTreeViewItem.ContextMenu.IsEnabled = true;

            // Handled keeps WPF from opening another context menu for this event.
            e.Handled = true;
        }
    }

}
