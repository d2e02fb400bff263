/*
 * Builds the context menu for one selected reports folder. Rename and delete are offered only when
 * the folder is Modifiable. The tree provider clears that flag on root system folders, so those
 * folders show only refresh. Every item carries its own command binding and takes the parent
 * TreeView as its parameter, so the handlers work out the target from the tree.
 */
namespace com.ibm.team.reports.menucontributions
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.reports.client.wrappers;
    using com.ibm.team.reports.commands;
    using com.ibm.team.reports.resources;
    using com.ibm.team.reports.util;

    internal class ReportsFolderMenuContribution : MenuContribution
    {
        public ReportsFolderMenuContribution() { }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Empty, multiple or mixed selections add nothing.
            if (selection != null && selection.Count == 1 && selection.AreAllOfType(typeof(ReportsFolderWrapper)))
            {
                // A direct cast, which holds because AreAllOfType has just checked the single
                // element.
                var folder = (ReportsFolderWrapper)selection.SelectedElements[0];
                if (folder.Modifiable)
                {
                    // Reuses the report rename label, but runs RenameFolder with the
                    // folder-specific binding.
                    var renameReportMenuItem = new ContributedMenuItem
                    {
                        SnapsToDevicePixels = true,
                        Command = ReportsUICommands.RenameFolder,
                        CommandParameter = selection.ParentView as TreeView,
                        Header = ReportsUIResources.RenameReport_Menu
                    };

                    renameReportMenuItem.CommandBindings.Add(ReportsUICommandHandlers.CreateRenameFolderCommandBinding());
                    renameReportMenuItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                    renameReportMenuItem.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.RENAME);
                    renameReportMenuItem.Relevance = 100;
                    result.Add(renameReportMenuItem);

                    // Likewise reuses the report delete label, but runs DeleteFolder with its own
                    // binding.
                    var deleteReportMenuItem = new ContributedMenuItem
                    {
                        SnapsToDevicePixels = true,
                        Command = ReportsUICommands.DeleteFolder,
                        CommandParameter = (selection.ParentView as TreeView),
                        Header = ReportsUIResources.DeleteReport_Menu
                    };

                    deleteReportMenuItem.CommandBindings.Add(ReportsUICommandHandlers.CreateDeleteFolderCommandBinding());
                    deleteReportMenuItem.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.DELETE);
                    deleteReportMenuItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                    deleteReportMenuItem.Relevance = 80;
                    result.Add(deleteReportMenuItem);                    
                }

                // Outside the Modifiable check, so every selected folder, including read-only root
                // folders, gets refresh.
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
