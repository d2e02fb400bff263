/*
 * Builds and opens a context menu for the root team area node of a tree view directly, without
 * going through menu contributions. When the selected item is a TATreeItem, the menu gets Accept
 * team invitation, a separator and Refresh, each command taking the tree view as its parameter.
 * Otherwise the menu opens with no items.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using System.Windows;
using System.Windows.Controls;
namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class MyTeamAreaRootContextMenu
    {                
        internal static void CreateAcceptTeamInviteContextMenu(System.Windows.Controls.ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Populate the ContextMenu.
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            // Any other selected item skips all three entries, yet the menu below still opens.
            if (selectedTreeView.SelectedItem is com.ibm.team.process.ui.internalimpl.TATreeItem)
            {
                // Accept Team invites Menu Item in the root TeamArea node
                ContributedMenuItem itemAccept = new ContributedMenuItem();
                itemAccept.Command = TeamArtifactCommands.AcceptTeamInvite;
                itemAccept.CommandBindings.Add(MyTeamAreaRootCommandHandler.CreateAcceptTeamInviteCommandBinding());
                itemAccept.Header = TeamArtifactsResources.ACCEPT_TEAM_INVITATION;
                itemAccept.Icon = ProcessImageCollection.GetImage("accept_team invit.gif");              
                itemAccept.CommandParameter = selectedTreeView; // The Accept TeamInvites menu item is only shown when a root TeamArea is selected in the tree, we didn't any selected TeamArea
                itemAccept.MenuGroup = MenuGroup.Manage;
                itemAccept.Relevance = 100;
                cm.Items.Add(itemAccept);

                // Separator
                Separator itemSeparator = ContextMenuHelper.CreateSeparator(MenuGroup.Global);
                cm.Items.Add(itemSeparator);

                // Refresh Team Areas Menu Item for Root Team Area
                ContributedMenuItem itemReresfresh = new ContributedMenuItem();
                itemReresfresh.Command = TeamArtifactCommands.RefreshTeamAreas;
                itemReresfresh.CommandBindings.Add(MyTeamAreaRootCommandHandler.CreateRefreshTeamAreasCommandBinding());
                itemReresfresh.Header = TeamArtifactsResources.REFRESH_MENU;
                // Refresh here is bound to the plural RefreshTeamAreas command, unlike the
                // single-area refresh on a team area node.
                itemReresfresh.Icon = ProcessImageCollection.GetImage("refresh_co.gif");    
                itemReresfresh.CommandParameter = selectedTreeView;
                itemReresfresh.MenuGroup = MenuGroup.Global;
                itemReresfresh.Relevance = 10; // near the bottom
                cm.Items.Add(itemReresfresh);
            }

            // Setting IsOpen shows the menu immediately.
            cm.IsOpen = true;
            cm.IsEnabled = true;

            // Marking the event handled stops WPF from showing the element's own ContextMenu in
            // place of this one.
            e.Handled = true;
        }
    }
}
