namespace com.ibm.team.feeds.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FeedsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FeedsResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.feeds.resources.FeedsResources", typeof(FeedsResources).Assembly);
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
        
        public static string AddFeedSubscription {
            get {
                return ResourceManager.GetString("AddFeedSubscription", resourceCulture);
            }
        }
        
        public static string CanNotCreate {
            get {
                return ResourceManager.GetString("CanNotCreate", resourceCulture);
            }
        }
        
        public static string ConfigureSectionActionTitle {
            get {
                return ResourceManager.GetString("ConfigureSectionActionTitle", resourceCulture);
            }
        }
        
        public static string DefaultItemViewLabelProvider_RELATION {
            get {
                return ResourceManager.GetString("DefaultItemViewLabelProvider_RELATION", resourceCulture);
            }
        }
        
        public static string Delete_Feed {
            get {
                return ResourceManager.GetString("Delete_Feed", resourceCulture);
            }
        }
        
        public static string Delete_Feed_ContextMenu {
            get {
                return ResourceManager.GetString("Delete_Feed_ContextMenu", resourceCulture);
            }
        }
        
        public static string Delete_Feed_Dialog_Box_Msg {
            get {
                return ResourceManager.GetString("Delete_Feed_Dialog_Box_Msg", resourceCulture);
            }
        }
        
        public static string Delete_Menu {
            get {
                return ResourceManager.GetString("Delete_Menu", resourceCulture);
            }
        }
        
        public static string ErrorConfiguringSection {
            get {
                return ResourceManager.GetString("ErrorConfiguringSection", resourceCulture);
            }
        }
        
        public static string Error_Saving_Properties {
            get {
                return ResourceManager.GetString("Error_Saving_Properties", resourceCulture);
            }
        }
        
        public static string FeedDefaultName {
            get {
                return ResourceManager.GetString("FeedDefaultName", resourceCulture);
            }
        }
        
        public static string FeedDefaultProtocol {
            get {
                return ResourceManager.GetString("FeedDefaultProtocol", resourceCulture);
            }
        }
        
        public static string FeedPropertiesWindowTitle {
            get {
                return ResourceManager.GetString("FeedPropertiesWindowTitle", resourceCulture);
            }
        }
        
        public static string Feed_Creation_Error {
            get {
                return ResourceManager.GetString("Feed_Creation_Error", resourceCulture);
            }
        }
        
        public static string Feed_Error_Dialog_Title {
            get {
                return ResourceManager.GetString("Feed_Error_Dialog_Title", resourceCulture);
            }
        }
        
        public static string FeedsPropertiesError {
            get {
                return ResourceManager.GetString("FeedsPropertiesError", resourceCulture);
            }
        }
        
        public static string HideFilterLabel {
            get {
                return ResourceManager.GetString("HideFilterLabel", resourceCulture);
            }
        }
        
        public static string Interval_Too_Low {
            get {
                return ResourceManager.GetString("Interval_Too_Low", resourceCulture);
            }
        }
        
        public static string Invalid_Age_Limit {
            get {
                return ResourceManager.GetString("Invalid_Age_Limit", resourceCulture);
            }
        }
        
        public static string Invalid_Items_Limit {
            get {
                return ResourceManager.GetString("Invalid_Items_Limit", resourceCulture);
            }
        }
        
        public static string Invalid_Update_Interval {
            get {
                return ResourceManager.GetString("Invalid_Update_Interval", resourceCulture);
            }
        }
        
        public static string LabelFilterAll {
            get {
                return ResourceManager.GetString("LabelFilterAll", resourceCulture);
            }
        }
        
        public static string Loading_DashBoard {
            get {
                return ResourceManager.GetString("Loading_DashBoard", resourceCulture);
            }
        }
        
        public static string Mark_Read {
            get {
                return ResourceManager.GetString("Mark_Read", resourceCulture);
            }
        }
        
        public static string Open_Feed {
            get {
                return ResourceManager.GetString("Open_Feed", resourceCulture);
            }
        }
        
        public static string Open_Feed_ContextMenu {
            get {
                return ResourceManager.GetString("Open_Feed_ContextMenu", resourceCulture);
            }
        }
        
        public static string Open_Feed_Error {
            get {
                return ResourceManager.GetString("Open_Feed_Error", resourceCulture);
            }
        }
        
        public static string PROPERTIES {
            get {
                return ResourceManager.GetString("PROPERTIES", resourceCulture);
            }
        }
        
        public static string PROPERTIES_ContextMenu {
            get {
                return ResourceManager.GetString("PROPERTIES_ContextMenu", resourceCulture);
            }
        }
        
        public static string ScopeFilterLabel {
            get {
                return ResourceManager.GetString("ScopeFilterLabel", resourceCulture);
            }
        }
        
        public static string SearchFilterText {
            get {
                return ResourceManager.GetString("SearchFilterText", resourceCulture);
            }
        }
        
        public static string ShowFilterLabel {
            get {
                return ResourceManager.GetString("ShowFilterLabel", resourceCulture);
            }
        }
        
        public static string TeamDashboard_EventSectionDialogTitle {
            get {
                return ResourceManager.GetString("TeamDashboard_EventSectionDialogTitle", resourceCulture);
            }
        }
        
        public static string TeamDashboard_EventSectiontitle {
            get {
                return ResourceManager.GetString("TeamDashboard_EventSectiontitle", resourceCulture);
            }
        }
        
        public static string TeamDashboard_Eventlogtitle {
            get {
                return ResourceManager.GetString("TeamDashboard_Eventlogtitle", resourceCulture);
            }
        }
        
        public static string TeamDashboard_ShowRelationship {
            get {
                return ResourceManager.GetString("TeamDashboard_ShowRelationship", resourceCulture);
            }
        }
        
        public static string Title_Refresh {
            get {
                return ResourceManager.GetString("Title_Refresh", resourceCulture);
            }
        }
        
        public static string ToolWindowTitle {
            get {
                return ResourceManager.GetString("ToolWindowTitle", resourceCulture);
            }
        }
    }
}
