/*
 * Holds pairs of strings for the sandbox explorer's actions: each *_ACTION_NAME is a fixed
 * identifier literal and the matching *_ACTION is a label read from the SandboxExplorerResources
 * class. The label fields are filled once, when the class's static initializer runs, so later
 * changes in what the resources return are not seen unless a field is reassigned. There are no
 * methods; other code only reads these fields.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Most pairs join a const identifier with a static readonly label. The disconnect, Jazz
    /// properties and create-load-rule pairs are plain static fields instead, so both their
    /// identifier and label can be reassigned at run time. Those identifiers also cannot be used
    /// where C# requires a constant, such as a case label or an attribute argument.
    /// </summary>
    public class SandboxExplorerConstants
    {
        /// <summary>
        /// Const values are copied into callers at compile time, so a changed literal only reaches
        /// assemblies that are rebuilt.
        /// </summary>
        public const string OPEN_SOLUTION_PROJECT_IN_SANDBOX_ACTION_NAME = "OpenSolutionOrProjecInSandbox";
        /// <summary>
        /// Reading this field, unlike a const, runs the static initializer, which reads every
        /// resource-backed label in the class at once.
        /// </summary>
        public static readonly string OPEN_SOLUTION_PROJECT_IN_SANDBOX_ACTION = resources.SandboxExplorerResources.OPEN_SOLUTION_PROJECT_MENU;

        public const string EXPLORE_CURRENT_SANDBOX_ACTION_NAME = "ExploreCurrentSandbox";
        public static readonly string EXPLORE_CURRENT_SANDBOX_ACTION = resources.SandboxExplorerResources.SANDBOX_EXPLORE_CURRENT_MENU;

        public const string OPEN_IN_WINDOWS_EXPLORER_ACTION_NAME = "OpenInWinExplorer";
        public static readonly string OPEN_IN_WINDOWS_EXPLORER_ACTION = resources.SandboxExplorerResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU;

        public const string GENERATE_LOAD_RULES_ACTION_NAME = "GenerateLoadRules";
        /// <summary>
        /// This label uses the CREATE_LOAD_RULE_MENU resource, while CREATE_LOAD_RULE_ACTION below
        /// reads the separate CREATE_LOAD_RULE resource under its own identifier.
        /// </summary>
        public static readonly string GENERATE_LOAD_RULES_ACTION = resources.SandboxExplorerResources.CREATE_LOAD_RULE_MENU;

        /// <summary>
        /// This pair is declared label-first and without const or readonly, unlike the pairs around
        /// it, so any code can replace either value.
        /// </summary>
        public static string DISCONNECT_FROM_REPOSITORY_ACTION = resources.SandboxExplorerResources.DISCONNECT_FROM_REPOSITORY_MENU;
        public static string DISCONNECT_FROM_REPOSITORY_ACTION_NAME = "DisconectFromRepositorySandboxItem";

        public static string JAZZ_PROPERTIES_ACTION = resources.SandboxExplorerResources.JAZZ_PROPERTIES_FROM_SANDBOX_MENU;
        public static string JAZZ_PROPERTIES_ACTION_NAME = "JazzProperties";

        public const string REFRESH_FILE_OR_FOLDER_ACTION_NAME = "RefreshFileOrFolder";
        public static readonly string REFRESH_FILE_OR_FOLDER_ACTION = resources.SandboxExplorerResources.Refresh_Menu;

        public const string MOVE_IN_REPOSITORY_ACTION_NAME = "MoveSandboxFileOrFolder";
        public static readonly string MOVE_IN_REPOSITORY_ACTION = resources.SandboxExplorerResources.MoveInRepository;

        public const string MOVE_TOP_LEVEL_IN_REPOSITORY_ACTION_NAME = "MoveTopLevelSandboxFileOrFolder";
        public static readonly string MOVE_TOP_LEVEL_IN_REPOSITORY_ACTION = resources.SandboxExplorerResources.MoveTopLevelInRepository;

        public const string RENAME_IN_REPOSITORY_ACTION_NAME = "RenameSandboxFileOrFolder";
        public static readonly string RENAME_IN_REPOSITORY_ACTION = resources.SandboxExplorerResources.RenameInRepository;

        public const string DELETE_FROM_SANDBOX_ACTION_NAME = "DeleteFromSandbox";
        /// <summary>
        /// DeleteFromSandbox and DeleteSandboxFileOrFolder are distinct identifiers backed by
        /// distinct resources (DELETE_MENU and DeleteFromRepository_Menu), so the two deletes can
        /// be labelled and handled apart.
        /// </summary>
        public static readonly string DELETE_FROM_SANDBOX_ACTION = resources.SandboxExplorerResources.DELETE_MENU;

        public const string DELETE_FROM_REPOSITORY_ACTION_NAME = "DeleteSandboxFileOrFolder";
        public static readonly string DELETE_FROM_REPOSITORY_ACTION = resources.SandboxExplorerResources.DeleteFromRepository_Menu;

        public const string SHARE_IN_REPOSITORY_ACTION_NAME = "ShareSandboxFileOrFolder";
        public static readonly string SHARE_IN_REPOSITORY_ACTION = resources.SandboxExplorerResources.Share;

        public const string LOCK_ACTION_NAME = "LockSandboxItem";
        public static readonly string LOCK_ACTION = resources.SandboxExplorerResources.Lock;

        public const string UNLOCK_ACTION_NAME = "UnlockSandboxItem";
        public static readonly string UNLOCK_ACTION = resources.SandboxExplorerResources.Unlock;

        public const string CHECK_IN_ACTION_NAME = "CheckInSandboxItem";
        public static readonly string CHECK_IN_ACTION = resources.SandboxExplorerResources.CHECK_IN_MENU;

        public const string DELIVER_ACTION_NAME = "DeliverSandboxItem";
        public static readonly string DELIVER_ACTION = resources.SandboxExplorerResources.DELIVER_MENU;

        public const string ACCEPT_ACTION_NAME = "AcceptSandboxItem";
        public static readonly string ACCEPT_ACTION = resources.SandboxExplorerResources.ACCEPT_MENU;

        public const string UNDO_ACTION_NAME = "UndoSandboxItem";
        public static readonly string UNDO_ACTION = resources.SandboxExplorerResources.UNDO_MENU;

        public const string ADD_TO_IGNORE_ACTION_NAME = "AddToIgnoreSandboxItem";
        public static readonly string ADD_TO_IGNORE_ACTION = resources.SandboxExplorerResources.ADD_TO_IGNORE_LIST_MENU;

        public const string REMOVE_FROM_IGNORE_ACTION_NAME = "RemoveFromIgnoreSandboxItem";
        public static readonly string REMOVE_FROM_IGNORE_ACTION = resources.SandboxExplorerResources.REMOVE_FROM_IGNORE_LIST_MENU;

        public const string COMPARE_WITH_PREVIOUS_ACTION_NAME = "CompareWithPreviousSandboxItem";
        /// <summary>
        /// The label comes from PREVIOUS_SUB_MENU, so its text is the submenu resource rather than
        /// one named after the action.
        /// </summary>
        public static readonly string COMPARE_WITH_PREVIOUS_ACTION = resources.SandboxExplorerResources.PREVIOUS_SUB_MENU;

        public const string COMPARE_WITH_REMOTE_ACTION_NAME = "CompareWithRemoteSandboxItem";
        public static readonly string COMPARE_WITH_REMOTE_ACTION = resources.SandboxExplorerResources.CompareWithRemote;

        public const string OPEN_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION_NAME = "OpenRelatedArtifactsLinkedToFileSandboxItem";
        public static readonly string OPEN_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION = resources.SandboxExplorerResources.OpenRelatedArtifactsLinkedToFile;

        public const string ADD_RELATED_ARTIFACTS_TO_FILE_ACTION_NAME = "AddRelatedArtifactsToFileSandboxItem";
        public static readonly string ADD_RELATED_ARTIFACTS_TO_FILE_ACTION = resources.SandboxExplorerResources.AddRelatedArtifactsToFile;

        public const string REMOVE_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION_NAME = "RemoveRelatedArtifactsLinkedToFileSandboxItem";
        public static readonly string REMOVE_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION = resources.SandboxExplorerResources.RemoveRelatedArtifactsLinkedToFile;

        /// <summary>
        /// This pair is mutable like the disconnect pair, and its identifier CreateLoadRule differs
        /// from GenerateLoadRules, so the two stay separate actions even though both concern load
        /// rules.
        /// </summary>
        public static string CREATE_LOAD_RULE_ACTION = resources.SandboxExplorerResources.CREATE_LOAD_RULE;
        public static string CREATE_LOAD_RULE_ACTION_NAME = "CreateLoadRule";

    }
}
