/*
 * Exposes message ids and texts for two user-facing cases, an out-of-sync workspace and a conflict
 * state. Each field is copied once, when the class is initialised, from the matching
 * FilesystemClientResources entry.
 */
namespace com.ibm.team.filesystem.client
{
    using com.ibm.team.filesystem.client.resources;

    /// <summary>
    /// The fields are static but not readonly, so assigning one changes the text for every later
    /// reader.
    /// </summary>
    public class FilesystemClientCommonMessages
    {
        public static string OUT_OF_SYNC_WORKSPACE_MessageId = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_MessageId;
        public static string OUT_OF_SYNC_WORKSPACE = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE;
        public static string OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION;
        public static string OUT_OF_SYNC_WORKSPACE_UserAction = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_UserAction;
        public static string OUT_OF_SYNC_WORKSPACE_UserExplanation = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_UserExplanation;
        /// <summary>
        /// Takes its value from OUT_OF_SYNC_WORKSPACE_TITLE, whose name differs in case.
        /// </summary>
        public static string OUT_OF_SYNC_WORKSPACE_Title = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_TITLE;
        public static string OUT_OF_SYNC_WORKSPACE_USETAN = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_USETAN;
        public static string USE_TAN_Instructions = FilesystemClientResources.USE_TAN_Instructions;

        public static string CONFLICT_STATE_USE_PC_VIEW_MessageId = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW_MessageId;
        public static string CONFLICT_STATE_USE_PC_VIEW = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW;
        public static string CONFLICT_STATE_USE_PC_VIEW_UserAction = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW_UserAction;
        /// <summary>
        /// Reads CONFLICT_STATE_USE_Resolve_Menu_UserAction, not a resource with a BASIC_MODE name.
        /// </summary>
        public static string CONFLICT_STATE_USE_UserAction_BASIC_MODE = FilesystemClientResources.CONFLICT_STATE_USE_Resolve_Menu_UserAction;
        public static string CONFLICT_STATE_USE_PC_VIEW_UserExplanation = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW_UserExplanation;
        /// <summary>
        /// Reads USE_PC_VIEW_INSTRUCTIONS.
        /// </summary>
        public static string NAVIGATE_PC_VIEW_INSTRUCTION = FilesystemClientResources.USE_PC_VIEW_INSTRUCTIONS;
        /// <summary>
        /// Reads ACCEPT_WARNING_CONFLICT, not a resource with a Title name.
        /// </summary>
        public static string CONFLICT_STATE_USE_PC_VIEW_Title = FilesystemClientResources.ACCEPT_WARNING_CONFLICT;
    }
}
