/*
 * Builds the context menu for one selected report. Open and Copy URL are added for every such
 * selection. Set as default, rename and delete are added only when the report's ViewHint is not
 * the setup view. Each item gets its own command binding from ReportsUICommandHandlers. Open,
 * rename and delete take the parent TreeView as their command parameter, while set-default and
 * copy URL take the report wrapper itself.
 */
namespace com.ibm.team.reports.menucontributions
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.reports.client.wrappers;
    using com.ibm.team.reports.commands;
    using com.ibm.team.reports.resources;
    using com.ibm.team.reports.util;

    internal class ReportItemMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Empty, multiple or mixed selections add nothing. The type check also means the
            // as-cast below yields a ReportWrapper and not null.
            if (selection != null && selection.Count == 1 && selection.AreAllOfType(typeof(ReportWrapper)))
            {
                var selection1 = selection.SelectedElements[0] as ReportWrapper;

                // The only item placed in the top-level group; it has no icon and no Relevance
                // set.
                var openReportItem = new ContributedMenuItem
                {
                    SnapsToDevicePixels = true,
                    Command = ReportsUICommands.OpenReport,
                    CommandParameter = selection.ParentView as TreeView,
                    Header = ReportsUIResources.Open_Menu,
                    MenuGroup = MenuGroup.TOP_LEVEL
                };

                openReportItem.CommandBindings.Add(ReportsUICommandHandlers.CreateOpenReportCommandBinding());
                result.Add(openReportItem);

                // Setup-view reports skip this whole block and get only Open and Copy URL.
                if (selection1.ViewHint != WrapperViewContext.SETUP_VIEW)
                {
                    // Here the handler receives the report wrapper and not the tree view, unlike
                    // rename and delete.
                    var setReportAsDefaultMenuItem = new ContributedMenuItem
                    {
                        SnapsToDevicePixels = true,
                        Command = ReportsUICommands.SetReportAsDefault,
                        CommandParameter = selection1,
                        Header = ReportsUIResources.SetDefaultReport_Menu
                    };

                    setReportAsDefaultMenuItem.CommandBindings.Add(ReportsUICommandHandlers.CreateSetDefaultReportCommandBinding());
                    setReportAsDefaultMenuItem.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.DEFAULT_REPORT);
                    setReportAsDefaultMenuItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                    // The three lowest-group items here carry Relevance 110, 100 and 80.
                    setReportAsDefaultMenuItem.Relevance = 110;
                    result.Add(setReportAsDefaultMenuItem);

                    var renameReportMenuItem = new ContributedMenuItem
                    {
                        SnapsToDevicePixels = true,
                        Command = ReportsUICommands.RenameReport,
                        CommandParameter = selection.ParentView as TreeView,
                        Header = ReportsUIResources.RenameReport_Menu
                    };

                    renameReportMenuItem.CommandBindings.Add(ReportsUICommandHandlers.CreateRenameReportCommandBinding());
                    renameReportMenuItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                    renameReportMenuItem.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.RENAME);
                    renameReportMenuItem.Relevance = 100;
                    result.Add(renameReportMenuItem);

                    var deleteReportMenuItem = new ContributedMenuItem
                    {
                        SnapsToDevicePixels = true,
                        Command = ReportsUICommands.DeleteReport,
                        CommandParameter = selection.ParentView as TreeView,
                        Header = ReportsUIResources.DeleteReport_Menu
                    };

                    deleteReportMenuItem.CommandBindings.Add(ReportsUICommandHandlers.CreateDeleteReportCommandBinding());
                    deleteReportMenuItem.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.DELETE);
                    deleteReportMenuItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                    deleteReportMenuItem.Relevance = 80;
                    result.Add(deleteReportMenuItem);
                }

                // Added outside the ViewHint check, so setup-view reports still get it. It has no
                // icon or Relevance and, like set-default, is given the wrapper as its parameter.
                var copyURLReportItem = new ContributedMenuItem
                {
                    SnapsToDevicePixels = true,
                    Command = ReportsUICommands.CopyURL,
                    CommandParameter = selection1,
                    Header = ReportsUIResources.CopyURL_Menu
                };

                copyURLReportItem.CommandBindings.Add(ReportsUICommandHandlers.CreateCopyURLCommandBinding());
                copyURLReportItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                result.Add(copyURLReportItem);
            }
        }  
    }
}
