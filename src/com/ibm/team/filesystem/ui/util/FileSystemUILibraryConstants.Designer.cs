namespace com.ibm.team.filesystem.ui.util {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FileSystemUILibraryConstants {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FileSystemUILibraryConstants() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.ui.util.FileSystemUILibraryConstants", typeof(FileSystemUILibraryConstants).Assembly);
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
        
        public static string CloseSolutionMessage {
            get {
                return ResourceManager.GetString("CloseSolutionMessage", resourceCulture);
            }
        }
        
        public static string NewNameMessage {
            get {
                return ResourceManager.GetString("NewNameMessage", resourceCulture);
            }
        }
        
        public static string PromptForCheckin {
            get {
                return ResourceManager.GetString("PromptForCheckin", resourceCulture);
            }
        }
        
        public static string RenameFileTitle {
            get {
                return ResourceManager.GetString("RenameFileTitle", resourceCulture);
            }
        }
        
        public static string RenameFolderTitle {
            get {
                return ResourceManager.GetString("RenameFolderTitle", resourceCulture);
            }
        }
        
        public static string RenameInRepository {
            get {
                return ResourceManager.GetString("RenameInRepository", resourceCulture);
            }
        }
        
        public static string RenameInRepositoryFailedMessage {
            get {
                return ResourceManager.GetString("RenameInRepositoryFailedMessage", resourceCulture);
            }
        }
        
        public static string RenameInRepositoryFailedTitle {
            get {
                return ResourceManager.GetString("RenameInRepositoryFailedTitle", resourceCulture);
            }
        }
        
        public static string RenameInRepositoryMessage {
            get {
                return ResourceManager.GetString("RenameInRepositoryMessage", resourceCulture);
            }
        }
        
        public static string SubmitChangeSetForReviewTitle {
            get {
                return ResourceManager.GetString("SubmitChangeSetForReviewTitle", resourceCulture);
            }
        }
    }
}
