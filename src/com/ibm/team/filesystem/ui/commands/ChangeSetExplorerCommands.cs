/*
 * Declares the routed UI commands of the Change Explorer and of the menus that open it or compare
 * in it, each built by Create with one string that serves as both its text and its name. The two
 * string constants let other code refer to the baseline comparisons by name and still match the
 * commands that use them.
 */
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.commands
{
    /// <summary>
    /// Routed commands of the Change Explorer and of the menus that open or compare in it.
    /// </summary>
    public class ChangeSetExplorerCommands
    {
        public const string CompareWithBaselineCommand = "CompareWithBaseline";
        public const string CompareWithPreviousBaselineCommand = "CompareWithPreviousBaseline";

        /// <summary>
        /// Static fields run their initialisers in textual order, but Create uses nothing except
        /// its argument, so these lines can be reordered freely.
        /// </summary>
        public static readonly RoutedUICommand ShowInChangeSetView = Create("ShowInChangeSetView");
        public static readonly RoutedUICommand ShowChangeSetChanges = Create("ShowChangeSetChanges");
        public static readonly RoutedUICommand RefreshView = Create("RefreshView");
        public static readonly RoutedUICommand ExpandChildren = Create("ExpandChildren");
        public static readonly RoutedUICommand ExpandToolBarButton = Create("ExpandToolBarButton");
        public static readonly RoutedUICommand Collapse = Create("Collapse");
        public static readonly RoutedUICommand ChangeAccessControl = Create("ChangeAccessControl");
        public static readonly RoutedUICommand CompareWithBaseline = Create(CompareWithBaselineCommand);
        public static readonly RoutedUICommand CompareWithPreviousBaseline = Create(CompareWithPreviousBaselineCommand);
        public static readonly RoutedUICommand CompareWithCurrentBaseline = Create("CompareWithCurrentBaseline");
        public static readonly RoutedUICommand CompareWithRepositoryOrStream = Create("CompareWithRepositoryOrStream");
        public static readonly RoutedUICommand CompareWithSnapshot = Create("CompareWithSnapshot");
        public static readonly RoutedUICommand Compare2Snapshots = Create("Compare2Snapshots");

        private static RoutedUICommand Create(string name)
        {
            // Text and name are the same string, and the owner type is this class for every
            // command.
            return new RoutedUICommand(name, name, typeof(ChangeSetExplorerCommands));
        }
    }
}
