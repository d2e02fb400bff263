/*
 * Declares the routed commands of the Reports node's menus as static fields. Each is created once,
 * with its menu text from ReportsUIResources and a name. Menus and bindings share these instances.
 */
namespace com.ibm.team.reports.commands
{
    using System.Windows.Input;
    using com.ibm.team.reports.resources;

    /// <summary>
    /// The commands of the Reports node's menus (the reports domain, folders and reports of a
    /// project area); ReportsUICommandHandlers binds them.
    /// </summary>
    public static class ReportsUICommands
    {
        /// <summary>
        /// Routed commands are matched by instance, not by name, so a binding or menu item must
        /// refer to this very field.
        /// </summary>
        public static readonly RoutedUICommand OpenReport = new RoutedUICommand(ReportsUIResources.Open_Menu, "OpenReport", typeof(ReportsUICommands));
        public static readonly RoutedUICommand SetReportAsDefault = new RoutedUICommand(ReportsUIResources.SetDefaultReport_Menu, "SetReportAsDefault", typeof(ReportsUICommands));
        public static readonly RoutedUICommand RenameReport = new RoutedUICommand(ReportsUIResources.RenameReport_Menu, "RenameReport", typeof(ReportsUICommands));
        public static readonly RoutedUICommand DeleteReport = new RoutedUICommand(ReportsUIResources.DeleteReport_Menu, "DeleteReport", typeof(ReportsUICommands));
        public static readonly RoutedUICommand CopyURL = new RoutedUICommand(ReportsUIResources.CopyURL_Menu, "CopyURL", typeof(ReportsUICommands));
        public static readonly RoutedUICommand CreateReport = new RoutedUICommand(ReportsUIResources.CreateReport_Menu, "CreateReport", typeof(ReportsUICommands));
        public static readonly RoutedUICommand Refresh = new RoutedUICommand(ReportsUIResources.Refresh_Menu, "Refresh", typeof(ReportsUICommands));
        /// <summary>
        /// Shows the same menu text as RenameReport but is a separate instance, so folder renames
        /// get their own binding.
        /// </summary>
        public static readonly RoutedUICommand RenameFolder = new RoutedUICommand(ReportsUIResources.RenameReport_Menu, "RenameFolder", typeof(ReportsUICommands));
        /// <summary>
        /// Reuses DeleteReport's menu text; as a separate instance, it lets folder deletion be
        /// bound apart from report deletion.
        /// </summary>
        public static readonly RoutedUICommand DeleteFolder = new RoutedUICommand(ReportsUIResources.DeleteReport_Menu, "DeleteFolder", typeof(ReportsUICommands));
    }
}
