namespace com.ibm.team.scm.ui.historyview {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ScmUIHistoryViewResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScmUIHistoryViewResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.ui.historyview.ScmUIHistoryViewResources", typeof(ScmUIHistoryViewResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AllChangeSetsFromFile_description {
            get {
                return ResourceManager.GetString("AllChangeSetsFromFile_description", resourceCulture);
            }
        }
        
        public static string AllInRepositoryBinding_error_message {
            get {
                return ResourceManager.GetString("AllInRepositoryBinding_error_message", resourceCulture);
            }
        }
        
        public static string AllInRepositoryBinding_error_title {
            get {
                return ResourceManager.GetString("AllInRepositoryBinding_error_title", resourceCulture);
            }
        }
        
        public static string BackInHistory_error_message {
            get {
                return ResourceManager.GetString("BackInHistory_error_message", resourceCulture);
            }
        }
        
        public static string BackInHistory_error_title {
            get {
                return ResourceManager.GetString("BackInHistory_error_title", resourceCulture);
            }
        }
        
        public static string BaselineHistoryBinding_error_message {
            get {
                return ResourceManager.GetString("BaselineHistoryBinding_error_message", resourceCulture);
            }
        }
        
        public static string BaselineHistoryBinding_error_title {
            get {
                return ResourceManager.GetString("BaselineHistoryBinding_error_title", resourceCulture);
            }
        }
        
        public static string BaselineResultInput_baselines_in_repo_description {
            get {
                return ResourceManager.GetString("BaselineResultInput_baselines_in_repo_description", resourceCulture);
            }
        }
        
        public static string BaselineResultInput_baselines_in_workspace_description {
            get {
                return ResourceManager.GetString("BaselineResultInput_baselines_in_workspace_description", resourceCulture);
            }
        }
        
        public static string BaselineResultInput_entry_comment {
            get {
                return ResourceManager.GetString("BaselineResultInput_entry_comment", resourceCulture);
            }
        }
        
        public static string BaselineResultInput_operation_label {
            get {
                return ResourceManager.GetString("BaselineResultInput_operation_label", resourceCulture);
            }
        }
        
        public static string ButtonLabel_Cancel {
            get {
                return ResourceManager.GetString("ButtonLabel_Cancel", resourceCulture);
            }
        }
        
        public static string ButtonLabel_Delete {
            get {
                return ResourceManager.GetString("ButtonLabel_Delete", resourceCulture);
            }
        }
        
        public static string ChangeSetHistoryProgressMessage {
            get {
                return ResourceManager.GetString("ChangeSetHistoryProgressMessage", resourceCulture);
            }
        }
        
        public static string ChangeSetResultInput_entry_comment {
            get {
                return ResourceManager.GetString("ChangeSetResultInput_entry_comment", resourceCulture);
            }
        }
        
        public static string ChangeSetResultInput_item_no_comment {
            get {
                return ResourceManager.GetString("ChangeSetResultInput_item_no_comment", resourceCulture);
            }
        }
        
        public static string ChangeSetResultInput_operation_description {
            get {
                return ResourceManager.GetString("ChangeSetResultInput_operation_description", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Addition {
            get {
                return ResourceManager.GetString("ChangeSetState_Addition", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Delete {
            get {
                return ResourceManager.GetString("ChangeSetState_Delete", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Initial {
            get {
                return ResourceManager.GetString("ChangeSetState_Initial", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Modified {
            get {
                return ResourceManager.GetString("ChangeSetState_Modified", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Move {
            get {
                return ResourceManager.GetString("ChangeSetState_Move", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Proposed {
            get {
                return ResourceManager.GetString("ChangeSetState_Proposed", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Rename {
            get {
                return ResourceManager.GetString("ChangeSetState_Rename", resourceCulture);
            }
        }
        
        public static string ChangeSetState_Undo {
            get {
                return ResourceManager.GetString("ChangeSetState_Undo", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromComponent_description {
            get {
                return ResourceManager.GetString("ChangeSetsFromComponent_description", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromComponent_description_stream {
            get {
                return ResourceManager.GetString("ChangeSetsFromComponent_description_stream", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromExternalFile_error_resource_not_shared {
            get {
                return ResourceManager.GetString("ChangeSetsFromExternalFile_error_resource_not_shared", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromExternalFile_operation_description {
            get {
                return ResourceManager.GetString("ChangeSetsFromExternalFile_operation_description", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromFile_description {
            get {
                return ResourceManager.GetString("ChangeSetsFromFile_description", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromFile_description_baseline {
            get {
                return ResourceManager.GetString("ChangeSetsFromFile_description_baseline", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromFile_description_changehistory {
            get {
                return ResourceManager.GetString("ChangeSetsFromFile_description_changehistory", resourceCulture);
            }
        }
        
        public static string ChangeSetsFromFile_description_stream {
            get {
                return ResourceManager.GetString("ChangeSetsFromFile_description_stream", resourceCulture);
            }
        }
        
        public static string CompareDialogTitle {
            get {
                return ResourceManager.GetString("CompareDialogTitle", resourceCulture);
            }
        }
        
        public static string CompareFileWithLocalHandler_NotLoadedDialogMessage {
            get {
                return ResourceManager.GetString("CompareFileWithLocalHandler_NotLoadedDialogMessage", resourceCulture);
            }
        }
        
        public static string CompareFileWithOtherBinding_error {
            get {
                return ResourceManager.GetString("CompareFileWithOtherBinding_error", resourceCulture);
            }
        }
        
        public static string CompareFileWithOtherBinding_operation_description {
            get {
                return ResourceManager.GetString("CompareFileWithOtherBinding_operation_description", resourceCulture);
            }
        }
        
        public static string CompareFileWithOtherOperation_error_no_state_for_first {
            get {
                return ResourceManager.GetString("CompareFileWithOtherOperation_error_no_state_for_first", resourceCulture);
            }
        }
        
        public static string CompareFileWithPreviousBinding_error {
            get {
                return ResourceManager.GetString("CompareFileWithPreviousBinding_error", resourceCulture);
            }
        }
        
        public static string CompareFileWithPreviousBinding_nosolution {
            get {
                return ResourceManager.GetString("CompareFileWithPreviousBinding_nosolution", resourceCulture);
            }
        }
        
        public static string CompareFileWithPreviousBinding_operation_desciption {
            get {
                return ResourceManager.GetString("CompareFileWithPreviousBinding_operation_desciption", resourceCulture);
            }
        }
        
        public static string ComparingWithLocalFile_error_message {
            get {
                return ResourceManager.GetString("ComparingWithLocalFile_error_message", resourceCulture);
            }
        }
        
        public static string ComparingWithLocalFile_error_nosolution_open {
            get {
                return ResourceManager.GetString("ComparingWithLocalFile_error_nosolution_open", resourceCulture);
            }
        }
        
        public static string ComparingWithLocalFile_error_nostate {
            get {
                return ResourceManager.GetString("ComparingWithLocalFile_error_nostate", resourceCulture);
            }
        }
        
        public static string ComparingWithLocalFile_operation_description {
            get {
                return ResourceManager.GetString("ComparingWithLocalFile_operation_description", resourceCulture);
            }
        }
        
        public static string ComponentHistoryBinding_error_message {
            get {
                return ResourceManager.GetString("ComponentHistoryBinding_error_message", resourceCulture);
            }
        }
        
        public static string ComponentHistoryBinding_error_title {
            get {
                return ResourceManager.GetString("ComponentHistoryBinding_error_title", resourceCulture);
            }
        }
        
        public static string Contributor_Unknown {
            get {
                return ResourceManager.GetString("Contributor_Unknown", resourceCulture);
            }
        }
        
        public static string DeleteContentErrorMessage {
            get {
                return ResourceManager.GetString("DeleteContentErrorMessage", resourceCulture);
            }
        }
        
        public static string DeleteContentErrorTitle {
            get {
                return ResourceManager.GetString("DeleteContentErrorTitle", resourceCulture);
            }
        }
        
        public static string DeleteContentProgressMessage {
            get {
                return ResourceManager.GetString("DeleteContentProgressMessage", resourceCulture);
            }
        }
        
        public static string DeleteStateConfirmationMessage_Line1 {
            get {
                return ResourceManager.GetString("DeleteStateConfirmationMessage_Line1", resourceCulture);
            }
        }
        
        public static string DeleteStateConfirmationMessage_Line2 {
            get {
                return ResourceManager.GetString("DeleteStateConfirmationMessage_Line2", resourceCulture);
            }
        }
        
        public static string DeleteStateConfirmationTitle {
            get {
                return ResourceManager.GetString("DeleteStateConfirmationTitle", resourceCulture);
            }
        }
        
        public static string DeletedStateLabel {
            get {
                return ResourceManager.GetString("DeletedStateLabel", resourceCulture);
            }
        }
        
        public static string DeletedVersionInHistoryText {
            get {
                return ResourceManager.GetString("DeletedVersionInHistoryText", resourceCulture);
            }
        }
        
        public static string FetchingVersionableStateForComparison {
            get {
                return ResourceManager.GetString("FetchingVersionableStateForComparison", resourceCulture);
            }
        }
        
        public static string FileHistoryBinding_error_message {
            get {
                return ResourceManager.GetString("FileHistoryBinding_error_message", resourceCulture);
            }
        }
        
        public static string FileHistoryBinding_error_title {
            get {
                return ResourceManager.GetString("FileHistoryBinding_error_title", resourceCulture);
            }
        }
        
        public static string FolderHistoryBinding_error_message {
            get {
                return ResourceManager.GetString("FolderHistoryBinding_error_message", resourceCulture);
            }
        }
        
        public static string HistoryCommands_compare_with_others_label {
            get {
                return ResourceManager.GetString("HistoryCommands_compare_with_others_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_delete_content {
            get {
                return ResourceManager.GetString("HistoryCommands_delete_content", resourceCulture);
            }
        }
        
        public static string HistoryCommands_load_file_label {
            get {
                return ResourceManager.GetString("HistoryCommands_load_file_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_open_changeset_label {
            get {
                return ResourceManager.GetString("HistoryCommands_open_changeset_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_open_file_label {
            get {
                return ResourceManager.GetString("HistoryCommands_open_file_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_refreh_label {
            get {
                return ResourceManager.GetString("HistoryCommands_refreh_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_all_in_repository_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_all_in_repository_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_baselines_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_baselines_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_history_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_history_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_in_component_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_in_component_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_in_current_incoming_flow_target_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_in_current_incoming_flow_target_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_in_current_outgoing_flow_target_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_in_current_outgoing_flow_target_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_in_history_label {
            get {
                return ResourceManager.GetString("HistoryCommands_show_in_history_label", resourceCulture);
            }
        }
        
        public static string HistoryCommands_show_previous_histories {
            get {
                return ResourceManager.GetString("HistoryCommands_show_previous_histories", resourceCulture);
            }
        }
        
        public static string HistoryGraphBinding_error_message {
            get {
                return ResourceManager.GetString("HistoryGraphBinding_error_message", resourceCulture);
            }
        }
        
        public static string HistoryGraphBinding_error_title {
            get {
                return ResourceManager.GetString("HistoryGraphBinding_error_title", resourceCulture);
            }
        }
        
        public static string HistoryViewInProgressPage_update_description {
            get {
                return ResourceManager.GetString("HistoryViewInProgressPage_update_description", resourceCulture);
            }
        }
        
        public static string HistoryViewInProgressPage_update_simple_description {
            get {
                return ResourceManager.GetString("HistoryViewInProgressPage_update_simple_description", resourceCulture);
            }
        }
        
        public static string HistoryViewListViewPage_progress_title {
            get {
                return ResourceManager.GetString("HistoryViewListViewPage_progress_title", resourceCulture);
            }
        }
        
        public static string HistoryView_description {
            get {
                return ResourceManager.GetString("HistoryView_description", resourceCulture);
            }
        }
        
        public static string HistoryView_description_n_entries {
            get {
                return ResourceManager.GetString("HistoryView_description_n_entries", resourceCulture);
            }
        }
        
        public static string HistoryView_description_one_entry {
            get {
                return ResourceManager.GetString("HistoryView_description_one_entry", resourceCulture);
            }
        }
        
        public static string HistoryView_viewtitle_composed {
            get {
                return ResourceManager.GetString("HistoryView_viewtitle_composed", resourceCulture);
            }
        }
        
        public static string HistoryView_viewtitle_simple {
            get {
                return ResourceManager.GetString("HistoryView_viewtitle_simple", resourceCulture);
            }
        }
        
        public static string History_Standalone_Title {
            get {
                return ResourceManager.GetString("History_Standalone_Title", resourceCulture);
            }
        }
        
        public static string InCurrentFlowTargetBinding_error_title {
            get {
                return ResourceManager.GetString("InCurrentFlowTargetBinding_error_title", resourceCulture);
            }
        }
        
        public static string InCurrentIncomingFlowTargetBinding_error_message {
            get {
                return ResourceManager.GetString("InCurrentIncomingFlowTargetBinding_error_message", resourceCulture);
            }
        }
        
        public static string InCurrentIncomingFlowTargetBinding_noflow_message {
            get {
                return ResourceManager.GetString("InCurrentIncomingFlowTargetBinding_noflow_message", resourceCulture);
            }
        }
        
        public static string InCurrentIncomingFlowTargetBinding_noflow_message_for_stream {
            get {
                return ResourceManager.GetString("InCurrentIncomingFlowTargetBinding_noflow_message_for_stream", resourceCulture);
            }
        }
        
        public static string InCurrentIncomingFlowTargetBinding_progress_message {
            get {
                return ResourceManager.GetString("InCurrentIncomingFlowTargetBinding_progress_message", resourceCulture);
            }
        }
        
        public static string InCurrentOutgoingFlowTargetBinding_error_message {
            get {
                return ResourceManager.GetString("InCurrentOutgoingFlowTargetBinding_error_message", resourceCulture);
            }
        }
        
        public static string InCurrentOutgoingFlowTargetBinding_noflow_message {
            get {
                return ResourceManager.GetString("InCurrentOutgoingFlowTargetBinding_noflow_message", resourceCulture);
            }
        }
        
        public static string InCurrentOutgoingFlowTargetBinding_noflow_message_for_stream {
            get {
                return ResourceManager.GetString("InCurrentOutgoingFlowTargetBinding_noflow_message_for_stream", resourceCulture);
            }
        }
        
        public static string InCurrentOutgoingFlowTargetBinding_progress_message {
            get {
                return ResourceManager.GetString("InCurrentOutgoingFlowTargetBinding_progress_message", resourceCulture);
            }
        }
        
        public static string InputInComponentBinding_error_message {
            get {
                return ResourceManager.GetString("InputInComponentBinding_error_message", resourceCulture);
            }
        }
        
        public static string InputInComponentBinding_error_title {
            get {
                return ResourceManager.GetString("InputInComponentBinding_error_title", resourceCulture);
            }
        }
        
        public static string LastRefreshedTimeStampMessage {
            get {
                return ResourceManager.GetString("LastRefreshedTimeStampMessage", resourceCulture);
            }
        }
        
        public static string LoadAction_LocalChangesDialog_Message {
            get {
                return ResourceManager.GetString("LoadAction_LocalChangesDialog_Message", resourceCulture);
            }
        }
        
        public static string LoadFileBinding_error {
            get {
                return ResourceManager.GetString("LoadFileBinding_error", resourceCulture);
            }
        }
        
        public static string LoadFileBinding_nosolution {
            get {
                return ResourceManager.GetString("LoadFileBinding_nosolution", resourceCulture);
            }
        }
        
        public static string LoadFileBinding_nostate {
            get {
                return ResourceManager.GetString("LoadFileBinding_nostate", resourceCulture);
            }
        }
        
        public static string LoadFileBinding_operation_description {
            get {
                return ResourceManager.GetString("LoadFileBinding_operation_description", resourceCulture);
            }
        }
        
        public static string LoadFileBinding_title {
            get {
                return ResourceManager.GetString("LoadFileBinding_title", resourceCulture);
            }
        }
        
        public static string LoadFile_Menu {
            get {
                return ResourceManager.GetString("LoadFile_Menu", resourceCulture);
            }
        }
        
        public static string MultipleReferenceExceptionDialogTitle {
            get {
                return ResourceManager.GetString("MultipleReferenceExceptionDialogTitle", resourceCulture);
            }
        }
        
        public static string MultipleReferenceExceptionErrorMessage {
            get {
                return ResourceManager.GetString("MultipleReferenceExceptionErrorMessage", resourceCulture);
            }
        }
        
        public static string NoDifferenceBetweenSelectedInputs {
            get {
                return ResourceManager.GetString("NoDifferenceBetweenSelectedInputs", resourceCulture);
            }
        }
        
        public static string OpenChangeSetFileBinding_error {
            get {
                return ResourceManager.GetString("OpenChangeSetFileBinding_error", resourceCulture);
            }
        }
        
        public static string OpenChangeSetFileBinding_error_failed_to_open {
            get {
                return ResourceManager.GetString("OpenChangeSetFileBinding_error_failed_to_open", resourceCulture);
            }
        }
        
        public static string OpenChangeSetFileBinding_no_state {
            get {
                return ResourceManager.GetString("OpenChangeSetFileBinding_no_state", resourceCulture);
            }
        }
        
        public static string OpenChangeSetFileBinding_operation_description {
            get {
                return ResourceManager.GetString("OpenChangeSetFileBinding_operation_description", resourceCulture);
            }
        }
        
        public static string OpenChangeSetFileBinding_title {
            get {
                return ResourceManager.GetString("OpenChangeSetFileBinding_title", resourceCulture);
            }
        }
        
        public static string OperationHistoryInput_stream {
            get {
                return ResourceManager.GetString("OperationHistoryInput_stream", resourceCulture);
            }
        }
        
        public static string OperationHistoryInput_stream_component {
            get {
                return ResourceManager.GetString("OperationHistoryInput_stream_component", resourceCulture);
            }
        }
        
        public static string OperationHistoryInput_workspace {
            get {
                return ResourceManager.GetString("OperationHistoryInput_workspace", resourceCulture);
            }
        }
        
        public static string OperationHistoryInput_workspace_component {
            get {
                return ResourceManager.GetString("OperationHistoryInput_workspace_component", resourceCulture);
            }
        }
        
        public static string OperationHistory_Error {
            get {
                return ResourceManager.GetString("OperationHistory_Error", resourceCulture);
            }
        }
        
        public static string OperationHistory_Jobname {
            get {
                return ResourceManager.GetString("OperationHistory_Jobname", resourceCulture);
            }
        }
        
        public static string OperationHistory_Unknown_Component {
            get {
                return ResourceManager.GetString("OperationHistory_Unknown_Component", resourceCulture);
            }
        }
        
        public static string OperationHistory_Unknown_Workspace {
            get {
                return ResourceManager.GetString("OperationHistory_Unknown_Workspace", resourceCulture);
            }
        }
        
        public static string Planned_For_Message {
            get {
                return ResourceManager.GetString("Planned_For_Message", resourceCulture);
            }
        }
        
        public static string RefreshViewBinding_error_message {
            get {
                return ResourceManager.GetString("RefreshViewBinding_error_message", resourceCulture);
            }
        }
        
        public static string RefreshViewBinding_error_title {
            get {
                return ResourceManager.GetString("RefreshViewBinding_error_title", resourceCulture);
            }
        }
        
        public static string ShowBaselines_Menu {
            get {
                return ResourceManager.GetString("ShowBaselines_Menu", resourceCulture);
            }
        }
        
        public static string ShowHistory_Menu {
            get {
                return ResourceManager.GetString("ShowHistory_Menu", resourceCulture);
            }
        }
        
        public static string ShowInHistoryBinding_error_message {
            get {
                return ResourceManager.GetString("ShowInHistoryBinding_error_message", resourceCulture);
            }
        }
        
        public static string ShowOperationHistory_Menu {
            get {
                return ResourceManager.GetString("ShowOperationHistory_Menu", resourceCulture);
            }
        }
        
        public static string Tooltip_PinHistoryView {
            get {
                return ResourceManager.GetString("Tooltip_PinHistoryView", resourceCulture);
            }
        }
        
        public static string Tooltip_UnpinHistoryView {
            get {
                return ResourceManager.GetString("Tooltip_UnpinHistoryView", resourceCulture);
            }
        }
        
        public static string WINDOW_CREATION_WAIT_MSG {
            get {
                return ResourceManager.GetString("WINDOW_CREATION_WAIT_MSG", resourceCulture);
            }
        }
    }
}
