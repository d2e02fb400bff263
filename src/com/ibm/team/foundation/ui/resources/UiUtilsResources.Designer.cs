namespace com.ibm.team.foundation.ui.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UiUtilsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UiUtilsResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.foundation.ui.resources.UiUtilsResources", typeof(UiUtilsResources).Assembly);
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
        
        public static string BasicMessageDialog_button_cancel {
            get {
                return ResourceManager.GetString("BasicMessageDialog_button_cancel", resourceCulture);
            }
        }
        
        public static string BasicMessageDialog_button_no {
            get {
                return ResourceManager.GetString("BasicMessageDialog_button_no", resourceCulture);
            }
        }
        
        public static string BasicMessageDialog_button_ok {
            get {
                return ResourceManager.GetString("BasicMessageDialog_button_ok", resourceCulture);
            }
        }
        
        public static string BasicMessageDialog_button_yes {
            get {
                return ResourceManager.GetString("BasicMessageDialog_button_yes", resourceCulture);
            }
        }
        
        public static string Button_Filter {
            get {
                return ResourceManager.GetString("Button_Filter", resourceCulture);
            }
        }
        
        public static string CLIENT_TO_IMPLEMENT {
            get {
                return ResourceManager.GetString("CLIENT_TO_IMPLEMENT", resourceCulture);
            }
        }
        
        public static string Canceled_Operation_Title {
            get {
                return ResourceManager.GetString("Canceled_Operation_Title", resourceCulture);
            }
        }
        
        public static string Canceled_operation_Message {
            get {
                return ResourceManager.GetString("Canceled_operation_Message", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Day {
            get {
                return ResourceManager.GetString("DateLabelProvider_Day", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Days {
            get {
                return ResourceManager.GetString("DateLabelProvider_Days", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Hour {
            get {
                return ResourceManager.GetString("DateLabelProvider_Hour", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Hours {
            get {
                return ResourceManager.GetString("DateLabelProvider_Hours", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Minute {
            get {
                return ResourceManager.GetString("DateLabelProvider_Minute", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Minutes {
            get {
                return ResourceManager.GetString("DateLabelProvider_Minutes", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Second {
            get {
                return ResourceManager.GetString("DateLabelProvider_Second", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_Seconds {
            get {
                return ResourceManager.GetString("DateLabelProvider_Seconds", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_date_format_normal {
            get {
                return ResourceManager.GetString("DateLabelProvider_date_format_normal", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_date_format_recently {
            get {
                return ResourceManager.GetString("DateLabelProvider_date_format_recently", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_1_hour_ago {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_1_hour_ago", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_1_minute_ago {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_1_minute_ago", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_hours_ago {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_hours_ago", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_in_1_hour {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_in_1_hour", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_in_1_minute {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_in_1_minute", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_in_hours {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_in_hours", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_in_minutes {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_in_minutes", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_minutes_ago {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_minutes_ago", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_diff_now {
            get {
                return ResourceManager.GetString("DateLabelProvider_diff_now", resourceCulture);
            }
        }
        
        public static string DateLabelProvider_unassigned {
            get {
                return ResourceManager.GetString("DateLabelProvider_unassigned", resourceCulture);
            }
        }
        
        public static string EmbeddedProgressViewer_error_title {
            get {
                return ResourceManager.GetString("EmbeddedProgressViewer_error_title", resourceCulture);
            }
        }
        
        public static string EmbeddedProgressViewer_label_no_subtask {
            get {
                return ResourceManager.GetString("EmbeddedProgressViewer_label_no_subtask", resourceCulture);
            }
        }
        
        public static string EmbeddedProgressViewer_label_with_subtask {
            get {
                return ResourceManager.GetString("EmbeddedProgressViewer_label_with_subtask", resourceCulture);
            }
        }
        
        public static string ErrorReRunningSearch {
            get {
                return ResourceManager.GetString("ErrorReRunningSearch", resourceCulture);
            }
        }
        
        public static string Error_executing_operation_message {
            get {
                return ResourceManager.GetString("Error_executing_operation_message", resourceCulture);
            }
        }
        
        public static string ExceptionPlaceholderItem_label {
            get {
                return ResourceManager.GetString("ExceptionPlaceholderItem_label", resourceCulture);
            }
        }
        
        public static string ExpanderChildrenComputer_Loading {
            get {
                return ResourceManager.GetString("ExpanderChildrenComputer_Loading", resourceCulture);
            }
        }
        
        public static string Feature_Not_Implemented_Message {
            get {
                return ResourceManager.GetString("Feature_Not_Implemented_Message", resourceCulture);
            }
        }
        
        public static string Feature_Not_Implemented_Title {
            get {
                return ResourceManager.GetString("Feature_Not_Implemented_Title", resourceCulture);
            }
        }
        
        public static string Filter_Disable {
            get {
                return ResourceManager.GetString("Filter_Disable", resourceCulture);
            }
        }
        
        public static string Filter_Enable {
            get {
                return ResourceManager.GetString("Filter_Enable", resourceCulture);
            }
        }
        
        public static string Help_ToolTip {
            get {
                return ResourceManager.GetString("Help_ToolTip", resourceCulture);
            }
        }
        
        public static string InvalidRangeErrorMsg {
            get {
                return ResourceManager.GetString("InvalidRangeErrorMsg", resourceCulture);
            }
        }
        
        public static string LOADING_MESSAGE {
            get {
                return ResourceManager.GetString("LOADING_MESSAGE", resourceCulture);
            }
        }
        
        public static string LastRefreshedTimeStampMessage {
            get {
                return ResourceManager.GetString("LastRefreshedTimeStampMessage", resourceCulture);
            }
        }
        
        public static string LookingForLogs {
            get {
                return ResourceManager.GetString("LookingForLogs", resourceCulture);
            }
        }
        
        public static string NoSearchElements {
            get {
                return ResourceManager.GetString("NoSearchElements", resourceCulture);
            }
        }
        
        public static string Online_Help_Tooltip {
            get {
                return ResourceManager.GetString("Online_Help_Tooltip", resourceCulture);
            }
        }
        
        public static string Operation_in_progress_message {
            get {
                return ResourceManager.GetString("Operation_in_progress_message", resourceCulture);
            }
        }
        
        public static string OverviewDialogInfo {
            get {
                return ResourceManager.GetString("OverviewDialogInfo", resourceCulture);
            }
        }
        
        public static string PendingChildrenComputer_cancelled_node_label {
            get {
                return ResourceManager.GetString("PendingChildrenComputer_cancelled_node_label", resourceCulture);
            }
        }
        
        public static string PendingChildrenComputer_error_node_label {
            get {
                return ResourceManager.GetString("PendingChildrenComputer_error_node_label", resourceCulture);
            }
        }
        
        public static string PendingChildrenComputer_operation_description {
            get {
                return ResourceManager.GetString("PendingChildrenComputer_operation_description", resourceCulture);
            }
        }
        
        public static string PendingChildrenComputer_pending_node_label {
            get {
                return ResourceManager.GetString("PendingChildrenComputer_pending_node_label", resourceCulture);
            }
        }
        
        public static string PendingChildrenComputer_pending_with_percent_node_label {
            get {
                return ResourceManager.GetString("PendingChildrenComputer_pending_with_percent_node_label", resourceCulture);
            }
        }
        
        public static string ProblemBuildingProjects {
            get {
                return ResourceManager.GetString("ProblemBuildingProjects", resourceCulture);
            }
        }
        
        public static string ProductDetails {
            get {
                return ResourceManager.GetString("ProductDetails", resourceCulture);
            }
        }
        
        public static string ProgressMonitorDialog_dialog_title {
            get {
                return ResourceManager.GetString("ProgressMonitorDialog_dialog_title", resourceCulture);
            }
        }
        
        public static string REASON {
            get {
                return ResourceManager.GetString("REASON", resourceCulture);
            }
        }
        
        public static string RELATED_TOPICS_TITLE {
            get {
                return ResourceManager.GetString("RELATED_TOPICS_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_ENTRY_TO_SHOW_ERROR {
            get {
                return ResourceManager.GetString("SELECT_ENTRY_TO_SHOW_ERROR", resourceCulture);
            }
        }
        
        public static string SERVER_ERROR_MessageId {
            get {
                return ResourceManager.GetString("SERVER_ERROR_MessageId", resourceCulture);
            }
        }
        
        public static string SERVER_INFORMATION_MessageId {
            get {
                return ResourceManager.GetString("SERVER_INFORMATION_MessageId", resourceCulture);
            }
        }
        
        public static string SERVER_WARNING_MessageId {
            get {
                return ResourceManager.GetString("SERVER_WARNING_MessageId", resourceCulture);
            }
        }
        
        public static string SavingLogs {
            get {
                return ResourceManager.GetString("SavingLogs", resourceCulture);
            }
        }
        
        public static string SavingProgressMsg {
            get {
                return ResourceManager.GetString("SavingProgressMsg", resourceCulture);
            }
        }
        
        public static string Saving_Message {
            get {
                return ResourceManager.GetString("Saving_Message", resourceCulture);
            }
        }
        
        public static string SearchViewCaption {
            get {
                return ResourceManager.GetString("SearchViewCaption", resourceCulture);
            }
        }
        
        public static string SkipAndContinueButtonLabel {
            get {
                return ResourceManager.GetString("SkipAndContinueButtonLabel", resourceCulture);
            }
        }
        
        public static string TO_BE_IMPLEMENTED {
            get {
                return ResourceManager.GetString("TO_BE_IMPLEMENTED", resourceCulture);
            }
        }
        
        public static string Tooltip_PinSearchView {
            get {
                return ResourceManager.GetString("Tooltip_PinSearchView", resourceCulture);
            }
        }
        
        public static string Tooltip_UnPinSearchView {
            get {
                return ResourceManager.GetString("Tooltip_UnPinSearchView", resourceCulture);
            }
        }
        
        public static string UNEXPECTED_PROBLEM_WIZARD {
            get {
                return ResourceManager.GetString("UNEXPECTED_PROBLEM_WIZARD", resourceCulture);
            }
        }
        
        public static string UnresolvedChildrenPlaceholderItem_name {
            get {
                return ResourceManager.GetString("UnresolvedChildrenPlaceholderItem_name", resourceCulture);
            }
        }
        
        public static string WizardButtonPanel_Back {
            get {
                return ResourceManager.GetString("WizardButtonPanel_Back", resourceCulture);
            }
        }
        
        public static string WizardButtonPanel_Finish {
            get {
                return ResourceManager.GetString("WizardButtonPanel_Finish", resourceCulture);
            }
        }
        
        public static string WizardButtonPanel_Next {
            get {
                return ResourceManager.GetString("WizardButtonPanel_Next", resourceCulture);
            }
        }
    }
}
