/*
 * Declares the routed commands that the Sandbox Explorer's item menus and toolbar raise; the
 * fields carry no behaviour of their own. WPF routes each command from the element it is raised on
 * up the element tree until it finds a CommandBinding for the same instance. A handler must
 * therefore bind these very static objects, because a new RoutedCommand with an equal name never
 * matches. The owner type passed to each constructor ties every command to this class.
 */
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{
    /// <summary>
    /// The commands of the Sandbox Explorer's item menus; each handler binds one, and the menu
    /// items take their text from SandboxExplorerResources.
    /// </summary>
    public static class SandboxExplorerCommands
    {
        /// <summary>
        /// Each command's name string equals its field name, so the command's Name reads back the
        /// same as the field that holds it. Keep the two in step when adding a command.
        /// </summary>
        public static readonly RoutedCommand Accept = new RoutedCommand("Accept", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand AddRelatedArtifactsToFile = new RoutedCommand("AddRelatedArtifactsToFile", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand AddToIgnore = new RoutedCommand("AddToIgnore", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand CheckIn = new RoutedCommand("CheckIn", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand CompareWithPrevious = new RoutedCommand("CompareWithPrevious", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand CompareWithRemote = new RoutedCommand("CompareWithRemote", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand DeleteFromRepository = new RoutedCommand("DeleteFromRepository", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand DeleteFromSandbox = new RoutedCommand("DeleteFromSandbox", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand Deliver = new RoutedCommand("Deliver", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand DisconnectFromRepository = new RoutedCommand("DisconnectFromRepository", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand GenerateLoadRules = new RoutedCommand("GenerateLoadRules", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand JazzProperties = new RoutedCommand("JazzProperties", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand Lock = new RoutedCommand("Lock", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand MoveInRepository = new RoutedCommand("MoveInRepository", typeof(SandboxExplorerCommands));

        /// <summary>
        /// MoveTopLevelInRepository and MoveInRepository are separate instances, so binding one
        /// never makes the other executable.
        /// </summary>
        public static readonly RoutedCommand MoveTopLevelInRepository = new RoutedCommand("MoveTopLevelInRepository", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand OpenInWindowsExplorer = new RoutedCommand("OpenInWindowsExplorer", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand OpenProjectOrSolution = new RoutedCommand("OpenProjectOrSolution", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand OpenRelatedArtifactsLinkedToFile = new RoutedCommand("OpenRelatedArtifactsLinkedToFile", typeof(SandboxExplorerCommands));

        /// <summary>
        /// Refresh is this class's own command and is separate from the NavigationCommands.Refresh
        /// of WPF.
        /// </summary>
        public static readonly RoutedCommand Refresh = new RoutedCommand("Refresh", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand RemoveFromIgnore = new RoutedCommand("RemoveFromIgnore", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand RemoveRelatedArtifactsLinkedToFile = new RoutedCommand("RemoveRelatedArtifactsLinkedToFile", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand RenameInRepository = new RoutedCommand("RenameInRepository", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand ShareInRepository = new RoutedCommand("ShareInRepository", typeof(SandboxExplorerCommands));

        /// <summary>
        /// Undo here is this class's own command, not the ApplicationCommands.Undo of WPF, and a
        /// binding for one does not handle the other.
        /// </summary>
        public static readonly RoutedCommand Undo = new RoutedCommand("Undo", typeof(SandboxExplorerCommands));

        public static readonly RoutedCommand Unlock = new RoutedCommand("Unlock", typeof(SandboxExplorerCommands));
    }
}
