namespace com.ibm.team.filesystem.ui.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FilesystemUIResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FilesystemUIResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.ui.resources.FilesystemUIResources", typeof(FilesystemUIResources).Assembly);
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
        
        public static string Accept_Menu {
            get {
                return ResourceManager.GetString("Accept_Menu", resourceCulture);
            }
        }
        
        public static string AnalysingProjectMsg {
            get {
                return ResourceManager.GetString("AnalysingProjectMsg", resourceCulture);
            }
        }
        
        public static string AnalysisErrorMsg {
            get {
                return ResourceManager.GetString("AnalysisErrorMsg", resourceCulture);
            }
        }
        
        public static string AnalysisErrorMsgGenericHeader {
            get {
                return ResourceManager.GetString("AnalysisErrorMsgGenericHeader", resourceCulture);
            }
        }
        
        public static string AnalysisToolNotFoundMsg {
            get {
                return ResourceManager.GetString("AnalysisToolNotFoundMsg", resourceCulture);
            }
        }
        
        public static string Browse {
            get {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }
        
        public static string ChangeSets {
            get {
                return ResourceManager.GetString("ChangeSets", resourceCulture);
            }
        }
        
        public static string CleanProjectsErrorMsg {
            get {
                return ResourceManager.GetString("CleanProjectsErrorMsg", resourceCulture);
            }
        }
        
        public static string CleanProjectsMsg {
            get {
                return ResourceManager.GetString("CleanProjectsMsg", resourceCulture);
            }
        }
        
        public static string ClearButton {
            get {
                return ResourceManager.GetString("ClearButton", resourceCulture);
            }
        }
        
        public static string CodeAnalysisMsg {
            get {
                return ResourceManager.GetString("CodeAnalysisMsg", resourceCulture);
            }
        }
        
        public static string ConfirmUnitTestRunErrorMsg {
            get {
                return ResourceManager.GetString("ConfirmUnitTestRunErrorMsg", resourceCulture);
            }
        }
        
        public static string CreatedAfter {
            get {
                return ResourceManager.GetString("CreatedAfter", resourceCulture);
            }
        }
        
        public static string CreatedBefore {
            get {
                return ResourceManager.GetString("CreatedBefore", resourceCulture);
            }
        }
        
        public static string DeliverChanges {
            get {
                return ResourceManager.GetString("DeliverChanges", resourceCulture);
            }
        }
        
        public static string DeliverChangeSetsWithNoCommentQuestion {
            get {
                return ResourceManager.GetString("DeliverChangeSetsWithNoCommentQuestion", resourceCulture);
            }
        }
        
        public static string UnloadWorkspaceWarning {
            get {
                return ResourceManager.GetString("UnloadWorkspaceWarning", resourceCulture);
            }
        }
        
        public static string UnloadWorkspaceAndComponentHandler_UnloadComponentWarning {
            get {
                return ResourceManager.GetString("UnloadWorkspaceAndComponentHandler_UnloadComponentWarning", resourceCulture);
            }
        }
        
        public static string UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning {
            get {
                return ResourceManager.GetString("UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning", resourceCulture);
            }
        }
        
        public static string UnloadWorkspaceAndComponentHandler_DeleteFolderWarning {
            get {
                return ResourceManager.GetString("UnloadWorkspaceAndComponentHandler_DeleteFolderWarning", resourceCulture);
            }
        }
        
        public static string UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning {
            get {
                return ResourceManager.GetString("UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning", resourceCulture);
            }
        }
        
        public static string NewSnapshotNamePrompt {
            get {
                return ResourceManager.GetString("NewSnapshotNamePrompt", resourceCulture);
            }
        }
        
        public static string Suspend_Menu {
            get {
                return ResourceManager.GetString("Suspend_Menu", resourceCulture);
            }
        }
        
        public static string Resume_Menu {
            get {
                return ResourceManager.GetString("Resume_Menu", resourceCulture);
            }
        }
        
        public static string Unresolved {
            get {
                return ResourceManager.GetString("Unresolved", resourceCulture);
            }
        }
        
        public static string Outgoing {
            get {
                return ResourceManager.GetString("Outgoing", resourceCulture);
            }
        }
        
        public static string Incoming {
            get {
                return ResourceManager.GetString("Incoming", resourceCulture);
            }
        }
        
        public static string Suspended {
            get {
                return ResourceManager.GetString("Suspended", resourceCulture);
            }
        }
        
        public static string OpenInCompareEditor_Menu {
            get {
                return ResourceManager.GetString("OpenInCompareEditor_Menu", resourceCulture);
            }
        }
        
        public static string OpenInExternalCompareTool_Menu {
            get {
                return ResourceManager.GetString("OpenInExternalCompareTool_Menu", resourceCulture);
            }
        }
        
        public static string CheckInAll_Menu {
            get {
                return ResourceManager.GetString("CheckInAll_Menu", resourceCulture);
            }
        }
        
        public static string CheckIn_Menu {
            get {
                return ResourceManager.GetString("CheckIn_Menu", resourceCulture);
            }
        }
        
        public static string Deliver_Menu {
            get {
                return ResourceManager.GetString("Deliver_Menu", resourceCulture);
            }
        }
        
        public static string RenameComponent_Title {
            get {
                return ResourceManager.GetString("RenameComponent_Title", resourceCulture);
            }
        }
        
        public static string RenameComponent_Prompt {
            get {
                return ResourceManager.GetString("RenameComponent_Prompt", resourceCulture);
            }
        }
        
        public static string AutoResolve_Menu {
            get {
                return ResourceManager.GetString("AutoResolve_Menu", resourceCulture);
            }
        }
        
        public static string ResolveAsMerged_Menu {
            get {
                return ResourceManager.GetString("ResolveAsMerged_Menu", resourceCulture);
            }
        }
        
        public static string ResolveWithMine_Menu {
            get {
                return ResourceManager.GetString("ResolveWithMine_Menu", resourceCulture);
            }
        }
        
        public static string ResolveWithProposed_Menu {
            get {
                return ResourceManager.GetString("ResolveWithProposed_Menu", resourceCulture);
            }
        }
        
        public static string MoveConflicts_Menu {
            get {
                return ResourceManager.GetString("MoveConflicts_Menu", resourceCulture);
            }
        }
        
        public static string UndoLocalChanges_Menu {
            get {
                return ResourceManager.GetString("UndoLocalChanges_Menu", resourceCulture);
            }
        }
        
        public static string UndoCheckedInChanges_Menu {
            get {
                return ResourceManager.GetString("UndoCheckedInChanges_Menu", resourceCulture);
            }
        }
        
        public static string UndoMerges_Menu {
            get {
                return ResourceManager.GetString("UndoMerges_Menu", resourceCulture);
            }
        }
        
        public static string CompleteChangeSet_Menu {
            get {
                return ResourceManager.GetString("CompleteChangeSet_Menu", resourceCulture);
            }
        }
        
        public static string SetCurrentChangeSet_Menu {
            get {
                return ResourceManager.GetString("SetCurrentChangeSet_Menu", resourceCulture);
            }
        }
        
        public static string NewChangeSet_Menu {
            get {
                return ResourceManager.GetString("NewChangeSet_Menu", resourceCulture);
            }
        }
        
        public static string NewBaseline_Menu {
            get {
                return ResourceManager.GetString("NewBaseline_Menu", resourceCulture);
            }
        }
        
        public static string NewBaselineNamePrompt {
            get {
                return ResourceManager.GetString("NewBaselineNamePrompt", resourceCulture);
            }
        }
        
        public static string RemovePendingPatches_Menu {
            get {
                return ResourceManager.GetString("RemovePendingPatches_Menu", resourceCulture);
            }
        }
        
        public static string MergePatch_Menu {
            get {
                return ResourceManager.GetString("MergePatch_Menu", resourceCulture);
            }
        }
        
        public static string Relocate_Menu {
            get {
                return ResourceManager.GetString("Relocate_Menu", resourceCulture);
            }
        }
        
        public static string ReplaceWorkspace_Menu {
            get {
                return ResourceManager.GetString("ReplaceWorkspace_Menu", resourceCulture);
            }
        }
        
        public static string ReplaceWorkspaceQuestion {
            get {
                return ResourceManager.GetString("ReplaceWorkspaceQuestion", resourceCulture);
            }
        }
        
        public static string DeliverMsg {
            get {
                return ResourceManager.GetString("DeliverMsg", resourceCulture);
            }
        }
        
        public static string DeliverWarningBuildErrors {
            get {
                return ResourceManager.GetString("DeliverWarningBuildErrors", resourceCulture);
            }
        }
        
        public static string EditCommentFailed {
            get {
                return ResourceManager.GetString("EditCommentFailed", resourceCulture);
            }
        }
        
        public static string EditCommentMessage {
            get {
                return ResourceManager.GetString("EditCommentMessage", resourceCulture);
            }
        }
        
        public static string EditCommentTitle {
            get {
                return ResourceManager.GetString("EditCommentTitle", resourceCulture);
            }
        }
        
        public static string EnterComment {
            get {
                return ResourceManager.GetString("EnterComment", resourceCulture);
            }
        }
        
        public static string ErrorAnalysisMessage {
            get {
                return ResourceManager.GetString("ErrorAnalysisMessage", resourceCulture);
            }
        }
        
        public static string ErrorCreatingStreamFromSnapshot {
            get {
                return ResourceManager.GetString("ErrorCreatingStreamFromSnapshot", resourceCulture);
            }
        }
        
        public static string ErrorCreatingWorksapceFromSnapshot {
            get {
                return ResourceManager.GetString("ErrorCreatingWorksapceFromSnapshot", resourceCulture);
            }
        }
        
        public static string ErrorFetchingStreams {
            get {
                return ResourceManager.GetString("ErrorFetchingStreams", resourceCulture);
            }
        }
        
        public static string ErrorFetchingWorkspaceStreams {
            get {
                return ResourceManager.GetString("ErrorFetchingWorkspaceStreams", resourceCulture);
            }
        }
        
        public static string ErrorOpeningLogFile {
            get {
                return ResourceManager.GetString("ErrorOpeningLogFile", resourceCulture);
            }
        }
        
        public static string ErrorOpeningLogFile_MessageId {
            get {
                return ResourceManager.GetString("ErrorOpeningLogFile_MessageId", resourceCulture);
            }
        }
        
        public static string ErrorOpeningLogFile_UserAction {
            get {
                return ResourceManager.GetString("ErrorOpeningLogFile_UserAction", resourceCulture);
            }
        }
        
        public static string ErrorOpeningLogFile_UserExplanation {
            get {
                return ResourceManager.GetString("ErrorOpeningLogFile_UserExplanation", resourceCulture);
            }
        }
        
        public static string FETCHING_WORKSPACES_STREAM {
            get {
                return ResourceManager.GetString("FETCHING_WORKSPACES_STREAM", resourceCulture);
            }
        }
        
        public static string FailedReadingProcessConfMsg {
            get {
                return ResourceManager.GetString("FailedReadingProcessConfMsg", resourceCulture);
            }
        }
        
        public static string FailedReadingProcessConfiguration {
            get {
                return ResourceManager.GetString("FailedReadingProcessConfiguration", resourceCulture);
            }
        }
        
        public static string FetchingChangeSets {
            get {
                return ResourceManager.GetString("FetchingChangeSets", resourceCulture);
            }
        }
        
        public static string FetchingComponents {
            get {
                return ResourceManager.GetString("FetchingComponents", resourceCulture);
            }
        }
        
        public static string FetchingRepositories {
            get {
                return ResourceManager.GetString("FetchingRepositories", resourceCulture);
            }
        }
        
        public static string FileNamePatternInvalid {
            get {
                return ResourceManager.GetString("FileNamePatternInvalid", resourceCulture);
            }
        }
        
        public static string FindLocksFailed {
            get {
                return ResourceManager.GetString("FindLocksFailed", resourceCulture);
            }
        }
        
        public static string FindLocksTitle {
            get {
                return ResourceManager.GetString("FindLocksTitle", resourceCulture);
            }
        }
        
        public static string FxCopAnalysisErrorMsgHeader {
            get {
                return ResourceManager.GetString("FxCopAnalysisErrorMsgHeader", resourceCulture);
            }
        }
        
        public static string GeneralFailedMessage {
            get {
                return ResourceManager.GetString("GeneralFailedMessage", resourceCulture);
            }
        }
        
        public static string IgnoringPreConditionsMessaage {
            get {
                return ResourceManager.GetString("IgnoringPreConditionsMessaage", resourceCulture);
            }
        }
        
        public static string InvalidOperationContext {
            get {
                return ResourceManager.GetString("InvalidOperationContext", resourceCulture);
            }
        }
        
        public static string LastModified {
            get {
                return ResourceManager.GetString("LastModified", resourceCulture);
            }
        }
        
        public static string LoadAs_Menu {
            get {
                return ResourceManager.GetString("LoadAs_Menu", resourceCulture);
            }
        }
        
        public static string Load_Menu {
            get {
                return ResourceManager.GetString("Load_Menu", resourceCulture);
            }
        }
        
        public static string LocationDoesNotContainComponent {
            get {
                return ResourceManager.GetString("LocationDoesNotContainComponent", resourceCulture);
            }
        }
        
        public static string LocationFieldDisabled {
            get {
                return ResourceManager.GetString("LocationFieldDisabled", resourceCulture);
            }
        }
        
        public static string MaxResults {
            get {
                return ResourceManager.GetString("MaxResults", resourceCulture);
            }
        }
        
        public static string MaxResultsErrorMsg {
            get {
                return ResourceManager.GetString("MaxResultsErrorMsg", resourceCulture);
            }
        }
        
        public static string NewMenuItem {
            get {
                return ResourceManager.GetString("NewMenuItem", resourceCulture);
            }
        }
        
        public static string NewRepositoryWorksapceFromSanpshot_Menu {
            get {
                return ResourceManager.GetString("NewRepositoryWorksapceFromSanpshot_Menu", resourceCulture);
            }
        }
        
        public static string NewRepositoryWorksapceFromSnapshot {
            get {
                return ResourceManager.GetString("NewRepositoryWorksapceFromSnapshot", resourceCulture);
            }
        }
        
        public static string NewSnapshot_Menu {
            get {
                return ResourceManager.GetString("NewSnapshot_Menu", resourceCulture);
            }
        }
        
        public static string NewStreamFromSnapshot {
            get {
                return ResourceManager.GetString("NewStreamFromSnapshot", resourceCulture);
            }
        }
        
        public static string NewStreamFromSnapshot_Menu {
            get {
                return ResourceManager.GetString("NewStreamFromSnapshot_Menu", resourceCulture);
            }
        }
        
        public static string NoChangeSets {
            get {
                return ResourceManager.GetString("NoChangeSets", resourceCulture);
            }
        }
        
        public static string OpenErrorListViewToolTip {
            get {
                return ResourceManager.GetString("OpenErrorListViewToolTip", resourceCulture);
            }
        }
        
        public static string OpenFileTitle {
            get {
                return ResourceManager.GetString("OpenFileTitle", resourceCulture);
            }
        }
        
        public static string OpenLogFileAction {
            get {
                return ResourceManager.GetString("OpenLogFileAction", resourceCulture);
            }
        }
        
        public static string OpenLogFileMsg {
            get {
                return ResourceManager.GetString("OpenLogFileMsg", resourceCulture);
            }
        }
        
        public static string PartialDeliverWarning {
            get {
                return ResourceManager.GetString("PartialDeliverWarning", resourceCulture);
            }
        }
        
        public static string PendingChangesControlHintBuildErrors {
            get {
                return ResourceManager.GetString("PendingChangesControlHintBuildErrors", resourceCulture);
            }
        }
        
        public static string PendingChangesViewHintNotLoggedIn {
            get {
                return ResourceManager.GetString("PendingChangesViewHintNotLoggedIn", resourceCulture);
            }
        }
        
        public static string PendingChangesViewHintNotShared {
            get {
                return ResourceManager.GetString("PendingChangesViewHintNotShared", resourceCulture);
            }
        }
        
        public static string PortEditorToolWindowDefaultTitle {
            get {
                return ResourceManager.GetString("PortEditorToolWindowDefaultTitle", resourceCulture);
            }
        }
        
        public static string ProblemComputingChangeSets {
            get {
                return ResourceManager.GetString("ProblemComputingChangeSets", resourceCulture);
            }
        }
        
        public static string ProblemFetchingComponents {
            get {
                return ResourceManager.GetString("ProblemFetchingComponents", resourceCulture);
            }
        }
        
        public static string ProblemFetchingRepositoryObjects {
            get {
                return ResourceManager.GetString("ProblemFetchingRepositoryObjects", resourceCulture);
            }
        }
        
        public static string ProjectFailedAnalysisError {
            get {
                return ResourceManager.GetString("ProjectFailedAnalysisError", resourceCulture);
            }
        }
        
        public static string ProjectOutputFileNotValdMsg {
            get {
                return ResourceManager.GetString("ProjectOutputFileNotValdMsg", resourceCulture);
            }
        }
        
        public static string ProjectOutputFileNotValidError {
            get {
                return ResourceManager.GetString("ProjectOutputFileNotValidError", resourceCulture);
            }
        }
        
        public static string ProjectsReloadQuestion {
            get {
                return ResourceManager.GetString("ProjectsReloadQuestion", resourceCulture);
            }
        }
        
        public static string RefreshRemoteChangesToolTip {
            get {
                return ResourceManager.GetString("RefreshRemoteChangesToolTip", resourceCulture);
            }
        }
        
        public static string RefreshSandboxAndRemoteToolTip {
            get {
                return ResourceManager.GetString("RefreshSandboxAndRemoteToolTip", resourceCulture);
            }
        }
        
        public static string ReloadOutOfSyncInfo1 {
            get {
                return ResourceManager.GetString("ReloadOutOfSyncInfo1", resourceCulture);
            }
        }
        
        public static string ReloadOutOfSyncInfo2 {
            get {
                return ResourceManager.GetString("ReloadOutOfSyncInfo2", resourceCulture);
            }
        }
        
        public static string RunningCodeAnalysisToolMsg {
            get {
                return ResourceManager.GetString("RunningCodeAnalysisToolMsg", resourceCulture);
            }
        }
        
        public static string SearchChangeSetsCaption {
            get {
                return ResourceManager.GetString("SearchChangeSetsCaption", resourceCulture);
            }
        }
        
        public static string SearchComponentsCaption {
            get {
                return ResourceManager.GetString("SearchComponentsCaption", resourceCulture);
            }
        }
        
        public static string SearchFiles_GoToNext {
            get {
                return ResourceManager.GetString("SearchFiles_GoToNext", resourceCulture);
            }
        }
        
        public static string SearchFiles_GoToNextOccurenceOf {
            get {
                return ResourceManager.GetString("SearchFiles_GoToNextOccurenceOf", resourceCulture);
            }
        }
        
        public static string SearchFiles_GoToPrevious {
            get {
                return ResourceManager.GetString("SearchFiles_GoToPrevious", resourceCulture);
            }
        }
        
        public static string SearchFiles_GoToPreviousOccurenceOf {
            get {
                return ResourceManager.GetString("SearchFiles_GoToPreviousOccurenceOf", resourceCulture);
            }
        }
        
        public static string SearchStreams {
            get {
                return ResourceManager.GetString("SearchStreams", resourceCulture);
            }
        }
        
        public static string SearchWorkspaceStreamCaption {
            get {
                return ResourceManager.GetString("SearchWorkspaceStreamCaption", resourceCulture);
            }
        }
        
        public static string SearchWorkspace_Menu {
            get {
                return ResourceManager.GetString("SearchWorkspace_Menu", resourceCulture);
            }
        }
        
        public static string SelectUserForSearch {
            get {
                return ResourceManager.GetString("SelectUserForSearch", resourceCulture);
            }
        }
        
        public static string SelectUser_Title {
            get {
                return ResourceManager.GetString("SelectUser_Title", resourceCulture);
            }
        }
        
        public static string ShowAllTargetsToolTip {
            get {
                return ResourceManager.GetString("ShowAllTargetsToolTip", resourceCulture);
            }
        }
        
        public static string ShowCurrentTargetToolTip {
            get {
                return ResourceManager.GetString("ShowCurrentTargetToolTip", resourceCulture);
            }
        }
        
        public static string ShowSnapshots_Menu {
            get {
                return ResourceManager.GetString("ShowSnapshots_Menu", resourceCulture);
            }
        }
        
        public static string ShowWorkspaceStream {
            get {
                return ResourceManager.GetString("ShowWorkspaceStream", resourceCulture);
            }
        }
        
        public static string SnapshotDeleteTitle {
            get {
                return ResourceManager.GetString("SnapshotDeleteTitle", resourceCulture);
            }
        }
        
        public static string SnapshotDeleteWarningMessage {
            get {
                return ResourceManager.GetString("SnapshotDeleteWarningMessage", resourceCulture);
            }
        }
        
        public static string SnapshotDelete_Menu {
            get {
                return ResourceManager.GetString("SnapshotDelete_Menu", resourceCulture);
            }
        }
        
        public static string SnapshotPromoteTitle {
            get {
                return ResourceManager.GetString("SnapshotPromoteTitle", resourceCulture);
            }
        }
        
        public static string SnapshotPromote_Menu {
            get {
                return ResourceManager.GetString("SnapshotPromote_Menu", resourceCulture);
            }
        }
        
        public static string SpecificFile {
            get {
                return ResourceManager.GetString("SpecificFile", resourceCulture);
            }
        }
        
        public static string SpecifyUserName_Title {
            get {
                return ResourceManager.GetString("SpecifyUserName_Title", resourceCulture);
            }
        }
        
        public static string UnitTestRunFailedErrorMessage {
            get {
                return ResourceManager.GetString("UnitTestRunFailedErrorMessage", resourceCulture);
            }
        }
        
        public static string UnloadWorkspaceAndComponentHandler_SolutionClosedWarning {
            get {
                return ResourceManager.GetString("UnloadWorkspaceAndComponentHandler_SolutionClosedWarning", resourceCulture);
            }
        }
        
        public static string Unload_Menu {
            get {
                return ResourceManager.GetString("Unload_Menu", resourceCulture);
            }
        }
        
        public static string UnsupportedTool {
            get {
                return ResourceManager.GetString("UnsupportedTool", resourceCulture);
            }
        }
        
        public static string UnsupportedToolErrorMsg {
            get {
                return ResourceManager.GetString("UnsupportedToolErrorMsg", resourceCulture);
            }
        }
        
        public static string UpdatingSameOccurrences {
            get {
                return ResourceManager.GetString("UpdatingSameOccurrences", resourceCulture);
            }
        }
        
        public static string Error_Need_Pending_Changes_For_Deliver {
            get {
                return ResourceManager.GetString("Error_Need_Pending_Changes_For_Deliver", resourceCulture);
            }
        }
        
        public static string ChangeFlowTarget_Menu {
            get {
                return ResourceManager.GetString("ChangeFlowTarget_Menu", resourceCulture);
            }
        }
        
        public static string CompareFileWithRemote_Menu {
            get {
                return ResourceManager.GetString("CompareFileWithRemote_Menu", resourceCulture);
            }
        }
        
        public static string OpenChangeRequest_Menu {
            get {
                return ResourceManager.GetString("OpenChangeRequest_Menu", resourceCulture);
            }
        }
        
        public static string RemoveChangeRequest_Menu {
            get {
                return ResourceManager.GetString("RemoveChangeRequest_Menu", resourceCulture);
            }
        }
    }
}
