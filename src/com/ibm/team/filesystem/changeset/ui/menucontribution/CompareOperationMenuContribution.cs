/*
 * Builds the "Compare With" context-menu entries for the change set explorer from the current
 * selection. CreateMenuItems looks at how many elements are selected. With one element, a baseline
 * contributes two top-level items directly. Any other single element goes through CreateMenuItem,
 * which returns a parent item whose submenus the private helpers fill in. With two elements of the
 * same wrapper type, it adds a comparison of the pair; mixed pairs and larger or empty selections
 * add nothing. Each submenu gets its own WPF CommandBinding that ties a routed command to
 * CmdExecuted and CmdCanExecute of a CompareOperationHandler built from the stored view provider.
 */
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    public class CompareOperationMenuContribution : MenuContribution
    {
        /// <summary>
        /// View provider handed to every CompareOperationHandler this class creates; it is set once
        /// in the constructor and never replaced.
        /// </summary>
        private readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        public CompareOperationMenuContribution(IChangeSetExplorerViewProvider changeSetExplorerPackage)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
        }

        public override ContributedMenuItem CreateMenuItem(Object element)
        {
            // Components qualify only when they have a workspace and are not a subcomponent
            // change. Any element that fails this test makes the method return null, so callers
            // must check the result.
            if (element is WorkspaceWrapper || (element is ComponentWrapper && ((ComponentWrapper)element).WorkspaceWrapper != null && !((ComponentWrapper)element).IsSubComponentChange) || element is SnapshotWrapper)
            {
                ContributedMenuItem menuItem = new ContributedMenuItem();
                menuItem.Header = ChangeSetExplorerResources.CompareWith_Menu;
                menuItem.MenuGroup = (MenuGroup.LOWER_LEVEL);
                menuItem.Relevance = (9);
                menuItem.IsEnabled = true;
                AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithMenu");
                // The parent item has no command of its own; only the submenus added here carry
                // commands and bindings.
                AddComponentWorkspaceSnapshotSubMenus(menuItem, element);
                return menuItem;
            }
            return null;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.Count == 1)
            {
                // Baselines skip CreateMenuItem and add their items at the top level rather than
                // under a Compare With parent.
                if (selection.SelectedElements[0] is BaselineWrapper)
                {
                    foreach (ContributedMenuItem item in GetSubMenusToBaseline(selection.SelectedElements[0] as BaselineWrapper))
                    {
                        result.Add(item);
                    }
                }
                else
                {
                    ContributedMenuItem compareMenu = CreateMenuItem(selection.SelectedElements[0]);
                    if (compareMenu != null)
                    {
                        result.Add(compareMenu);
                    }
                }
            }
            else if (selection.Count == 2)
            {
                // AreAllOfType makes sure both elements share one wrapper type, so the pair
                // helpers below can cast both positions to that type.
                if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
                {
                    ContributedMenuItem compareMenu = new ContributedMenuItem();
                    compareMenu.Header = (ChangeSetExplorerResources.CompareWith_Menu);
                    compareMenu.MenuGroup = (MenuGroup.LOWER_LEVEL);
                    compareMenu.Relevance = 9;
                    AutomationProperties.SetAutomationId(compareMenu, "RtcNetCSE_CompareWithOtherWSMenu");
                    AddCompare2WorksapceMenu(compareMenu, selection);
                    result.Add(compareMenu);
                }
                else if (selection.AreAllOfType(typeof(BaselineWrapper)))
                {
                    // Unlike the workspace and snapshot cases, the baseline pair adds a standalone
                    // item rather than a parent with a submenu.
                    ContributedMenuItem compareMenu = AddCompare2Baselines(selection);
                    if (compareMenu != null)
                    {
                        result.Add(compareMenu);
                    }
                }
                else if (selection.AreAllOfType(typeof(SnapshotWrapper)))
                {
                    ContributedMenuItem compareMenu = new ContributedMenuItem();
                    compareMenu.Header = (ChangeSetExplorerResources.CompareWith_Menu);
                    compareMenu.MenuGroup = (MenuGroup.LOWER_LEVEL);
                    compareMenu.Relevance = (9);
                    AutomationProperties.SetAutomationId(compareMenu, "RtcNetCSE_CompareWithOtherSnapshotMenu");
                    AddCompare2SnapshotsMenu(compareMenu, selection);
                    result.Add(compareMenu);
                }
            }
        }

        /// <summary>
        /// Returns two items in the ACTIONS group: compare with baseline at relevance 8 and compare
        /// with previous at relevance 6. Each has its own handler and binding, and both take the
        /// single wrapper as their parameter.
        /// </summary>
        private List<ContributedMenuItem> GetSubMenusToBaseline(BaselineWrapper wrapper)
        {
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithBaseline, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            ContributedMenuItem menuItem;
            menuItem = new ContributedMenuItem();
            menuItem.Header = (ChangeSetExplorerResources.CompareBaselineWithBaseline_Menu);
            menuItem.MenuGroup = (MenuGroup.ACTIONS);
            menuItem.Relevance = (8);
            menuItem.Command = ChangeSetExplorerCommands.CompareWithBaseline;
            menuItem.CommandBindings.Add(commandBinding);
            menuItem.CommandParameter = (wrapper);
            menuItem.IsEnabled = (true);
            menuItem.Icon = SCMImageCollection.GetImage("chg_explorer.gif");
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareBaselineWithBaselineMenu");
            menuItems.Add(menuItem);

            // desc is null when DescribingDTO is not a BaselineDTO; the previous-baseline item
            // then stays enabled.
            BaselineDTO desc = wrapper.DescribingDTO as BaselineDTO;
            handler = new CompareOperationHandler(changeSetExplorerPackage);
            commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithPreviousBaseline, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            menuItem = new ContributedMenuItem();
            menuItem.Header = (ChangeSetExplorerResources.CompareWithPrevious_Menu);
            menuItem.MenuGroup = (MenuGroup.ACTIONS);
            menuItem.Relevance = (6);
            menuItem.Command = ChangeSetExplorerCommands.CompareWithPreviousBaseline;
            menuItem.CommandBindings.Add(commandBinding);
            menuItem.CommandParameter = (wrapper);
            menuItem.IsEnabled = (true);
            if (desc != null)
            {
                // Only a DTO whose Id equals 1 disables compare-with-previous. Any other Id, or no
                // DTO at all, leaves it enabled.
                if (desc.Id.Equals(1))
                {
                    menuItem.IsEnabled = (false);
                }
            }
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithPreviousBaselineMenu");
            menuItems.Add(menuItem);

            return menuItems;
        }

        /// <summary>
        /// Fills the Compare With parent in a fixed order. Components get current-baseline and
        /// baseline entries, workspaces and snapshots get a snapshot entry, and every element then
        /// gets the workspace/stream entry last. All entries pass the element itself as the command
        /// parameter.
        /// </summary>
        private void AddComponentWorkspaceSnapshotSubMenus(MenuItem parent, Object element)
        {
            // One handler instance serves every submenu created for this element, including those
            // added by the two static helpers.
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithRepositoryOrStream, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            if (element is ComponentWrapper)
            {
                AddCompareWithBaseline(parent, element, handler);
            }
            if (element is WorkspaceWrapper || element is SnapshotWrapper)
            {
                AddCompareWithSnapshotSubMenu(parent, element, handler);
            }
            MenuItem workspaceMenu = new MenuItem();
            workspaceMenu.Header = ChangeSetExplorerResources.CompareWithWorkspaceStream_Menu;
            workspaceMenu.Command = ChangeSetExplorerCommands.CompareWithRepositoryOrStream;
            workspaceMenu.CommandParameter = element;
            workspaceMenu.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(workspaceMenu, "RtcNetCSE_CompareWithWorkspaceStreamMenu");
            parent.Items.Add(workspaceMenu);
        }

        /// <summary>
        /// Static helper that adds one snapshot-comparison entry wired to the caller's handler.
        /// </summary>
        private static void AddCompareWithSnapshotSubMenu(MenuItem parent, Object element, CompareOperationHandler handler)
        {
            CommandBinding commandBinding =
                 new CommandBinding(ChangeSetExplorerCommands.CompareWithSnapshot, handler.CmdExecuted,
                  handler.CmdCanExecute);
            MenuItem workspaceMenu = new MenuItem();
            workspaceMenu.Header = ChangeSetExplorerResources.CompareWithSnapshot_Menu;
            workspaceMenu.Command = ChangeSetExplorerCommands.CompareWithSnapshot;
            workspaceMenu.CommandParameter = element;
            workspaceMenu.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(workspaceMenu, "RtcNetCSE_CompareWithSnapshotMenu");
            parent.Items.Add(workspaceMenu);
        }

        /// <summary>
        /// Adds two entries in order: the current baseline first, then an arbitrary baseline. Both
        /// use the shared handler.
        /// </summary>
        private static void AddCompareWithBaseline(MenuItem parent, Object element, CompareOperationHandler handler)
        {
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithCurrentBaseline, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            MenuItem workspaceMenu = new MenuItem();
            workspaceMenu.Header = (ChangeSetExplorerResources.CompareWithCurrentBaseline_Menu);
            workspaceMenu.Command = ChangeSetExplorerCommands.CompareWithCurrentBaseline;
            workspaceMenu.CommandParameter = element;
            workspaceMenu.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(workspaceMenu, "RtcNetCSE_CompareWithCurrentBaselineMenu");
            parent.Items.Add(workspaceMenu);

            // The local binding and menu variables are reused for the second entry; each entry
            // still gets a new binding and a new MenuItem.
            commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithBaseline, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            workspaceMenu = new MenuItem();
            workspaceMenu.Header = (ChangeSetExplorerResources.CompareWithBaseline_Menu);
            workspaceMenu.Command = ChangeSetExplorerCommands.CompareWithBaseline;
            workspaceMenu.CommandParameter = element;
            workspaceMenu.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(workspaceMenu, "RtcNetCSE_CompareWithBaselineMenu");
            parent.Items.Add(workspaceMenu);
        }

        /// <summary>
        /// Adds an "Each Other" submenu that compares the two selected workspaces
        /// </summary>
        private void AddCompare2WorksapceMenu(MenuItem parent, Selection selection)
        {
            // If either cast fails, the method returns early and the parent is left with no
            // submenu.
            WorkspaceWrapper workspace1 = selection.SelectedElements[0] as WorkspaceWrapper;
            WorkspaceWrapper workspace2 = selection.SelectedElements[1] as WorkspaceWrapper;
            if (workspace1 == null || workspace2 == null)
            {
                return;
            }
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithRepositoryOrStream, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            MenuItem eachOtherMenu = new MenuItem();
            eachOtherMenu.Header = (ChangeSetExplorerResources.CompareWithEachOther_Menu);
            eachOtherMenu.Command = ChangeSetExplorerCommands.CompareWithRepositoryOrStream;
            // The pair goes in selection order as a two-element array. It uses the same command as
            // the single-element workspace/stream entry, which there receives a lone element
            // instead.
            eachOtherMenu.CommandParameter = new WorkspaceWrapper[2] { workspace1, workspace2 };
            eachOtherMenu.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(eachOtherMenu, "RtcNetCSE_CompareWithEachOtherWSMenu");
            parent.Items.Add(eachOtherMenu);
        }

        /// <summary>
        /// Adds an "Each Other" submenu that compares the two selected snapshots
        /// </summary>
        private void AddCompare2SnapshotsMenu(MenuItem parent, Selection selection)
        {
            SnapshotWrapper workspace1 = selection.SelectedElements[0] as SnapshotWrapper;
            SnapshotWrapper workspace2 = selection.SelectedElements[1] as SnapshotWrapper;
            // If either cast fails, the method returns early and the parent is left with no
            // submenu.
            if (workspace1 == null || workspace2 == null)
            {
                return;
            }
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.Compare2Snapshots, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            MenuItem eachOtherMenu = new MenuItem();
            eachOtherMenu.Header = (ChangeSetExplorerResources.CompareWithEachOther_Menu);
            eachOtherMenu.Command = ChangeSetExplorerCommands.Compare2Snapshots;
            // Passes the two snapshots in selection order as the parameter of the
            // Compare2Snapshots command.
            eachOtherMenu.CommandParameter = new SnapshotWrapper[2] { workspace1, workspace2 };
            eachOtherMenu.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(eachOtherMenu, "RtcNetCSE_CompareWithEachOtherSnapshotMenu");
            parent.Items.Add(eachOtherMenu);
        }

        /// <summary>
        /// Returns null when either selected element is not a baseline. The returned item gets no
        /// MenuGroup or Relevance here.
        /// </summary>
        private ContributedMenuItem AddCompare2Baselines(Selection selection)
        {
            BaselineWrapper baseline1 = selection.SelectedElements[0] as BaselineWrapper;
            BaselineWrapper baseline2 = selection.SelectedElements[1] as BaselineWrapper;
            if (baseline1 == null || baseline2 == null)
            {
                return null;
            }
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding commandBinding =
                new CommandBinding(ChangeSetExplorerCommands.CompareWithBaseline, handler.CmdExecuted,
                                   handler.CmdCanExecute);
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = (ChangeSetExplorerResources.Compare_Menu);
            item.Command = ChangeSetExplorerCommands.CompareWithBaseline;
            // Reuses the single-baseline CompareWithBaseline command, but passes an array of two
            // baselines instead of one wrapper.
            item.CommandParameter = new BaselineWrapper[2] { baseline1, baseline2 };
            item.CommandBindings.Add(commandBinding);
            AutomationProperties.SetAutomationId(item, "RtcNetCSE_Compare2BaselinesMenu");

            return item;
        }
    }
}
