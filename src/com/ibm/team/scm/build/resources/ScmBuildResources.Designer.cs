namespace com.ibm.team.scm.build.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ScmBuildResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScmBuildResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.build.resources.ScmBuildResources", typeof(ScmBuildResources).Assembly);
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
        
        public static string GetBuildWkspDetails {
            get {
                return ResourceManager.GetString("GetBuildWkspDetails", resourceCulture);
            }
        }
        
        public static string GetBuildWkspDetailsProgress {
            get {
                return ResourceManager.GetString("GetBuildWkspDetailsProgress", resourceCulture);
            }
        }
        
        public static string GetDeliverTargetWkspDetails {
            get {
                return ResourceManager.GetString("GetDeliverTargetWkspDetails", resourceCulture);
            }
        }
        
        public static string GetDeliverTargetWkspDetailsProgress {
            get {
                return ResourceManager.GetString("GetDeliverTargetWkspDetailsProgress", resourceCulture);
            }
        }
        
        public static string GetSnapshotDetails {
            get {
                return ResourceManager.GetString("GetSnapshotDetails", resourceCulture);
            }
        }
        
        public static string GetSnapshotDetailsInProgress {
            get {
                return ResourceManager.GetString("GetSnapshotDetailsInProgress", resourceCulture);
            }
        }
        
        public static string PostBuildDeliverTarget {
            get {
                return ResourceManager.GetString("PostBuildDeliverTarget", resourceCulture);
            }
        }
        
        public static string SnapshotContribName {
            get {
                return ResourceManager.GetString("SnapshotContribName", resourceCulture);
            }
        }
        
        public static string WorkspaceContribName {
            get {
                return ResourceManager.GetString("WorkspaceContribName", resourceCulture);
            }
        }
    }
}
