/*
 * Gathers shared constants for property comparison, context types, locking actions, process and
 * repository namespaces and item types, along with localized strings copied from
 * ScmCommonResources. MapContextTypeId turns a context type id given in any letter case into the
 * exact casing of the matching constant.
 */
using System;

using com.ibm.team.scm.common.resources;


namespace com.ibm.team.scm.common
{
    public class ScmCommonConstants
    {
        public const string COMPARE_PROPERTIES_ALWAYS = "always";
        public const string COMPARE_PROPERTIES_NEVER = "never";
        public const string COMPARE_PROPERTIES_PROMPT = "prompt";

        /// <summary>
        /// Context type ids; MapContextTypeId recognizes only Workspace, Baseline, BaselineSet and
        /// ChangeHistory among them, and BaselineWrapper reports BASELINE_CONTEXT as its type.
        /// </summary>
        public const string WORKSPACE_CONTEXT = "Workspace";
        public const string BASELINE_CONTEXT = "Baseline";
        public const string SNAPSHOT_CONTEXT = "BaselineSet";
        public const string CHANGESET_CONTEXT = "ChangeSet";
        public const string CHANGEHISTORY_CONTEXT = "ChangeHistory";
        public const string FILEITEM_CONTEXT = "FileItem";
        public const string SYMBOLIC_LINK_CONTEXT = "SymbolicLink";

        // prompt for notifying user before softlocking 
        public const bool PROMPT_NOTIFY_BEFORE_LOCK = true;
        // A property to disable all the autolocking temporarily
        public const bool ENABLE_AUTOLOCK = false;

        /// <summary>
        /// Lock actions; "prompt" here is the same text as COMPARE_PROPERTIES_PROMPT, so the value
        /// alone does not tell which setting it came from.
        /// </summary>
        public const string LOCKS_ACTION_HOLD = "hold";
        public const string LOCKS_ACTION_RELEASE = "release";
        public const string LOCKS_ACTION_PROMPT = "prompt";

        /// <summary>
        /// U+200E, the Unicode left-to-right mark; StreamWorkingCopy keeps its own copy of the same
        /// character, which it places before parenthesized names.
        /// </summary>
        public const char LRM = (char)0x200E;

        public const string UnknownChangeSet = "unknown_changeset";

        public const int MAX_BATCH_SIZE = 50;

        // Common constants pulled from core libraries
        public const String TEAM_AREA = "com.ibm.team.process.TeamArea";
        public const String PROJECT_AREA = "com.ibm.team.process.ProjectArea";
        public const String SCM_NAMESPACE = "com.ibm.team.scm";
        public const String FILESYSTEM_NAMESPACE = "com.ibm.team.filesystem";
        public const String FOLDER_AREA = "com.ibm.team.scm.Folder";
        public const String FILEITEM_AREA = "com.ibm.team.filesystem.FileItem";
        public const String SYMBOLIC_LINK_AREA = "com.ibm.team.filesystem.SymbolicLink";

        public const string PROCESS_AREA_NAME_SPACE = "com.ibm.team.process";
        public const string CONTRIBUTOR_NAME_SPACE = "com.ibm.team.repository";

        /// <summary>
        /// Item type names without a namespace, unlike the two query result types below, which
        /// carry the full com.ibm.team.scm prefix.
        /// </summary>
        public const string CONTAINER_ITEM_TYPE = "ItemContainer";
        public const string PROJECT_AREA_ITEM_TYPE = "ProjectArea";
        public const string TEAM_AREA_ITEM_TYPE = "TeamArea";
        public const string TEAM_AREA_HANDLE = "TeamAreaHandle";
        public const string CONTRIBUTOR_ITEM_TYPE = "Contributor";
        public const string WORKSPACE_ITEM_TYPE = "Workspace";
        public const string SCM_QUERY_ITEM_ITEM_TYPE = "QueryItem";
        public const string WORKSPACE_QUERY_RESULT_TYPE = "com.ibm.team.scm.Workspace";
        public const string BASELINE_QUERY_RESULT_TYPE = "com.ibm.team.scm.Baseline";
        // end of common constants

        public const int HIGHEST_MAX_VALUE = 2048;

        /// <summary>
        /// These static fields are read from ScmCommonResources once, when the class is first
        /// initialized, and are not refreshed afterwards; because they are writable, any code can
        /// replace them.
        /// </summary>
        public static string AnnotationMarkerDescription = ScmCommonResources.AnnotationMarkerDescription;
        public static string AnnotationMarkerName = ScmCommonResources.AnnotationMarkerName;
        public static string Command_HighlightChangeSet = ScmCommonResources.Command_HighlightChangeSet;
        public static string ErrorMarkerAttributeLanguageService = ScmCommonResources.ErrorMarkerAttributeLanguageService;
        public static string Tooltip_Author = ScmCommonResources.Tooltip_Author;
        public static string Tooltip_Comment = ScmCommonResources.Tooltip_Comment;
        public static string Tooltip_Date = ScmCommonResources.Tooltip_Date;
        public static string Tooltip_NoComment = ScmCommonResources.Tooltip_NoComment;
        public static string Tooltip_Pending = ScmCommonResources.Tooltip_Pending;
        public static string Tooltip_Reason = ScmCommonResources.Tooltip_Reason;
        public static string Tooltip_Workitem = ScmCommonResources.Tooltip_Workitem;
        public static string Tooltip_UnknownChangeSet = ScmCommonResources.Tooltip_UnknownChangeSet;
        /// <summary>
        /// Baseline format strings for a component, in dirty and non-dirty variants, each also in a
        /// locked form and a locked-by-me form.
        /// </summary>
        public static string ComponentDirtyBaselineFormat = ScmCommonResources.COMPONENT_DIRTY_BASELINE_FORMAT;
        public static string ComponentNonDirtyBaselineFormat = ScmCommonResources.COMPONENT_NON_DIRTY_BASELINE_FORMAT;
        public static string ComponentDirtyBaselineFormatWithLock = ScmCommonResources.COMPONENT_DIRTY_BASELINE_FORMAT_WITH_LOCK;
        public static string ComponentNonDirtyBaselineFormatWithLock = ScmCommonResources.COMPONENT_NON_DIRTY_BASELINE_FORMAT_WITH_LOCK;
        public static string ComponentDirtyBaselineFormatLockedByMe = ScmCommonResources.COMPONENT_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME;
        public static string ComponentNonDirtyBaselineFormatLockedByMe = ScmCommonResources.COMPONENT_NON_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME;

        /// <summary>
        /// Returns the canonical spelling of a known context type id, matched ordinally without
        /// regard to case; for example "baselineset" gives "BaselineSet" and "WORKSPACE" gives
        /// "Workspace".
        /// </summary>
        public static string MapContextTypeId(string contextTypeId)
        {
            if (WORKSPACE_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase))
                return WORKSPACE_CONTEXT;
            else if (BASELINE_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase))
                return BASELINE_CONTEXT;
            else if (SNAPSHOT_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase))
                return SNAPSHOT_CONTEXT;
            else if (CHANGEHISTORY_CONTEXT.Equals(contextTypeId, StringComparison.OrdinalIgnoreCase))
                return CHANGEHISTORY_CONTEXT;
            // ChangeSet, FileItem, SymbolicLink, any other text and null all end up here, so
            // callers must handle a null result.
            return null;
        }
    }
}
