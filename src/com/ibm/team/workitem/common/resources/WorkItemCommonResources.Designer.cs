namespace com.ibm.team.workitem.common.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WorkItemCommonResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WorkItemCommonResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.workitem.common.resources.WorkItemCommonResources", typeof(WorkItemCommonResources).Assembly);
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
        
        public static string AnyoneVariable_ANYONE {
            get {
                return ResourceManager.GetString("AnyoneVariable_ANYONE", resourceCulture);
            }
        }
        
        public static string BACKWARD_SLASH {
            get {
                return ResourceManager.GetString("BACKWARD_SLASH", resourceCulture);
            }
        }
        
        public static string CurrentMilestoneVariable_CURRENT_ITERATION {
            get {
                return ResourceManager.GetString("CurrentMilestoneVariable_CURRENT_ITERATION", resourceCulture);
            }
        }
        
        public static string CurrentUserVariable_CURRENT_USER {
            get {
                return ResourceManager.GetString("CurrentUserVariable_CURRENT_USER", resourceCulture);
            }
        }
        
        public static string ExpressionShouldNotBeAnInstanceOfStatement {
            get {
                return ResourceManager.GetString("ExpressionShouldNotBeAnInstanceOfStatement", resourceCulture);
            }
        }
        
        public static string FORWARD_SLASH {
            get {
                return ResourceManager.GetString("FORWARD_SLASH", resourceCulture);
            }
        }
        
        public static string MyCategoriesVariable_MY_CATEGORIES {
            get {
                return ResourceManager.GetString("MyCategoriesVariable_MY_CATEGORIES", resourceCulture);
            }
        }
    }
}
