/*
 * Builds the context menu for sandbox entries in a tree view, either from a context-menu event or
 * when the menu registry asks this contribution for items. ExportSandboxContextMenu filters the
 * tree's selection down to sandbox working copies, opens a new ContextMenu and passes the
 * selection to ContextMenuHelper. CreateMenuItems accepts a selection only from a CustomTreeView
 * whose elements are all SandboxWorkingCopy. CreateSandboxContextMenu then picks items by how many
 * sandboxes are selected, whether the sandbox is current, and the type of its parent history node.
 * Each Create…MenuItem helper builds one ContributedMenuItem whose command parameter and command
 * binding are tied to the same tree view.
 */
using com.ibm.team.foundation.ui;
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    /// <summary>
    /// Contributes the context menu items for sandbox entries in the sandbox tree.
    /// </summary>
    public class SandboxContextMenu : MenuContribution
    {

        /// <summary>
        /// Handles a context-menu event for the tree. The list is sized to the selection count as
        /// an upper bound, since items without a sandbox handle are skipped. An empty result still
        /// goes to the helper as an empty list.
        /// </summary>
        public static void ExportSandboxContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Only tree items whose handle is a SandboxWorkingCopy are kept; other selected
            // objects are dropped from the selection passed to the menu helper.
            List<object> selections = selectedTreeView.GetSelectedItems();
            List<SandboxWorkingCopy> sandbox = new List<SandboxWorkingCopy>(selections.Count);
            foreach (object obj in selections)
            {
                if (obj is TreeItem)
                {
                    // The as-casts yield null instead of throwing for other handle types, so the
                    // null check alone filters them out.
                    SandboxWorkingCopy sb = (obj as TreeItem).Handle as SandboxWorkingCopy;
                    if (sb != null)
                        sandbox.Add(sb);
                }
            }
            // The menu is opened directly through IsOpen and is not assigned to the tree's
            // ContextMenu property.
            ContextMenu menu = new ContextMenu();
            menu.IsOpen = true;
            menu.IsEnabled = true;
            // Selection.Create pairs the filtered sandboxes with the tree view, so a contribution
            // that checks ParentView, such as CreateMenuItems here, sees this tree.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, sandbox), menu);
            // Marking the event handled keeps the tree's default context menu from opening in
            // place of this one.
            e.Handled = true;
        }

        /// <summary>
        /// Appends to the caller's result collection. When the view or element types do not match,
        /// nothing is added and the collection is left as it was passed in.
        /// </summary>
        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // The cast to an array yields null if SelectedElements is not a SandboxWorkingCopy
            // array, which the Count check below would not survive.
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(SandboxWorkingCopy)))
            {
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as SandboxWorkingCopy[], result);
            }
        }

        /// <summary>
        /// Items are appended in a fixed order, but their final placement follows each item's
        /// MenuGroup and Relevance.
        /// </summary>
        private void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<SandboxWorkingCopy> sandboxes, ICollection<ContributedMenuItem> result)
        {
            // Remove is offered for any number of selected sandboxes; every other item needs
            // exactly one.
            ContributedMenuItem removeSandboxMenuItem = CreateDeleteSandboxMenuItem(selectedTreeView);
            result.Add(removeSandboxMenuItem);
            // With zero or several sandboxes only Remove is returned. For example, selecting two
            // sandboxes yields a one-item list.
            if (sandboxes.Count != 1) return;

            // The tree's SelectedItem is used rather than the selection list, so the single
            // selected element must also be the focused tree item.
            TreeItem item = (TreeItem)selectedTreeView.SelectedItem;
            // The empty default is never used, because the else branch returns. The DisplayName is
            // the value checked against the current sandbox below. If the focused item's handle is
            // not a sandbox, only Remove is contributed.
            string sandboxPath = string.Empty;
            if (item.Handle is SandboxWorkingCopy)
                sandboxPath = (item.Handle as SandboxWorkingCopy).DisplayName;
            else return;

            bool isCloudProjectSandbox = false;
            // A root-level item has no Parent, and a parent that is not a SandboxHistoryTreeItem
            // leaves the flag false.
            if (item.Parent != null)
            {
                SandboxHistoryTreeItem parentItem = item.Parent as SandboxHistoryTreeItem;
                if (parentItem != null)
                {
                    // A parent of any history type other than Normal marks a cloud project
                    // sandbox, which gets Set Current even when it is already current.
                    if (parentItem.Type != SandboxHistoryTreeItemType.Normal)
                    {
                        isCloudProjectSandbox = true;
                    }
                }
            }

            // Set Current is hidden only for a current sandbox under a Normal parent. A
            // non-current sandbox, or a current one under a non-Normal parent, both get it.
            if (!SandboxUtil.IsCurrentSandbox(sandboxPath) || isCloudProjectSandbox)
            {
                ContributedMenuItem setCurrentMenuItem = CreateSetCurrentMenuItem(selectedTreeView);
                result.Add(setCurrentMenuItem);
            }
            // Explore, Copy Location and Open in Explorer are added for every single-sandbox
            // selection, whatever its current status.
            ContributedMenuItem exploreCurrentMenuItem = CreateExploreMenuItem(selectedTreeView);
            result.Add(exploreCurrentMenuItem);


            // Open solution and load-rule generation are offered only for the current sandbox.
            if (SandboxUtil.IsCurrentSandbox(sandboxPath))
            {
                ContributedMenuItem menuItem = CreateOpenSolutionMenuItem(selectedTreeView);
                result.Add(menuItem);
            }

            ContributedMenuItem copySandboxLocationMenuItem = CreateCopySandboxMenuItem(selectedTreeView);
            result.Add(copySandboxLocationMenuItem);


            ContributedMenuItem openSandboxInWindowsExplorerMenuItem = CreateOpenInWindowsExplorerMenuItem(selectedTreeView);
            result.Add(openSandboxInWindowsExplorerMenuItem);

            // This is the same condition as the open-solution check. A single-sandbox menu
            // therefore holds Remove, Explore, Copy Location and Open in Explorer. It also holds
            // Set Current, the two current-only items, or both.
            if (SandboxUtil.IsCurrentSandbox(sandboxPath))
            {
                ContributedMenuItem generateLoadRuleMenuItem = CreateLoadRuleMenuItem(selectedTreeView);
                result.Add(generateLoadRuleMenuItem);
            }
        }

        /// <summary>
        /// Remove shares the Global group with Copy Location and is ranked with relevance 85
        /// against that item's 80.
        /// </summary>
        private ContributedMenuItem CreateDeleteSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            // Relevance and MenuGroup decide where each item lands in the menu; the command
            // binding is built per tree view so the handler acts on this tree's selection.
            ContributedMenuItem removeSandboxMenuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.RemoveSandbox,
                Header = SandboxExplorerResources.REMOVE_MENU,
                Icon = SCMImageCollection.GetImage("remove_co.gif"),
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateRemoveSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.Global,
                Relevance = 85,
            };
            return removeSandboxMenuItem;
        }

        /// <summary>
        /// Shares the OPEN group with Explore, which has relevance 100 against this item's 85.
        /// </summary>
        private ContributedMenuItem CreateOpenInWindowsExplorerMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem openSandboxInWindowsExplorerMenuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.OpenInWindowsExplorer,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON),
                Header = SandboxExplorerResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateOpenInWindowsExplorerCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 85,
            };
            return openSandboxInWindowsExplorerMenuItem;
        }

        private static ContributedMenuItem CreateCopySandboxMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem copySandboxLocationMenuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.CopySandboxLocation,
                Header = SandboxExplorerResources.SANDBOX_COPY_SANDBOX_LOCATION_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateCopySandboxLocationCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.Global,
                Relevance = 80,
            };
            return copySandboxLocationMenuItem;
        }

        /// <summary>
        /// Set Current is the only item here in the TOP_LEVEL group.
        /// </summary>
        private static ContributedMenuItem CreateSetCurrentMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem setCurrentMenuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.SetCurrentSandbox,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.CURRENT_SANDBOX_ICON),
                Header = SandboxExplorerResources.SANDBOX_SET_CURRENT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateSetSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.TOP_LEVEL,
                Relevance = 80,
            };
            return setCurrentMenuItem;
        }

        /// <summary>
        /// This item, Open Solution and Load Rule take their command from SandboxHistoryCommands,
        /// while the others use SandboxHistoryCommonCommands.
        /// </summary>
        private static ContributedMenuItem CreateExploreMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem exploreCurrentMenuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommands.ExploreCurrentSandbox,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.EXPLORE_SANDBOX_ICON),
                Header = SandboxExplorerResources.SANDBOX_EXPLORE_CURRENT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateExploreSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 100
            };
            return exploreCurrentMenuItem;
        }

        /// <summary>
        /// Shares the EDITING group with the load-rule item, with relevance 100 against that item's
        /// 85.
        /// </summary>
        private static ContributedMenuItem CreateOpenSolutionMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommands.OpenSolutionOrProjectInSandbox,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_PROJECT_ICON),
                Header = SandboxExplorerResources.OPEN_SOLUTION_PROJECT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateOpenSolutionOrProjectCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.EDITING,
                Relevance = 100,
            };
            return menuItem;
        }

        /// <summary>
        /// Like Open Solution, this item is only contributed when the selected sandbox is the
        /// current one.
        /// </summary>
        private static ContributedMenuItem CreateLoadRuleMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Command = SandboxHistoryCommands.CreateLoadRule,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.GENERATE_LOAD_RULES_ICON),
                Header = SandboxExplorerResources.CREATE_LOAD_RULE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateLoadRuleCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.EDITING,
                Relevance = 85,
            };
            return menuItem;
        }
    }
}
