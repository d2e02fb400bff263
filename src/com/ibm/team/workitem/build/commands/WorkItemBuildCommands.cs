using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.build.commands
{
    /// <summary>
    /// Routed commands for the build context menu; the first argument of each is its menu text, the second its name.
    /// </summary>
    public class WorkItemBuildCommands
    {
        #region Work item related Build command definitions and string constants

        public static RoutedUICommand ShowWorkItemsIncludeInBuild = new RoutedUICommand(
                                        WorkItemUIResourceUtil.WorkItemsIncludedInBuild
                                       , "WorkItemsIncludedInBuild", typeof(WorkItemBuildCommands));
        public static RoutedUICommand ShowWorkItemsReportedInBuild = new RoutedUICommand(
                                        WorkItemUIResourceUtil.WorkItemsAgainstTheBuild
                                       , "WorkItemsAgainstTheBuild", typeof(WorkItemBuildCommands));
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand(WorkItemUIResourceUtil.AssociateWorkItem_Menu,
                                       "AssociateWorkItem", typeof(WorkItemBuildCommands));

        #endregion
    }
}
