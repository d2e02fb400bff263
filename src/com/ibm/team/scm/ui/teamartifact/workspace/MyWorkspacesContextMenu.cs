/*
 * Builds and opens the context menu for the node that lists the user's own workspaces. It offers a
 * new repository workspace and, after a separator, a refresh of the workspace groups. Each item
 * has its own command binding and gets the tree view as its parameter. The menu is set on the
 * TreeViewItem held in the tree's Tag and opened directly, and the event is marked handled.
 */
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using System.Windows.Automation;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
    class MyWorkspacesContextMenu
    {
        internal static void CreateMyWorkspacesContextMenu(System.Windows.Controls.ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            ContextMenu parentContextMenu = new ContextMenu();
            AutomationProperties.SetAutomationId(parentContextMenu, "RtcNetSCM_MyWorkspacesContextMenu");

            ContributedMenuItem newWorkspaceMenuItem = new ContributedMenuItem();
			newWorkspaceMenuItem.Command = SCMUILibraryCommands.NewRepositoryWorkspace;
			newWorkspaceMenuItem.Header = ScmUIResources.NEW_REPOSITORY_WORKSPACE_MENU;
			newWorkspaceMenuItem.CommandParameter = selectedTreeView;
			newWorkspaceMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewWorkspaceCommandBinding());
			newWorkspaceMenuItem.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
			AutomationProperties.SetAutomationId(newWorkspaceMenuItem, "RtcNetSCM_CreateNewWorkspaceMenu");
			parentContextMenu.Items.Add(newWorkspaceMenuItem);
			Separator menuItemSeperator = new Separator();
			parentContextMenu.Items.Add(menuItemSeperator);

			ContributedMenuItem refreshMenuItem = new ContributedMenuItem();
			// Refresh here targets workspace groups, not all repository workspaces, and is paired
			// with the matching workspace-groups binding.
			refreshMenuItem.Command = SCMUILibraryCommands.RefreshWorkspaceGroups;
			refreshMenuItem.CommandParameter = selectedTreeView;
			refreshMenuItem.Header = ScmUIResources.REFRESH_MENU;
			refreshMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshWorkspaceGroupsCommandBinding());
			refreshMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
			parentContextMenu.Items.Add(refreshMenuItem);

            // Relies on the tree's Tag holding the clicked TreeViewItem; any other value makes
            // this cast or the next line fail.
            TreeViewItem selectedTreeViewItem = (TreeViewItem)selectedTreeView.Tag;
            selectedTreeViewItem.ContextMenu = parentContextMenu;
            selectedTreeViewItem.ContextMenu.IsOpen = true;
            selectedTreeViewItem.ContextMenu.IsEnabled = true;

            // Handled stops WPF from also opening a default context menu for the same event.
            e.Handled = true;
        }
    }
}
