using System.Windows.Input;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The change set commands the Pending Changes part offers on change set links of web pages;
    /// a click on one of them reaches PendingChangesCommandOnWebLinkListener by its name.
    /// </summary>
    public static class VisualStudioPendingChangesCommands
    {
        public static readonly RoutedUICommand Accept = new RoutedUICommand("Accept", "Accept", typeof(VisualStudioPendingChangesCommands));

        public static readonly RoutedUICommand ReverseChangeSets = new RoutedUICommand("ReverseChangeSets", "ReverseChangeSets", typeof(VisualStudioPendingChangesCommands));

        public static readonly RoutedUICommand EditChangeSetComment = new RoutedUICommand("EditChangeSetComment", "EditChangeSetComment", typeof(VisualStudioPendingChangesCommands));

        public static readonly RoutedUICommand Command_CopyURL = new RoutedUICommand("Command_CopyURL", "Command_CopyURL", typeof(VisualStudioPendingChangesCommands));
    }
}
