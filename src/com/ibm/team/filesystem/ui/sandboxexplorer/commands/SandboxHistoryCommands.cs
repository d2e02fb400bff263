using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{
    /// <summary>The commands of a sandbox in the sandbox list that concern its contents.</summary>
    public static class SandboxHistoryCommands
    {
        public static readonly RoutedCommand ExploreCurrentSandbox = new RoutedCommand("ExploreCurrentSandbox", typeof(SandboxHistoryCommands));

        public static readonly RoutedCommand OpenSolutionOrProjectInSandbox = new RoutedCommand("OpenSolutionOrProjectInSandbox", typeof(SandboxHistoryCommands));

        public static readonly RoutedCommand CreateLoadRule = new RoutedCommand("CreateLoadRule", typeof(SandboxHistoryCommands));
    }

    /// <summary>The commands on the sandbox list itself: new, set current, remove, copy its location, open it in Windows Explorer.</summary>
    public static class SandboxHistoryCommonCommands
    {
        public static readonly RoutedCommand NewSandbox = new RoutedCommand("NewSandbox", typeof(SandboxHistoryCommonCommands));

        public static readonly RoutedCommand SetCurrentSandbox = new RoutedCommand("SetCurrentSandbox", typeof(SandboxHistoryCommonCommands));

        public static readonly RoutedCommand RemoveSandbox = new RoutedCommand("RemoveSandbox", typeof(SandboxHistoryCommonCommands));

        public static readonly RoutedCommand CopySandboxLocation = new RoutedCommand("CopySandboxLocation", typeof(SandboxHistoryCommonCommands));

        public static readonly RoutedCommand OpenInWindowsExplorer = new RoutedCommand("OpenInWindowsExplorer", typeof(SandboxHistoryCommonCommands));
    }
}
