/*
 * Builds a context menu with a single Refresh item for the suspended change sets node and opens it
 * at once. The tree view is both the command parameter and the place the node is found: its Tag
 * must hold the TreeViewItem that receives the menu, or the cast throws.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.teamartifact.changeset
{
    class MySuspendedChangeSetsContextMenu
    {
        internal static void CreateMySuspendedChangeSetsContextMenu(System.Windows.Controls.ContextMenuEventArgs e, System.Windows.Controls.TreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_MySuspendedChangeSetsContextMenu");

            ContributedMenuItem cItem = new ContributedMenuItem();
            cItem.Command = SCMUILibraryCommands.RefreshMySuspendedChangesets;
            cItem.CommandParameter = selectedTreeView;
            cItem.Header = ScmUIResources.REFRESH_MENU;
            // The binding sits on the menu item itself, so the Refresh command is handled by the
            // menu item it is raised from.
            cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshMySuspendedCSFolderNodeCommandBinding());
            cItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            contextMenu.Items.Add(cItem);

            // This fixes the problem of context menus not working.
            TreeViewItem tvI = (TreeViewItem)selectedTreeView.Tag;
            // The menu is assigned to the item before IsOpen is set, so the opened menu belongs to
            // that node.
            tvI.ContextMenu = contextMenu;
            tvI.ContextMenu.IsOpen = true;
            tvI.ContextMenu.IsEnabled = true;
            // Marking the event handled stops the same right-click from also opening another
            // context menu for the tree view.
            e.Handled = true;
        }
    }
}
