namespace com.ibm.team.build.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class BuildUIResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BuildUIResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.build.resources.BuildUIResources", typeof(BuildUIResources).Assembly);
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
        
        public static string AbandonBuild {
            get {
                return ResourceManager.GetString("AbandonBuild", resourceCulture);
            }
        }
        
        public static string AbandonBuildMsg {
            get {
                return ResourceManager.GetString("AbandonBuildMsg", resourceCulture);
            }
        }
        
        public static string AbandonBuildMsg1 {
            get {
                return ResourceManager.GetString("AbandonBuildMsg1", resourceCulture);
            }
        }
        
        public static string AbandonBuildMsg2 {
            get {
                return ResourceManager.GetString("AbandonBuildMsg2", resourceCulture);
            }
        }
        
        public static string AbandonBuild_Menu {
            get {
                return ResourceManager.GetString("AbandonBuild_Menu", resourceCulture);
            }
        }
        
        public static string ActivitiesTab {
            get {
                return ResourceManager.GetString("ActivitiesTab", resourceCulture);
            }
        }
        
        public static string ActivityNeverCompleted {
            get {
                return ResourceManager.GetString("ActivityNeverCompleted", resourceCulture);
            }
        }
        
        public static string ArtifactsTab {
            get {
                return ResourceManager.GetString("ArtifactsTab", resourceCulture);
            }
        }
        
        public static string BUILD_ALREADY_IN_PROGRESS {
            get {
                return ResourceManager.GetString("BUILD_ALREADY_IN_PROGRESS", resourceCulture);
            }
        }
        
        public static string BuildAbandoned {
            get {
                return ResourceManager.GetString("BuildAbandoned", resourceCulture);
            }
        }
        
        public static string BuildActivityPrefix {
            get {
                return ResourceManager.GetString("BuildActivityPrefix", resourceCulture);
            }
        }
        
        public static string BuildCanceled {
            get {
                return ResourceManager.GetString("BuildCanceled", resourceCulture);
            }
        }
        
        public static string BuildCompleted {
            get {
                return ResourceManager.GetString("BuildCompleted", resourceCulture);
            }
        }
        
        public static string BuildDefinitions {
            get {
                return ResourceManager.GetString("BuildDefinitions", resourceCulture);
            }
        }
        
        public static string BuildEditorInitializingMessage {
            get {
                return ResourceManager.GetString("BuildEditorInitializingMessage", resourceCulture);
            }
        }
        
        public static string BuildEngineLabel {
            get {
                return ResourceManager.GetString("BuildEngineLabel", resourceCulture);
            }
        }
        
        public static string BuildEngines {
            get {
                return ResourceManager.GetString("BuildEngines", resourceCulture);
            }
        }
        
        public static string BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_DESCRIPTION {
            get {
                return ResourceManager.GetString("BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_TITLE {
            get {
                return ResourceManager.GetString("BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_TITLE", resourceCulture);
            }
        }
        
        public static string BuildFeedMessage {
            get {
                return ResourceManager.GetString("BuildFeedMessage", resourceCulture);
            }
        }
        
        public static string BuildFeedMessageTitle {
            get {
                return ResourceManager.GetString("BuildFeedMessageTitle", resourceCulture);
            }
        }
        
        public static string BuildFilterName {
            get {
                return ResourceManager.GetString("BuildFilterName", resourceCulture);
            }
        }
        
        public static string BuildFolder {
            get {
                return ResourceManager.GetString("BuildFolder", resourceCulture);
            }
        }
        
        public static string BuildLabel {
            get {
                return ResourceManager.GetString("BuildLabel", resourceCulture);
            }
        }
        
        public static string BuildNotification_ABANDONED {
            get {
                return ResourceManager.GetString("BuildNotification_ABANDONED", resourceCulture);
            }
        }
        
        public static string BuildNotification_COMPLETE {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE", resourceCulture);
            }
        }
        
        public static string BuildNotification_COMPLETE_ERRORS {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE_ERRORS", resourceCulture);
            }
        }
        
        public static string BuildNotification_COMPLETE_SUCCESS {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE_SUCCESS", resourceCulture);
            }
        }
        
        public static string BuildNotification_COMPLETE_WARNINGS {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE_WARNINGS", resourceCulture);
            }
        }
        
        public static string BuildNotification_DEFINITION_LABEL {
            get {
                return ResourceManager.GetString("BuildNotification_DEFINITION_LABEL", resourceCulture);
            }
        }
        
        public static string BuildNotification_NO_BUILD_DEFINITION {
            get {
                return ResourceManager.GetString("BuildNotification_NO_BUILD_DEFINITION", resourceCulture);
            }
        }
        
        public static string BuildPending {
            get {
                return ResourceManager.GetString("BuildPending", resourceCulture);
            }
        }
        
        public static string BuildQueue {
            get {
                return ResourceManager.GetString("BuildQueue", resourceCulture);
            }
        }
        
        public static string BuildQueuePrefix {
            get {
                return ResourceManager.GetString("BuildQueuePrefix", resourceCulture);
            }
        }
        
        public static string BuildResultCanceled {
            get {
                return ResourceManager.GetString("BuildResultCanceled", resourceCulture);
            }
        }
        
        public static string BuildResultCompleted {
            get {
                return ResourceManager.GetString("BuildResultCompleted", resourceCulture);
            }
        }
        
        public static string BuildResultEditor {
            get {
                return ResourceManager.GetString("BuildResultEditor", resourceCulture);
            }
        }
        
        public static string BuildResultEditorDownload {
            get {
                return ResourceManager.GetString("BuildResultEditorDownload", resourceCulture);
            }
        }
        
        public static string BuildResultEditorDownloads {
            get {
                return ResourceManager.GetString("BuildResultEditorDownloads", resourceCulture);
            }
        }
        
        public static string BuildResultEditorLink {
            get {
                return ResourceManager.GetString("BuildResultEditorLink", resourceCulture);
            }
        }
        
        public static string BuildResultEditorLinks {
            get {
                return ResourceManager.GetString("BuildResultEditorLinks", resourceCulture);
            }
        }
        
        public static string BuildResultEditorLog {
            get {
                return ResourceManager.GetString("BuildResultEditorLog", resourceCulture);
            }
        }
        
        public static string BuildResultEditorLogs {
            get {
                return ResourceManager.GetString("BuildResultEditorLogs", resourceCulture);
            }
        }
        
        public static string BuildResultError {
            get {
                return ResourceManager.GetString("BuildResultError", resourceCulture);
            }
        }
        
        public static string BuildResultInComplete {
            get {
                return ResourceManager.GetString("BuildResultInComplete", resourceCulture);
            }
        }
        
        public static string BuildResultInProgress {
            get {
                return ResourceManager.GetString("BuildResultInProgress", resourceCulture);
            }
        }
        
        public static string BuildResultNotStarted {
            get {
                return ResourceManager.GetString("BuildResultNotStarted", resourceCulture);
            }
        }
        
        public static string BuildResultOK {
            get {
                return ResourceManager.GetString("BuildResultOK", resourceCulture);
            }
        }
        
        public static string BuildResultWarning {
            get {
                return ResourceManager.GetString("BuildResultWarning", resourceCulture);
            }
        }
        
        public static string BuildResultsForTagPrefix {
            get {
                return ResourceManager.GetString("BuildResultsForTagPrefix", resourceCulture);
            }
        }
        
        public static string BuildResultsPrefix {
            get {
                return ResourceManager.GetString("BuildResultsPrefix", resourceCulture);
            }
        }
        
        public static string BuildState {
            get {
                return ResourceManager.GetString("BuildState", resourceCulture);
            }
        }
        
        public static string BuildStatus {
            get {
                return ResourceManager.GetString("BuildStatus", resourceCulture);
            }
        }
        
        public static string BuildUpdatesAvailable {
            get {
                return ResourceManager.GetString("BuildUpdatesAvailable", resourceCulture);
            }
        }
        
        public static string CanNotCreateWindow {
            get {
                return ResourceManager.GetString("CanNotCreateWindow", resourceCulture);
            }
        }
        
        public static string CancelBuildConfirm {
            get {
                return ResourceManager.GetString("CancelBuildConfirm", resourceCulture);
            }
        }
        
        public static string CancelBuildMsg {
            get {
                return ResourceManager.GetString("CancelBuildMsg", resourceCulture);
            }
        }
        
        public static string CancelBuild_Menu {
            get {
                return ResourceManager.GetString("CancelBuild_Menu", resourceCulture);
            }
        }
        
        public static string CancelRetrievingBuilds {
            get {
                return ResourceManager.GetString("CancelRetrievingBuilds", resourceCulture);
            }
        }
        
        public static string CannotCompareBuildsNoWorkspace {
            get {
                return ResourceManager.GetString("CannotCompareBuildsNoWorkspace", resourceCulture);
            }
        }
        
        public static string CannotCreateNewStreamFromBuild {
            get {
                return ResourceManager.GetString("CannotCreateNewStreamFromBuild", resourceCulture);
            }
        }
        
        public static string CannotCreateNewWorkspaceFromBuild {
            get {
                return ResourceManager.GetString("CannotCreateNewWorkspaceFromBuild", resourceCulture);
            }
        }
        
        public static string CompareBuilds {
            get {
                return ResourceManager.GetString("CompareBuilds", resourceCulture);
            }
        }
        
        public static string CompareBuilds_Menu {
            get {
                return ResourceManager.GetString("CompareBuilds_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithLatestInStream {
            get {
                return ResourceManager.GetString("CompareWithLatestInStream", resourceCulture);
            }
        }
        
        public static string CompareWithLatestInStream_Menu {
            get {
                return ResourceManager.GetString("CompareWithLatestInStream_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithSnapshot {
            get {
                return ResourceManager.GetString("CompareWithSnapshot", resourceCulture);
            }
        }
        
        public static string CompareWithSnapshot_Menu {
            get {
                return ResourceManager.GetString("CompareWithSnapshot_Menu", resourceCulture);
            }
        }
        
        public static string CompareWithWorkspaceOrStream {
            get {
                return ResourceManager.GetString("CompareWithWorkspaceOrStream", resourceCulture);
            }
        }
        
        public static string CompareWithWorkspaceOrStream_Menu {
            get {
                return ResourceManager.GetString("CompareWithWorkspaceOrStream_Menu", resourceCulture);
            }
        }
        
        public static string CompileFetch {
            get {
                return ResourceManager.GetString("CompileFetch", resourceCulture);
            }
        }
        
        public static string CompileTab {
            get {
                return ResourceManager.GetString("CompileTab", resourceCulture);
            }
        }
        
        public static string CompileWorkItemSummary {
            get {
                return ResourceManager.GetString("CompileWorkItemSummary", resourceCulture);
            }
        }
        
        public static string CompletionTimeLabel {
            get {
                return ResourceManager.GetString("CompletionTimeLabel", resourceCulture);
            }
        }
        
        public static string ConfirmActionTitle {
            get {
                return ResourceManager.GetString("ConfirmActionTitle", resourceCulture);
            }
        }
        
        public static string ConfirmDelete {
            get {
                return ResourceManager.GetString("ConfirmDelete", resourceCulture);
            }
        }
        
        public static string CopyURL_Menu {
            get {
                return ResourceManager.GetString("CopyURL_Menu", resourceCulture);
            }
        }
        
        public static string Copy_Menu {
            get {
                return ResourceManager.GetString("Copy_Menu", resourceCulture);
            }
        }
        
        public static string CreateNewWorkItem {
            get {
                return ResourceManager.GetString("CreateNewWorkItem", resourceCulture);
            }
        }
        
        public static string DeleteBuildResultTitle {
            get {
                return ResourceManager.GetString("DeleteBuildResultTitle", resourceCulture);
            }
        }
        
        public static string DeleteResult_Menu {
            get {
                return ResourceManager.GetString("DeleteResult_Menu", resourceCulture);
            }
        }
        
        public static string DeletingBuildResultMsg {
            get {
                return ResourceManager.GetString("DeletingBuildResultMsg", resourceCulture);
            }
        }
        
        public static string DownloadContentProgress {
            get {
                return ResourceManager.GetString("DownloadContentProgress", resourceCulture);
            }
        }
        
        public static string DownloadFileError {
            get {
                return ResourceManager.GetString("DownloadFileError", resourceCulture);
            }
        }
        
        public static string DownloadFileTitle {
            get {
                return ResourceManager.GetString("DownloadFileTitle", resourceCulture);
            }
        }
        
        public static string DownloadedBytesProgress {
            get {
                return ResourceManager.GetString("DownloadedBytesProgress", resourceCulture);
            }
        }
        
        public static string DurationLabel {
            get {
                return ResourceManager.GetString("DurationLabel", resourceCulture);
            }
        }
        
        public static string ENGINES_NOT_PROCESSING {
            get {
                return ResourceManager.GetString("ENGINES_NOT_PROCESSING", resourceCulture);
            }
        }
        
        public static string ErrorAbandonBuild {
            get {
                return ResourceManager.GetString("ErrorAbandonBuild", resourceCulture);
            }
        }
        
        public static string ErrorCancelBuild {
            get {
                return ResourceManager.GetString("ErrorCancelBuild", resourceCulture);
            }
        }
        
        public static string ErrorCompareBuilds {
            get {
                return ResourceManager.GetString("ErrorCompareBuilds", resourceCulture);
            }
        }
        
        public static string ErrorCreatingStream {
            get {
                return ResourceManager.GetString("ErrorCreatingStream", resourceCulture);
            }
        }
        
        public static string ErrorCreatingWorkspace {
            get {
                return ResourceManager.GetString("ErrorCreatingWorkspace", resourceCulture);
            }
        }
        
        public static string ErrorDeletingBuildResult {
            get {
                return ResourceManager.GetString("ErrorDeletingBuildResult", resourceCulture);
            }
        }
        
        public static string ErrorFetchingBuildData {
            get {
                return ResourceManager.GetString("ErrorFetchingBuildData", resourceCulture);
            }
        }
        
        public static string ErrorFetchingProjectAreaDetails {
            get {
                return ResourceManager.GetString("ErrorFetchingProjectAreaDetails", resourceCulture);
            }
        }
        
        public static string ErrorMovingBuildArtifact {
            get {
                return ResourceManager.GetString("ErrorMovingBuildArtifact", resourceCulture);
            }
        }
        
        public static string ErrorOpeningSnapshot {
            get {
                return ResourceManager.GetString("ErrorOpeningSnapshot", resourceCulture);
            }
        }
        
        public static string ErrorOpeningWorkspace {
            get {
                return ResourceManager.GetString("ErrorOpeningWorkspace", resourceCulture);
            }
        }
        
        public static string ErrorRequestingBuild {
            get {
                return ResourceManager.GetString("ErrorRequestingBuild", resourceCulture);
            }
        }
        
        public static string ErrorShowingBuildChanges {
            get {
                return ResourceManager.GetString("ErrorShowingBuildChanges", resourceCulture);
            }
        }
        
        public static string ErrorTaggingBuildResult {
            get {
                return ResourceManager.GetString("ErrorTaggingBuildResult", resourceCulture);
            }
        }
        
        public static string EstimatedCompletionLabel {
            get {
                return ResourceManager.GetString("EstimatedCompletionLabel", resourceCulture);
            }
        }
        
        public static string ExternalLinksTab {
            get {
                return ResourceManager.GetString("ExternalLinksTab", resourceCulture);
            }
        }
        
        public static string FetchingActivities {
            get {
                return ResourceManager.GetString("FetchingActivities", resourceCulture);
            }
        }
        
        public static string FetchingArtifacts {
            get {
                return ResourceManager.GetString("FetchingArtifacts", resourceCulture);
            }
        }
        
        public static string FetchingBuildData {
            get {
                return ResourceManager.GetString("FetchingBuildData", resourceCulture);
            }
        }
        
        public static string FetchingBuildDef {
            get {
                return ResourceManager.GetString("FetchingBuildDef", resourceCulture);
            }
        }
        
        public static string FetchingBuildResults {
            get {
                return ResourceManager.GetString("FetchingBuildResults", resourceCulture);
            }
        }
        
        public static string FetchingBuildResultsTitle {
            get {
                return ResourceManager.GetString("FetchingBuildResultsTitle", resourceCulture);
            }
        }
        
        public static string FetchingLinks {
            get {
                return ResourceManager.GetString("FetchingLinks", resourceCulture);
            }
        }
        
        public static string FetchingLogs {
            get {
                return ResourceManager.GetString("FetchingLogs", resourceCulture);
            }
        }
        
        public static string FetchingProjectAreaDetails {
            get {
                return ResourceManager.GetString("FetchingProjectAreaDetails", resourceCulture);
            }
        }
        
        public static string FetchingProperties {
            get {
                return ResourceManager.GetString("FetchingProperties", resourceCulture);
            }
        }
        
        public static string FetchingTests {
            get {
                return ResourceManager.GetString("FetchingTests", resourceCulture);
            }
        }
        
        public static string FetchingWorkItems {
            get {
                return ResourceManager.GetString("FetchingWorkItems", resourceCulture);
            }
        }
        
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        public static string FileNameForSave {
            get {
                return ResourceManager.GetString("FileNameForSave", resourceCulture);
            }
        }
        
        public static string FileSaveWarning {
            get {
                return ResourceManager.GetString("FileSaveWarning", resourceCulture);
            }
        }
        
        public static string FileSaveWarningTitle {
            get {
                return ResourceManager.GetString("FileSaveWarningTitle", resourceCulture);
            }
        }
        
        public static string LabelLabel {
            get {
                return ResourceManager.GetString("LabelLabel", resourceCulture);
            }
        }
        
        public static string LogsTab {
            get {
                return ResourceManager.GetString("LogsTab", resourceCulture);
            }
        }
        
        public static string MoveBuildArtifact {
            get {
                return ResourceManager.GetString("MoveBuildArtifact", resourceCulture);
            }
        }
        
        public static string MoveBuildArtifactProgress {
            get {
                return ResourceManager.GetString("MoveBuildArtifactProgress", resourceCulture);
            }
        }
        
        public static string MoveBuildDefinition {
            get {
                return ResourceManager.GetString("MoveBuildDefinition", resourceCulture);
            }
        }
        
        public static string MoveBuildFolder {
            get {
                return ResourceManager.GetString("MoveBuildFolder", resourceCulture);
            }
        }
        
        public static string MoveMenu {
            get {
                return ResourceManager.GetString("MoveMenu", resourceCulture);
            }
        }
        
        public static string NO_ENGINES_SUPPORT_REQUESTS {
            get {
                return ResourceManager.GetString("NO_ENGINES_SUPPORT_REQUESTS", resourceCulture);
            }
        }
        
        public static string NO_SUPPORTING_ENGINES {
            get {
                return ResourceManager.GetString("NO_SUPPORTING_ENGINES", resourceCulture);
            }
        }
        
        public static string NewStreamFromBuild {
            get {
                return ResourceManager.GetString("NewStreamFromBuild", resourceCulture);
            }
        }
        
        public static string NewStreamFromBuild_Menu {
            get {
                return ResourceManager.GetString("NewStreamFromBuild_Menu", resourceCulture);
            }
        }
        
        public static string NewWorkspaceFromBuild {
            get {
                return ResourceManager.GetString("NewWorkspaceFromBuild", resourceCulture);
            }
        }
        
        public static string NewWorkspaceFromBuild_Menu {
            get {
                return ResourceManager.GetString("NewWorkspaceFromBuild_Menu", resourceCulture);
            }
        }
        
        public static string NoBuildsFound {
            get {
                return ResourceManager.GetString("NoBuildsFound", resourceCulture);
            }
        }
        
        public static string NoBuildsFoundForDefiniton {
            get {
                return ResourceManager.GetString("NoBuildsFoundForDefiniton", resourceCulture);
            }
        }
        
        public static string NoComponent {
            get {
                return ResourceManager.GetString("NoComponent", resourceCulture);
            }
        }
        
        public static string NoErrorsForTestCaseMsg {
            get {
                return ResourceManager.GetString("NoErrorsForTestCaseMsg", resourceCulture);
            }
        }
        
        public static string NoSnapshotAttached {
            get {
                return ResourceManager.GetString("NoSnapshotAttached", resourceCulture);
            }
        }
        
        public static string NoWorkspaceAttached {
            get {
                return ResourceManager.GetString("NoWorkspaceAttached", resourceCulture);
            }
        }
        
        public static string NotificationBuildAbandonedEvent {
            get {
                return ResourceManager.GetString("NotificationBuildAbandonedEvent", resourceCulture);
            }
        }
        
        public static string NotificationBuildFinishedEvent {
            get {
                return ResourceManager.GetString("NotificationBuildFinishedEvent", resourceCulture);
            }
        }
        
        public static string NotificationBuildTrigger {
            get {
                return ResourceManager.GetString("NotificationBuildTrigger", resourceCulture);
            }
        }
        
        public static string NotificationCategoryBuild {
            get {
                return ResourceManager.GetString("NotificationCategoryBuild", resourceCulture);
            }
        }
        
        public static string OpenBuildResultInBrowser_Menu {
            get {
                return ResourceManager.GetString("OpenBuildResultInBrowser_Menu", resourceCulture);
            }
        }
        
        public static string OpenBuildResult_Menu {
            get {
                return ResourceManager.GetString("OpenBuildResult_Menu", resourceCulture);
            }
        }
        
        public static string OpenBuildSnapshot {
            get {
                return ResourceManager.GetString("OpenBuildSnapshot", resourceCulture);
            }
        }
        
        public static string OpenBuildSnapshot_Menu {
            get {
                return ResourceManager.GetString("OpenBuildSnapshot_Menu", resourceCulture);
            }
        }
        
        public static string OpenFileForSaveError {
            get {
                return ResourceManager.GetString("OpenFileForSaveError", resourceCulture);
            }
        }
        
        public static string OpenLatestBuildDetails_Menu {
            get {
                return ResourceManager.GetString("OpenLatestBuildDetails_Menu", resourceCulture);
            }
        }
        
        public static string OpenRepoWorkspace {
            get {
                return ResourceManager.GetString("OpenRepoWorkspace", resourceCulture);
            }
        }
        
        public static string OpenRepoWorkspace_Menu {
            get {
                return ResourceManager.GetString("OpenRepoWorkspace_Menu", resourceCulture);
            }
        }
        
        public static string Open_Menu {
            get {
                return ResourceManager.GetString("Open_Menu", resourceCulture);
            }
        }
        
        public static string Open_With_External_Menu {
            get {
                return ResourceManager.GetString("Open_With_External_Menu", resourceCulture);
            }
        }
        
        public static string OperationInProgress {
            get {
                return ResourceManager.GetString("OperationInProgress", resourceCulture);
            }
        }
        
        public static string OverviewTab {
            get {
                return ResourceManager.GetString("OverviewTab", resourceCulture);
            }
        }
        
        public static string PersonalBuild {
            get {
                return ResourceManager.GetString("PersonalBuild", resourceCulture);
            }
        }
        
        public static string ProgressLabel {
            get {
                return ResourceManager.GetString("ProgressLabel", resourceCulture);
            }
        }
        
        public static string PropertiesTab {
            get {
                return ResourceManager.GetString("PropertiesTab", resourceCulture);
            }
        }
        
        public static string REQUEST_ALREADY_IN_QUEUE {
            get {
                return ResourceManager.GetString("REQUEST_ALREADY_IN_QUEUE", resourceCulture);
            }
        }
        
        public static string RefreshToolTip {
            get {
                return ResourceManager.GetString("RefreshToolTip", resourceCulture);
            }
        }
        
        public static string Refresh_Menu {
            get {
                return ResourceManager.GetString("Refresh_Menu", resourceCulture);
            }
        }
        
        public static string RequestBuild {
            get {
                return ResourceManager.GetString("RequestBuild", resourceCulture);
            }
        }
        
        public static string RequestBuildTitle {
            get {
                return ResourceManager.GetString("RequestBuildTitle", resourceCulture);
            }
        }
        
        public static string RequestBuild_Menu {
            get {
                return ResourceManager.GetString("RequestBuild_Menu", resourceCulture);
            }
        }
        
        public static string RequesterLabel {
            get {
                return ResourceManager.GetString("RequesterLabel", resourceCulture);
            }
        }
        
        public static string RequestingBuildFor {
            get {
                return ResourceManager.GetString("RequestingBuildFor", resourceCulture);
            }
        }
        
        public static string RetrievingBuild {
            get {
                return ResourceManager.GetString("RetrievingBuild", resourceCulture);
            }
        }
        
        public static string RetrievingBuildResults {
            get {
                return ResourceManager.GetString("RetrievingBuildResults", resourceCulture);
            }
        }
        
        public static string SaveFileError {
            get {
                return ResourceManager.GetString("SaveFileError", resourceCulture);
            }
        }
        
        public static string ScheduledBuild {
            get {
                return ResourceManager.GetString("ScheduledBuild", resourceCulture);
            }
        }
        
        public static string SearchForTaggedBuilds_Menu {
            get {
                return ResourceManager.GetString("SearchForTaggedBuilds_Menu", resourceCulture);
            }
        }
        
        public static string SelectFoldertoSave {
            get {
                return ResourceManager.GetString("SelectFoldertoSave", resourceCulture);
            }
        }
        
        public static string SelectTestCaseForDetailsMsg {
            get {
                return ResourceManager.GetString("SelectTestCaseForDetailsMsg", resourceCulture);
            }
        }
        
        public static string ShowBuildActivity_Menu {
            get {
                return ResourceManager.GetString("ShowBuildActivity_Menu", resourceCulture);
            }
        }
        
        public static string ShowBuildQueue_Menu {
            get {
                return ResourceManager.GetString("ShowBuildQueue_Menu", resourceCulture);
            }
        }
        
        public static string ShowBuildResultsForEngine_Menu {
            get {
                return ResourceManager.GetString("ShowBuildResultsForEngine_Menu", resourceCulture);
            }
        }
        
        public static string ShowBuildResults_Menu {
            get {
                return ResourceManager.GetString("ShowBuildResults_Menu", resourceCulture);
            }
        }
        
        public static string ShowChangesForBuild {
            get {
                return ResourceManager.GetString("ShowChangesForBuild", resourceCulture);
            }
        }
        
        public static string ShowChangesForBuild_Menu {
            get {
                return ResourceManager.GetString("ShowChangesForBuild_Menu", resourceCulture);
            }
        }
        
        public static string ShowPersonalBuildsToolTip {
            get {
                return ResourceManager.GetString("ShowPersonalBuildsToolTip", resourceCulture);
            }
        }
        
        public static string StartTimeLabel {
            get {
                return ResourceManager.GetString("StartTimeLabel", resourceCulture);
            }
        }
        
        public static string SubscribeToBuildFeed_Menu {
            get {
                return ResourceManager.GetString("SubscribeToBuildFeed_Menu", resourceCulture);
            }
        }
        
        public static string TagBuildResult_Menu {
            get {
                return ResourceManager.GetString("TagBuildResult_Menu", resourceCulture);
            }
        }
        
        public static string TagesLabel {
            get {
                return ResourceManager.GetString("TagesLabel", resourceCulture);
            }
        }
        
        public static string TaggingBuild {
            get {
                return ResourceManager.GetString("TaggingBuild", resourceCulture);
            }
        }
        
        public static string TaggingbuildresultMsg {
            get {
                return ResourceManager.GetString("TaggingbuildresultMsg", resourceCulture);
            }
        }
        
        public static string TestWorkItemSummary {
            get {
                return ResourceManager.GetString("TestWorkItemSummary", resourceCulture);
            }
        }
        
        public static string TestsTab {
            get {
                return ResourceManager.GetString("TestsTab", resourceCulture);
            }
        }
        
        public static string ToolWindowTitle {
            get {
                return ResourceManager.GetString("ToolWindowTitle", resourceCulture);
            }
        }
        
        public static string UnknownTestFailureMsg {
            get {
                return ResourceManager.GetString("UnknownTestFailureMsg", resourceCulture);
            }
        }
        
        public static string Unlabeled {
            get {
                return ResourceManager.GetString("Unlabeled", resourceCulture);
            }
        }
        
        public static string WorkItemsContribName {
            get {
                return ResourceManager.GetString("WorkItemsContribName", resourceCulture);
            }
        }
        
        public static string WorkspaceNotFound {
            get {
                return ResourceManager.GetString("WorkspaceNotFound", resourceCulture);
            }
        }
        
        public static string WorkspaceNotFound_MessageId {
            get {
                return ResourceManager.GetString("WorkspaceNotFound_MessageId", resourceCulture);
            }
        }
        
        public static string WorkspaceNotFound_UserAction {
            get {
                return ResourceManager.GetString("WorkspaceNotFound_UserAction", resourceCulture);
            }
        }
        
        public static string WorkspaceNotFound_UserExplanation {
            get {
                return ResourceManager.GetString("WorkspaceNotFound_UserExplanation", resourceCulture);
            }
        }
    }
}
