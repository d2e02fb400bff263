/*
 * Defines the display labels and identifying names for the SCM UI's actions, along with a few
 * message texts, content status values and the symbolic-link type string. Labels come from the
 * resource class when the static fields are initialized. Names are literal strings, some declared
 * const and some static readonly. Because many labels are the same text, only the name tells one
 * action from another. There are no instance members and no methods, so nothing here depends on
 * call order.
 */
using System;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui 
{
    /// <summary>
    /// Each action has a display label and an action name. Labels are read from resources when the
    /// type loads. Names are fixed identifiers for the action. Several labels reuse one resource
    /// string; for example, the delete label serves streams, workspaces, components and queries.
    /// </summary>
    public class SCMUIConstants
    {

        /// <summary>
        /// Each label field keeps the text the resource class returned when this type was
        /// initialized, so a UI culture change made later is not picked up. If any resource read
        /// throws, the type initializer fails and every later read of a static readonly field here
        /// throws TypeInitializationException. Const fields are inlined at compile time, so they
        /// stay usable.
        /// </summary>
        public static readonly String MWROOT_NEWREPOSITORY_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_new_repo_label;

        /// <summary>
        /// The const names are compiled into the assemblies that use them. Changing one means
        /// rebuilding those callers, which is not needed for the static readonly fields.
        /// </summary>
        public const String MWROOT_NEWREPOSITORY_WORKSPACE_ACTION_NAME = "NewRepositoryWorkspace";

        /// <summary>
        /// Shares its resource string with RENAME_STREAM_ACTION, RENAME_CONTAINER_ACTION and
        /// RENAME_SCM_QUERY_ACTION, so all four show identical text. RENAME_COMPONENT_ACTION reads
        /// a different resource.
        /// </summary>
        public static readonly String RENAME_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_rename_workspace_label;

        /// <summary>
        /// Static readonly rather than const, so it cannot be used as a switch case label or an
        /// attribute argument. Code matching on this name has to use an equality test instead.
        /// </summary>
        public static readonly String RENAME_WORKSPACE_ACTION_NAME = "RenameWorkspace";

        public const String NEW_COMPONENT_ACTION_NAME = "NewComponent";

        public const String ADD_COMPONENT_ACTION_NAME = "AddComponent";

        public const String NEW_STREAM_ACTION_NAME = "NewStream";

        public static readonly String RENAME_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_rename_workspace_label;

        public static readonly String RENAME_STREAM_ACTION_NAME = "RenameStream";

        public static readonly String NEW_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_new_stream_label;

        public static readonly String OPEN_SNAPSHOT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_open_snapshot_label;

        /// <summary>
        /// String and string are the same type, so the mixed spelling across these fields has no
        /// effect.
        /// </summary>
        public static readonly string OPEN_SNAPSHOT_ACTION_NAME = "OpenSnapshot";

        public static readonly String OPEN_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_open_workspace_label;

        public const String DUPLICATE_WORKSPACE_ACTION_NAME = "DuplicateWorkspace";

        public const String DUPLICATE_STREAM_ACTION_NAME = "DuplicateStream";

        public static readonly String OPEN_WORKSPACE_ACTION_NAME = "OpenWorkspace";

        public static readonly String COPY_URL_ACTION = SCMUILibraryResources.COPY_URL;

        public static readonly String COPY_URL_ACTION_NAME = "CopyUrl";

        public static readonly String DELETE_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_delete_label;

        public static readonly String DELETE_STREAM_ACTION_NAME = "DeleteStream";

        /// <summary>
        /// The stream and component lock actions share one label, and the two unlock actions share
        /// another. Only the names, for example LockStream against LockComponent, separate them.
        /// </summary>
        public static readonly String LOCK_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_lock_label;

        public static readonly String LOCK_STREAM_ACTION_NAME = "LockStream";

        public static readonly String UNLOCK_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_unlock_label;

        public static readonly String UNLOCK_STREAM_ACTION_NAME = "UnlockStream";

        public static readonly String LOCK_COMPONENT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_lock_label;

        public static readonly String LOCK_COMPONENT_ACTION_NAME = "LockComponent";

        public static readonly String UNLOCK_COMPONENT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_unlock_label;

        public static readonly String UNLOCK_COMPONENT_ACTION_NAME = "UnlockComponent";
		
		/// <summary>
		/// The hierarchy variants read their own lock and unlock resources, so their text differs
		/// from the single-component lock and unlock labels.
		/// </summary>
		public static readonly String LOCK_COMPONENT_HIERARCHY_ACTION =
			SCMUILibraryResources.SCMUIConstants_lock_hierarchy_label;

		public static readonly String LOCK_COMPONENT_HIERARCHY_ACTION_NAME = "LockComponentHierarchy";

		public static readonly String UNLOCK_COMPONENT_HIERARCHY_ACTION =
			SCMUILibraryResources.SCMUIConstants_unlock_hierarchy_label;

		public static readonly String UNLOCK_COMPONENT_HIERARCHY_ACTION_NAME = "UnlockComponentHierarchy";

        /// <summary>
        /// Three actions show this same track label: stream, workspace and pending changes.
        /// </summary>
        public static readonly String TRACK_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_track_label;

        public static readonly String TRACK_STREAM_ACTION_NAME = "TrackStream";

        public static readonly String TRACK_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_track_label;

        public static readonly String TRACK_WORKSPACE_ACTION_NAME = "TrackWorkspace";

        public static readonly String TRACK_IN_PENDING_CHANGES_ACTION = 
            SCMUILibraryResources.SCMUIConstants_track_label;

        /// <summary>
        /// Holds the same name value as TRACK_STREAM_ACTION_NAME.
        /// </summary>
        public static readonly String TRACK_IN_PENDING_CHANGES_ACTION_NAME = "TrackStream";

        public static readonly String NEW_COMPONENT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_new_component_label;

        public static readonly String ADD_COMPONENT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_add_component_label;

        public static readonly String DUPLICATE_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_duplicate_stream_label;

        public static readonly String DUPLICATE_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_duplicate_workspace_label;

        public static readonly String REFRESH_STREAM_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_stream_label;

        /// <summary>
        /// RefreshStream is a prefix of RefreshStreams, so names must be compared whole. A
        /// StartsWith test for the single-stream name would also match the all-streams name.
        /// </summary>
        public const String REFRESH_STREAM_ACTION_NAME = "RefreshStream";

        public static readonly String REFRESH_STREAMS_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_streams_label;

        public const String REFRESH_STREAMS_ACTION_NAME = "RefreshStreams";

        public static readonly String REFRESH_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_workspace_label;

        /// <summary>
        /// RefreshWorkspace is likewise a prefix of RefreshWorkspaces and of
        /// RefreshWorkspaceGroups, so only a full comparison keeps the three apart.
        /// </summary>
        public const String REFRESH_WORKSPACE_ACTION_NAME = "RefreshWorkspace";

        /// <summary>
        /// REFRESH_PROPERTIES also labels the query refresh and refresh-all-queries actions, so
        /// these three entries show the same text.
        /// </summary>
        public static readonly String REFRESH_CONTAINER_ACTION = SCMUILibraryResources.REFRESH_PROPERTIES;

        public const String REFRESH_CONTAINER_ACTION_NAME = "Refresh";

        public static readonly String NEW_CONTAINER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_new_folder_label;

        /// <summary>
        /// The container action names use Folder where the field names say CONTAINER, and code that
        /// matches on names sees only these Folder strings.
        /// </summary>
        public const String NEW_CONTAINER_ACTION_NAME = "NewFolder";

        public static readonly String RENAME_CONTAINER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_rename_workspace_label;

        public const String RENAME_CONTAINER_ACTION_NAME = "RenameFolder";

        public static readonly String ADD_TO_CONTAINER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_add_to_folder_label;

        public const String ADD_TO_CONTAINER_ACTION_NAME = "AddToFolder";

        public static readonly String MOVE_TO_CONTAINER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_move_to_folder_label;

        public const String MOVE_TO_CONTAINER_ACTION_NAME = "MoveToFolder";

        public static readonly String REMOVE_FROM_CONTAINER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_remove_from_folder_label;

        public const String REMOVE_FROM_CONTAINER_ACTION_NAME = "RemoveFromFolder";

        public static readonly String RUN_SCM_QUERY_ACTION = 
            SCMUILibraryResources.SCMUIConstants_run_scm_query_label;

        public const String RUN_SCM_QUERY_ACTION_NAME = "RunScmQuery";

        public static readonly String EDIT_SCM_QUERY_ACTION = 
            SCMUILibraryResources.SCMUIConstants_edit_query_label;

        public const String EDIT_SCM_QUERY_ACTION_NAME = "EditScmQuery";

        public static readonly String DELETE_SCM_QUERY_ACTION = 
            SCMUILibraryResources.SCMUIConstants_delete_label;

        public const String DELETE_SCM_QUERY_ACTION_NAME = "DeleteScmQuery";

        public static readonly String REFRESH_SCM_QUERY_ACTION = 
            SCMUILibraryResources.REFRESH_PROPERTIES;

        public const String REFRESH_SCM_QUERY_ACTION_NAME = "RefreshScmQuery";

        public static readonly String RENAME_SCM_QUERY_ACTION = 
            SCMUILibraryResources.SCMUIConstants_rename_workspace_label;

        public const String RENAME_SCM_QUERY_ACTION_NAME = "RenameScmQuery";

        public static readonly String REFRESH_ALL_SCM_QUERIES_ACTION = 
            SCMUILibraryResources.REFRESH_PROPERTIES;

        /// <summary>
        /// The value puts Scm before All, unlike the field name, so compare against this field
        /// rather than a retyped literal.
        /// </summary>
        public const String REFRESH_ALL_SCM_QUERIES_ACTION_NAME = "RefreshScmAllQueries";

        public static readonly String DELETE_WORKSPACE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_delete_label;

        public const string DELETE_WORKSPACE_ACTION_NAME = "DeleteWorkspace";

        public static readonly String REFRESH_MY_SUSPENDED_CS_FOLDER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_my_suspended_changesets_label;

        public const String REFRESH_MY_SUSPENDED_CS_FOLDER_ACTION_NAME = "RefreshMySuspendedChangesetsFolder";

        public static readonly String REFRESH_WORKSPACES_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_workspaces_label;

        public const String REFRESH_WORKSPACES_ACTION_NAME = "RefreshWorkspaces";

        public static readonly String REFRESH_ALL_REPO_WORKSPACES_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_all_repo_workspaces_label;

        public const String REFRESH_ALL_REPO_WORKSPACES_ACTION_NAME = "RefreshAllWorkspaces";

        public static readonly String REFRESH_WORKSPACE_GROUPS_ACTION = 
            SCMUILibraryResources.SCMUIConstants_refresh_workspace_groups_label;

        public const String REFRESH_WORKSPACE_GROUPS_ACTION_NAME = "RefreshWorkspaceGroups";

        public static readonly String DELETE_COMPONENT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_delete_label;

        public const string DELETE_COMPONENT_ACTION_NAME = "DeleteComponent";

        public static readonly String RENAME_COMPONENT_ACTION = 
            SCMUILibraryResources.SCMUIConstants_rename_label;

        public const String RENAME_COMPONENT_ACTION_NAME = "RenameComponent";

        public static readonly String GRAPHICAL_BASELINE_ACTION = 
            SCMUILibraryResources.SCMUIConstants_graphical_baseline_label;

        /// <summary>
        /// The name value is BaselineDiagram, not a form of the field name, so any lookup by name
        /// must use BaselineDiagram.
        /// </summary>
        public const String GRAPHICAL_BASELINE_ACTION_NAME = "BaselineDiagram";

        public static readonly String CHANGE_COMPONENT_OWNER_ACTION = 
            SCMUILibraryResources.SCMUIConstants_change_component_owner_label;

        public const string CHANGE_COMPONENT_OWNER_ACTION_NAME = "ChangeComponentOwner";

        /// <summary>
        /// The component and general access-control actions have separate labels and separate
        /// names. An equality test for ChangeAccessControl does not match
        /// ChangeComponentAccessControl.
        /// </summary>
        public static readonly String CHANGE_COMPONENT_ACCESS_CONTROL_ACTION = 
            SCMUILibraryResources.SCMUIConstants_change_component_acess_control_label;

        public const string CHANGE_COMPONENT_ACCESS_CONTROL_ACTION_NAME = "ChangeComponentAccessControl";

        public static readonly String CHANGE_ACCESS_CONTROL_ACTION = 
            SCMUILibraryResources.SCMUIConstants_change_acess_control_label;

        public const string CHANGE_ACCESS_CONTROL_ACTION_NAME = "ChangeAccessControl";
        /// <summary>
        /// Holds the same value as VERSIONABLE_TYPE_SYMLINK_VALUE. Both are compared against a
        /// versionable item type string.
        /// </summary>
        public const string SYMBOLIC_LINK_VERSIONABLE_ITEM_TYPE = "symbolic_link";
        public static readonly String ANNOTATE_FILE_ACTION =
            SCMUILibraryResources.Title_Annotate;
        public static readonly String ANNOTATE_FILE_ACTION_NAME = "Annotate";
        public static readonly String NEW_BASELINE_ACTION =
            SCMUILibraryResources.SCMUIConstants_change_component_new_baseline_label;
        public static readonly String NEW_BASELINE_ACTION_NAME = "NewBaseline";
        /// <summary>
        /// Reuses the snapshot open label, so the open-snapshot and open-baseline entries read
        /// alike and differ only by name.
        /// </summary>
        public static readonly String OPEN_BASELINE_ACTION =
            SCMUILibraryResources.SCMUIConstants_open_snapshot_label;
        public static readonly string OPEN_BASELINE_ACTION_NAME = "OpenBaseline";

        public static readonly String LOCATE_CHANGESET_ACTION =
            SCMUILibraryResources.SCMUIConstants_Locate_Changeset;

        public static readonly string LOCATE_CHANGESET_ACTION_NAME = "LocateChangeSet";
             /// <summary>
             /// These two message texts and the compare menu text below have no paired action name.
             /// They are read from resources at the same time as the labels.
             /// </summary>
             public static readonly String LOAD_RULE_FILE_NAME_MESSAGE = SCMUILibraryResources.Load_Rule_File_Name_Message;
        public static readonly String LOAD_RULE_FILE_NAME_EMPTY = SCMUILibraryResources.Load_Rule_File_Name_Empty;

        public static readonly String COMPARE_WITH_REMOTE_MENU = 
            SCMUILibraryResources.CompareWithRemoteMenu;

        /// <summary>
        /// Content status values are compared as exact strings, so the case must stay as written.
        /// </summary>
        public const String CONTENT_DELETED_STATUS = "deleted";
        /// <summary>
        /// Like CONTENT_DELETED_STATUS, this is a literal rather than a resource text, so
        /// localization leaves it unchanged.
        /// </summary>
        public const string CONTENT_PRESENT_STATUS = "present";
        public const string VERSIONABLE_TYPE_SYMLINK_VALUE = "symbolic_link";
        /// <summary>
        /// A warning message for symbolic links rather than an action label, loaded from resources
        /// along with the labels.
        /// </summary>
        public static readonly String SYMBOLIC_LINK_DETAILED_WARNING_MESSAGE =
            SCMUILibraryResources.SymlinkWarningDetailedMessage;
        /// <summary>
        /// Reuses the workspace open label, so this entry shows the same text as
        /// OPEN_WORKSPACE_ACTION.
        /// </summary>
        public static readonly String OPEN_COMPONENT_ACTION =
            SCMUILibraryResources.SCMUIConstants_open_workspace_label;

        public static readonly String OPEN_COMPONENT_ACTION_NAME = "OpenComponent";

        public static readonly String CREATE_NEW_REPO_ACTION =
            SCMUILibraryResources.CREATE_REPOSITORY_CONNECTION_BUTTON;

        /// <summary>
        /// Pairs with the const name below in the same MWROOT_ style as the new repository
        /// workspace pair near the top of the class.
        /// </summary>
        public static readonly String MWROOT_CREATE_REPOSITORY_WORKSPACE_RULE_ACTION =
            SCMUILibraryResources.SCMUIConstants_create_repo_rule_label;

        public const String MWROOT_CREATE_REPOSITORY_WORKSPACE_RULE_ACTION_NAME = "CreateRepositoryWorkspaceRule";

        /// <summary>
        /// Each of the three new-query actions reads its own label and has its own name, so, unlike
        /// the delete and refresh query actions, none of them share text.
        /// </summary>
        public static readonly String NEW_WORKSPACE_QUERY_ACTION =
            SCMUILibraryResources.SCMUIConstants_new_workspace_query_label;
        public const String NEW_WORKSPACE_QUERY_ACTION_NAME = "NewWorkspaceQuery";
        public static readonly String NEW_SNAPSHOT_QUERY_ACTION =
            SCMUILibraryResources.SCMUIConstants_new_snapshot_query_label;
        public const String NEW_SNAPSHOT_QUERY_ACTION_NAME = "NewSnapshotQuery";
        public static readonly String NEW_BASELINE_QUERY_ACTION =
            SCMUILibraryResources.SCMUIConstants_new_baseline_query_label;
        public const String NEW_BASELINE_QUERY_ACTION_NAME = "NewBaselineQuery";

    }
}
