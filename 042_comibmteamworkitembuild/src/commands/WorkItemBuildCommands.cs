using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.build.commands
{
    /// <summary>
    /// Routed commands for the build context menu; the first argument of each is its command name.
    /// </summary>
    public class WorkItemBuildCommands
    {
        #region Work item related Build command definitions and string constants

        public static RoutedUICommand ShowWorkItemsIncludeInBuild = new RoutedUICommand(
                                        "WorkItemsIncludedInBuild"
                                       , WorkItemUIResourceUtil.WorkItemsIncludedInBuild, typeof(WorkItemBuildCommands));
        public static RoutedUICommand ShowWorkItemsReportedInBuild = new RoutedUICommand(
                                        "WorkItemsAgainstTheBuild"
                                       , WorkItemUIResourceUtil.WorkItemsAgainstTheBuild, typeof(WorkItemBuildCommands));
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand("AssociateWorkItem",
                                       WorkItemUIResourceUtil.AssociateWorkItem_Menu, typeof(WorkItemBuildCommands));

        #endregion
    }
}
