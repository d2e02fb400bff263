namespace com.ibm.team.foundation.notificationframework.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class NotificationResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NotificationResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.foundation.notificationframework.resources.NotificationResources", typeof(NotificationResources).Assembly);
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
        
        internal static string AlertNotifier_Name {
            get {
                return ResourceManager.GetString("AlertNotifier_Name", resourceCulture);
            }
        }
        
        internal static string NotificationsPreferencesPage_HIGH {
            get {
                return ResourceManager.GetString("NotificationsPreferencesPage_HIGH", resourceCulture);
            }
        }
        
        internal static string NotificationsPreferencesPage_HIGHEST {
            get {
                return ResourceManager.GetString("NotificationsPreferencesPage_HIGHEST", resourceCulture);
            }
        }
        
        internal static string NotificationsPreferencesPage_LOW {
            get {
                return ResourceManager.GetString("NotificationsPreferencesPage_LOW", resourceCulture);
            }
        }
        
        internal static string NotificationsPreferencesPage_LOWEST {
            get {
                return ResourceManager.GetString("NotificationsPreferencesPage_LOWEST", resourceCulture);
            }
        }
        
        internal static string NotificationsPreferencesPage_NORMAL {
            get {
                return ResourceManager.GetString("NotificationsPreferencesPage_NORMAL", resourceCulture);
            }
        }
    }
}
