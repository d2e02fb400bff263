namespace com.ibm.team.workitem.client.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WorkItemClientResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WorkItemClientResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.workitem.client.resources.WorkItemClientResources", typeof(WorkItemClientResources).Assembly);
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
        
        public static string CHANGE_MULTIPLE_WORK_ITEM_ATTRIBUTES {
            get {
                return ResourceManager.GetString("CHANGE_MULTIPLE_WORK_ITEM_ATTRIBUTES", resourceCulture);
            }
        }
        
        public static string CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION {
            get {
                return ResourceManager.GetString("CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION", resourceCulture);
            }
        }
        
        public static string FETCHING_CONTRIBUTORS {
            get {
                return ResourceManager.GetString("FETCHING_CONTRIBUTORS", resourceCulture);
            }
        }
        
        public static string ID_NAME {
            get {
                return ResourceManager.GetString("ID_NAME", resourceCulture);
            }
        }
        
        public static string LAST_ID_NAME {
            get {
                return ResourceManager.GetString("LAST_ID_NAME", resourceCulture);
            }
        }
        
        public static string NoProjectAreaSet {
            get {
                return ResourceManager.GetString("NoProjectAreaSet", resourceCulture);
            }
        }
        
        public static string NoProjectAreasFound {
            get {
                return ResourceManager.GetString("NoProjectAreasFound", resourceCulture);
            }
        }
        
        public static string Resolve {
            get {
                return ResourceManager.GetString("Resolve", resourceCulture);
            }
        }
        
        public static string ResolvingWorkItems {
            get {
                return ResourceManager.GetString("ResolvingWorkItems", resourceCulture);
            }
        }
    }
}
