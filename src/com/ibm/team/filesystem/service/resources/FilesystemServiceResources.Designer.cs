namespace com.ibm.team.filesystem.service.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FilesystemServiceResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FilesystemServiceResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.service.resources.FilesystemServiceResources", typeof(FilesystemServiceResources).Assembly);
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
        
        internal static string FSDaemonRestInvocationProxy_error_not_started_correctly {
            get {
                return ResourceManager.GetString("FSDaemonRestInvocationProxy_error_not_started_correctly", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_error_cannot_get_key_port {
            get {
                return ResourceManager.GetString("FilesystemDaemon_error_cannot_get_key_port", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_error_exeption_thrown {
            get {
                return ResourceManager.GetString("FilesystemDaemon_error_exeption_thrown", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_error_scm_path_not_valid {
            get {
                return ResourceManager.GetString("FilesystemDaemon_error_scm_path_not_valid", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_error_start_error_in_output {
            get {
                return ResourceManager.GetString("FilesystemDaemon_error_start_error_in_output", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_error_start_exited {
            get {
                return ResourceManager.GetString("FilesystemDaemon_error_start_exited", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_error_stop_exception_occurred {
            get {
                return ResourceManager.GetString("FilesystemDaemon_error_stop_exception_occurred", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_operation_start {
            get {
                return ResourceManager.GetString("FilesystemDaemon_operation_start", resourceCulture);
            }
        }
        
        internal static string FilesystemDaemon_operation_stop {
            get {
                return ResourceManager.GetString("FilesystemDaemon_operation_stop", resourceCulture);
            }
        }
        
        internal static string Getting_Daemon_Information {
            get {
                return ResourceManager.GetString("Getting_Daemon_Information", resourceCulture);
            }
        }
        
        internal static string LoggingIn {
            get {
                return ResourceManager.GetString("LoggingIn", resourceCulture);
            }
        }
        
        internal static string RetryingCall {
            get {
                return ResourceManager.GetString("RetryingCall", resourceCulture);
            }
        }
    }
}
