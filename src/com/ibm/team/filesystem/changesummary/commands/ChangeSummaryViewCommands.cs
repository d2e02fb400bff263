/*
 * Declares the change summary view's routed UI commands as shared static instances owned by this
 * class. That owner type is also the marker ChangeSummaryOpenUrlListener checks to accept browser
 * menu clicks.
 */
using System.Windows.Input;

namespace com.ibm.team.filesystem.changesummary.commands
{
    public class ChangeSummaryViewCommands
    {
        public static RoutedUICommand Cmd_ShowChangeSummary = new RoutedUICommand("Show Change Summary", "ChangeSummary", typeof(ChangeSummaryViewCommands));
        public static RoutedUICommand Cmd_ExpandCollapseChildren = new RoutedUICommand("ChangeSets", "Expand Collapse Children", typeof(ChangeSummaryViewCommands));

        /// <summary>
        /// Display titles come from the view's resource strings, while the second argument is the
        /// fixed command name.
        /// </summary>
        public static RoutedUICommand OpenInCompareEditorCommand = new RoutedUICommand(resources.ChangeSummaryViewResources.OpenInCompareEditor_Title, "OpenInCompareEditor", typeof(ChangeSummaryViewCommands));
        public static RoutedUICommand OpenInExternalCompareToolCommand = new RoutedUICommand(resources.ChangeSummaryViewResources.OpenInExternalCompareTool_Title, "OpenInExternalCompareTool", typeof(ChangeSummaryViewCommands));
        public static RoutedUICommand CompareWithEachOtherCommand = new RoutedUICommand(resources.ChangeSummaryViewResources.CompareWithEachOther_Title, "CompareWithEachOther", typeof(ChangeSummaryViewCommands));
    }
}
