namespace com.ibm.team.foundation.core.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CoreResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CoreResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.foundation.core.resources.CoreResources", typeof(CoreResources).Assembly);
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
        
        internal static string Category_Status {
            get {
                return ResourceManager.GetString("Category_Status", resourceCulture);
            }
        }
        
        internal static string ComparisonHeader_Ancestor {
            get {
                return ResourceManager.GetString("ComparisonHeader_Ancestor", resourceCulture);
            }
        }
        
        internal static string ComparisonHeader_Left {
            get {
                return ResourceManager.GetString("ComparisonHeader_Left", resourceCulture);
            }
        }
        
        internal static string ComparisonHeader_Right {
            get {
                return ResourceManager.GetString("ComparisonHeader_Right", resourceCulture);
            }
        }
        
        internal static string EnvironmentUtil_error_canot_find_3rdparty {
            get {
                return ResourceManager.GetString("EnvironmentUtil_error_canot_find_3rdparty", resourceCulture);
            }
        }
        
        internal static string ERROR_MESSAGE_TITLE {
            get {
                return ResourceManager.GetString("ERROR_MESSAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string ErrorReadingFromCertFile {
            get {
                return ResourceManager.GetString("ErrorReadingFromCertFile", resourceCulture);
            }
        }
        
        internal static string ErrorReadingFromCertStore {
            get {
                return ResourceManager.GetString("ErrorReadingFromCertStore", resourceCulture);
            }
        }
        
        internal static string Logger_error_cannot_create_file {
            get {
                return ResourceManager.GetString("Logger_error_cannot_create_file", resourceCulture);
            }
        }
        
        internal static string Logger_log_name {
            get {
                return ResourceManager.GetString("Logger_log_name", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_HIGH_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_HIGH_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_HIGHEST_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_HIGHEST_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_LOW_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_LOW_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_N_ON_M {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_N_ON_M", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_N_ON_M_HIGH_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_N_ON_M_HIGH_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_N_ON_M_HIGHEST_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_N_ON_M_HIGHEST_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_N_ON_M_LOW_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_N_ON_M_LOW_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_N_ON_M_NORMAL_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_N_ON_M_NORMAL_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_MATCH_NORMAL_PRIO {
            get {
                return ResourceManager.GetString("NotificationTrigger_MATCH_NORMAL_PRIO", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_TRIGGER_ALL_TYPES {
            get {
                return ResourceManager.GetString("NotificationTrigger_TRIGGER_ALL_TYPES", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_TRIGGER_DEFAULT {
            get {
                return ResourceManager.GetString("NotificationTrigger_TRIGGER_DEFAULT", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_TRIGGER_DISABLED {
            get {
                return ResourceManager.GetString("NotificationTrigger_TRIGGER_DISABLED", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_TRIGGER_ERRORS {
            get {
                return ResourceManager.GetString("NotificationTrigger_TRIGGER_ERRORS", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_TRIGGER_INFOS {
            get {
                return ResourceManager.GetString("NotificationTrigger_TRIGGER_INFOS", resourceCulture);
            }
        }
        
        internal static string NotificationTrigger_TRIGGER_WARNINGS {
            get {
                return ResourceManager.GetString("NotificationTrigger_TRIGGER_WARNINGS", resourceCulture);
            }
        }
        
        internal static string NULL_PREF {
            get {
                return ResourceManager.GetString("NULL_PREF", resourceCulture);
            }
        }
        
        internal static string NULL_PREF_NAME {
            get {
                return ResourceManager.GetString("NULL_PREF_NAME", resourceCulture);
            }
        }
        
        internal static string NULL_PREF_TYPE {
            get {
                return ResourceManager.GetString("NULL_PREF_TYPE", resourceCulture);
            }
        }
        
        internal static string NULL_PREF_VALUE {
            get {
                return ResourceManager.GetString("NULL_PREF_VALUE", resourceCulture);
            }
        }
        
        internal static string OP_CANCELED_TITLE {
            get {
                return ResourceManager.GetString("OP_CANCELED_TITLE", resourceCulture);
            }
        }
        
        internal static string OperationRunner_default_exception_message {
            get {
                return ResourceManager.GetString("OperationRunner_default_exception_message", resourceCulture);
            }
        }
        
        internal static string PREF_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("PREF_FILE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string RichHoverCloseStr {
            get {
                return ResourceManager.GetString("RichHoverCloseStr", resourceCulture);
            }
        }
        
        internal static string RichHoverLoadingStr {
            get {
                return ResourceManager.GetString("RichHoverLoadingStr", resourceCulture);
            }
        }
        
        internal static string RichHoverShowMoreStr {
            get {
                return ResourceManager.GetString("RichHoverShowMoreStr", resourceCulture);
            }
        }
        
        internal static string Status_error_label {
            get {
                return ResourceManager.GetString("Status_error_label", resourceCulture);
            }
        }
        
        internal static string Status_info_label {
            get {
                return ResourceManager.GetString("Status_info_label", resourceCulture);
            }
        }
        
        internal static string Status_ok_label {
            get {
                return ResourceManager.GetString("Status_ok_label", resourceCulture);
            }
        }
        
        internal static string Status_summary {
            get {
                return ResourceManager.GetString("Status_summary", resourceCulture);
            }
        }
        
        internal static string Status_warning_label {
            get {
                return ResourceManager.GetString("Status_warning_label", resourceCulture);
            }
        }
    }
}
