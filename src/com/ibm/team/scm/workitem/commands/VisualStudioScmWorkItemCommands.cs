/*
 * Holds the routed UI command for locating change sets; its label comes from a resource string and
 * its owner type is this class, which the web menu handlers compare against.
 */
using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.commands
{
    class VisualStudioScmWorkItemCommands
    {
        public static RoutedUICommand LocateChangeSets =
            new RoutedUICommand(WorkItemUIResourceUtil.LocateChangeSet_ContextMenu, "LocateChangeSets", typeof(VisualStudioScmWorkItemCommands));
    }
}
