namespace com.ibm.team.scm.common.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ScmCommonResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScmCommonResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.common.resources.ScmCommonResources", typeof(ScmCommonResources).Assembly);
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
        
        internal static string ACCESS_GROUP_SCOPED {
            get {
                return ResourceManager.GetString("ACCESS_GROUP_SCOPED", resourceCulture);
            }
        }
        
        internal static string AnnotationMarkerDescription {
            get {
                return ResourceManager.GetString("AnnotationMarkerDescription", resourceCulture);
            }
        }
        
        internal static string AnnotationMarkerName {
            get {
                return ResourceManager.GetString("AnnotationMarkerName", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DIRTY_BASELINE_FORMAT {
            get {
                return ResourceManager.GetString("COMPONENT_DIRTY_BASELINE_FORMAT", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME {
            get {
                return ResourceManager.GetString("COMPONENT_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME", resourceCulture);
            }
        }
        
        internal static string COMPONENT_DIRTY_BASELINE_FORMAT_WITH_LOCK {
            get {
                return ResourceManager.GetString("COMPONENT_DIRTY_BASELINE_FORMAT_WITH_LOCK", resourceCulture);
            }
        }
        
        internal static string COMPONENT_NON_DIRTY_BASELINE_FORMAT {
            get {
                return ResourceManager.GetString("COMPONENT_NON_DIRTY_BASELINE_FORMAT", resourceCulture);
            }
        }
        
        internal static string COMPONENT_NON_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME {
            get {
                return ResourceManager.GetString("COMPONENT_NON_DIRTY_BASELINE_FORMAT_LOCKED_BY_ME", resourceCulture);
            }
        }
        
        internal static string COMPONENT_NON_DIRTY_BASELINE_FORMAT_WITH_LOCK {
            get {
                return ResourceManager.GetString("COMPONENT_NON_DIRTY_BASELINE_FORMAT_WITH_LOCK", resourceCulture);
            }
        }
        
        internal static string Command_HighlightChangeSet {
            get {
                return ResourceManager.GetString("Command_HighlightChangeSet", resourceCulture);
            }
        }
        
        internal static string ErrorMarkerAttributeLanguageService {
            get {
                return ResourceManager.GetString("ErrorMarkerAttributeLanguageService", resourceCulture);
            }
        }
        
        internal static string FLOW_TARGET_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("FLOW_TARGET_DISPLAY_NAME", resourceCulture);
            }
        }
        
        internal static string LOCKED_BY {
            get {
                return ResourceManager.GetString("LOCKED_BY", resourceCulture);
            }
        }
        
        internal static string LOCKED_BY_ME {
            get {
                return ResourceManager.GetString("LOCKED_BY_ME", resourceCulture);
            }
        }
        
        internal static string PRIVATE_SCOPE {
            get {
                return ResourceManager.GetString("PRIVATE_SCOPE", resourceCulture);
            }
        }
        
        internal static string PROJECT_SCOPE {
            get {
                return ResourceManager.GetString("PROJECT_SCOPE", resourceCulture);
            }
        }
        
        internal static string PUBLIC_SCOPE {
            get {
                return ResourceManager.GetString("PUBLIC_SCOPE", resourceCulture);
            }
        }
        
        internal static string SCOPED_FLOW {
            get {
                return ResourceManager.GetString("SCOPED_FLOW", resourceCulture);
            }
        }
        
        internal static string SCOPED_SCOPE {
            get {
                return ResourceManager.GetString("SCOPED_SCOPE", resourceCulture);
            }
        }
        
        internal static string TEAM_AREA_PRIVATE_SCOPE {
            get {
                return ResourceManager.GetString("TEAM_AREA_PRIVATE_SCOPE", resourceCulture);
            }
        }
        
        internal static string Tooltip_Author {
            get {
                return ResourceManager.GetString("Tooltip_Author", resourceCulture);
            }
        }
        
        internal static string Tooltip_Comment {
            get {
                return ResourceManager.GetString("Tooltip_Comment", resourceCulture);
            }
        }
        
        internal static string Tooltip_Date {
            get {
                return ResourceManager.GetString("Tooltip_Date", resourceCulture);
            }
        }
        
        internal static string Tooltip_NoComment {
            get {
                return ResourceManager.GetString("Tooltip_NoComment", resourceCulture);
            }
        }
        
        internal static string Tooltip_Pending {
            get {
                return ResourceManager.GetString("Tooltip_Pending", resourceCulture);
            }
        }
        
        internal static string Tooltip_Reason {
            get {
                return ResourceManager.GetString("Tooltip_Reason", resourceCulture);
            }
        }
        
        internal static string Tooltip_UnknownChangeSet {
            get {
                return ResourceManager.GetString("Tooltip_UnknownChangeSet", resourceCulture);
            }
        }
        
        internal static string Tooltip_Workitem {
            get {
                return ResourceManager.GetString("Tooltip_Workitem", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_VISIBILITY {
            get {
                return ResourceManager.GetString("UNKNOWN_VISIBILITY", resourceCulture);
            }
        }
        
        internal static string VISIBILITY_TYPE_AND_NAME {
            get {
                return ResourceManager.GetString("VISIBILITY_TYPE_AND_NAME", resourceCulture);
            }
        }
    }
}
