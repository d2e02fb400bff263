using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.workitem.build.commands;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.build.menucontributions
{
    /// <summary>
    /// Adds the associate work item entry to the context menu when build results are selected.
    /// </summary>
    public class OpenWorkItemsForBuildMenuContribution : MenuContributionExtension
    {

        public OpenWorkItemsForBuildMenuContribution()
            : base(typeof(BuildResultWrapper))
        {
        }


        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // Items are offered only when every selected element is a build result, so the
            // cast-free use of SelectedElements below holds.
            if (selection.Count > 0 && selection.AreAllOfType(
                         typeof(BuildResultWrapper)))
            {
                /// **********
                /// IMPORTANT NOTE:
                /// This launches RI agnostic code (WorkItem selection dialog) directly from RAW button press in the User Interface.
                /// This code is hard-coded to work with the Work Item launcher / editor.
                /// When supporting contribution from other APPs: the following class(es) and clever design must be modified 
                /// in order to allow the correct launching of the intended Applications
                ///    AssociateWorkItemWrapper
                /// **********
                ContributedMenuItem itemMenu = new ContributedMenuItem();
                itemMenu.Header = WorkItemUIResourceUtil.AssociateWorkItem_Menu;
                itemMenu.MenuGroup = MenuGroup.OPEN;
                itemMenu.SnapsToDevicePixels = true;
                itemMenu.Relevance = 10;

                // Shown for a multi-selection but enabled only for exactly one, since the command
                // acts on the first element alone.
                itemMenu.IsEnabled = selection.Count == 1;
                itemMenu.Command = WorkItemBuildCommands.AssociateWorkItem;
                // The binding is carried on the item itself, so the command resolves here without
                // a window-level binding.
                itemMenu.CommandBindings.Add(WorkItemBuildCommandHandler.CreateAssociateWorkItemBuildCommand());
                itemMenu.CommandParameter = selection.SelectedElements[0];

                result.Add(itemMenu);

                // The show-work-items entries (included in / reported against the build) under
                // their own parent item.
                ContributedMenuItem showMenu = new ContributedMenuItem();
                showMenu.Header = WorkItemUIResourceUtil.ShowWorkItems;
                showMenu.MenuGroup = MenuGroup.OPEN;
                showMenu.SnapsToDevicePixels = true;
                showMenu.Relevance = 10;
                AddMenuItems(showMenu, selection);
                result.Add(showMenu);
            }
        }

        /// <summary>
        /// Builds the two show-work-items entries under a parent item; each is enabled only for a
        /// single selection and acts on the first selected build.
        /// </summary>
        private void AddMenuItems(MenuItem parentMenuItem, Selection selection)
        {
            ContributedMenuItem itemMenu = new ContributedMenuItem();
            itemMenu.Header = WorkItemUIResourceUtil.WorkItemsIncludedInBuild;
            itemMenu.IsEnabled = selection.Count == 1;

            itemMenu.Command = WorkItemBuildCommands.ShowWorkItemsIncludeInBuild;
            itemMenu.CommandBindings.Add(WorkItemBuildCommandHandler.CreateShowWorkItemsIncludedInBuildCommand());
            itemMenu.CommandParameter = selection.SelectedElements[0];

            parentMenuItem.Items.Add(itemMenu);
            itemMenu = new ContributedMenuItem();
            itemMenu.Header = WorkItemUIResourceUtil.WorkItemsAgainstTheBuild;
            itemMenu.IsEnabled = selection.Count == 1;

            itemMenu.Command = WorkItemBuildCommands.ShowWorkItemsReportedInBuild;
            itemMenu.CommandBindings.Add(WorkItemBuildCommandHandler.CreateShowWorkItemsReportedInBuildCommand());
            itemMenu.CommandParameter = selection.SelectedElements[0];

            parentMenuItem.Items.Add(itemMenu);
        }
    }
}
