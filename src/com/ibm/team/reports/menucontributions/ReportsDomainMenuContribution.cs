/*
 * Builds the context menu for one selected reports domain: a create-report item and a refresh
 * item. Each item carries its own command binding and takes the parent TreeView as its parameter.
 * Any other selection, including several items, adds nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.resources;
using com.ibm.team.reports.commands;
using com.ibm.team.reports.util;

namespace com.ibm.team.reports.menucontributions
{
    public class ReportsDomainMenuContribution : MenuContribution
    {
        public ReportsDomainMenuContribution() { }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection != null && selection.Count == 1 && selection.AreAllOfType(typeof(ReportsDomainWrapper)))
            {
                // Despite the variable's name, this item runs CreateReport. Its group is
                // default(MenuGroup), the enum's zero value, not a named group.
                var openReportItem = new ContributedMenuItem
                {
                    SnapsToDevicePixels = true,
                    Command = ReportsUICommands.CreateReport,
                    CommandParameter = (selection.ParentView as TreeView),
                    Header = ReportsUIResources.CreateReport_Menu,
                    MenuGroup = default(MenuGroup)
                };

                openReportItem.CommandBindings.Add(ReportsUICommandHandlers.CreateNewReportCommandBinding());
                result.Add(openReportItem);

                // Uses the same command, binding, icon and group as the refresh item in the folder
                // menu.
                var refreshItem = new ContributedMenuItem()
                {
                    SnapsToDevicePixels = true,
                    Command = ReportsUICommands.Refresh,
                    CommandParameter = (selection.ParentView as TreeView),
                    Header = ReportsUIResources.Refresh_Menu,
                    MenuGroup = MenuGroup.LOWEST_LEVEL,
                    Icon = ReportsImageCollection.GetImage(ReportsImageCollection.REFRESH)
                };

                refreshItem.CommandBindings.Add(ReportsUICommandHandlers.CreateRefreshCommandBinding());
                result.Add(refreshItem);
            }
        }
    }
}
