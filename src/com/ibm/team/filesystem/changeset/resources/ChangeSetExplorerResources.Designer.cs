namespace com.ibm.team.filesystem.changeset.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ChangeSetExplorerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ChangeSetExplorerResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.changeset.resources.ChangeSetExplorerResources", typeof(ChangeSetExplorerResources).Assembly);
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
        
        public static string ChangeAccessControlMenu {
            get {
                return ResourceManager.GetString("ChangeAccessControlMenu", resourceCulture);
            }
        }
        
        public static string ChangeSets {
            get {
                return ResourceManager.GetString("ChangeSets", resourceCulture);
            }
        }
        
        public static string Collapse {
            get {
                return ResourceManager.GetString("Collapse", resourceCulture);
            }
        }
        
        public static string Compare {
            get {
                return ResourceManager.GetString("Compare", resourceCulture);
            }
        }
        
        public static string CompareBaselineWithBaseline_Menu {
            get {
                return ResourceManager.GetString("CompareBaselineWithBaseline_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithBaseline_Menu {
            get {
                return ResourceManager.GetString("CompareWithBaseline_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithCurrentBaseline_Menu {
            get {
                return ResourceManager.GetString("CompareWithCurrentBaseline_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithEachOther_Menu {
            get {
                return ResourceManager.GetString("CompareWithEachOther_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithPrevious_Menu {
            get {
                return ResourceManager.GetString("CompareWithPrevious_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithSnapshotTittle {
            get {
                return ResourceManager.GetString("CompareWithSnapshotTittle", resourceCulture);
            }
        }
        
        public static string CompareWithSnapshot_Menu {
            get {
                return ResourceManager.GetString("CompareWithSnapshot_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithWorkspaceStream_Menu {
            get {
                return ResourceManager.GetString("CompareWithWorkspaceStream_Menu", resourceCulture);
            }
        }
        
        public static string CompareWith_Menu {
            get {
                return ResourceManager.GetString("CompareWith_Menu", resourceCulture);
            }
        }
        
        public static string Compare_Menu {
            get {
                return ResourceManager.GetString("Compare_Menu", resourceCulture);
            }
        }
        
        public static string ErrorFetchingChangeLog {
            get {
                return ResourceManager.GetString("ErrorFetchingChangeLog", resourceCulture);
            }
        }
        
        public static string ErrorFilesOperation {
            get {
                return ResourceManager.GetString("ErrorFilesOperation", resourceCulture);
            }
        }
        
        public static string ErrorInCompare {
            get {
                return ResourceManager.GetString("ErrorInCompare", resourceCulture);
            }
        }
        
        public static string ErrorOpenChangesets {
            get {
                return ResourceManager.GetString("ErrorOpenChangesets", resourceCulture);
            }
        }
        
        public static string Expand {
            get {
                return ResourceManager.GetString("Expand", resourceCulture);
            }
        }
        
        public static string ExpandChildrenMenu {
            get {
                return ResourceManager.GetString("ExpandChildrenMenu", resourceCulture);
            }
        }
        
        public static string ExploreChangeSets {
            get {
                return ResourceManager.GetString("ExploreChangeSets", resourceCulture);
            }
        }
        
        public static string FilterChangeExplorerMsg {
            get {
                return ResourceManager.GetString("FilterChangeExplorerMsg", resourceCulture);
            }
        }
        
        public static string InitializingExplorer {
            get {
                return ResourceManager.GetString("InitializingExplorer", resourceCulture);
            }
        }
        
        public static string InitializingExplorerMsg {
            get {
                return ResourceManager.GetString("InitializingExplorerMsg", resourceCulture);
            }
        }
        
        public static string LoadingChangeSets {
            get {
                return ResourceManager.GetString("LoadingChangeSets", resourceCulture);
            }
        }
        
        public static string NoChangeSetsToDisplay {
            get {
                return ResourceManager.GetString("NoChangeSetsToDisplay", resourceCulture);
            }
        }
        
        public static string NoChanges {
            get {
                return ResourceManager.GetString("NoChanges", resourceCulture);
            }
        }
        
        public static string NoIncoming {
            get {
                return ResourceManager.GetString("NoIncoming", resourceCulture);
            }
        }
        
        public static string NoIncomingMessage {
            get {
                return ResourceManager.GetString("NoIncomingMessage", resourceCulture);
            }
        }
        
        public static string NoOutgoing {
            get {
                return ResourceManager.GetString("NoOutgoing", resourceCulture);
            }
        }
        
        public static string NoOutgoingMessage {
            get {
                return ResourceManager.GetString("NoOutgoingMessage", resourceCulture);
            }
        }
        
        public static string NoRelatedChanges_Message {
            get {
                return ResourceManager.GetString("NoRelatedChanges_Message", resourceCulture);
            }
        }
        
        public static string NoRelatedChanges_Title {
            get {
                return ResourceManager.GetString("NoRelatedChanges_Title", resourceCulture);
            }
        }
        
        public static string OpenInChangesetExplorer_Menu {
            get {
                return ResourceManager.GetString("OpenInChangesetExplorer_Menu", resourceCulture);
            }
        }
        
        public static string OpenRelatedChangeSets_Menu {
            get {
                return ResourceManager.GetString("OpenRelatedChangeSets_Menu", resourceCulture);
            }
        }
        
        public static string OpeningCompareEditor {
            get {
                return ResourceManager.GetString("OpeningCompareEditor", resourceCulture);
            }
        }
        
        public static string ProblemDisplayingChangeSets {
            get {
                return ResourceManager.GetString("ProblemDisplayingChangeSets", resourceCulture);
            }
        }
        
        public static string ProblemRefreshChangeSets {
            get {
                return ResourceManager.GetString("ProblemRefreshChangeSets", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string RefreshView {
            get {
                return ResourceManager.GetString("RefreshView", resourceCulture);
            }
        }
        
        public static string SaveChangeLog {
            get {
                return ResourceManager.GetString("SaveChangeLog", resourceCulture);
            }
        }
        
        public static string SelectBaselineToCompare {
            get {
                return ResourceManager.GetString("SelectBaselineToCompare", resourceCulture);
            }
        }
        
        public static string SelectSnapshotForCompare {
            get {
                return ResourceManager.GetString("SelectSnapshotForCompare", resourceCulture);
            }
        }
        
        public static string SettingUpCEforCompare {
            get {
                return ResourceManager.GetString("SettingUpCEforCompare", resourceCulture);
            }
        }
        
        public static string SettingUpCEforOpen {
            get {
                return ResourceManager.GetString("SettingUpCEforOpen", resourceCulture);
            }
        }
        
        public static string ShowChangeSetChanges {
            get {
                return ResourceManager.GetString("ShowChangeSetChanges", resourceCulture);
            }
        }
        
        public static string ShowChangeset {
            get {
                return ResourceManager.GetString("ShowChangeset", resourceCulture);
            }
        }
        
        public static string SnapshotListDialogDisplayName {
            get {
                return ResourceManager.GetString("SnapshotListDialogDisplayName", resourceCulture);
            }
        }
        
        public static string ToolWindowTitle {
            get {
                return ResourceManager.GetString("ToolWindowTitle", resourceCulture);
            }
        }
        
        public static string Toolbar_ExpandAll_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_ExpandAll_Tooltip", resourceCulture);
            }
        }
        
        public static string WorkspaceOrStream {
            get {
                return ResourceManager.GetString("WorkspaceOrStream", resourceCulture);
            }
        }
    }
}
