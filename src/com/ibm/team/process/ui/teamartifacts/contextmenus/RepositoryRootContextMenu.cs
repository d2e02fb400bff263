/*
 * Builds and opens the context menu for the repository root node of the team artifacts tree. When
 * the selected item is a TATreeItem whose Handle is a DummyHandle, it adds a New submenu holding
 * one item. That item's command creates a repository connection, is bound through
 * RepositoryRootCommandHandler and receives the tree view as its parameter. Unlike the other menus
 * here, it does not derive from MenuContribution and fills the ContextMenu directly rather than
 * through ContextMenuHelper.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class RepositoryRootContextMenu
    {
        internal static void CreateRepositoryRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            //check if there is any selection
            Object selectedElement = selectedTreeView.SelectedItem;
            ContextMenu contextMenu = new ContextMenu();
            // The as-cast gives null for items that are not TATreeItem, and the is-test below
            // rejects that null.
            TreeItem selectedTreeItem = selectedElement as TATreeItem;

            if (selectedTreeItem is TreeItem && selectedTreeItem.Handle is DummyHandle)
            {

                ContributedMenuItem newMenuItem = new ContributedMenuItem();
                newMenuItem.Header = TeamArtifactsResources.NEW_MENU;
                // The New header has no command; it only serves as the parent of the submenu.
                contextMenu.Items.Add(newMenuItem);

                ContributedMenuItem openJazzMenu = new ContributedMenuItem();
                openJazzMenu.Command = TeamArtifactCommands.NewRepository;
                openJazzMenu.CommandBindings.Add(RepositoryRootCommandHandler.CreateNewRepositoryCommandBinding());
                openJazzMenu.Header = TeamArtifactsResources.JAZZ_REPOSIORY_CONNECTION_MENU;
                openJazzMenu.Icon = ProcessImageCollection.GetImage("add_team_server.gif");
                openJazzMenu.CommandParameter = selectedTreeView;
                openJazzMenu.MenuGroup = MenuGroup.OPEN;
                openJazzMenu.Relevance = 100;
                // The connection item is nested under New rather than added to the top-level menu.
                newMenuItem.Items.Add(openJazzMenu);
            }


            // The menu is opened for any selection, so a node without a DummyHandle gets an empty
            // menu.
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;
        }
    }
}
