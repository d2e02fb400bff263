namespace com.ibm.team.feeds.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FeedsLibraryResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FeedsLibraryResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.feeds.resources.FeedsLibraryResources", typeof(FeedsLibraryResources).Assembly);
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
        
        public static string FailedToContact {
            get {
                return ResourceManager.GetString("FailedToContact", resourceCulture);
            }
        }
        
        public static string LoadManager_AUTH_REQUIRED {
            get {
                return ResourceManager.GetString("LoadManager_AUTH_REQUIRED", resourceCulture);
            }
        }
        
        public static string LoadManager_LOADING {
            get {
                return ResourceManager.GetString("LoadManager_LOADING", resourceCulture);
            }
        }
        
        public static string LoadManager_NO_TITLE {
            get {
                return ResourceManager.GetString("LoadManager_NO_TITLE", resourceCulture);
            }
        }
        
        public static string LoadManager_UNABLE_CONNECT {
            get {
                return ResourceManager.GetString("LoadManager_UNABLE_CONNECT", resourceCulture);
            }
        }
        
        public static string MESSAGE_AUTHENTICATION_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_AUTHENTICATION_ERROR", resourceCulture);
            }
        }
        
        public static string MODIFIED_BY_ME {
            get {
                return ResourceManager.GetString("MODIFIED_BY_ME", resourceCulture);
            }
        }
        
        public static string MessagesAtMe {
            get {
                return ResourceManager.GetString("MessagesAtMe", resourceCulture);
            }
        }
        
        public static string OldItemFilterText {
            get {
                return ResourceManager.GetString("OldItemFilterText", resourceCulture);
            }
        }
        
        public static string OtherItemsFilterText {
            get {
                return ResourceManager.GetString("OtherItemsFilterText", resourceCulture);
            }
        }
        
        public static string ReadItemFilterText {
            get {
                return ResourceManager.GetString("ReadItemFilterText", resourceCulture);
            }
        }
        
        public static string SUMMARY {
            get {
                return ResourceManager.GetString("SUMMARY", resourceCulture);
            }
        }
        
        public static string SearchFilterText {
            get {
                return ResourceManager.GetString("SearchFilterText", resourceCulture);
            }
        }
        
        public static string TeamProcessChanges {
            get {
                return ResourceManager.GetString("TeamProcessChanges", resourceCulture);
            }
        }
        
        public static string Title_Build_Feed {
            get {
                return ResourceManager.GetString("Title_Build_Feed", resourceCulture);
            }
        }
        
        public static string Title_Workitem_Feed {
            get {
                return ResourceManager.GetString("Title_Workitem_Feed", resourceCulture);
            }
        }
    }
}
