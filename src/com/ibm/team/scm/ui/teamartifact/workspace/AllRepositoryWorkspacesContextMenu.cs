/*
 * Builds a two-entry context menu for a tree node, attaches it to the node and opens it at once.
 * The entries are a new repository workspace item and, after a separator, a refresh of all
 * repository workspaces. Each item carries its own command binding and gets the tree view as its
 * command parameter, so the handlers receive the tree from which the menu was opened.
 */
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using System.Windows.Automation;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
    class AllRepositoryWorkspacesContextMenu
    {
        internal static void CreateAllRepositoryWorkspacesContextMenu(System.Windows.Controls.ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            ContextMenu parentContextMenu = new ContextMenu();
            AutomationProperties.SetAutomationId(parentContextMenu, "RtcNetSCM_AllRepositoryWorkspacesContextMenu");

            ContributedMenuItem newWorkspaceMenuItem = new ContributedMenuItem();
            newWorkspaceMenuItem.Command = SCMUILibraryCommands.NewRepositoryWorkspace;
            newWorkspaceMenuItem.Header = ScmUIResources.NEW_REPOSITORY_WORKSPACE_MENU;
            newWorkspaceMenuItem.CommandParameter = selectedTreeView;
            // The binding lives on the menu item itself, so the handler for NewRepositoryWorkspace
            // goes with this menu instance.
            newWorkspaceMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewWorkspaceCommandBinding());
            newWorkspaceMenuItem.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
            AutomationProperties.SetAutomationId(newWorkspaceMenuItem, "RtcNetSCM_CreateNewWorkspaceMenu");

            parentContextMenu.Items.Add(newWorkspaceMenuItem);

            Separator menuItemSeperator = new Separator();
            parentContextMenu.Items.Add(menuItemSeperator);

            ContributedMenuItem refreshMenuItem = new ContributedMenuItem();
            refreshMenuItem.Command = SCMUILibraryCommands.RefreshAllRepoWorkspaces;
            refreshMenuItem.CommandParameter = selectedTreeView;
            refreshMenuItem.Header = ScmUIResources.REFRESH_MENU;
            refreshMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshAllRepoWorkspacesNodeCommandBinding());
            refreshMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");

            parentContextMenu.Items.Add(refreshMenuItem);

            // Tag must hold the TreeViewItem the menu belongs to: any other type makes the cast
            // throw, and a null Tag fails on the next line.
            TreeViewItem selectedTreeViewItem = (TreeViewItem)selectedTreeView.Tag;
            // A new menu replaces whatever menu the item had, so each request gets freshly built
            // entries.
            selectedTreeViewItem.ContextMenu = parentContextMenu;
            selectedTreeViewItem.ContextMenu.IsOpen = true;
            selectedTreeViewItem.ContextMenu.IsEnabled = true;

            // Marking the event handled keeps WPF from opening any other context menu for the same
            // right-click.
            e.Handled = true;
        }
    }
}
