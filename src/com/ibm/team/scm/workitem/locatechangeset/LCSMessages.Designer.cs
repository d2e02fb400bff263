namespace com.ibm.team.scm.workitem.locatechangeset {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LCSMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LCSMessages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.workitem.locatechangeset.LCSMessages", typeof(LCSMessages).Assembly);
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
        
        public static string AddSearchTargetsToolTip {
            get {
                return ResourceManager.GetString("AddSearchTargetsToolTip", resourceCulture);
            }
        }
        
        public static string AddStreamsToSearch {
            get {
                return ResourceManager.GetString("AddStreamsToSearch", resourceCulture);
            }
        }
        
        public static string AddWorkspacesToSearch {
            get {
                return ResourceManager.GetString("AddWorkspacesToSearch", resourceCulture);
            }
        }
        
        public static string IncludedDirectlyColumnHeader {
            get {
                return ResourceManager.GetString("IncludedDirectlyColumnHeader", resourceCulture);
            }
        }
        
        public static string IncludedIndirectlyColumnHeader {
            get {
                return ResourceManager.GetString("IncludedIndirectlyColumnHeader", resourceCulture);
            }
        }
        
        public static string LocateChangesetEditorButtonAddWorkItem {
            get {
                return ResourceManager.GetString("LocateChangesetEditorButtonAddWorkItem", resourceCulture);
            }
        }
        
        public static string LocateChangesetEditorNoWorkItemsforChangeset {
            get {
                return ResourceManager.GetString("LocateChangesetEditorNoWorkItemsforChangeset", resourceCulture);
            }
        }
        
        public static string LocateChangesetEditorNoWorkItemsforChangesets {
            get {
                return ResourceManager.GetString("LocateChangesetEditorNoWorkItemsforChangesets", resourceCulture);
            }
        }
        
        public static string LocateChangesetEditorShowChildWorkItems {
            get {
                return ResourceManager.GetString("LocateChangesetEditorShowChildWorkItems", resourceCulture);
            }
        }
        
        public static string ResultColumnHeader {
            get {
                return ResourceManager.GetString("ResultColumnHeader", resourceCulture);
            }
        }
        
        public static string TargetColumnHeader {
            get {
                return ResourceManager.GetString("TargetColumnHeader", resourceCulture);
            }
        }
    }
}
