namespace com.ibm.team.filesystem.client.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FilesystemClientResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FilesystemClientResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.client.resources.FilesystemClientResources", typeof(FilesystemClientResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ACCEPT_WARNING_CONFLICT {
            get {
                return ResourceManager.GetString("ACCEPT_WARNING_CONFLICT", resourceCulture);
            }
        }
        
        internal static string AccessPermission_SetAccess {
            get {
                return ResourceManager.GetString("AccessPermission_SetAccess", resourceCulture);
            }
        }
        
        internal static string AddingMultipleSubcomponents {
            get {
                return ResourceManager.GetString("AddingMultipleSubcomponents", resourceCulture);
            }
        }
        
        internal static string AddingSingleSubcomponent {
            get {
                return ResourceManager.GetString("AddingSingleSubcomponent", resourceCulture);
            }
        }
        
        internal static string Annotation_GettingDetails {
            get {
                return ResourceManager.GetString("Annotation_GettingDetails", resourceCulture);
            }
        }
        
        internal static string AssociateChangeRequestProgress {
            get {
                return ResourceManager.GetString("AssociateChangeRequestProgress", resourceCulture);
            }
        }
        
        internal static string AssociateWorkItems_process {
            get {
                return ResourceManager.GetString("AssociateWorkItems_process", resourceCulture);
            }
        }
        
        internal static string AutoResolveOperation_progress {
            get {
                return ResourceManager.GetString("AutoResolveOperation_progress", resourceCulture);
            }
        }
        
        internal static string BackLinkCreationFailedMessage {
            get {
                return ResourceManager.GetString("BackLinkCreationFailedMessage", resourceCulture);
            }
        }
        
        internal static string BackLinkCreationFailedTitle {
            get {
                return ResourceManager.GetString("BackLinkCreationFailedTitle", resourceCulture);
            }
        }
        
        internal static string COMMA_SEPARATOR {
            get {
                return ResourceManager.GetString("COMMA_SEPARATOR", resourceCulture);
            }
        }
        
        internal static string COMPONENT_CHANGES {
            get {
                return ResourceManager.GetString("COMPONENT_CHANGES", resourceCulture);
            }
        }
        
        internal static string CONFLICTS {
            get {
                return ResourceManager.GetString("CONFLICTS", resourceCulture);
            }
        }
        
        internal static string CONFLICT_STATE_USE_PC_VIEW {
            get {
                return ResourceManager.GetString("CONFLICT_STATE_USE_PC_VIEW", resourceCulture);
            }
        }
        
        internal static string CONFLICT_STATE_USE_PC_VIEW_MessageId {
            get {
                return ResourceManager.GetString("CONFLICT_STATE_USE_PC_VIEW_MessageId", resourceCulture);
            }
        }
        
        internal static string CONFLICT_STATE_USE_PC_VIEW_UserAction {
            get {
                return ResourceManager.GetString("CONFLICT_STATE_USE_PC_VIEW_UserAction", resourceCulture);
            }
        }
        
        internal static string CONFLICT_STATE_USE_PC_VIEW_UserExplanation {
            get {
                return ResourceManager.GetString("CONFLICT_STATE_USE_PC_VIEW_UserExplanation", resourceCulture);
            }
        }
        
        internal static string CONFLICT_STATE_USE_Resolve_Menu_UserAction {
            get {
                return ResourceManager.GetString("CONFLICT_STATE_USE_Resolve_Menu_UserAction", resourceCulture);
            }
        }
        
        internal static string ChangeWorkspaceFlowTarget {
            get {
                return ResourceManager.GetString("ChangeWorkspaceFlowTarget", resourceCulture);
            }
        }
        
        internal static string Changesets_label {
            get {
                return ResourceManager.GetString("Changesets_label", resourceCulture);
            }
        }
        
        internal static string CheckInOperation_progress {
            get {
                return ResourceManager.GetString("CheckInOperation_progress", resourceCulture);
            }
        }
        
        internal static string CompleteOperation_progress {
            get {
                return ResourceManager.GetString("CompleteOperation_progress", resourceCulture);
            }
        }
        
        internal static string CopyFileArea_error_while_notify_connected {
            get {
                return ResourceManager.GetString("CopyFileArea_error_while_notify_connected", resourceCulture);
            }
        }
        
        internal static string CopyFileArea_error_while_notify_disconnected {
            get {
                return ResourceManager.GetString("CopyFileArea_error_while_notify_disconnected", resourceCulture);
            }
        }
        
        internal static string CopyFileArea_operation_logging_in_with_daemon {
            get {
                return ResourceManager.GetString("CopyFileArea_operation_logging_in_with_daemon", resourceCulture);
            }
        }
        
        internal static string CreateChangeSetOperation_progress {
            get {
                return ResourceManager.GetString("CreateChangeSetOperation_progress", resourceCulture);
            }
        }
        
        internal static string CreateSnapshotOperation_progress {
            get {
                return ResourceManager.GetString("CreateSnapshotOperation_progress", resourceCulture);
            }
        }
        
        internal static string CreatingPorts {
            get {
                return ResourceManager.GetString("CreatingPorts", resourceCulture);
            }
        }
        
        internal static string Creating_Load_Rule_Progress {
            get {
                return ResourceManager.GetString("Creating_Load_Rule_Progress", resourceCulture);
            }
        }
        
        internal static string DeliverOperation_progress {
            get {
                return ResourceManager.GetString("DeliverOperation_progress", resourceCulture);
            }
        }
        
        internal static string DisableSandboxListening {
            get {
                return ResourceManager.GetString("DisableSandboxListening", resourceCulture);
            }
        }
        
        internal static string DiscardOperation_progress {
            get {
                return ResourceManager.GetString("DiscardOperation_progress", resourceCulture);
            }
        }
        
        internal static string EditCommentProgressMessage {
            get {
                return ResourceManager.GetString("EditCommentProgressMessage", resourceCulture);
            }
        }
        
        internal static string EnableSandboxListening {
            get {
                return ResourceManager.GetString("EnableSandboxListening", resourceCulture);
            }
        }
        
        internal static string EncodingDilemmaMessage1 {
            get {
                return ResourceManager.GetString("EncodingDilemmaMessage1", resourceCulture);
            }
        }
        
        internal static string Error_enter_sandbox_location {
            get {
                return ResourceManager.GetString("Error_enter_sandbox_location", resourceCulture);
            }
        }
        
        internal static string Error_invalid_drive_in_sandbox_location {
            get {
                return ResourceManager.GetString("Error_invalid_drive_in_sandbox_location", resourceCulture);
            }
        }
        
        internal static string Error_invalid_path_in_sandbox_location {
            get {
                return ResourceManager.GetString("Error_invalid_path_in_sandbox_location", resourceCulture);
            }
        }
        
        internal static string Error_not_absolute_path_in_sandbox_location {
            get {
                return ResourceManager.GetString("Error_not_absolute_path_in_sandbox_location", resourceCulture);
            }
        }
        
        internal static string FOLDER_EXISTS_OVERWRITTEN {
            get {
                return ResourceManager.GetString("FOLDER_EXISTS_OVERWRITTEN", resourceCulture);
            }
        }
        
        internal static string FSServiceInterfaceManager_error_sync_login_state {
            get {
                return ResourceManager.GetString("FSServiceInterfaceManager_error_sync_login_state", resourceCulture);
            }
        }
        
        internal static string FSServiceInterfaceManager_error_while_notifying {
            get {
                return ResourceManager.GetString("FSServiceInterfaceManager_error_while_notifying", resourceCulture);
            }
        }
        
        internal static string FSServiceInterfaceManager_operation_disconnect_all_daemons {
            get {
                return ResourceManager.GetString("FSServiceInterfaceManager_operation_disconnect_all_daemons", resourceCulture);
            }
        }
        
        internal static string FSServiceInterfaceManager_operation_unregister_sandbox {
            get {
                return ResourceManager.GetString("FSServiceInterfaceManager_operation_unregister_sandbox", resourceCulture);
            }
        }
        
        internal static string FetchingBaselineInformationInProgress {
            get {
                return ResourceManager.GetString("FetchingBaselineInformationInProgress", resourceCulture);
            }
        }
        
        internal static string FetchingChangeLog {
            get {
                return ResourceManager.GetString("FetchingChangeLog", resourceCulture);
            }
        }
        
        internal static string FetchingChangeSetDetails_Progress {
            get {
                return ResourceManager.GetString("FetchingChangeSetDetails_Progress", resourceCulture);
            }
        }
        
        internal static string FetchingComponentDetailsProgress {
            get {
                return ResourceManager.GetString("FetchingComponentDetailsProgress", resourceCulture);
            }
        }
        
        internal static string FetchingWorkspaceDetailsProgress {
            get {
                return ResourceManager.GetString("FetchingWorkspaceDetailsProgress", resourceCulture);
            }
        }
        
        internal static string Fetching_unresolvedchanges_Progress {
            get {
                return ResourceManager.GetString("Fetching_unresolvedchanges_Progress", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_Operation_LockingFile {
            get {
                return ResourceManager.GetString("FilesystemClient_Operation_LockingFile", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_Operation_LockingResources {
            get {
                return ResourceManager.GetString("FilesystemClient_Operation_LockingResources", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_Operation_UnlockingFile {
            get {
                return ResourceManager.GetString("FilesystemClient_Operation_UnlockingFile", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_Operation_UnlockingResources {
            get {
                return ResourceManager.GetString("FilesystemClient_Operation_UnlockingResources", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_Operation_add_components {
            get {
                return ResourceManager.GetString("FilesystemClient_Operation_add_components", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_Operation_delete_component {
            get {
                return ResourceManager.GetString("FilesystemClient_Operation_delete_component", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_error_file_not_shared {
            get {
                return ResourceManager.GetString("FilesystemClient_error_file_not_shared", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_error_invalid_file_name {
            get {
                return ResourceManager.GetString("FilesystemClient_error_invalid_file_name", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_error_loading_file {
            get {
                return ResourceManager.GetString("FilesystemClient_error_loading_file", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_error_resource_not_shared {
            get {
                return ResourceManager.GetString("FilesystemClient_error_resource_not_shared", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_get_show_all_flow_targets_filter {
            get {
                return ResourceManager.GetString("FilesystemClient_get_show_all_flow_targets_filter", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_FetchingMergeGapInfo {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_FetchingMergeGapInfo", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_abort_ports {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_abort_ports", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_accept {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_accept", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_accept_as_patch {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_accept_as_patch", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_add_ignore_pattern {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_add_ignore_pattern", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_auto_resolve {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_auto_resolve", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_change_component_access {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_change_component_access", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_change_component_owner {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_change_component_owner", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_change_component_owners {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_change_component_owners", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_checking_in_resource {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_checking_in_resource", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_checking_in_resources {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_checking_in_resources", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_checking_outofsync_workspaces {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_checking_outofsync_workspaces", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_complete_change_sets {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_complete_change_sets", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_complete_current_port {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_complete_current_port", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_compute_locked_resources {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_compute_locked_resources", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_compute_pending_changes {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_compute_pending_changes", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_compute_pending_patches {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_compute_pending_patches", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_base_lines {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_base_lines", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_change_set {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_change_set", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_new_component {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_new_component", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_snapshot {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_snapshot", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_stream {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_stream", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_temp_folder {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_temp_folder", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_create_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_create_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_delete_stream {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_delete_stream", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_delete_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_delete_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_deliver {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_deliver", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_discard_change_sets {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_discard_change_sets", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_eval_file_system_path {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_eval_file_system_path", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_eval_relative_path {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_eval_relative_path", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_eval_root_folders {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_eval_root_folders", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_fetching_baselines {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_fetching_baselines", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_fetching_components {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_fetching_components", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_fetching_snapshots {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_fetching_snapshots", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_fetching_streams {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_fetching_streams", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_fetching_workspaces {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_fetching_workspaces", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_get_custom_attributes {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_get_custom_attributes", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_get_ignore_pattern {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_get_ignore_pattern", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_get_ports {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_get_ports", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_get_resource_properties {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_get_resource_properties", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_get_share_root {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_get_share_root", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_getting_component_folders {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_getting_component_folders", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_load_outofsync {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_load_outofsync", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_load_remote_file {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_load_remote_file", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_loading_file {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_loading_file", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_loading_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_loading_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_merge_output {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_merge_output", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_merging_into_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_merging_into_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_move {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_move", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_moving_resources {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_moving_resources", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_process_pending_ports {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_process_pending_ports", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_refresh_resources {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_refresh_resources", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_refreshing_stream {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_refreshing_stream", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_refreshing_streams {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_refreshing_streams", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_refreshing_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_refreshing_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_refreshing_workspaces {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_refreshing_workspaces", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_remove_ignore_pattern {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_remove_ignore_pattern", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_remove_ports {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_remove_ports", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_removing_from_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_removing_from_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_rename_component {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_rename_component", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_rename_stream {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_rename_stream", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_rename_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_rename_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_reorder_ports {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_reorder_ports", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_resolve_conflicts {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_resolve_conflicts", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_resolve_with_proposed {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_resolve_with_proposed", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_resume_suspended_change_sets {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_resume_suspended_change_sets", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_saving_changes {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_saving_changes", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_set_current_change_set {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_set_current_change_set", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_set_file_system_path {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_set_file_system_path", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_sharing {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_sharing", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_suspend_change_sets {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_suspend_change_sets", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_undo_checked_in_changes {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_undo_checked_in_changes", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_undo_local_changes {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_undo_local_changes", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_undo_merges {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_undo_merges", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_unloading_components {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_unloading_components", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_unloading_projects {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_unloading_projects", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_baseline {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_baseline", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_changeset_comment {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_changeset_comment", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_current_port {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_current_port", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_properties {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_properties", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_snapshot {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_snapshot", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_subfolder {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_subfolder", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_update_workspace {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_update_workspace", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_operation_validate_load {
            get {
                return ResourceManager.GetString("FilesystemClient_operation_validate_load", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_set_empty_baseline_filter {
            get {
                return ResourceManager.GetString("FilesystemClient_set_empty_baseline_filter", resourceCulture);
            }
        }
        
        internal static string FilesystemClient_set_show_all_flow_targets_filter {
            get {
                return ResourceManager.GetString("FilesystemClient_set_show_all_flow_targets_filter", resourceCulture);
            }
        }
        
        internal static string GETTING_CURRENT_CONTRIBUTOR {
            get {
                return ResourceManager.GetString("GETTING_CURRENT_CONTRIBUTOR", resourceCulture);
            }
        }
        
        internal static string GET_CONTENT_TRANSFER {
            get {
                return ResourceManager.GetString("GET_CONTENT_TRANSFER", resourceCulture);
            }
        }
        
        internal static string GET_LATEST_STATUS {
            get {
                return ResourceManager.GetString("GET_LATEST_STATUS", resourceCulture);
            }
        }
        
        internal static string GetSyncViewFilters {
            get {
                return ResourceManager.GetString("GetSyncViewFilters", resourceCulture);
            }
        }
        
        internal static string GettingMaxChangesInChangeset {
            get {
                return ResourceManager.GetString("GettingMaxChangesInChangeset", resourceCulture);
            }
        }
        
        internal static string HideDetailsButtonLabel {
            get {
                return ResourceManager.GetString("HideDetailsButtonLabel", resourceCulture);
            }
        }
        
        internal static string INACCESSIBLE {
            get {
                return ResourceManager.GetString("INACCESSIBLE", resourceCulture);
            }
        }
        
        internal static string INCOMING_BASELINES {
            get {
                return ResourceManager.GetString("INCOMING_BASELINES", resourceCulture);
            }
        }
        
        internal static string INCOMING_CHANGES {
            get {
                return ResourceManager.GetString("INCOMING_CHANGES", resourceCulture);
            }
        }
        
        internal static string IncompleteArguments_Title {
            get {
                return ResourceManager.GetString("IncompleteArguments_Title", resourceCulture);
            }
        }
        
        internal static string InvalidExecutablePath_Title {
            get {
                return ResourceManager.GetString("InvalidExecutablePath_Title", resourceCulture);
            }
        }
        
        internal static string InvalidThreeWayExecutablePath_Summary {
            get {
                return ResourceManager.GetString("InvalidThreeWayExecutablePath_Summary", resourceCulture);
            }
        }
        
        internal static string InvalidTwoWayExectuablePath_Summary {
            get {
                return ResourceManager.GetString("InvalidTwoWayExectuablePath_Summary", resourceCulture);
            }
        }
        
        internal static string LCSEditor_sourcelabelmessage {
            get {
                return ResourceManager.GetString("LCSEditor_sourcelabelmessage", resourceCulture);
            }
        }
        
        internal static string LCSEditor_targetlabel {
            get {
                return ResourceManager.GetString("LCSEditor_targetlabel", resourceCulture);
            }
        }
        
        internal static string LCSEditor_targetlabelmessage {
            get {
                return ResourceManager.GetString("LCSEditor_targetlabelmessage", resourceCulture);
            }
        }
        
        internal static string LCSTargetButton_addstream {
            get {
                return ResourceManager.GetString("LCSTargetButton_addstream", resourceCulture);
            }
        }
        
        internal static string LCSTargetButton_addworkspace {
            get {
                return ResourceManager.GetString("LCSTargetButton_addworkspace", resourceCulture);
            }
        }
        
        internal static string LCS_BuildSnapshots {
            get {
                return ResourceManager.GetString("LCS_BuildSnapshots", resourceCulture);
            }
        }
        
        internal static string LCS_Fetching_WorkItems {
            get {
                return ResourceManager.GetString("LCS_Fetching_WorkItems", resourceCulture);
            }
        }
        
        internal static string LCS_Show_Result_Error {
            get {
                return ResourceManager.GetString("LCS_Show_Result_Error", resourceCulture);
            }
        }
        
        internal static string LCS_Show_Result_View {
            get {
                return ResourceManager.GetString("LCS_Show_Result_View", resourceCulture);
            }
        }
        
        internal static string LCS_Source_Msg_with_comp {
            get {
                return ResourceManager.GetString("LCS_Source_Msg_with_comp", resourceCulture);
            }
        }
        
        internal static string LCS_source_msg {
            get {
                return ResourceManager.GetString("LCS_source_msg", resourceCulture);
            }
        }
        
        internal static string LCS_target_msg {
            get {
                return ResourceManager.GetString("LCS_target_msg", resourceCulture);
            }
        }
        
        internal static string LOCAL {
            get {
                return ResourceManager.GetString("LOCAL", resourceCulture);
            }
        }
        
        internal static string LineDelimiterDilemmaMessage {
            get {
                return ResourceManager.GetString("LineDelimiterDilemmaMessage", resourceCulture);
            }
        }
        
        internal static string LoadRuleDialogTitle {
            get {
                return ResourceManager.GetString("LoadRuleDialogTitle", resourceCulture);
            }
        }
        
        internal static string LocateChangesetEditor_Title {
            get {
                return ResourceManager.GetString("LocateChangesetEditor_Title", resourceCulture);
            }
        }
        
        internal static string LocateChangesetResult_TextFormat {
            get {
                return ResourceManager.GetString("LocateChangesetResult_TextFormat", resourceCulture);
            }
        }
        
        internal static string LocateChangeset_RepositoryDisconnected {
            get {
                return ResourceManager.GetString("LocateChangeset_RepositoryDisconnected", resourceCulture);
            }
        }
        
        internal static string Locate_Changeset_ProjectArea_ButtonLabel {
            get {
                return ResourceManager.GetString("Locate_Changeset_ProjectArea_ButtonLabel", resourceCulture);
            }
        }
        
        internal static string LockError_FlowTargetIsNotStreamMessage {
            get {
                return ResourceManager.GetString("LockError_FlowTargetIsNotStreamMessage", resourceCulture);
            }
        }
        
        internal static string LockInfoContributorName_Unknown {
            get {
                return ResourceManager.GetString("LockInfoContributorName_Unknown", resourceCulture);
            }
        }
        
        internal static string LockInfoContributorName_User {
            get {
                return ResourceManager.GetString("LockInfoContributorName_User", resourceCulture);
            }
        }
        
        internal static string LockedFileDecorator {
            get {
                return ResourceManager.GetString("LockedFileDecorator", resourceCulture);
            }
        }
        
        internal static string LockedResources_UpdateOperationProgress {
            get {
                return ResourceManager.GetString("LockedResources_UpdateOperationProgress", resourceCulture);
            }
        }
        
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        internal static string MISSING_PROJECTAREA_IN_WORKSPACE_REGISTRY {
            get {
                return ResourceManager.GetString("MISSING_PROJECTAREA_IN_WORKSPACE_REGISTRY", resourceCulture);
            }
        }
        
        internal static string MOVE_FILE_COMMENT {
            get {
                return ResourceManager.GetString("MOVE_FILE_COMMENT", resourceCulture);
            }
        }
        
        internal static string MOVE_FILE_FROM_COMMENT {
            get {
                return ResourceManager.GetString("MOVE_FILE_FROM_COMMENT", resourceCulture);
            }
        }
        
        internal static string MOVE_FILE_TO_COMMENT {
            get {
                return ResourceManager.GetString("MOVE_FILE_TO_COMMENT", resourceCulture);
            }
        }
        
        internal static string MOVE_FOLDER_COMMENT {
            get {
                return ResourceManager.GetString("MOVE_FOLDER_COMMENT", resourceCulture);
            }
        }
        
        internal static string MOVE_FOLDER_FROM_COMMENT {
            get {
                return ResourceManager.GetString("MOVE_FOLDER_FROM_COMMENT", resourceCulture);
            }
        }
        
        internal static string MOVE_FOLDER_TO_COMMENT {
            get {
                return ResourceManager.GetString("MOVE_FOLDER_TO_COMMENT", resourceCulture);
            }
        }
        
        internal static string MOVE_IN_REPO_FAILED_DEST_FOLDER_NOT_SHARED {
            get {
                return ResourceManager.GetString("MOVE_IN_REPO_FAILED_DEST_FOLDER_NOT_SHARED", resourceCulture);
            }
        }
        
        internal static string MOVING_IN_REPOSITORY {
            get {
                return ResourceManager.GetString("MOVING_IN_REPOSITORY", resourceCulture);
            }
        }
        
        internal static string MOVING_TO_COMPONENT {
            get {
                return ResourceManager.GetString("MOVING_TO_COMPONENT", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_SANDBOX_LOAD_DETAIL {
            get {
                return ResourceManager.GetString("MULTIPLE_SANDBOX_LOAD_DETAIL", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_SANDBOX_LOAD_MESSAGE {
            get {
                return ResourceManager.GetString("MULTIPLE_SANDBOX_LOAD_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_SANDBOX_SHARE_TITLE {
            get {
                return ResourceManager.GetString("MULTIPLE_SANDBOX_SHARE_TITLE", resourceCulture);
            }
        }
        
        internal static string MergePatchOperation_progress {
            get {
                return ResourceManager.GetString("MergePatchOperation_progress", resourceCulture);
            }
        }
        
        internal static string NO_PENDING_CHANGES {
            get {
                return ResourceManager.GetString("NO_PENDING_CHANGES", resourceCulture);
            }
        }
        
        internal static string NestedSandboxError {
            get {
                return ResourceManager.GetString("NestedSandboxError", resourceCulture);
            }
        }
        
        internal static string NewBaselineOperation_progress {
            get {
                return ResourceManager.GetString("NewBaselineOperation_progress", resourceCulture);
            }
        }
        
        internal static string NewSandboxCreationMessage {
            get {
                return ResourceManager.GetString("NewSandboxCreationMessage", resourceCulture);
            }
        }
        
        internal static string NoChangesetIncluded {
            get {
                return ResourceManager.GetString("NoChangesetIncluded", resourceCulture);
            }
        }
        
        internal static string NoExternalMergeArgs_Message {
            get {
                return ResourceManager.GetString("NoExternalMergeArgs_Message", resourceCulture);
            }
        }
        
        internal static string ONE_COMPONENT_CHANGE {
            get {
                return ResourceManager.GetString("ONE_COMPONENT_CHANGE", resourceCulture);
            }
        }
        
        internal static string ONE_CONFLICT {
            get {
                return ResourceManager.GetString("ONE_CONFLICT", resourceCulture);
            }
        }
        
        internal static string ONE_INCOMING_BASELINE {
            get {
                return ResourceManager.GetString("ONE_INCOMING_BASELINE", resourceCulture);
            }
        }
        
        internal static string ONE_INCOMING_CHANGE {
            get {
                return ResourceManager.GetString("ONE_INCOMING_CHANGE", resourceCulture);
            }
        }
        
        internal static string ONE_LOCAL {
            get {
                return ResourceManager.GetString("ONE_LOCAL", resourceCulture);
            }
        }
        
        internal static string ONE_OUTGOING_BASELINE {
            get {
                return ResourceManager.GetString("ONE_OUTGOING_BASELINE", resourceCulture);
            }
        }
        
        internal static string ONE_OUTGOING_CHANGE {
            get {
                return ResourceManager.GetString("ONE_OUTGOING_CHANGE", resourceCulture);
            }
        }
        
        internal static string ONE_POTENTIAL_CONFLICT {
            get {
                return ResourceManager.GetString("ONE_POTENTIAL_CONFLICT", resourceCulture);
            }
        }
        
        internal static string OUTGOING_BASELINES {
            get {
                return ResourceManager.GetString("OUTGOING_BASELINES", resourceCulture);
            }
        }
        
        internal static string OUTGOING_CHANGES {
            get {
                return ResourceManager.GetString("OUTGOING_CHANGES", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE_MessageId {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE_MessageId", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE_TITLE {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE_TITLE", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE_USETAN {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE_USETAN", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE_UserAction {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE_UserAction", resourceCulture);
            }
        }
        
        internal static string OUT_OF_SYNC_WORKSPACE_UserExplanation {
            get {
                return ResourceManager.GetString("OUT_OF_SYNC_WORKSPACE_UserExplanation", resourceCulture);
            }
        }
        
        internal static string OpenCompareEditor_progress {
            get {
                return ResourceManager.GetString("OpenCompareEditor_progress", resourceCulture);
            }
        }
        
        internal static string OperationIsInProgress {
            get {
                return ResourceManager.GetString("OperationIsInProgress", resourceCulture);
            }
        }
        
        internal static string Operation_searching_solutions {
            get {
                return ResourceManager.GetString("Operation_searching_solutions", resourceCulture);
            }
        }
        
        internal static string POTENTIAL_CONFLICTS {
            get {
                return ResourceManager.GetString("POTENTIAL_CONFLICTS", resourceCulture);
            }
        }
        
        internal static string PostSyncViewFilters {
            get {
                return ResourceManager.GetString("PostSyncViewFilters", resourceCulture);
            }
        }
        
        internal static string PredecessorDeletedMessage {
            get {
                return ResourceManager.GetString("PredecessorDeletedMessage", resourceCulture);
            }
        }
        
        internal static string REASON {
            get {
                return ResourceManager.GetString("REASON", resourceCulture);
            }
        }
        
        internal static string REGISTERING_CORRUPTION_LISTENER {
            get {
                return ResourceManager.GetString("REGISTERING_CORRUPTION_LISTENER", resourceCulture);
            }
        }
        
        internal static string REGISTERING_CORRUPTION_WORKAREA_LISTENER {
            get {
                return ResourceManager.GetString("REGISTERING_CORRUPTION_WORKAREA_LISTENER", resourceCulture);
            }
        }
        
        internal static string RENAME_COMMENT {
            get {
                return ResourceManager.GetString("RENAME_COMMENT", resourceCulture);
            }
        }
        
        internal static string REPAIRING_METADATA {
            get {
                return ResourceManager.GetString("REPAIRING_METADATA", resourceCulture);
            }
        }
        
        internal static string Refreshing_Workspace_Message {
            get {
                return ResourceManager.GetString("Refreshing_Workspace_Message", resourceCulture);
            }
        }
        
        internal static string RelocateOperation_progress {
            get {
                return ResourceManager.GetString("RelocateOperation_progress", resourceCulture);
            }
        }
        
        internal static string RemoveWorkItems_process {
            get {
                return ResourceManager.GetString("RemoveWorkItems_process", resourceCulture);
            }
        }
        
        internal static string RemovingAsSubcomponent {
            get {
                return ResourceManager.GetString("RemovingAsSubcomponent", resourceCulture);
            }
        }
        
        internal static string RemovingChangeRequest {
            get {
                return ResourceManager.GetString("RemovingChangeRequest", resourceCulture);
            }
        }
        
        internal static string ResolveAsMergedOperation_progress {
            get {
                return ResourceManager.GetString("ResolveAsMergedOperation_progress", resourceCulture);
            }
        }
        
        internal static string ResolveWithProposedOperation_progress {
            get {
                return ResourceManager.GetString("ResolveWithProposedOperation_progress", resourceCulture);
            }
        }
        
        internal static string ResumeOperation_progress {
            get {
                return ResourceManager.GetString("ResumeOperation_progress", resourceCulture);
            }
        }
        
        internal static string ReverseChangeSetOperation_operation_description {
            get {
                return ResourceManager.GetString("ReverseChangeSetOperation_operation_description", resourceCulture);
            }
        }
        
        internal static string SCM_LOGIN_FAILURE_MESSAGE {
            get {
                return ResourceManager.GetString("SCM_LOGIN_FAILURE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string SET_CONTENT_TRANSFER {
            get {
                return ResourceManager.GetString("SET_CONTENT_TRANSFER", resourceCulture);
            }
        }
        
        internal static string SYNCHRONIZING_DAEMON {
            get {
                return ResourceManager.GetString("SYNCHRONIZING_DAEMON", resourceCulture);
            }
        }
        
        internal static string SetCurrentChangeSetOperation_progress {
            get {
                return ResourceManager.GetString("SetCurrentChangeSetOperation_progress", resourceCulture);
            }
        }
        
        internal static string Setting_Max_Changes {
            get {
                return ResourceManager.GetString("Setting_Max_Changes", resourceCulture);
            }
        }
        
        internal static string ShowDetailsButtonLabel {
            get {
                return ResourceManager.GetString("ShowDetailsButtonLabel", resourceCulture);
            }
        }
        
        internal static string SuspendOperation_progress {
            get {
                return ResourceManager.GetString("SuspendOperation_progress", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_disconnect_cfa {
            get {
                return ResourceManager.GetString("SyncCache_operation_disconnect_cfa", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_disconnect_workarea {
            get {
                return ResourceManager.GetString("SyncCache_operation_disconnect_workarea", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_fetching_ignore_resources {
            get {
                return ResourceManager.GetString("SyncCache_operation_fetching_ignore_resources", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_fetching_locked_resources1 {
            get {
                return ResourceManager.GetString("SyncCache_operation_fetching_locked_resources1", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_set_cfa {
            get {
                return ResourceManager.GetString("SyncCache_operation_set_cfa", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_set_workarea {
            get {
                return ResourceManager.GetString("SyncCache_operation_set_workarea", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_update_ignored_resources {
            get {
                return ResourceManager.GetString("SyncCache_operation_update_ignored_resources", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_update_locked_resources1 {
            get {
                return ResourceManager.GetString("SyncCache_operation_update_locked_resources1", resourceCulture);
            }
        }
        
        internal static string SyncCache_operation_update_pending_changes {
            get {
                return ResourceManager.GetString("SyncCache_operation_update_pending_changes", resourceCulture);
            }
        }
        
        internal static string Synchronize_Daemon_Login_State {
            get {
                return ResourceManager.GetString("Synchronize_Daemon_Login_State", resourceCulture);
            }
        }
        
        internal static string TemporaryCopyFileAreaCreationUtils_operation_acquiring_cfa {
            get {
                return ResourceManager.GetString("TemporaryCopyFileAreaCreationUtils_operation_acquiring_cfa", resourceCulture);
            }
        }
        
        internal static string TemporaryCopyFileAreaCreationUtils_temp_cfa {
            get {
                return ResourceManager.GetString("TemporaryCopyFileAreaCreationUtils_temp_cfa", resourceCulture);
            }
        }
        
        internal static string TwoWayIncompleteArguments_Summary {
            get {
                return ResourceManager.GetString("TwoWayIncompleteArguments_Summary", resourceCulture);
            }
        }
        
        internal static string USE_PC_VIEW_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("USE_PC_VIEW_INSTRUCTIONS", resourceCulture);
            }
        }
        
        internal static string USE_TAN_Instructions {
            get {
                return ResourceManager.GetString("USE_TAN_Instructions", resourceCulture);
            }
        }
        
        internal static string UndoCheckedInChangesOperation_progress {
            get {
                return ResourceManager.GetString("UndoCheckedInChangesOperation_progress", resourceCulture);
            }
        }
        
        internal static string UndoLocalChangesOperation_progress {
            get {
                return ResourceManager.GetString("UndoLocalChangesOperation_progress", resourceCulture);
            }
        }
        
        internal static string UnloadComponentsOperation_progress {
            get {
                return ResourceManager.GetString("UnloadComponentsOperation_progress", resourceCulture);
            }
        }
        
        internal static string Update_Baseline_Message {
            get {
                return ResourceManager.GetString("Update_Baseline_Message", resourceCulture);
            }
        }
        
        internal static string VersionedContentDeletedMessage {
            get {
                return ResourceManager.GetString("VersionedContentDeletedMessage", resourceCulture);
            }
        }
        
        internal static string WorkspaceUpdateByAcceptOperation_progress {
            get {
                return ResourceManager.GetString("WorkspaceUpdateByAcceptOperation_progress", resourceCulture);
            }
        }
        
        internal static string WorkspaceUpdateByReplaceComponentOperation_progress {
            get {
                return ResourceManager.GetString("WorkspaceUpdateByReplaceComponentOperation_progress", resourceCulture);
            }
        }
    }
}
