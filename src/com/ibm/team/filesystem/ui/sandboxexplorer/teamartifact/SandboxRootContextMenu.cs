/*
 * Supplies the New Sandbox menu item for the sandbox root in two ways. A static handler builds and
 * opens a context menu directly from a tree view's context-menu event. A menu contribution adds
 * the same item to a collection gathered from a selection. Both paths build the item through one
 * shared factory, bound to the tree view.
 */
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    public class SandboxRootContextMenu : MenuContribution
    {

        public static void CreateSandboxRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            if (selectedTreeView.GetSelectedItems().Count == 1)
            {
                ContextMenu menu = new ContextMenu();
                menu.IsOpen = true;
                menu.IsEnabled = true;
                ContributedMenuItem newSandboxMenuItem = CreateNewSandboxMenuItem(selectedTreeView);
                menu.Items.Add(newSandboxMenuItem);
            }
            // The event is marked handled whatever the selection count, so with zero or several
            // selected items the default context menu is suppressed and nothing is shown.
            e.Handled = true;
        }

        private static ContributedMenuItem CreateNewSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            // The item carries its own binding for NewSandbox, built from the same tree view that
            // it passes as the command parameter.
            ContributedMenuItem newSandboxMenuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.NewSandbox,
                Header = SandboxExplorerResources.NEW_SANDBOX_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateNewSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.TOP_LEVEL,
                Relevance = 100,
            };
            return newSandboxMenuItem;
        }

        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // Selections whose parent view is not a CustomTreeView contribute nothing.
            if (selection.ParentView is CustomTreeView)
            {
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, result);
            }
        }

        private void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<ContributedMenuItem> result)
        {
            ContributedMenuItem newSandboxMenuItem = CreateNewSandboxMenuItem(selectedTreeView);
            result.Add(newSandboxMenuItem);
        }
    }
}
