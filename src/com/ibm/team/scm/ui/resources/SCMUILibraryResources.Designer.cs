namespace com.ibm.team.scm.ui.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SCMUILibraryResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SCMUILibraryResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.ui.resources.SCMUILibraryResources", typeof(SCMUILibraryResources).Assembly);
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
        
        public static string ACCEPT_FAILED {
            get {
                return ResourceManager.GetString("ACCEPT_FAILED", resourceCulture);
            }
        }
        
        public static string ACCEPT_FAILED_UNRESOLVED {
            get {
                return ResourceManager.GetString("ACCEPT_FAILED_UNRESOLVED", resourceCulture);
            }
        }
        
        public static string ACCEPT_FAILED_USE_PC {
            get {
                return ResourceManager.GetString("ACCEPT_FAILED_USE_PC", resourceCulture);
            }
        }
        
        public static string ACCEPT_FILES {
            get {
                return ResourceManager.GetString("ACCEPT_FILES", resourceCulture);
            }
        }
        
        public static string ACCEPT_TITLE {
            get {
                return ResourceManager.GetString("ACCEPT_TITLE", resourceCulture);
            }
        }
        
        public static string ACCESS_GROUP_AND_NAME {
            get {
                return ResourceManager.GetString("ACCESS_GROUP_AND_NAME", resourceCulture);
            }
        }
        
        public static string ADD_COMPONENTS_MESSAGE {
            get {
                return ResourceManager.GetString("ADD_COMPONENTS_MESSAGE", resourceCulture);
            }
        }
        
        public static string ADD_COMPONENT_TITLE {
            get {
                return ResourceManager.GetString("ADD_COMPONENT_TITLE", resourceCulture);
            }
        }
        
        public static string ADD_CUSTOM_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ADD_CUSTOM_ATTRIBUTE", resourceCulture);
            }
        }
        
        public static string ADD_SUBCOMPONENT_ACTION {
            get {
                return ResourceManager.GetString("ADD_SUBCOMPONENT_ACTION", resourceCulture);
            }
        }
        
        public static string ADD_TO_CONTAINER {
            get {
                return ResourceManager.GetString("ADD_TO_CONTAINER", resourceCulture);
            }
        }
        
        public static string ALL_COMPONENTS {
            get {
                return ResourceManager.GetString("ALL_COMPONENTS", resourceCulture);
            }
        }
        
        public static string ALL_FILES_FILTER {
            get {
                return ResourceManager.GetString("ALL_FILES_FILTER", resourceCulture);
            }
        }
        
        public static string APPLYING_LOCKS {
            get {
                return ResourceManager.GetString("APPLYING_LOCKS", resourceCulture);
            }
        }
        
        public static string AUTO_ERROR_TEXT {
            get {
                return ResourceManager.GetString("AUTO_ERROR_TEXT", resourceCulture);
            }
        }
        
        public static string AVAILABLE_UNSHARED_FILES {
            get {
                return ResourceManager.GetString("AVAILABLE_UNSHARED_FILES", resourceCulture);
            }
        }
        
        public static string AccessPermissionSelectionDialog_DescriptionForAFile {
            get {
                return ResourceManager.GetString("AccessPermissionSelectionDialog_DescriptionForAFile", resourceCulture);
            }
        }
        
        public static string AccessPermissionSelectionDialog_DescriptionForAFolder {
            get {
                return ResourceManager.GetString("AccessPermissionSelectionDialog_DescriptionForAFolder", resourceCulture);
            }
        }
        
        public static string AccessPermissionSelectionDialog_DescriptionForFilePlural {
            get {
                return ResourceManager.GetString("AccessPermissionSelectionDialog_DescriptionForFilePlural", resourceCulture);
            }
        }
        
        public static string AccessPermissionSelectionDialog_DescriptionForFolderPlural {
            get {
                return ResourceManager.GetString("AccessPermissionSelectionDialog_DescriptionForFolderPlural", resourceCulture);
            }
        }
        
        public static string AccessPermissionSelectionDialog_Title {
            get {
                return ResourceManager.GetString("AccessPermissionSelectionDialog_Title", resourceCulture);
            }
        }
        
        public static string AccessPermissionSelectionDialog_WindowTitle {
            get {
                return ResourceManager.GetString("AccessPermissionSelectionDialog_WindowTitle", resourceCulture);
            }
        }
        
        public static string AccessPermission_CompareInaccessibleFile {
            get {
                return ResourceManager.GetString("AccessPermission_CompareInaccessibleFile", resourceCulture);
            }
        }
        
        public static string AccessPermission_ContributorMessage {
            get {
                return ResourceManager.GetString("AccessPermission_ContributorMessage", resourceCulture);
            }
        }
        
        public static string AccessPermission_FailedAccessPermission {
            get {
                return ResourceManager.GetString("AccessPermission_FailedAccessPermission", resourceCulture);
            }
        }
        
        public static string AccessPermissions_AccessDeniedMessage {
            get {
                return ResourceManager.GetString("AccessPermissions_AccessDeniedMessage", resourceCulture);
            }
        }
        
        public static string AccessPermissions_AccessDeniedTitle {
            get {
                return ResourceManager.GetString("AccessPermissions_AccessDeniedTitle", resourceCulture);
            }
        }
        
        public static string AccessPermissions_AccessGroupText {
            get {
                return ResourceManager.GetString("AccessPermissions_AccessGroupText", resourceCulture);
            }
        }
        
        public static string AccessPermissions_ErrorFetchingPermissions {
            get {
                return ResourceManager.GetString("AccessPermissions_ErrorFetchingPermissions", resourceCulture);
            }
        }
        
        public static string AccessPermissions_ErrorSettingPermissions {
            get {
                return ResourceManager.GetString("AccessPermissions_ErrorSettingPermissions", resourceCulture);
            }
        }
        
        public static string AccessPermissions_FetchingPermissions {
            get {
                return ResourceManager.GetString("AccessPermissions_FetchingPermissions", resourceCulture);
            }
        }
        
        public static string AccessPermissions_PublicText {
            get {
                return ResourceManager.GetString("AccessPermissions_PublicText", resourceCulture);
            }
        }
        
        public static string AccessPermissions_ScopedText {
            get {
                return ResourceManager.GetString("AccessPermissions_ScopedText", resourceCulture);
            }
        }
        
        public static string AccessPermissions_SetPermissionIncomplete {
            get {
                return ResourceManager.GetString("AccessPermissions_SetPermissionIncomplete", resourceCulture);
            }
        }
        
        public static string AccessPermissions_SettingPermissions {
            get {
                return ResourceManager.GetString("AccessPermissions_SettingPermissions", resourceCulture);
            }
        }
        
        public static string AddOslcLinks {
            get {
                return ResourceManager.GetString("AddOslcLinks", resourceCulture);
            }
        }
        
        public static string AddOslcLinksError {
            get {
                return ResourceManager.GetString("AddOslcLinksError", resourceCulture);
            }
        }
        
        public static string AddOslcLinksProgress {
            get {
                return ResourceManager.GetString("AddOslcLinksProgress", resourceCulture);
            }
        }
        
        public static string AddRelatedArtifactsToFile_FetchLinkTypes {
            get {
                return ResourceManager.GetString("AddRelatedArtifactsToFile_FetchLinkTypes", resourceCulture);
            }
        }
        
        public static string AddRelatedArtifactsToFile_FetchLinkTypes_Error {
            get {
                return ResourceManager.GetString("AddRelatedArtifactsToFile_FetchLinkTypes_Error", resourceCulture);
            }
        }
        
        public static string AddRelatedArtifactsToFile_FetchProjectAreaError {
            get {
                return ResourceManager.GetString("AddRelatedArtifactsToFile_FetchProjectAreaError", resourceCulture);
            }
        }
        
        public static string AddSubcomponent_FailedMessage {
            get {
                return ResourceManager.GetString("AddSubcomponent_FailedMessage", resourceCulture);
            }
        }
        
        public static string AddSubcomponent_SelectComponentsMessage {
            get {
                return ResourceManager.GetString("AddSubcomponent_SelectComponentsMessage", resourceCulture);
            }
        }
        
        public static string AddToIgnore_Menu {
            get {
                return ResourceManager.GetString("AddToIgnore_Menu", resourceCulture);
            }
        }
        
        public static string Add_To_Container_Error_Title {
            get {
                return ResourceManager.GetString("Add_To_Container_Error_Title", resourceCulture);
            }
        }
        
        public static string All_Source_Control_Queries_Folder {
            get {
                return ResourceManager.GetString("All_Source_Control_Queries_Folder", resourceCulture);
            }
        }
        
        public static string All_Streams {
            get {
                return ResourceManager.GetString("All_Streams", resourceCulture);
            }
        }
        
        public static string AlreadySubcomponentMessage_Multiple {
            get {
                return ResourceManager.GetString("AlreadySubcomponentMessage_Multiple", resourceCulture);
            }
        }
        
        public static string AlreadySubcomponentMessage_Single {
            get {
                return ResourceManager.GetString("AlreadySubcomponentMessage_Single", resourceCulture);
            }
        }
        
        public static string AlreadySubcomponentMessage_Unknown {
            get {
                return ResourceManager.GetString("AlreadySubcomponentMessage_Unknown", resourceCulture);
            }
        }
        
        public static string Any {
            get {
                return ResourceManager.GetString("Any", resourceCulture);
            }
        }
        
        public static string AnyComponent {
            get {
                return ResourceManager.GetString("AnyComponent", resourceCulture);
            }
        }
        
        public static string AnyLocation {
            get {
                return ResourceManager.GetString("AnyLocation", resourceCulture);
            }
        }
        
        public static string ArtifactLinkDlgTitle {
            get {
                return ResourceManager.GetString("ArtifactLinkDlgTitle", resourceCulture);
            }
        }
        
        public static string BASELINE_ID_PROPERTY {
            get {
                return ResourceManager.GetString("BASELINE_ID_PROPERTY", resourceCulture);
            }
        }
        
        public static string BASELINE_NAME_PROPERTY {
            get {
                return ResourceManager.GetString("BASELINE_NAME_PROPERTY", resourceCulture);
            }
        }
        
        public static string BASELINE_PROPERTIES_TITLE {
            get {
                return ResourceManager.GetString("BASELINE_PROPERTIES_TITLE", resourceCulture);
            }
        }
        
        public static string BASELINE_TAGS_PROPERTY {
            get {
                return ResourceManager.GetString("BASELINE_TAGS_PROPERTY", resourceCulture);
            }
        }
        
        public static string BROWSE_BUTTON_NAME {
            get {
                return ResourceManager.GetString("BROWSE_BUTTON_NAME", resourceCulture);
            }
        }
        
        public static string Baseline {
            get {
                return ResourceManager.GetString("Baseline", resourceCulture);
            }
        }
        
        public static string BaselineDisplayNameComment {
            get {
                return ResourceManager.GetString("BaselineDisplayNameComment", resourceCulture);
            }
        }
        
        public static string BaselineItem_Label_Format {
            get {
                return ResourceManager.GetString("BaselineItem_Label_Format", resourceCulture);
            }
        }
        
        public static string BaselineListDialogDisplayName {
            get {
                return ResourceManager.GetString("BaselineListDialogDisplayName", resourceCulture);
            }
        }
        
        public static string BaselinePicker_BaselineToReplaceLabel {
            get {
                return ResourceManager.GetString("BaselinePicker_BaselineToReplaceLabel", resourceCulture);
            }
        }
        
        public static string BaselinePicker_HierarchyToReplaceLabel {
            get {
                return ResourceManager.GetString("BaselinePicker_HierarchyToReplaceLabel", resourceCulture);
            }
        }
        
        public static string BaselinePropertiesBinding_error_message {
            get {
                return ResourceManager.GetString("BaselinePropertiesBinding_error_message", resourceCulture);
            }
        }
        
        public static string BaselinePropertiesBinding_error_title {
            get {
                return ResourceManager.GetString("BaselinePropertiesBinding_error_title", resourceCulture);
            }
        }
        
        public static string BaselineProperties_Menu {
            get {
                return ResourceManager.GetString("BaselineProperties_Menu", resourceCulture);
            }
        }
        
        public static string Browse {
            get {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }
        
        public static string ButtonLabel_AddAndReplace {
            get {
                return ResourceManager.GetString("ButtonLabel_AddAndReplace", resourceCulture);
            }
        }
        
        public static string ButtonLabel_AddAndSkip {
            get {
                return ResourceManager.GetString("ButtonLabel_AddAndSkip", resourceCulture);
            }
        }
        
        public static string ButtonLabel_OK {
            get {
                return ResourceManager.GetString("ButtonLabel_OK", resourceCulture);
            }
        }
        
        public static string CATEGORY_BASELINE {
            get {
                return ResourceManager.GetString("CATEGORY_BASELINE", resourceCulture);
            }
        }
        
        public static string CATEGORY_JAZZ {
            get {
                return ResourceManager.GetString("CATEGORY_JAZZ", resourceCulture);
            }
        }
        
        public static string CHANGESET_NO_COMMENT {
            get {
                return ResourceManager.GetString("CHANGESET_NO_COMMENT", resourceCulture);
            }
        }
        
        public static string CHECKING_FOR_CONFLICTS {
            get {
                return ResourceManager.GetString("CHECKING_FOR_CONFLICTS", resourceCulture);
            }
        }
        
        public static string CHECKING_FOR_CONFLICTS_ERROR {
            get {
                return ResourceManager.GetString("CHECKING_FOR_CONFLICTS_ERROR", resourceCulture);
            }
        }
        
        public static string CHECKING_FOR_POTENTIAL_CONFLICTS {
            get {
                return ResourceManager.GetString("CHECKING_FOR_POTENTIAL_CONFLICTS", resourceCulture);
            }
        }
        
        public static string CHECKING_IN {
            get {
                return ResourceManager.GetString("CHECKING_IN", resourceCulture);
            }
        }
        
        public static string CHECKIN_TITLE {
            get {
                return ResourceManager.GetString("CHECKIN_TITLE", resourceCulture);
            }
        }
        
        public static string CHECK_LABEL_AUTOLOCK {
            get {
                return ResourceManager.GetString("CHECK_LABEL_AUTOLOCK", resourceCulture);
            }
        }
        
        public static string CHOOSE_VALID_FOLDER_MESSAGE {
            get {
                return ResourceManager.GetString("CHOOSE_VALID_FOLDER_MESSAGE", resourceCulture);
            }
        }
        
        public static string COMPARE_ERROR_TEXT {
            get {
                return ResourceManager.GetString("COMPARE_ERROR_TEXT", resourceCulture);
            }
        }
        
        public static string COMPARING {
            get {
                return ResourceManager.GetString("COMPARING", resourceCulture);
            }
        }
        
        public static string COMPONENT_DIRTY_TOOLTIP {
            get {
                return ResourceManager.GetString("COMPONENT_DIRTY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string COMPONENT_IN_WORKSPACE_OR_SNAPSHOT_MESSAGE {
            get {
                return ResourceManager.GetString("COMPONENT_IN_WORKSPACE_OR_SNAPSHOT_MESSAGE", resourceCulture);
            }
        }
        
        public static string COMPONENT_NON_DIRTY_TOOLTIP {
            get {
                return ResourceManager.GetString("COMPONENT_NON_DIRTY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string COMPONENT_PROPERTY {
            get {
                return ResourceManager.GetString("COMPONENT_PROPERTY", resourceCulture);
            }
        }
        
        public static string COMPONENT_SCOPED {
            get {
                return ResourceManager.GetString("COMPONENT_SCOPED", resourceCulture);
            }
        }
        
        public static string COMPONENT_TOOLTIP_WITH_BASELINE {
            get {
                return ResourceManager.GetString("COMPONENT_TOOLTIP_WITH_BASELINE", resourceCulture);
            }
        }
        
        public static string COMPONENT_TOOLTIP_WITH_BASELINE_AND_LOCK {
            get {
                return ResourceManager.GetString("COMPONENT_TOOLTIP_WITH_BASELINE_AND_LOCK", resourceCulture);
            }
        }
        
        public static string COMPONENT_TOOLTIP_WITH_VISIBILITY {
            get {
                return ResourceManager.GetString("COMPONENT_TOOLTIP_WITH_VISIBILITY", resourceCulture);
            }
        }
        
        public static string COMPUTE_CHILDREN {
            get {
                return ResourceManager.GetString("COMPUTE_CHILDREN", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_COMPONENTS_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_COMPONENTS_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_COMPONENTS_OUTGOING_CHANGES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_COMPONENTS_OUTGOING_CHANGES", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_COMPONENTS_PENDING_CHANGES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_COMPONENTS_PENDING_CHANGES", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_COMPONENT_OUTGOING_CHANGES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_COMPONENT_OUTGOING_CHANGES", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_COMPONENT_PENDING_CHANEGS {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_COMPONENT_PENDING_CHANEGS", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_REPOSITORY_WORKSPACE_PENDING_CHANGES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_REPOSITORY_WORKSPACE_PENDING_CHANGES", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_SOME_COMPONENTS_OUTGOING_CHANGES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_SOME_COMPONENTS_OUTGOING_CHANGES", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_SOME_COMPONENTS_PENDING_CHANGES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_SOME_COMPONENTS_PENDING_CHANGES", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_STREAM_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_STREAM_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_TITLE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_TITLE", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_WORKSPACES_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_WORKSPACES_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_WORKSPACE_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_WORKSPACE_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_DELETE_WORKSPACE_OUTGOING_CHANGES_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_WORKSPACE_OUTGOING_CHANGES_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_REMOVE_COMPONENT_FROM_WS_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_REMOVE_COMPONENT_FROM_WS_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_REMOVE_COMPONENT_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_REMOVE_COMPONENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_REPLACE_COMPONENTS_STREAM_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_REPLACE_COMPONENTS_STREAM_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_REPLACE_COMPONENTS_WORKSPACE_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_REPLACE_COMPONENTS_WORKSPACE_MESSAGE", resourceCulture);
            }
        }
        
        public static string CONFIRM_REPLACE_COMPONENT_TITLE {
            get {
                return ResourceManager.GetString("CONFIRM_REPLACE_COMPONENT_TITLE", resourceCulture);
            }
        }
        
        public static string CONFIRM_UNLOAD_TITLE {
            get {
                return ResourceManager.GetString("CONFIRM_UNLOAD_TITLE", resourceCulture);
            }
        }
        
        public static string CONTRIBUTOR_AND_NAME {
            get {
                return ResourceManager.GetString("CONTRIBUTOR_AND_NAME", resourceCulture);
            }
        }
        
        public static string COPY_URL {
            get {
                return ResourceManager.GetString("COPY_URL", resourceCulture);
            }
        }
        
        public static string COULD_NOT_COMPARE_PREVIOUS {
            get {
                return ResourceManager.GetString("COULD_NOT_COMPARE_PREVIOUS", resourceCulture);
            }
        }
        
        public static string COULD_NOT_IGNORE {
            get {
                return ResourceManager.GetString("COULD_NOT_IGNORE", resourceCulture);
            }
        }
        
        public static string COULD_NOT_UNIGNORE {
            get {
                return ResourceManager.GetString("COULD_NOT_UNIGNORE", resourceCulture);
            }
        }
        
        public static string CRASH_DETECTED_TITLE {
            get {
                return ResourceManager.GetString("CRASH_DETECTED_TITLE", resourceCulture);
            }
        }
        
        public static string CREATED_ON_PROPERTY {
            get {
                return ResourceManager.GetString("CREATED_ON_PROPERTY", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_COMPONENT_ERROR {
            get {
                return ResourceManager.GetString("CREATE_NEW_COMPONENT_ERROR", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_COMPONENT_MESSAGE {
            get {
                return ResourceManager.GetString("CREATE_NEW_COMPONENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_COMPONENT_TITLE {
            get {
                return ResourceManager.GetString("CREATE_NEW_COMPONENT_TITLE", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_STREAM_ERROR {
            get {
                return ResourceManager.GetString("CREATE_NEW_STREAM_ERROR", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_STREAM_MESSAGE {
            get {
                return ResourceManager.GetString("CREATE_NEW_STREAM_MESSAGE", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_STREAM_TITLE {
            get {
                return ResourceManager.GetString("CREATE_NEW_STREAM_TITLE", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_WORKSPACE_MESSAGE {
            get {
                return ResourceManager.GetString("CREATE_NEW_WORKSPACE_MESSAGE", resourceCulture);
            }
        }
        
        public static string CREATE_NEW_WORKSPACE_TITLE {
            get {
                return ResourceManager.GetString("CREATE_NEW_WORKSPACE_TITLE", resourceCulture);
            }
        }
        
        public static string CREATE_REPOSITORY_CONNECTION_BUTTON {
            get {
                return ResourceManager.GetString("CREATE_REPOSITORY_CONNECTION_BUTTON", resourceCulture);
            }
        }
        
        public static string CREATE_SANDBOX_MESSAGE {
            get {
                return ResourceManager.GetString("CREATE_SANDBOX_MESSAGE", resourceCulture);
            }
        }
        
        public static string CREATE_SANDBOX_TITLE {
            get {
                return ResourceManager.GetString("CREATE_SANDBOX_TITLE", resourceCulture);
            }
        }
        
        public static string CREATE_WORKSPACE_ENTER_NAME {
            get {
                return ResourceManager.GetString("CREATE_WORKSPACE_ENTER_NAME", resourceCulture);
            }
        }
        
        public static string CREATE_WORKSPACE_FROM_HISTORY_DEFAULT_NAME {
            get {
                return ResourceManager.GetString("CREATE_WORKSPACE_FROM_HISTORY_DEFAULT_NAME", resourceCulture);
            }
        }
        
        public static string CREATE_WORKSPACE_UNKNOWN_NAME {
            get {
                return ResourceManager.GetString("CREATE_WORKSPACE_UNKNOWN_NAME", resourceCulture);
            }
        }
        
        public static string CREATING_CHANGESET {
            get {
                return ResourceManager.GetString("CREATING_CHANGESET", resourceCulture);
            }
        }
        
        public static string CREATOR_PROPERTY {
            get {
                return ResourceManager.GetString("CREATOR_PROPERTY", resourceCulture);
            }
        }
        
        public static string CURRENT_FLOW {
            get {
                return ResourceManager.GetString("CURRENT_FLOW", resourceCulture);
            }
        }
        
        public static string CanNoDeleteComponent_Title {
            get {
                return ResourceManager.GetString("CanNoDeleteComponent_Title", resourceCulture);
            }
        }
        
        public static string CanNotLoadContentTitle {
            get {
                return ResourceManager.GetString("CanNotLoadContentTitle", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ChangeFlow {
            get {
                return ResourceManager.GetString("ChangeFlow", resourceCulture);
            }
        }
        
        public static string ChangeFlowTarget {
            get {
                return ResourceManager.GetString("ChangeFlowTarget", resourceCulture);
            }
        }
        
        public static string Changeset_Name_Info {
            get {
                return ResourceManager.GetString("Changeset_Name_Info", resourceCulture);
            }
        }
        
        public static string Checking_outofsync_workspaces {
            get {
                return ResourceManager.GetString("Checking_outofsync_workspaces", resourceCulture);
            }
        }
        
        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        public static string CompareEditor {
            get {
                return ResourceManager.GetString("CompareEditor", resourceCulture);
            }
        }
        
        public static string CompareWithIncoming {
            get {
                return ResourceManager.GetString("CompareWithIncoming", resourceCulture);
            }
        }
        
        public static string CompareWithIncomingNoContentChange {
            get {
                return ResourceManager.GetString("CompareWithIncomingNoContentChange", resourceCulture);
            }
        }
        
        public static string CompareWithLocal {
            get {
                return ResourceManager.GetString("CompareWithLocal", resourceCulture);
            }
        }
        
        public static string CompareWithOther {
            get {
                return ResourceManager.GetString("CompareWithOther", resourceCulture);
            }
        }
        
        public static string CompareWithPrevious {
            get {
                return ResourceManager.GetString("CompareWithPrevious", resourceCulture);
            }
        }
        
        public static string CompareWithRemote {
            get {
                return ResourceManager.GetString("CompareWithRemote", resourceCulture);
            }
        }
        
        public static string CompareWithRemoteMenu {
            get {
                return ResourceManager.GetString("CompareWithRemoteMenu", resourceCulture);
            }
        }
        
        public static string ComponentAndSubcomponentExistsInStream {
            get {
                return ResourceManager.GetString("ComponentAndSubcomponentExistsInStream", resourceCulture);
            }
        }
        
        public static string ComponentAndSubcomponentExistsInWorkspace {
            get {
                return ResourceManager.GetString("ComponentAndSubcomponentExistsInWorkspace", resourceCulture);
            }
        }
        
        public static string ComponentExistsInStream_Multiple {
            get {
                return ResourceManager.GetString("ComponentExistsInStream_Multiple", resourceCulture);
            }
        }
        
        public static string ComponentExistsInStream_Single {
            get {
                return ResourceManager.GetString("ComponentExistsInStream_Single", resourceCulture);
            }
        }
        
        public static string ComponentExistsInWorkspace_Multiple {
            get {
                return ResourceManager.GetString("ComponentExistsInWorkspace_Multiple", resourceCulture);
            }
        }
        
        public static string ComponentExistsInWorkspace_Single {
            get {
                return ResourceManager.GetString("ComponentExistsInWorkspace_Single", resourceCulture);
            }
        }
        
        public static string ComponentMissingInStream {
            get {
                return ResourceManager.GetString("ComponentMissingInStream", resourceCulture);
            }
        }
        
        public static string ComponentMissingInWorkspace {
            get {
                return ResourceManager.GetString("ComponentMissingInWorkspace", resourceCulture);
            }
        }
        
        public static string ComponentNotAccessible {
            get {
                return ResourceManager.GetString("ComponentNotAccessible", resourceCulture);
            }
        }
        
        public static string ComponentUUID {
            get {
                return ResourceManager.GetString("ComponentUUID", resourceCulture);
            }
        }
        
        public static string ConfirmCheckInChanges {
            get {
                return ResourceManager.GetString("ConfirmCheckInChanges", resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_ActiveChangeSetsInSubcomponent {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_ActiveChangeSetsInSubcomponent", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_ActiveChangeSetsInSubcomponents {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_ActiveChangeSetsInSubcomponents", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_CannotCreateBaseline {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_CannotCreateBaseline", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_ConfirmBaselineCreation {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_ConfirmBaselineCreation", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_ConflictedConfigurationsInSubcomponent {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_ConflictedConfigurationsInSubcomponent", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_ConflictedConfigurationsInSubcomponents {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_ConflictedConfigurationsInSubcomponents", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_InaccessibleComponentSpecific {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_InaccessibleComponentSpecific", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_InaccessibleComponents {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_InaccessibleComponents", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_SubcomponentNotInWorkspace {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_SubcomponentNotInWorkspace", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_SubcomponentsNotInWorkspace {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_SubcomponentsNotInWorkspace", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_UncheckedInChangesInSubcomponent {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_UncheckedInChangesInSubcomponent", resourceCulture);
            }
        }
        
        public static string CreateBaselineDilemma_UncheckedInChangesInSubcomponents {
            get {
                return ResourceManager.GetString("CreateBaselineDilemma_UncheckedInChangesInSubcomponents", resourceCulture);
            }
        }
        
        public static string CreateWorkspaceHook_ERROR_CREATING_WORKSPACE {
            get {
                return ResourceManager.GetString("CreateWorkspaceHook_ERROR_CREATING_WORKSPACE", resourceCulture);
            }
        }
        
        public static string CreateWorkspaceHook_ERROR_GETTING_DETAILS {
            get {
                return ResourceManager.GetString("CreateWorkspaceHook_ERROR_GETTING_DETAILS", resourceCulture);
            }
        }
        
        public static string Create_Container_Error_Message {
            get {
                return ResourceManager.GetString("Create_Container_Error_Message", resourceCulture);
            }
        }
        
        public static string Create_Container_Error_Title {
            get {
                return ResourceManager.GetString("Create_Container_Error_Title", resourceCulture);
            }
        }
        
        public static string Create_Workspace_From_Stream_Summary {
            get {
                return ResourceManager.GetString("Create_Workspace_From_Stream_Summary", resourceCulture);
            }
        }
        
        public static string Creator {
            get {
                return ResourceManager.GetString("Creator", resourceCulture);
            }
        }
        
        public static string CurrentUser {
            get {
                return ResourceManager.GetString("CurrentUser", resourceCulture);
            }
        }
        
        public static string DEFAULT_FLOW {
            get {
                return ResourceManager.GetString("DEFAULT_FLOW", resourceCulture);
            }
        }
        
        public static string DEFAULT_WORKSPACE_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_WORKSPACE_NAME", resourceCulture);
            }
        }
        
        public static string DELETE_STREAM_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("DELETE_STREAM_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string DELETE_STREAM_FAILED_TITLE {
            get {
                return ResourceManager.GetString("DELETE_STREAM_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string DELETE_STREAM_TITLE {
            get {
                return ResourceManager.GetString("DELETE_STREAM_TITLE", resourceCulture);
            }
        }
        
        public static string DELETE_WORKSPACES_TITLE {
            get {
                return ResourceManager.GetString("DELETE_WORKSPACES_TITLE", resourceCulture);
            }
        }
        
        public static string DELETE_WORKSPACE_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("DELETE_WORKSPACE_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string DELETE_WORKSPACE_FAILED_TITLE {
            get {
                return ResourceManager.GetString("DELETE_WORKSPACE_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string DELETE_WORKSPACE_MESSAGE {
            get {
                return ResourceManager.GetString("DELETE_WORKSPACE_MESSAGE", resourceCulture);
            }
        }
        
        public static string DELETE_WORKSPACE_TITLE {
            get {
                return ResourceManager.GetString("DELETE_WORKSPACE_TITLE", resourceCulture);
            }
        }
        
        public static string DELETING_WORKSPACES_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("DELETING_WORKSPACES_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string DELIVER_FAILED {
            get {
                return ResourceManager.GetString("DELIVER_FAILED", resourceCulture);
            }
        }
        
        public static string DELIVER_FAILED_TITLE {
            get {
                return ResourceManager.GetString("DELIVER_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string DELIVER_FILES {
            get {
                return ResourceManager.GetString("DELIVER_FILES", resourceCulture);
            }
        }
        
        public static string DELIVER_LOCKED_HEADER {
            get {
                return ResourceManager.GetString("DELIVER_LOCKED_HEADER", resourceCulture);
            }
        }
        
        public static string DELIVER_LOCKED_HOLD_TOOLTIP {
            get {
                return ResourceManager.GetString("DELIVER_LOCKED_HOLD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DELIVER_LOCKED_LABEL {
            get {
                return ResourceManager.GetString("DELIVER_LOCKED_LABEL", resourceCulture);
            }
        }
        
        public static string DELIVER_LOCKED_PROMPT_TOOLTIP {
            get {
                return ResourceManager.GetString("DELIVER_LOCKED_PROMPT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DELIVER_LOCKED_RELEASE_TOOLTIP {
            get {
                return ResourceManager.GetString("DELIVER_LOCKED_RELEASE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DELIVER_LOCKED_TOOLTIP {
            get {
                return ResourceManager.GetString("DELIVER_LOCKED_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DELIVER_NOFLOWTARGET {
            get {
                return ResourceManager.GetString("DELIVER_NOFLOWTARGET", resourceCulture);
            }
        }
        
        public static string DELIVER_NOFLOWTARGET_MessageId {
            get {
                return ResourceManager.GetString("DELIVER_NOFLOWTARGET_MessageId", resourceCulture);
            }
        }
        
        public static string DELIVER_NOFLOWTARGET_USERACTION {
            get {
                return ResourceManager.GetString("DELIVER_NOFLOWTARGET_USERACTION", resourceCulture);
            }
        }
        
        public static string DELIVER_NOFLOWTARGET_USEREXPLANATION {
            get {
                return ResourceManager.GetString("DELIVER_NOFLOWTARGET_USEREXPLANATION", resourceCulture);
            }
        }
        
        public static string DELIVER_NOFLOWTARGET_USERMSG {
            get {
                return ResourceManager.GetString("DELIVER_NOFLOWTARGET_USERMSG", resourceCulture);
            }
        }
        
        public static string DELIVER_TITLE {
            get {
                return ResourceManager.GetString("DELIVER_TITLE", resourceCulture);
            }
        }
        
        public static string DESCRIPTION_PROPERTY {
            get {
                return ResourceManager.GetString("DESCRIPTION_PROPERTY", resourceCulture);
            }
        }
        
        public static string DIRECTORY {
            get {
                return ResourceManager.GetString("DIRECTORY", resourceCulture);
            }
        }
        
        public static string DISCARD_LOCKED_HEADER {
            get {
                return ResourceManager.GetString("DISCARD_LOCKED_HEADER", resourceCulture);
            }
        }
        
        public static string DISCARD_LOCKED_HOLD_TOOLTIP {
            get {
                return ResourceManager.GetString("DISCARD_LOCKED_HOLD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DISCARD_LOCKED_LABEL {
            get {
                return ResourceManager.GetString("DISCARD_LOCKED_LABEL", resourceCulture);
            }
        }
        
        public static string DISCARD_LOCKED_PROMPT_TOOLTIP {
            get {
                return ResourceManager.GetString("DISCARD_LOCKED_PROMPT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DISCARD_LOCKED_RELEASE_TOOLTIP {
            get {
                return ResourceManager.GetString("DISCARD_LOCKED_RELEASE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DISCARD_LOCKED_TOOLTIP {
            get {
                return ResourceManager.GetString("DISCARD_LOCKED_TOOLTIP", resourceCulture);
            }
        }
        
        public static string DISCONNECTING_PROJECTS {
            get {
                return ResourceManager.GetString("DISCONNECTING_PROJECTS", resourceCulture);
            }
        }
        
        public static string DISCONNECTING_SANDBOX {
            get {
                return ResourceManager.GetString("DISCONNECTING_SANDBOX", resourceCulture);
            }
        }
        
        public static string DISCONNECTING_WORKAREA {
            get {
                return ResourceManager.GetString("DISCONNECTING_WORKAREA", resourceCulture);
            }
        }
        
        public static string DISCONNECT_SANDBOX {
            get {
                return ResourceManager.GetString("DISCONNECT_SANDBOX", resourceCulture);
            }
        }
        
        public static string DISCONNECT_SANDBOX_ERROR {
            get {
                return ResourceManager.GetString("DISCONNECT_SANDBOX_ERROR", resourceCulture);
            }
        }
        
        public static string DISCONNECT_WORKAREA {
            get {
                return ResourceManager.GetString("DISCONNECT_WORKAREA", resourceCulture);
            }
        }
        
        public static string DISCONNECT_WORKAREA_ERROR {
            get {
                return ResourceManager.GetString("DISCONNECT_WORKAREA_ERROR", resourceCulture);
            }
        }
        
        public static string DONT_SHOW_AGAIN {
            get {
                return ResourceManager.GetString("DONT_SHOW_AGAIN", resourceCulture);
            }
        }
        
        public static string DUPLICATE_OF {
            get {
                return ResourceManager.GetString("DUPLICATE_OF", resourceCulture);
            }
        }
        
        public static string DateModified {
            get {
                return ResourceManager.GetString("DateModified", resourceCulture);
            }
        }
        
        public static string DefaultEditorNotFound {
            get {
                return ResourceManager.GetString("DefaultEditorNotFound", resourceCulture);
            }
        }
        
        public static string DeletedShareablesMessage {
            get {
                return ResourceManager.GetString("DeletedShareablesMessage", resourceCulture);
            }
        }
        
        public static string Deliver_Files {
            get {
                return ResourceManager.GetString("Deliver_Files", resourceCulture);
            }
        }
        
        public static string Deliver_More_Than_Selected_Warning {
            get {
                return ResourceManager.GetString("Deliver_More_Than_Selected_Warning", resourceCulture);
            }
        }
        
        public static string Disonnect_cfa_dialog_message {
            get {
                return ResourceManager.GetString("Disonnect_cfa_dialog_message", resourceCulture);
            }
        }
        
        public static string EDIT_COMMENT {
            get {
                return ResourceManager.GetString("EDIT_COMMENT", resourceCulture);
            }
        }
        
        public static string EDIT_COMMENT_MESSAGE {
            get {
                return ResourceManager.GetString("EDIT_COMMENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string EDIT_COMMENT_TITLE {
            get {
                return ResourceManager.GetString("EDIT_COMMENT_TITLE", resourceCulture);
            }
        }
        
        public static string ENABLE_AUTO_UNLOCK {
            get {
                return ResourceManager.GetString("ENABLE_AUTO_UNLOCK", resourceCulture);
            }
        }
        
        public static string ENCODING_PROGRESS {
            get {
                return ResourceManager.GetString("ENCODING_PROGRESS", resourceCulture);
            }
        }
        
        public static string ENCODING_PROPERTY {
            get {
                return ResourceManager.GetString("ENCODING_PROPERTY", resourceCulture);
            }
        }
        
        public static string ENTER_CHECKIN_COMMENT {
            get {
                return ResourceManager.GetString("ENTER_CHECKIN_COMMENT", resourceCulture);
            }
        }
        
        public static string ENTER_COMPONENT_NAME {
            get {
                return ResourceManager.GetString("ENTER_COMPONENT_NAME", resourceCulture);
            }
        }
        
        public static string ENTER_FOLDER_NAME {
            get {
                return ResourceManager.GetString("ENTER_FOLDER_NAME", resourceCulture);
            }
        }
        
        public static string ENTER_NEW_BASELINE_NAME {
            get {
                return ResourceManager.GetString("ENTER_NEW_BASELINE_NAME", resourceCulture);
            }
        }
        
        public static string ENTER_STREAM_NAME {
            get {
                return ResourceManager.GetString("ENTER_STREAM_NAME", resourceCulture);
            }
        }
        
        public static string ENTER_WORKSPACE_NAME {
            get {
                return ResourceManager.GetString("ENTER_WORKSPACE_NAME", resourceCulture);
            }
        }
        
        public static string ERROR_CHECKIN_LOCAL_CHANGES {
            get {
                return ResourceManager.GetString("ERROR_CHECKIN_LOCAL_CHANGES", resourceCulture);
            }
        }
        
        public static string ERROR_CREATING_SUSPENDED_CHANGESETS {
            get {
                return ResourceManager.GetString("ERROR_CREATING_SUSPENDED_CHANGESETS", resourceCulture);
            }
        }
        
        public static string ERROR_FETCHING_WORKSPACES_INFORMATION {
            get {
                return ResourceManager.GetString("ERROR_FETCHING_WORKSPACES_INFORMATION", resourceCulture);
            }
        }
        
        public static string ERROR_GETTING_CHANGESETINFO {
            get {
                return ResourceManager.GetString("ERROR_GETTING_CHANGESETINFO", resourceCulture);
            }
        }
        
        public static string ERROR_GETTING_CHANGESET_INFORMATION {
            get {
                return ResourceManager.GetString("ERROR_GETTING_CHANGESET_INFORMATION", resourceCulture);
            }
        }
        
        public static string ERROR_GETTING_REPO_URL {
            get {
                return ResourceManager.GetString("ERROR_GETTING_REPO_URL", resourceCulture);
            }
        }
        
        public static string ERROR_LOCKING_RESOURCES {
            get {
                return ResourceManager.GetString("ERROR_LOCKING_RESOURCES", resourceCulture);
            }
        }
        
        public static string ERROR_PATTERNS {
            get {
                return ResourceManager.GetString("ERROR_PATTERNS", resourceCulture);
            }
        }
        
        public static string ERROR_RESOURCE_PROPERTIES {
            get {
                return ResourceManager.GetString("ERROR_RESOURCE_PROPERTIES", resourceCulture);
            }
        }
        
        public static string ERROR_SETTING_CHANGESET_COMMENT {
            get {
                return ResourceManager.GetString("ERROR_SETTING_CHANGESET_COMMENT", resourceCulture);
            }
        }
        
        public static string ERROR_UNLOCKING_RESOURCES {
            get {
                return ResourceManager.GetString("ERROR_UNLOCKING_RESOURCES", resourceCulture);
            }
        }
        
        public static string ERROR_UPDATING_BASELINE {
            get {
                return ResourceManager.GetString("ERROR_UPDATING_BASELINE", resourceCulture);
            }
        }
        
        public static string EXECUTABLE_PROPERTY {
            get {
                return ResourceManager.GetString("EXECUTABLE_PROPERTY", resourceCulture);
            }
        }
        
        public static string EXECUTABLE_PROPERTY_PROGRESS {
            get {
                return ResourceManager.GetString("EXECUTABLE_PROPERTY_PROGRESS", resourceCulture);
            }
        }
        
        public static string EXISTING_SANDBOX_NO_SHARE {
            get {
                return ResourceManager.GetString("EXISTING_SANDBOX_NO_SHARE", resourceCulture);
            }
        }
        
        public static string EditCustomAttributeError {
            get {
                return ResourceManager.GetString("EditCustomAttributeError", resourceCulture);
            }
        }
        
        public static string EditCustomAttributeErrorTitle {
            get {
                return ResourceManager.GetString("EditCustomAttributeErrorTitle", resourceCulture);
            }
        }
        
        public static string ErrorCompareRemote {
            get {
                return ResourceManager.GetString("ErrorCompareRemote", resourceCulture);
            }
        }
        
        public static string ErrorFetchingArtfiactPickerUri {
            get {
                return ResourceManager.GetString("ErrorFetchingArtfiactPickerUri", resourceCulture);
            }
        }
        
        public static string ErrorFetchingFiles {
            get {
                return ResourceManager.GetString("ErrorFetchingFiles", resourceCulture);
            }
        }
        
        public static string ErrorFetchingSnapshots {
            get {
                return ResourceManager.GetString("ErrorFetchingSnapshots", resourceCulture);
            }
        }
        
        public static string ErrorOpeningMergeEditor {
            get {
                return ResourceManager.GetString("ErrorOpeningMergeEditor", resourceCulture);
            }
        }
        
        public static string Error_Title {
            get {
                return ResourceManager.GetString("Error_Title", resourceCulture);
            }
        }
        
        public static string Error_can_not_start_daemon {
            get {
                return ResourceManager.GetString("Error_can_not_start_daemon", resourceCulture);
            }
        }
        
        public static string Error_validating_workdspace_load {
            get {
                return ResourceManager.GetString("Error_validating_workdspace_load", resourceCulture);
            }
        }
        
        public static string FAILED_TO_DELETE_WORKSPACES {
            get {
                return ResourceManager.GetString("FAILED_TO_DELETE_WORKSPACES", resourceCulture);
            }
        }
        
        public static string FETCHING {
            get {
                return ResourceManager.GetString("FETCHING", resourceCulture);
            }
        }
        
        public static string FETCHING_ACCESS_GROUPS {
            get {
                return ResourceManager.GetString("FETCHING_ACCESS_GROUPS", resourceCulture);
            }
        }
        
        public static string FETCHING_BASELINES_ERROR {
            get {
                return ResourceManager.GetString("FETCHING_BASELINES_ERROR", resourceCulture);
            }
        }
        
        public static string FETCHING_BASELINES_MESSAGE {
            get {
                return ResourceManager.GetString("FETCHING_BASELINES_MESSAGE", resourceCulture);
            }
        }
        
        public static string FETCHING_CHANGESET_DETAILS_PROGRESS {
            get {
                return ResourceManager.GetString("FETCHING_CHANGESET_DETAILS_PROGRESS", resourceCulture);
            }
        }
        
        public static string FETCHING_COMPONENTS {
            get {
                return ResourceManager.GetString("FETCHING_COMPONENTS", resourceCulture);
            }
        }
        
        public static string FETCHING_COMPONENTS_ERROR {
            get {
                return ResourceManager.GetString("FETCHING_COMPONENTS_ERROR", resourceCulture);
            }
        }
        
        public static string FETCHING_COMPONENTS_FOR_STREAM {
            get {
                return ResourceManager.GetString("FETCHING_COMPONENTS_FOR_STREAM", resourceCulture);
            }
        }
        
        public static string FETCHING_COMPONENTS_MESSAGE {
            get {
                return ResourceManager.GetString("FETCHING_COMPONENTS_MESSAGE", resourceCulture);
            }
        }
        
        public static string FETCHING_COMPONENTS_TITLE {
            get {
                return ResourceManager.GetString("FETCHING_COMPONENTS_TITLE", resourceCulture);
            }
        }
        
        public static string FETCHING_COMPONENT_MESSAGE {
            get {
                return ResourceManager.GetString("FETCHING_COMPONENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string FETCHING_CONTAINER {
            get {
                return ResourceManager.GetString("FETCHING_CONTAINER", resourceCulture);
            }
        }
        
        public static string FETCHING_CONTAINER_CONTENT {
            get {
                return ResourceManager.GetString("FETCHING_CONTAINER_CONTENT", resourceCulture);
            }
        }
        
        public static string FETCHING_SNAPSHOTS {
            get {
                return ResourceManager.GetString("FETCHING_SNAPSHOTS", resourceCulture);
            }
        }
        
        public static string FETCHING_SNAPSHOTS_ERROR {
            get {
                return ResourceManager.GetString("FETCHING_SNAPSHOTS_ERROR", resourceCulture);
            }
        }
        
        public static string FETCHING_STREAMS_FOR_PROJECT_AREA {
            get {
                return ResourceManager.GetString("FETCHING_STREAMS_FOR_PROJECT_AREA", resourceCulture);
            }
        }
        
        public static string FETCHING_WORKSPACES {
            get {
                return ResourceManager.GetString("FETCHING_WORKSPACES", resourceCulture);
            }
        }
        
        public static string FETCHING_WORKSPACES_ERROR {
            get {
                return ResourceManager.GetString("FETCHING_WORKSPACES_ERROR", resourceCulture);
            }
        }
        
        public static string FETCHING_WORKSPACES_INFO {
            get {
                return ResourceManager.GetString("FETCHING_WORKSPACES_INFO", resourceCulture);
            }
        }
        
        public static string FETCHING_WORKSPACES_MESSAGE {
            get {
                return ResourceManager.GetString("FETCHING_WORKSPACES_MESSAGE", resourceCulture);
            }
        }
        
        public static string FETCHING_WORKSPACES_TITLE {
            get {
                return ResourceManager.GetString("FETCHING_WORKSPACES_TITLE", resourceCulture);
            }
        }
        
        public static string FILES_TITLE {
            get {
                return ResourceManager.GetString("FILES_TITLE", resourceCulture);
            }
        }
        
        public static string FILES_TO_SHARE_IN_JAZZ_SUMMARY {
            get {
                return ResourceManager.GetString("FILES_TO_SHARE_IN_JAZZ_SUMMARY", resourceCulture);
            }
        }
        
        public static string FILE_PROPERTIES {
            get {
                return ResourceManager.GetString("FILE_PROPERTIES", resourceCulture);
            }
        }
        
        public static string FILE_PROPERTY_TO_BE_SET {
            get {
                return ResourceManager.GetString("FILE_PROPERTY_TO_BE_SET", resourceCulture);
            }
        }
        
        public static string FOLDERS_TITLE {
            get {
                return ResourceManager.GetString("FOLDERS_TITLE", resourceCulture);
            }
        }
        
        public static string FOLDER_TO_SHARE_IN_JAZZ_SUMMARY {
            get {
                return ResourceManager.GetString("FOLDER_TO_SHARE_IN_JAZZ_SUMMARY", resourceCulture);
            }
        }
        
        public static string FetchArtifactLabel {
            get {
                return ResourceManager.GetString("FetchArtifactLabel", resourceCulture);
            }
        }
        
        public static string FetchArtifacts {
            get {
                return ResourceManager.GetString("FetchArtifacts", resourceCulture);
            }
        }
        
        public static string FetchProjectArea {
            get {
                return ResourceManager.GetString("FetchProjectArea", resourceCulture);
            }
        }
        
        public static string FetchingBaselines {
            get {
                return ResourceManager.GetString("FetchingBaselines", resourceCulture);
            }
        }
        
        public static string FetchingBaselinesTitle {
            get {
                return ResourceManager.GetString("FetchingBaselinesTitle", resourceCulture);
            }
        }
        
        public static string FetchingComponents {
            get {
                return ResourceManager.GetString("FetchingComponents", resourceCulture);
            }
        }
        
        public static string FetchingFiles {
            get {
                return ResourceManager.GetString("FetchingFiles", resourceCulture);
            }
        }
        
        public static string FetchingLockTarget {
            get {
                return ResourceManager.GetString("FetchingLockTarget", resourceCulture);
            }
        }
        
        public static string FetchingOslcProviders {
            get {
                return ResourceManager.GetString("FetchingOslcProviders", resourceCulture);
            }
        }
        
        public static string FetchingRemoteInfo {
            get {
                return ResourceManager.GetString("FetchingRemoteInfo", resourceCulture);
            }
        }
        
        public static string FetchingResourcesProperties {
            get {
                return ResourceManager.GetString("FetchingResourcesProperties", resourceCulture);
            }
        }
        
        public static string FetchingSnapshots {
            get {
                return ResourceManager.GetString("FetchingSnapshots", resourceCulture);
            }
        }
        
        public static string FetchingSnapshotsTitle {
            get {
                return ResourceManager.GetString("FetchingSnapshotsTitle", resourceCulture);
            }
        }
        
        public static string Fetching_Suspended_Changesets_Message {
            get {
                return ResourceManager.GetString("Fetching_Suspended_Changesets_Message", resourceCulture);
            }
        }
        
        public static string FileTitle {
            get {
                return ResourceManager.GetString("FileTitle", resourceCulture);
            }
        }
        
        public static string FlowDirection_INCOMING {
            get {
                return ResourceManager.GetString("FlowDirection_INCOMING", resourceCulture);
            }
        }
        
        public static string FlowDirection_OUTGOING {
            get {
                return ResourceManager.GetString("FlowDirection_OUTGOING", resourceCulture);
            }
        }
        
        public static string ForceUnlockMessage {
            get {
                return ResourceManager.GetString("ForceUnlockMessage", resourceCulture);
            }
        }
        
        public static string ForceUnlock_TITLE {
            get {
                return ResourceManager.GetString("ForceUnlock_TITLE", resourceCulture);
            }
        }
        
        public static string GETTING_BASELINE_PROPERTIES {
            get {
                return ResourceManager.GetString("GETTING_BASELINE_PROPERTIES", resourceCulture);
            }
        }
        
        public static string GETTING_RESOURCE_PROPERTIES {
            get {
                return ResourceManager.GetString("GETTING_RESOURCE_PROPERTIES", resourceCulture);
            }
        }
        
        public static string GETTING_RESOURCE_PROPERTIES_LIST {
            get {
                return ResourceManager.GetString("GETTING_RESOURCE_PROPERTIES_LIST", resourceCulture);
            }
        }
        
        public static string GETTING_WORKSPACE_SUBFOLDER {
            get {
                return ResourceManager.GetString("GETTING_WORKSPACE_SUBFOLDER", resourceCulture);
            }
        }
        
        public static string GLOBAL_SCOPE {
            get {
                return ResourceManager.GetString("GLOBAL_SCOPE", resourceCulture);
            }
        }
        
        public static string GRAPHICAL_BASELINE_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("GRAPHICAL_BASELINE_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string GRAPHICAL_BASELINE_MENU {
            get {
                return ResourceManager.GetString("GRAPHICAL_BASELINE_MENU", resourceCulture);
            }
        }
        
        public static string GeneralFailedMessage {
            get {
                return ResourceManager.GetString("GeneralFailedMessage", resourceCulture);
            }
        }
        
        public static string GenericErrorLoadAs {
            get {
                return ResourceManager.GetString("GenericErrorLoadAs", resourceCulture);
            }
        }
        
        public static string GenericErrorOpeningFile {
            get {
                return ResourceManager.GetString("GenericErrorOpeningFile", resourceCulture);
            }
        }
        
        public static string GenericErrorSearchingStreams {
            get {
                return ResourceManager.GetString("GenericErrorSearchingStreams", resourceCulture);
            }
        }
        
        public static string GetFlowTargets {
            get {
                return ResourceManager.GetString("GetFlowTargets", resourceCulture);
            }
        }
        
        public static string GettingLockInformation {
            get {
                return ResourceManager.GetString("GettingLockInformation", resourceCulture);
            }
        }
        
        public static string GettingResourcePath {
            get {
                return ResourceManager.GetString("GettingResourcePath", resourceCulture);
            }
        }
        
        public static string GettingResourceProperties {
            get {
                return ResourceManager.GetString("GettingResourceProperties", resourceCulture);
            }
        }
        
        public static string GlobalContextConfiguration_Error {
            get {
                return ResourceManager.GetString("GlobalContextConfiguration_Error", resourceCulture);
            }
        }
        
        public static string IGNORE {
            get {
                return ResourceManager.GetString("IGNORE", resourceCulture);
            }
        }
        
        public static string IGNORE_AND_REMOVE {
            get {
                return ResourceManager.GetString("IGNORE_AND_REMOVE", resourceCulture);
            }
        }
        
        public static string IGNORE_AND_REMOVE_MESSAGE {
            get {
                return ResourceManager.GetString("IGNORE_AND_REMOVE_MESSAGE", resourceCulture);
            }
        }
        
        public static string IGNORE_RULE {
            get {
                return ResourceManager.GetString("IGNORE_RULE", resourceCulture);
            }
        }
        
        public static string IGNORING_RESOURCES {
            get {
                return ResourceManager.GetString("IGNORING_RESOURCES", resourceCulture);
            }
        }
        
        public static string INVALID_AUTO_ARGUMENTS_TEXT {
            get {
                return ResourceManager.GetString("INVALID_AUTO_ARGUMENTS_TEXT", resourceCulture);
            }
        }
        
        public static string INVALID_RESOURCE_SELECTION {
            get {
                return ResourceManager.GetString("INVALID_RESOURCE_SELECTION", resourceCulture);
            }
        }
        
        public static string INVALID_SELECTION_MESSAGE {
            get {
                return ResourceManager.GetString("INVALID_SELECTION_MESSAGE", resourceCulture);
            }
        }
        
        public static string INVALID_THREE_WAY_ARGUMENTS_TEXT {
            get {
                return ResourceManager.GetString("INVALID_THREE_WAY_ARGUMENTS_TEXT", resourceCulture);
            }
        }
        
        public static string INVALID_TWO_WAY_LOCAL_ARGUMENTS_TEXT {
            get {
                return ResourceManager.GetString("INVALID_TWO_WAY_LOCAL_ARGUMENTS_TEXT", resourceCulture);
            }
        }
        
        public static string INVALID_TWO_WAY_REMOTE_ARGUMENTS_TEXT {
            get {
                return ResourceManager.GetString("INVALID_TWO_WAY_REMOTE_ARGUMENTS_TEXT", resourceCulture);
            }
        }
        
        public static string ITEM_ID_PROPERTY {
            get {
                return ResourceManager.GetString("ITEM_ID_PROPERTY", resourceCulture);
            }
        }
        
        public static string IgnoreFailed {
            get {
                return ResourceManager.GetString("IgnoreFailed", resourceCulture);
            }
        }
        
        public static string IgnoreProgress {
            get {
                return ResourceManager.GetString("IgnoreProgress", resourceCulture);
            }
        }
        
        public static string IgnoreTitle {
            get {
                return ResourceManager.GetString("IgnoreTitle", resourceCulture);
            }
        }
        
        public static string IgnoreWarningMessage {
            get {
                return ResourceManager.GetString("IgnoreWarningMessage", resourceCulture);
            }
        }
        
        public static string IgnoreWarningTitle {
            get {
                return ResourceManager.GetString("IgnoreWarningTitle", resourceCulture);
            }
        }
        
        public static string Ignore_Menu {
            get {
                return ResourceManager.GetString("Ignore_Menu", resourceCulture);
            }
        }
        
        public static string InaccessibleBaseline {
            get {
                return ResourceManager.GetString("InaccessibleBaseline", resourceCulture);
            }
        }
        
        public static string IncorrectSnapshotSelected {
            get {
                return ResourceManager.GetString("IncorrectSnapshotSelected", resourceCulture);
            }
        }
        
        public static string IncorrectStreamSelected {
            get {
                return ResourceManager.GetString("IncorrectStreamSelected", resourceCulture);
            }
        }
        
        public static string IncorrectWorkspacSelected {
            get {
                return ResourceManager.GetString("IncorrectWorkspacSelected", resourceCulture);
            }
        }
        
        public static string InvalidInput {
            get {
                return ResourceManager.GetString("InvalidInput", resourceCulture);
            }
        }
        
        public static string InvalidMimeTitle {
            get {
                return ResourceManager.GetString("InvalidMimeTitle", resourceCulture);
            }
        }
        
        public static string InvalidMimeTypeMessage {
            get {
                return ResourceManager.GetString("InvalidMimeTypeMessage", resourceCulture);
            }
        }
        
        public static string LINE_DELIMITER_PROGRESS {
            get {
                return ResourceManager.GetString("LINE_DELIMITER_PROGRESS", resourceCulture);
            }
        }
        
        public static string LINE_DELIMITER_PROPERTY {
            get {
                return ResourceManager.GetString("LINE_DELIMITER_PROPERTY", resourceCulture);
            }
        }
        
        public static string LOAD_FOLDER_LOCATION_TOOLTIP {
            get {
                return ResourceManager.GetString("LOAD_FOLDER_LOCATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string LOAD_REPOSITORY_FILE {
            get {
                return ResourceManager.GetString("LOAD_REPOSITORY_FILE", resourceCulture);
            }
        }
        
        public static string LOAD_REPOSITORY_FOLDER {
            get {
                return ResourceManager.GetString("LOAD_REPOSITORY_FOLDER", resourceCulture);
            }
        }
        
        public static string LOAD_WARNING_MESSAGE_WHEN_NESTED_SUBFOLDER_SELECTED {
            get {
                return ResourceManager.GetString("LOAD_WARNING_MESSAGE_WHEN_NESTED_SUBFOLDER_SELECTED", resourceCulture);
            }
        }
        
        public static string LOCAL_FULL_PATH_PROPERTY {
            get {
                return ResourceManager.GetString("LOCAL_FULL_PATH_PROPERTY", resourceCulture);
            }
        }
        
        public static string LOCAL_SCOPE {
            get {
                return ResourceManager.GetString("LOCAL_SCOPE", resourceCulture);
            }
        }
        
        public static string LOCKED_HOLD_LABEL {
            get {
                return ResourceManager.GetString("LOCKED_HOLD_LABEL", resourceCulture);
            }
        }
        
        public static string LOCKED_PROMPT_LABEL {
            get {
                return ResourceManager.GetString("LOCKED_PROMPT_LABEL", resourceCulture);
            }
        }
        
        public static string LOCKED_RELEASE_LABEL {
            get {
                return ResourceManager.GetString("LOCKED_RELEASE_LABEL", resourceCulture);
            }
        }
        
        public static string LOCKING_RESOURCES {
            get {
                return ResourceManager.GetString("LOCKING_RESOURCES", resourceCulture);
            }
        }
        
        public static string LOCK_TARGET_REQUIRED {
            get {
                return ResourceManager.GetString("LOCK_TARGET_REQUIRED", resourceCulture);
            }
        }
        
        public static string LOGGING_IN {
            get {
                return ResourceManager.GetString("LOGGING_IN", resourceCulture);
            }
        }
        
        public static string LOGIN_ERROR_TITLE {
            get {
                return ResourceManager.GetString("LOGIN_ERROR_TITLE", resourceCulture);
            }
        }
        
        public static string LoadAs {
            get {
                return ResourceManager.GetString("LoadAs", resourceCulture);
            }
        }
        
        public static string LoadFileAs {
            get {
                return ResourceManager.GetString("LoadFileAs", resourceCulture);
            }
        }
        
        public static string LoadFolderAs {
            get {
                return ResourceManager.GetString("LoadFolderAs", resourceCulture);
            }
        }
        
        public static string LoadRepositoryConflictPage_problem_dialog_title {
            get {
                return ResourceManager.GetString("LoadRepositoryConflictPage_problem_dialog_title", resourceCulture);
            }
        }
        
        public static string LoadRepositoryOverlapLoadPage_problem_dialog_description {
            get {
                return ResourceManager.GetString("LoadRepositoryOverlapLoadPage_problem_dialog_description", resourceCulture);
            }
        }
        
        public static string LoadRepositoryWorkspacePageFn2_error_no_folders_selected {
            get {
                return ResourceManager.GetString("LoadRepositoryWorkspacePageFn2_error_no_folders_selected", resourceCulture);
            }
        }
        
        public static string LoadRepositoryWorkspacePageFn2_operation_compute_folder_children {
            get {
                return ResourceManager.GetString("LoadRepositoryWorkspacePageFn2_operation_compute_folder_children", resourceCulture);
            }
        }
        
        public static string LoadRepositoryWorkspacePageFn2_operation_compute_root_folders {
            get {
                return ResourceManager.GetString("LoadRepositoryWorkspacePageFn2_operation_compute_root_folders", resourceCulture);
            }
        }
        
        public static string LoadRepositoryWorkspacePageFn2_operation_compute_workspace_children {
            get {
                return ResourceManager.GetString("LoadRepositoryWorkspacePageFn2_operation_compute_workspace_children", resourceCulture);
            }
        }
        
        public static string LoadValidator_error_overlapping_loads {
            get {
                return ResourceManager.GetString("LoadValidator_error_overlapping_loads", resourceCulture);
            }
        }
        
        public static string LoadValidator_progress_dialog_title {
            get {
                return ResourceManager.GetString("LoadValidator_progress_dialog_title", resourceCulture);
            }
        }
        
        public static string LoadWizardData_error_destination_not_defined {
            get {
                return ResourceManager.GetString("LoadWizardData_error_destination_not_defined", resourceCulture);
            }
        }
        
        public static string LoadWizardData_load_dialog_title {
            get {
                return ResourceManager.GetString("LoadWizardData_load_dialog_title", resourceCulture);
            }
        }
        
        public static string LoadWizardData_operation_loading_workspace {
            get {
                return ResourceManager.GetString("LoadWizardData_operation_loading_workspace", resourceCulture);
            }
        }
        
        public static string LoadWizardData_operation_tracking_stream {
            get {
                return ResourceManager.GetString("LoadWizardData_operation_tracking_stream", resourceCulture);
            }
        }
        
        public static string LoadWizardData_operation_tracking_workspace {
            get {
                return ResourceManager.GetString("LoadWizardData_operation_tracking_workspace", resourceCulture);
            }
        }
        
        public static string LoadWizardData_wizard_title {
            get {
                return ResourceManager.GetString("LoadWizardData_wizard_title", resourceCulture);
            }
        }
        
        public static string Load_Rule_File_Name_Empty {
            get {
                return ResourceManager.GetString("Load_Rule_File_Name_Empty", resourceCulture);
            }
        }
        
        public static string Load_Rule_File_Name_Message {
            get {
                return ResourceManager.GetString("Load_Rule_File_Name_Message", resourceCulture);
            }
        }
        
        public static string Load_Rule_File_Workspace_Detail {
            get {
                return ResourceManager.GetString("Load_Rule_File_Workspace_Detail", resourceCulture);
            }
        }
        
        public static string LoadingChildren {
            get {
                return ResourceManager.GetString("LoadingChildren", resourceCulture);
            }
        }
        
        public static string LocalFileNotFound {
            get {
                return ResourceManager.GetString("LocalFileNotFound", resourceCulture);
            }
        }
        
        public static string LockInfoContributorName_User {
            get {
                return ResourceManager.GetString("LockInfoContributorName_User", resourceCulture);
            }
        }
        
        public static string LockResourcesFailed {
            get {
                return ResourceManager.GetString("LockResourcesFailed", resourceCulture);
            }
        }
        
        public static string LockResourcesTitle {
            get {
                return ResourceManager.GetString("LockResourcesTitle", resourceCulture);
            }
        }
        
        public static string LockTargetNotStream {
            get {
                return ResourceManager.GetString("LockTargetNotStream", resourceCulture);
            }
        }
        
        public static string LockUnlockAction_IncomingChanges_Message {
            get {
                return ResourceManager.GetString("LockUnlockAction_IncomingChanges_Message", resourceCulture);
            }
        }
        
        public static string LockUnlockAction_IncomingChanges_Title {
            get {
                return ResourceManager.GetString("LockUnlockAction_IncomingChanges_Title", resourceCulture);
            }
        }
        
        public static string LocksHeldDialog_AcquireLockMessage {
            get {
                return ResourceManager.GetString("LocksHeldDialog_AcquireLockMessage", resourceCulture);
            }
        }
        
        public static string LocksHeldDialog_LocksWereHeldMessage {
            get {
                return ResourceManager.GetString("LocksHeldDialog_LocksWereHeldMessage", resourceCulture);
            }
        }
        
        public static string LocksHeldDialog_ReleaseLockMessage {
            get {
                return ResourceManager.GetString("LocksHeldDialog_ReleaseLockMessage", resourceCulture);
            }
        }
        
        public static string LocksToAcquireLabel {
            get {
                return ResourceManager.GetString("LocksToAcquireLabel", resourceCulture);
            }
        }
        
        public static string LocksToReleaseLabel {
            get {
                return ResourceManager.GetString("LocksToReleaseLabel", resourceCulture);
            }
        }
        
        public static string LocksWereHeldLabel {
            get {
                return ResourceManager.GetString("LocksWereHeldLabel", resourceCulture);
            }
        }
        
        public static string LocksWereHeld_Decorator {
            get {
                return ResourceManager.GetString("LocksWereHeld_Decorator", resourceCulture);
            }
        }
        
        public static string Locks_Undo {
            get {
                return ResourceManager.GetString("Locks_Undo", resourceCulture);
            }
        }
        
        public static string MERGE_ERROR_TEXT {
            get {
                return ResourceManager.GetString("MERGE_ERROR_TEXT", resourceCulture);
            }
        }
        
        public static string MIGRATE_LATER {
            get {
                return ResourceManager.GetString("MIGRATE_LATER", resourceCulture);
            }
        }
        
        public static string MIGRATE_MESSAGE_PART1 {
            get {
                return ResourceManager.GetString("MIGRATE_MESSAGE_PART1", resourceCulture);
            }
        }
        
        public static string MIGRATE_NOW {
            get {
                return ResourceManager.GetString("MIGRATE_NOW", resourceCulture);
            }
        }
        
        public static string MIGRATION_REQUIRED_TITLE {
            get {
                return ResourceManager.GetString("MIGRATION_REQUIRED_TITLE", resourceCulture);
            }
        }
        
        public static string MIME_TYPE_PROGRESS {
            get {
                return ResourceManager.GetString("MIME_TYPE_PROGRESS", resourceCulture);
            }
        }
        
        public static string MIME_TYPE_PROPERTY {
            get {
                return ResourceManager.GetString("MIME_TYPE_PROPERTY", resourceCulture);
            }
        }
        
        public static string MODIFIED_ON_PROPERTY {
            get {
                return ResourceManager.GetString("MODIFIED_ON_PROPERTY", resourceCulture);
            }
        }
        
        public static string MOVE_TO_CONTAINER {
            get {
                return ResourceManager.GetString("MOVE_TO_CONTAINER", resourceCulture);
            }
        }
        
        public static string MY_SOURCE_CONTROL_AND_REPO {
            get {
                return ResourceManager.GetString("MY_SOURCE_CONTROL_AND_REPO", resourceCulture);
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
        
        public static string Merge {
            get {
                return ResourceManager.GetString("Merge", resourceCulture);
            }
        }
        
        public static string My_Components {
            get {
                return ResourceManager.GetString("My_Components", resourceCulture);
            }
        }
        
        public static string My_Repository_Workspaces {
            get {
                return ResourceManager.GetString("My_Repository_Workspaces", resourceCulture);
            }
        }
        
        public static string My_Source_Control_Queries_Folder {
            get {
                return ResourceManager.GetString("My_Source_Control_Queries_Folder", resourceCulture);
            }
        }
        
        public static string My_Source_Control_Title {
            get {
                return ResourceManager.GetString("My_Source_Control_Title", resourceCulture);
            }
        }
        
        public static string My_Suspended_Change_Sets_Folder {
            get {
                return ResourceManager.GetString("My_Suspended_Change_Sets_Folder", resourceCulture);
            }
        }
        
        public static string NAME_PROPERTY {
            get {
                return ResourceManager.GetString("NAME_PROPERTY", resourceCulture);
            }
        }
        
        public static string NEWCOMPONENTNAME_DIALOG_MESSAGE {
            get {
                return ResourceManager.GetString("NEWCOMPONENTNAME_DIALOG_MESSAGE", resourceCulture);
            }
        }
        
        public static string NEWCOMPONENTNAME_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("NEWCOMPONENTNAME_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("NEW_BASELINE_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("NEW_BASELINE_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_FAILED_TITLE {
            get {
                return ResourceManager.GetString("NEW_BASELINE_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_MESSAGE {
            get {
                return ResourceManager.GetString("NEW_BASELINE_MESSAGE", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_NAME {
            get {
                return ResourceManager.GetString("NEW_BASELINE_NAME", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_WARNING_CONFLICT {
            get {
                return ResourceManager.GetString("NEW_BASELINE_WARNING_CONFLICT", resourceCulture);
            }
        }
        
        public static string NEW_BASELINE_WARNING_INCOMING {
            get {
                return ResourceManager.GetString("NEW_BASELINE_WARNING_INCOMING", resourceCulture);
            }
        }
        
        public static string NEW_COMPONENT_INPUT {
            get {
                return ResourceManager.GetString("NEW_COMPONENT_INPUT", resourceCulture);
            }
        }
        
        public static string NEW_DROPDOWN {
            get {
                return ResourceManager.GetString("NEW_DROPDOWN", resourceCulture);
            }
        }
        
        public static string NEW_FOLDER_INPUT {
            get {
                return ResourceManager.GetString("NEW_FOLDER_INPUT", resourceCulture);
            }
        }
        
        public static string NEW_FOLDER_NAME_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("NEW_FOLDER_NAME_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string NEW_STREAM_FROM_WORKSPACE_COMPONENTS_AVAILABLE {
            get {
                return ResourceManager.GetString("NEW_STREAM_FROM_WORKSPACE_COMPONENTS_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NOT_IMPLEMENTED {
            get {
                return ResourceManager.GetString("NOT_IMPLEMENTED", resourceCulture);
            }
        }
        
        public static string NOT_OUT_OF_SYNC {
            get {
                return ResourceManager.GetString("NOT_OUT_OF_SYNC", resourceCulture);
            }
        }
        
        public static string NOT_OUT_OF_SYNC_TITLE {
            get {
                return ResourceManager.GetString("NOT_OUT_OF_SYNC_TITLE", resourceCulture);
            }
        }
        
        public static string NO_ACCESS_GROUP_SELECTED {
            get {
                return ResourceManager.GetString("NO_ACCESS_GROUP_SELECTED", resourceCulture);
            }
        }
        
        public static string NO_COMPONENT_FOR_REPLACE_IN_SNAPSHOT {
            get {
                return ResourceManager.GetString("NO_COMPONENT_FOR_REPLACE_IN_SNAPSHOT", resourceCulture);
            }
        }
        
        public static string NO_COMPONENT_FOR_REPLACE_IN_STREAM_WORKSPACE {
            get {
                return ResourceManager.GetString("NO_COMPONENT_FOR_REPLACE_IN_STREAM_WORKSPACE", resourceCulture);
            }
        }
        
        public static string NO_CONNECTED_PROJECT_AREAS {
            get {
                return ResourceManager.GetString("NO_CONNECTED_PROJECT_AREAS", resourceCulture);
            }
        }
        
        public static string NO_REMOTE_FILE {
            get {
                return ResourceManager.GetString("NO_REMOTE_FILE", resourceCulture);
            }
        }
        
        public static string NO_SHARING_INFO_MESSAGE {
            get {
                return ResourceManager.GetString("NO_SHARING_INFO_MESSAGE", resourceCulture);
            }
        }
        
        public static string NO_SHARING_INFO_MESSAGE_VS {
            get {
                return ResourceManager.GetString("NO_SHARING_INFO_MESSAGE_VS", resourceCulture);
            }
        }
        
        public static string NO_SHARING_INFO_TITLE {
            get {
                return ResourceManager.GetString("NO_SHARING_INFO_TITLE", resourceCulture);
            }
        }
        
        public static string NO_STATE {
            get {
                return ResourceManager.GetString("NO_STATE", resourceCulture);
            }
        }
        
        public static string NO_STREAMS {
            get {
                return ResourceManager.GetString("NO_STREAMS", resourceCulture);
            }
        }
        
        public static string NameOwner {
            get {
                return ResourceManager.GetString("NameOwner", resourceCulture);
            }
        }
        
        public static string NewBaselineWarningCheckIn {
            get {
                return ResourceManager.GetString("NewBaselineWarningCheckIn", resourceCulture);
            }
        }
        
        public static string NewRepository {
            get {
                return ResourceManager.GetString("NewRepository", resourceCulture);
            }
        }
        
        public static string NoContext {
            get {
                return ResourceManager.GetString("NoContext", resourceCulture);
            }
        }
        
        public static string NoFiles {
            get {
                return ResourceManager.GetString("NoFiles", resourceCulture);
            }
        }
        
        public static string NoOlscProviderFound {
            get {
                return ResourceManager.GetString("NoOlscProviderFound", resourceCulture);
            }
        }
        
        public static string No_Connected_Repositories {
            get {
                return ResourceManager.GetString("No_Connected_Repositories", resourceCulture);
            }
        }
        
        public static string No_Connected_Repositories_Title {
            get {
                return ResourceManager.GetString("No_Connected_Repositories_Title", resourceCulture);
            }
        }
        
        public static string OFFLINE_WORKSPACE_GROUP_TAG {
            get {
                return ResourceManager.GetString("OFFLINE_WORKSPACE_GROUP_TAG", resourceCulture);
            }
        }
        
        public static string ORPHANED_SNAPSHOTS_MESSAGE {
            get {
                return ResourceManager.GetString("ORPHANED_SNAPSHOTS_MESSAGE", resourceCulture);
            }
        }
        
        public static string ORPHANED_SNAPSHOTS_USE_FOR_ALL {
            get {
                return ResourceManager.GetString("ORPHANED_SNAPSHOTS_USE_FOR_ALL", resourceCulture);
            }
        }
        
        public static string ORPHANED_SNAPSHOTS_TITLE {
            get {
                return ResourceManager.GetString("ORPHANED_SNAPSHOTS_TITLE", resourceCulture);
            }
        }
        
        public static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }
        
        public static string OpenHistoryGraphUrlTitle {
            get {
                return ResourceManager.GetString("OpenHistoryGraphUrlTitle", resourceCulture);
            }
        }
        
        public static string OpenLocalFile {
            get {
                return ResourceManager.GetString("OpenLocalFile", resourceCulture);
            }
        }
        
        public static string OpenOrRemoveRelatedArtifactsLinkedToFileDialog_RemoveButtonText {
            get {
                return ResourceManager.GetString("OpenOrRemoveRelatedArtifactsLinkedToFileDialog_RemoveButtonText", resourceCulture);
            }
        }
        
        public static string OpenOrRemoveRelatedArtifactsLinkedToFileDialog_SelectGC {
            get {
                return ResourceManager.GetString("OpenOrRemoveRelatedArtifactsLinkedToFileDialog_SelectGC", resourceCulture);
            }
        }
        
        public static string OpenRemoteFile {
            get {
                return ResourceManager.GetString("OpenRemoteFile", resourceCulture);
            }
        }
        
        public static string OpeningFile {
            get {
                return ResourceManager.GetString("OpeningFile", resourceCulture);
            }
        }
        
        public static string OpeningForMerge {
            get {
                return ResourceManager.GetString("OpeningForMerge", resourceCulture);
            }
        }
        
        public static string OpeningLocalFile {
            get {
                return ResourceManager.GetString("OpeningLocalFile", resourceCulture);
            }
        }
        
        public static string OpeningRemoteFile {
            get {
                return ResourceManager.GetString("OpeningRemoteFile", resourceCulture);
            }
        }
        
        public static string Operation_LockingResources {
            get {
                return ResourceManager.GetString("Operation_LockingResources", resourceCulture);
            }
        }
        
        public static string Operation_UnlockingResources {
            get {
                return ResourceManager.GetString("Operation_UnlockingResources", resourceCulture);
            }
        }
        
        public static string Operation_disconnecting_sandbox {
            get {
                return ResourceManager.GetString("Operation_disconnecting_sandbox", resourceCulture);
            }
        }
        
        public static string OsclFileDisplayText {
            get {
                return ResourceManager.GetString("OsclFileDisplayText", resourceCulture);
            }
        }
        
        public static string OslcRequestTitle {
            get {
                return ResourceManager.GetString("OslcRequestTitle", resourceCulture);
            }
        }
        
        public static string OslcRequirementDisplayText {
            get {
                return ResourceManager.GetString("OslcRequirementDisplayText", resourceCulture);
            }
        }
        
        public static string OslcTestCaseResultDisplayText {
            get {
                return ResourceManager.GetString("OslcTestCaseResultDisplayText", resourceCulture);
            }
        }
        
        public static string OslcTestScriptDisplayText {
            get {
                return ResourceManager.GetString("OslcTestScriptDisplayText", resourceCulture);
            }
        }
        
        public static string OslcTestSuiteResultDisplayText {
            get {
                return ResourceManager.GetString("OslcTestSuiteResultDisplayText", resourceCulture);
            }
        }
        
        public static string OtherTeamProjectArea {
            get {
                return ResourceManager.GetString("OtherTeamProjectArea", resourceCulture);
            }
        }
        
        public static string OtherUser {
            get {
                return ResourceManager.GetString("OtherUser", resourceCulture);
            }
        }
        
        public static string PLEASE_ENTER_COMPONENT_NAME {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_COMPONENT_NAME", resourceCulture);
            }
        }
        
        public static string PLEASE_ENTER_FOLDER_NAME {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_FOLDER_NAME", resourceCulture);
            }
        }
        
        public static string PROGRESS_CREATING_WORKSPACE {
            get {
                return ResourceManager.GetString("PROGRESS_CREATING_WORKSPACE", resourceCulture);
            }
        }
        
        public static string PROGRESS_INFORMATION {
            get {
                return ResourceManager.GetString("PROGRESS_INFORMATION", resourceCulture);
            }
        }
        
        public static string PROGRESS_WORKSPACE_ROLLBACK {
            get {
                return ResourceManager.GetString("PROGRESS_WORKSPACE_ROLLBACK", resourceCulture);
            }
        }
        
        public static string PROJECT_AREA_AND_NAME {
            get {
                return ResourceManager.GetString("PROJECT_AREA_AND_NAME", resourceCulture);
            }
        }
        
        public static string PROPERTIES_COLLECTION {
            get {
                return ResourceManager.GetString("PROPERTIES_COLLECTION", resourceCulture);
            }
        }
        
        public static string PROPERTIES_PROGRESS {
            get {
                return ResourceManager.GetString("PROPERTIES_PROGRESS", resourceCulture);
            }
        }
        
        public static string PROPERTIES_WITH_NAME {
            get {
                return ResourceManager.GetString("PROPERTIES_WITH_NAME", resourceCulture);
            }
        }
        
        public static string PROPERTY_NAME {
            get {
                return ResourceManager.GetString("PROPERTY_NAME", resourceCulture);
            }
        }
        
        public static string PROPERTY_VALUE {
            get {
                return ResourceManager.GetString("PROPERTY_VALUE", resourceCulture);
            }
        }
        
        public static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        
        public static string PendingMsg {
            get {
                return ResourceManager.GetString("PendingMsg", resourceCulture);
            }
        }
        
        public static string PopulateWorkspaceFromStream {
            get {
                return ResourceManager.GetString("PopulateWorkspaceFromStream", resourceCulture);
            }
        }
        
        public static string PortAction_OpenGapEditor {
            get {
                return ResourceManager.GetString("PortAction_OpenGapEditor", resourceCulture);
            }
        }
        
        public static string PortErrorMessage_UnableToOpenEditor {
            get {
                return ResourceManager.GetString("PortErrorMessage_UnableToOpenEditor", resourceCulture);
            }
        }
        
        public static string ProblemCancellingSearch {
            get {
                return ResourceManager.GetString("ProblemCancellingSearch", resourceCulture);
            }
        }
        
        public static string ProblemFetchingBaselineHierarchy {
            get {
                return ResourceManager.GetString("ProblemFetchingBaselineHierarchy", resourceCulture);
            }
        }
        
        public static string ProblemFetchingBaselines {
            get {
                return ResourceManager.GetString("ProblemFetchingBaselines", resourceCulture);
            }
        }
        
        public static string ProblemFetchingChildren {
            get {
                return ResourceManager.GetString("ProblemFetchingChildren", resourceCulture);
            }
        }
        
        public static string ProblemFetchingComponents {
            get {
                return ResourceManager.GetString("ProblemFetchingComponents", resourceCulture);
            }
        }
        
        public static string ProblemFetchingSnapshots {
            get {
                return ResourceManager.GetString("ProblemFetchingSnapshots", resourceCulture);
            }
        }
        
        public static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        public static string Query_Has_More_Results_Info {
            get {
                return ResourceManager.GetString("Query_Has_More_Results_Info", resourceCulture);
            }
        }
        
        public static string READ_PERMISSION_PROPERTY {
            get {
                return ResourceManager.GetString("READ_PERMISSION_PROPERTY", resourceCulture);
            }
        }
        
        public static string REBUILD_MESSAGE_PART1 {
            get {
                return ResourceManager.GetString("REBUILD_MESSAGE_PART1", resourceCulture);
            }
        }
        
        public static string REBUILD_MESSAGE_PART2 {
            get {
                return ResourceManager.GetString("REBUILD_MESSAGE_PART2", resourceCulture);
            }
        }
        
        public static string REFRESHING_LOCAL_CHANGES {
            get {
                return ResourceManager.GetString("REFRESHING_LOCAL_CHANGES", resourceCulture);
            }
        }
        
        public static string REFRESHING_STREAMS {
            get {
                return ResourceManager.GetString("REFRESHING_STREAMS", resourceCulture);
            }
        }
        
        public static string REFRESHING_WORKSPACES {
            get {
                return ResourceManager.GetString("REFRESHING_WORKSPACES", resourceCulture);
            }
        }
        
        public static string REFRESH_ERROR {
            get {
                return ResourceManager.GetString("REFRESH_ERROR", resourceCulture);
            }
        }
        
        public static string REFRESH_PROPERTIES {
            get {
                return ResourceManager.GetString("REFRESH_PROPERTIES", resourceCulture);
            }
        }
        
        public static string REFRESH_REMOTE_CHANGES {
            get {
                return ResourceManager.GetString("REFRESH_REMOTE_CHANGES", resourceCulture);
            }
        }
        
        public static string REFRESH_REMOTE_CHANGES_ERROR {
            get {
                return ResourceManager.GetString("REFRESH_REMOTE_CHANGES_ERROR", resourceCulture);
            }
        }
        
        public static string REFRESH_REMOTE_CHANGES_INPROG {
            get {
                return ResourceManager.GetString("REFRESH_REMOTE_CHANGES_INPROG", resourceCulture);
            }
        }
        
        public static string REFRESH_SANDBOX {
            get {
                return ResourceManager.GetString("REFRESH_SANDBOX", resourceCulture);
            }
        }
        
        public static string REFRESH_WORKAREA {
            get {
                return ResourceManager.GetString("REFRESH_WORKAREA", resourceCulture);
            }
        }
        
        public static string RELOAD_OUTOFSYNC_RESOURCES {
            get {
                return ResourceManager.GetString("RELOAD_OUTOFSYNC_RESOURCES", resourceCulture);
            }
        }
        
        public static string REMOVE_AS_SUBCOMPONENT_ACTION {
            get {
                return ResourceManager.GetString("REMOVE_AS_SUBCOMPONENT_ACTION", resourceCulture);
            }
        }
        
        public static string REMOVE_COMPONENT_FAILED_MESSSAGE {
            get {
                return ResourceManager.GetString("REMOVE_COMPONENT_FAILED_MESSSAGE", resourceCulture);
            }
        }
        
        public static string REMOVE_COMPONENT_FAILED_TITLE {
            get {
                return ResourceManager.GetString("REMOVE_COMPONENT_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string REMOVE_COMPONENT_TITLE {
            get {
                return ResourceManager.GetString("REMOVE_COMPONENT_TITLE", resourceCulture);
            }
        }
        
        public static string REMOVE_TITLE {
            get {
                return ResourceManager.GetString("REMOVE_TITLE", resourceCulture);
            }
        }
        
        public static string REMOVING_LOCKS {
            get {
                return ResourceManager.GetString("REMOVING_LOCKS", resourceCulture);
            }
        }
        
        public static string REMOVING_RULES {
            get {
                return ResourceManager.GetString("REMOVING_RULES", resourceCulture);
            }
        }
        
        public static string RENAME {
            get {
                return ResourceManager.GetString("RENAME", resourceCulture);
            }
        }
        
        public static string RENAME_COMPONENT_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("RENAME_COMPONENT_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string RENAME_COMPONENT_MESSAGE {
            get {
                return ResourceManager.GetString("RENAME_COMPONENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string RENAME_STREAM_MESSAGE {
            get {
                return ResourceManager.GetString("RENAME_STREAM_MESSAGE", resourceCulture);
            }
        }
        
        public static string RENAME_TITLE {
            get {
                return ResourceManager.GetString("RENAME_TITLE", resourceCulture);
            }
        }
        
        public static string RENAME_WORKSPACE_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("RENAME_WORKSPACE_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string RENAME_WORKSPACE_MESSAGE {
            get {
                return ResourceManager.GetString("RENAME_WORKSPACE_MESSAGE", resourceCulture);
            }
        }
        
        public static string REPAIRING_METADATA {
            get {
                return ResourceManager.GetString("REPAIRING_METADATA", resourceCulture);
            }
        }
        
        public static string REPAIR_ERROR {
            get {
                return ResourceManager.GetString("REPAIR_ERROR", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_CANCEL {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_CANCEL", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_CANCEL_MessageId {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_CANCEL_MessageId", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_CANCEL_UserAction {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_CANCEL_UserAction", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_CANCEL_UserExplanation {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_CANCEL_UserExplanation", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_ERROR {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_ERROR", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_ERROR_MessageId {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_ERROR_MessageId", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_ERROR_UserAction {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_ERROR_UserAction", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_LOGIN_ERROR_UserExplanation {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_LOGIN_ERROR_UserExplanation", resourceCulture);
            }
        }
        
        public static string REPAIR_FAILED_TITLE {
            get {
                return ResourceManager.GetString("REPAIR_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string REPAIR_LATER {
            get {
                return ResourceManager.GetString("REPAIR_LATER", resourceCulture);
            }
        }
        
        public static string REPAIR_NOW {
            get {
                return ResourceManager.GetString("REPAIR_NOW", resourceCulture);
            }
        }
        
        public static string REPOSITORY_URI_PROPERTY {
            get {
                return ResourceManager.GetString("REPOSITORY_URI_PROPERTY", resourceCulture);
            }
        }
        
        public static string REPOSITORY_WORKSPACE_PROPERTY {
            get {
                return ResourceManager.GetString("REPOSITORY_WORKSPACE_PROPERTY", resourceCulture);
            }
        }
        
        public static string REPO_VIEW_ACCESS_GROUP_AND_NAME {
            get {
                return ResourceManager.GetString("REPO_VIEW_ACCESS_GROUP_AND_NAME", resourceCulture);
            }
        }
        
        public static string REPO_VIEW_CONTRIBUTOR_AND_NAME {
            get {
                return ResourceManager.GetString("REPO_VIEW_CONTRIBUTOR_AND_NAME", resourceCulture);
            }
        }
        
        public static string REPO_VIEW_PROJECT_AREA_AND_NAME {
            get {
                return ResourceManager.GetString("REPO_VIEW_PROJECT_AREA_AND_NAME", resourceCulture);
            }
        }
        
        public static string RESUME_LOCKED_HEADER {
            get {
                return ResourceManager.GetString("RESUME_LOCKED_HEADER", resourceCulture);
            }
        }
        
        public static string RESUME_LOCKED_HOLD_TOOLTIP {
            get {
                return ResourceManager.GetString("RESUME_LOCKED_HOLD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string RESUME_LOCKED_LABEL {
            get {
                return ResourceManager.GetString("RESUME_LOCKED_LABEL", resourceCulture);
            }
        }
        
        public static string RESUME_LOCKED_PROMPT_TOOLTIP {
            get {
                return ResourceManager.GetString("RESUME_LOCKED_PROMPT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string RESUME_LOCKED_RELEASE_TOOLTIP {
            get {
                return ResourceManager.GetString("RESUME_LOCKED_RELEASE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string RESUME_LOCKED_TOOLTIP {
            get {
                return ResourceManager.GetString("RESUME_LOCKED_TOOLTIP", resourceCulture);
            }
        }
        
        public static string Reasons {
            get {
                return ResourceManager.GetString("Reasons", resourceCulture);
            }
        }
        
        public static string RemoveAsSubcomponent_ConfirmationForMissingSubcomponent {
            get {
                return ResourceManager.GetString("RemoveAsSubcomponent_ConfirmationForMissingSubcomponent", resourceCulture);
            }
        }
        
        public static string RemoveAsSubcomponent_ConfirmationMessage {
            get {
                return ResourceManager.GetString("RemoveAsSubcomponent_ConfirmationMessage", resourceCulture);
            }
        }
        
        public static string RemoveAsSubcomponent_DialogTitle {
            get {
                return ResourceManager.GetString("RemoveAsSubcomponent_DialogTitle", resourceCulture);
            }
        }
        
        public static string RemoveAsSubcomponent_FailedMessage {
            get {
                return ResourceManager.GetString("RemoveAsSubcomponent_FailedMessage", resourceCulture);
            }
        }
        
        public static string RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage1 {
            get {
                return ResourceManager.GetString("RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage1", resourceCulture);
            }
        }
        
        public static string RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage2 {
            get {
                return ResourceManager.GetString("RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage2", resourceCulture);
            }
        }
        
        public static string RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage3 {
            get {
                return ResourceManager.GetString("RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage3", resourceCulture);
            }
        }
        
        public static string RemoveFromIgnore_Menu {
            get {
                return ResourceManager.GetString("RemoveFromIgnore_Menu", resourceCulture);
            }
        }
        
        public static string RemoveOslcLinks {
            get {
                return ResourceManager.GetString("RemoveOslcLinks", resourceCulture);
            }
        }
        
        public static string RemoveOslcLinksError {
            get {
                return ResourceManager.GetString("RemoveOslcLinksError", resourceCulture);
            }
        }
        
        public static string RemoveOslcLinksProgress {
            get {
                return ResourceManager.GetString("RemoveOslcLinksProgress", resourceCulture);
            }
        }
        
        public static string RemoveRelatedArtifactsLinkedToFilePanelDescription {
            get {
                return ResourceManager.GetString("RemoveRelatedArtifactsLinkedToFilePanelDescription", resourceCulture);
            }
        }
        
        public static string RemoveRelatedArtifactsLinkedToFileTitle {
            get {
                return ResourceManager.GetString("RemoveRelatedArtifactsLinkedToFileTitle", resourceCulture);
            }
        }
        
        public static string Remove_From_Container_Confirm_Message {
            get {
                return ResourceManager.GetString("Remove_From_Container_Confirm_Message", resourceCulture);
            }
        }
        
        public static string Remove_From_Container_Confirm_Title {
            get {
                return ResourceManager.GetString("Remove_From_Container_Confirm_Title", resourceCulture);
            }
        }
        
        public static string Remove_From_Container_Error_Message {
            get {
                return ResourceManager.GetString("Remove_From_Container_Error_Message", resourceCulture);
            }
        }
        
        public static string Remove_From_Container_Error_Title {
            get {
                return ResourceManager.GetString("Remove_From_Container_Error_Title", resourceCulture);
            }
        }
        
        public static string ReplaceBaselineHierarchyMessage {
            get {
                return ResourceManager.GetString("ReplaceBaselineHierarchyMessage", resourceCulture);
            }
        }
        
        public static string ReplaceComponentHierarchyMessage {
            get {
                return ResourceManager.GetString("ReplaceComponentHierarchyMessage", resourceCulture);
            }
        }
        
        public static string RepositoryMatchesSeparator {
            get {
                return ResourceManager.GetString("RepositoryMatchesSeparator", resourceCulture);
            }
        }
        
        public static string ResourceLockedDecorator {
            get {
                return ResourceManager.GetString("ResourceLockedDecorator", resourceCulture);
            }
        }
        
        public static string ResourceNotSharedErrorMessage {
            get {
                return ResourceManager.GetString("ResourceNotSharedErrorMessage", resourceCulture);
            }
        }
        
        public static string SAFELY_DELETE_STREAM_MESSAGE {
            get {
                return ResourceManager.GetString("SAFELY_DELETE_STREAM_MESSAGE", resourceCulture);
            }
        }
        
        public static string SAFELY_DELETE_STREAM_TITLE {
            get {
                return ResourceManager.GetString("SAFELY_DELETE_STREAM_TITLE", resourceCulture);
            }
        }
        
        public static string SANDBOX {
            get {
                return ResourceManager.GetString("SANDBOX", resourceCulture);
            }
        }
        
        public static string SANDBOX_PROPERTY {
            get {
                return ResourceManager.GetString("SANDBOX_PROPERTY", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_Locate_Changeset {
            get {
                return ResourceManager.GetString("SCMUIConstants_Locate_Changeset", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_add_component_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_add_component_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_add_to_folder_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_add_to_folder_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_change_acess_control_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_change_acess_control_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_change_component_acess_control_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_change_component_acess_control_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_change_component_new_baseline_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_change_component_new_baseline_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_change_component_owner_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_change_component_owner_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_create_repo_rule_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_create_repo_rule_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_delete_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_delete_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_duplicate_stream_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_duplicate_stream_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_duplicate_workspace_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_duplicate_workspace_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_edit_query_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_edit_query_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_graphical_baseline_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_graphical_baseline_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_lock_hierarchy_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_lock_hierarchy_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_lock_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_lock_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_move_to_folder_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_move_to_folder_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_baseline_query_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_baseline_query_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_component_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_component_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_folder_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_folder_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_repo_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_repo_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_snapshot_query_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_snapshot_query_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_stream_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_stream_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_new_workspace_query_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_new_workspace_query_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_open_snapshot_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_open_snapshot_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_open_workspace_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_open_workspace_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_all_repo_workspaces_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_all_repo_workspaces_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_my_suspended_changesets_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_my_suspended_changesets_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_stream_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_stream_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_streams_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_streams_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_workspace_groups_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_workspace_groups_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_workspace_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_workspace_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_refresh_workspaces_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_refresh_workspaces_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_remove_from_folder_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_remove_from_folder_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_rename_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_rename_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_rename_workspace_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_rename_workspace_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_run_scm_query_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_run_scm_query_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_track_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_track_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_unlock_hierarchy_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_unlock_hierarchy_label", resourceCulture);
            }
        }
        
        public static string SCMUIConstants_unlock_label {
            get {
                return ResourceManager.GetString("SCMUIConstants_unlock_label", resourceCulture);
            }
        }
        
        public static string SEARCHING_FOR_SNAPSHOTS_MESSAGE {
            get {
                return ResourceManager.GetString("SEARCHING_FOR_SNAPSHOTS_MESSAGE", resourceCulture);
            }
        }
        
        public static string SEARCHING_IGNORE_RULES {
            get {
                return ResourceManager.GetString("SEARCHING_IGNORE_RULES", resourceCulture);
            }
        }
        
        public static string SEARCH_PREFERENCES_ENTRIES_TO_SHOW {
            get {
                return ResourceManager.GetString("SEARCH_PREFERENCES_ENTRIES_TO_SHOW", resourceCulture);
            }
        }
        
        public static string SELECT_A_SNAPSHOT_SUMMARY {
            get {
                return ResourceManager.GetString("SELECT_A_SNAPSHOT_SUMMARY", resourceCulture);
            }
        }
        
        public static string SELECT_A_WORKSPACE_OR_STREAM_SUMMARY {
            get {
                return ResourceManager.GetString("SELECT_A_WORKSPACE_OR_STREAM_SUMMARY", resourceCulture);
            }
        }
        
        public static string SELECT_COMPONENTS_ERROR {
            get {
                return ResourceManager.GetString("SELECT_COMPONENTS_ERROR", resourceCulture);
            }
        }
        
        public static string SELECT_PROJECT_AREA_SCOPE_ERROR {
            get {
                return ResourceManager.GetString("SELECT_PROJECT_AREA_SCOPE_ERROR", resourceCulture);
            }
        }
        
        public static string SELECT_STREAMS_AND_WORKSPACES_TITLE {
            get {
                return ResourceManager.GetString("SELECT_STREAMS_AND_WORKSPACES_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_STREAMS_TITLE {
            get {
                return ResourceManager.GetString("SELECT_STREAMS_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_STREAM_TITLE {
            get {
                return ResourceManager.GetString("SELECT_STREAM_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_STREAM_WORKSPACE_TITLE {
            get {
                return ResourceManager.GetString("SELECT_STREAM_WORKSPACE_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_SUBFOLDER_ERROR {
            get {
                return ResourceManager.GetString("SELECT_SUBFOLDER_ERROR", resourceCulture);
            }
        }
        
        public static string SELECT_SUBFOLDER_TITLE {
            get {
                return ResourceManager.GetString("SELECT_SUBFOLDER_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_WORKSPACES_TITLE {
            get {
                return ResourceManager.GetString("SELECT_WORKSPACES_TITLE", resourceCulture);
            }
        }
        
        public static string SELECT_WORKSPACE_TITLE {
            get {
                return ResourceManager.GetString("SELECT_WORKSPACE_TITLE", resourceCulture);
            }
        }
        
        public static string SETTING_CHANGESET_COMMENT {
            get {
                return ResourceManager.GetString("SETTING_CHANGESET_COMMENT", resourceCulture);
            }
        }
        
        public static string SET_PROPERTIES {
            get {
                return ResourceManager.GetString("SET_PROPERTIES", resourceCulture);
            }
        }
        
        public static string SET_PROPERTIES_ERROR {
            get {
                return ResourceManager.GetString("SET_PROPERTIES_ERROR", resourceCulture);
            }
        }
        
        public static string SET_SANDBOX_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("SET_SANDBOX_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string SET_WORKAREA_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("SET_WORKAREA_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string SHARE_FILE_IN_JAZZ_TITLE {
            get {
                return ResourceManager.GetString("SHARE_FILE_IN_JAZZ_TITLE", resourceCulture);
            }
        }
        
        public static string SHARE_FOLDER_IN_JAZZ_TITLE {
            get {
                return ResourceManager.GetString("SHARE_FOLDER_IN_JAZZ_TITLE", resourceCulture);
            }
        }
        
        public static string SHARE_INFORMATION {
            get {
                return ResourceManager.GetString("SHARE_INFORMATION", resourceCulture);
            }
        }
        
        public static string SHARE_ROOT_PROPERTY {
            get {
                return ResourceManager.GetString("SHARE_ROOT_PROPERTY", resourceCulture);
            }
        }
        
        public static string SHARING_SELECTED {
            get {
                return ResourceManager.GetString("SHARING_SELECTED", resourceCulture);
            }
        }
        
        public static string SHOW_UUIDS_PROPERTY {
            get {
                return ResourceManager.GetString("SHOW_UUIDS_PROPERTY", resourceCulture);
            }
        }
        
        public static string SOME_COMPONENTS_LOADED {
            get {
                return ResourceManager.GetString("SOME_COMPONENTS_LOADED", resourceCulture);
            }
        }
        
        public static string SPECIFY_LOAD_COMPONENT {
            get {
                return ResourceManager.GetString("SPECIFY_LOAD_COMPONENT", resourceCulture);
            }
        }
        
        public static string SPECIFY_LOAD_FILE {
            get {
                return ResourceManager.GetString("SPECIFY_LOAD_FILE", resourceCulture);
            }
        }
        
        public static string SPECIFY_LOAD_FOLDER {
            get {
                return ResourceManager.GetString("SPECIFY_LOAD_FOLDER", resourceCulture);
            }
        }
        
        public static string STATE_ID_PROPERTY {
            get {
                return ResourceManager.GetString("STATE_ID_PROPERTY", resourceCulture);
            }
        }
        
        public static string STATE_LOCAL {
            get {
                return ResourceManager.GetString("STATE_LOCAL", resourceCulture);
            }
        }
        
        public static string STATE_PROPERTY {
            get {
                return ResourceManager.GetString("STATE_PROPERTY", resourceCulture);
            }
        }
        
        public static string STATE_REMOTE {
            get {
                return ResourceManager.GetString("STATE_REMOTE", resourceCulture);
            }
        }
        
        public static string STATE_SHARED {
            get {
                return ResourceManager.GetString("STATE_SHARED", resourceCulture);
            }
        }
        
        public static string STREAM {
            get {
                return ResourceManager.GetString("STREAM", resourceCulture);
            }
        }
        
        public static string STREAMS {
            get {
                return ResourceManager.GetString("STREAMS", resourceCulture);
            }
        }
        
        public static string STREAM_1 {
            get {
                return ResourceManager.GetString("STREAM_1", resourceCulture);
            }
        }
        
        public static string STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION {
            get {
                return ResourceManager.GetString("STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION_LOCKED_BY {
            get {
                return ResourceManager.GetString("STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION_LOCKED_BY", resourceCulture);
            }
        }
        
        public static string SUSPEND_LOCKED_HEADER {
            get {
                return ResourceManager.GetString("SUSPEND_LOCKED_HEADER", resourceCulture);
            }
        }
        
        public static string SUSPEND_LOCKED_HOLD_TOOLTIP {
            get {
                return ResourceManager.GetString("SUSPEND_LOCKED_HOLD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string SUSPEND_LOCKED_LABEL {
            get {
                return ResourceManager.GetString("SUSPEND_LOCKED_LABEL", resourceCulture);
            }
        }
        
        public static string SUSPEND_LOCKED_PROMPT_TOOLTIP {
            get {
                return ResourceManager.GetString("SUSPEND_LOCKED_PROMPT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string SUSPEND_LOCKED_RELEASE_TOOLTIP {
            get {
                return ResourceManager.GetString("SUSPEND_LOCKED_RELEASE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string SUSPEND_LOCKED_TOOLTIP {
            get {
                return ResourceManager.GetString("SUSPEND_LOCKED_TOOLTIP", resourceCulture);
            }
        }
        
        public static string SYMBOLIC_LINK_PROPERTIES {
            get {
                return ResourceManager.GetString("SYMBOLIC_LINK_PROPERTIES", resourceCulture);
            }
        }
        
        public static string SYMLINK_TYPE_CHANGE_PROGRESS {
            get {
                return ResourceManager.GetString("SYMLINK_TYPE_CHANGE_PROGRESS", resourceCulture);
            }
        }
        
        public static string SandboxIsInSync {
            get {
                return ResourceManager.GetString("SandboxIsInSync", resourceCulture);
            }
        }
        
        public static string SandboxLocationMessageStream {
            get {
                return ResourceManager.GetString("SandboxLocationMessageStream", resourceCulture);
            }
        }
        
        public static string SandboxLocationMessageWorkspace {
            get {
                return ResourceManager.GetString("SandboxLocationMessageWorkspace", resourceCulture);
            }
        }
        
        public static string SandboxLocationTitle {
            get {
                return ResourceManager.GetString("SandboxLocationTitle", resourceCulture);
            }
        }
        
        public static string SearchingAddedFlowTargets {
            get {
                return ResourceManager.GetString("SearchingAddedFlowTargets", resourceCulture);
            }
        }
        
        public static string SearchingForGlobalContexts {
            get {
                return ResourceManager.GetString("SearchingForGlobalContexts", resourceCulture);
            }
        }
        
        public static string SearchingProgressMsg {
            get {
                return ResourceManager.GetString("SearchingProgressMsg", resourceCulture);
            }
        }
        
        public static string SelectComponentBaseline {
            get {
                return ResourceManager.GetString("SelectComponentBaseline", resourceCulture);
            }
        }
        
        public static string SelectLocationDlgTitle {
            get {
                return ResourceManager.GetString("SelectLocationDlgTitle", resourceCulture);
            }
        }
        
        public static string SelectRequestType {
            get {
                return ResourceManager.GetString("SelectRequestType", resourceCulture);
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
        
        public static string SelectUsers {
            get {
                return ResourceManager.GetString("SelectUsers", resourceCulture);
            }
        }
        
        public static string SelectUsersForSearch {
            get {
                return ResourceManager.GetString("SelectUsersForSearch", resourceCulture);
            }
        }
        
        public static string SelectUsers_Title {
            get {
                return ResourceManager.GetString("SelectUsers_Title", resourceCulture);
            }
        }
        
        public static string Select_A_Component {
            get {
                return ResourceManager.GetString("Select_A_Component", resourceCulture);
            }
        }
        
        public static string Select_A_Location {
            get {
                return ResourceManager.GetString("Select_A_Location", resourceCulture);
            }
        }
        
        public static string Set_Sandbox_Dialog_title {
            get {
                return ResourceManager.GetString("Set_Sandbox_Dialog_title", resourceCulture);
            }
        }
        
        public static string Set_Sandbox_Message {
            get {
                return ResourceManager.GetString("Set_Sandbox_Message", resourceCulture);
            }
        }
        
        public static string Set_Workarea_Message {
            get {
                return ResourceManager.GetString("Set_Workarea_Message", resourceCulture);
            }
        }
        
        public static string ShowInPcError_MSG {
            get {
                return ResourceManager.GetString("ShowInPcError_MSG", resourceCulture);
            }
        }
        
        public static string ShowInPcStreamWithNoFlowTargetTitle {
            get {
                return ResourceManager.GetString("ShowInPcStreamWithNoFlowTargetTitle", resourceCulture);
            }
        }
        
        public static string ShowingAllBaselines {
            get {
                return ResourceManager.GetString("ShowingAllBaselines", resourceCulture);
            }
        }
        
        public static string ShowingAllBaselines_MatchingNameFilter {
            get {
                return ResourceManager.GetString("ShowingAllBaselines_MatchingNameFilter", resourceCulture);
            }
        }
        
        public static string ShowingStreamBaselines {
            get {
                return ResourceManager.GetString("ShowingStreamBaselines", resourceCulture);
            }
        }
        
        public static string ShowingWorksapceBaselines {
            get {
                return ResourceManager.GetString("ShowingWorksapceBaselines", resourceCulture);
            }
        }
        
        public static string SimpleDeleteLoadedWorkspaceMessage {
            get {
                return ResourceManager.GetString("SimpleDeleteLoadedWorkspaceMessage", resourceCulture);
            }
        }
        
        public static string SimpleRemoveLoadedComponentMessage {
            get {
                return ResourceManager.GetString("SimpleRemoveLoadedComponentMessage", resourceCulture);
            }
        }
        
        public static string SpecifyUserName_Title {
            get {
                return ResourceManager.GetString("SpecifyUserName_Title", resourceCulture);
            }
        }
        
        public static string Stream_menu {
            get {
                return ResourceManager.GetString("Stream_menu", resourceCulture);
            }
        }
        
        public static string Streams_Search_Input {
            get {
                return ResourceManager.GetString("Streams_Search_Input", resourceCulture);
            }
        }
        
        public static string SubcomponentCycleDecorator {
            get {
                return ResourceManager.GetString("SubcomponentCycleDecorator", resourceCulture);
            }
        }
        
        public static string SubcomponentCycleInBranchDecorator {
            get {
                return ResourceManager.GetString("SubcomponentCycleInBranchDecorator", resourceCulture);
            }
        }
        
        public static string SubcomponentDeletionWithoutParentMessage {
            get {
                return ResourceManager.GetString("SubcomponentDeletionWithoutParentMessage", resourceCulture);
            }
        }
        
        public static string SubcomponentExistsInStream_Multiple {
            get {
                return ResourceManager.GetString("SubcomponentExistsInStream_Multiple", resourceCulture);
            }
        }
        
        public static string SubcomponentExistsInWorkspace_Multiple {
            get {
                return ResourceManager.GetString("SubcomponentExistsInWorkspace_Multiple", resourceCulture);
            }
        }
        
        public static string SubcomponentExistsInWorkspace_Single {
            get {
                return ResourceManager.GetString("SubcomponentExistsInWorkspace_Single", resourceCulture);
            }
        }
        
        public static string SubcomponentWillCreateCycle_Multiple {
            get {
                return ResourceManager.GetString("SubcomponentWillCreateCycle_Multiple", resourceCulture);
            }
        }
        
        public static string SubcomponentWillCreateCycle_Single {
            get {
                return ResourceManager.GetString("SubcomponentWillCreateCycle_Single", resourceCulture);
            }
        }
        
        public static string SubcomponentWillCreateCycle_Unknown {
            get {
                return ResourceManager.GetString("SubcomponentWillCreateCycle_Unknown", resourceCulture);
            }
        }
        
        public static string SymlinkWarningDetailedMessage {
            get {
                return ResourceManager.GetString("SymlinkWarningDetailedMessage", resourceCulture);
            }
        }
        
        public static string Symlink_BrokenLink {
            get {
                return ResourceManager.GetString("Symlink_BrokenLink", resourceCulture);
            }
        }
        
        public static string Symlink_Interoperable {
            get {
                return ResourceManager.GetString("Symlink_Interoperable", resourceCulture);
            }
        }
        
        public static string Symlink_NonInteroperable {
            get {
                return ResourceManager.GetString("Symlink_NonInteroperable", resourceCulture);
            }
        }
        
        public static string Symlink_NotBrokenLink {
            get {
                return ResourceManager.GetString("Symlink_NotBrokenLink", resourceCulture);
            }
        }
        
        public static string TEAM_AREA_AND_NAME {
            get {
                return ResourceManager.GetString("TEAM_AREA_AND_NAME", resourceCulture);
            }
        }
        
        public static string TOP_LEVEL_FOLDER_LOAD_SUMMARY {
            get {
                return ResourceManager.GetString("TOP_LEVEL_FOLDER_LOAD_SUMMARY", resourceCulture);
            }
        }
        
        public static string TOP_LEVEL_FOLDER_LOAD_SUMMARY_EMPTY_WORKSPACE {
            get {
                return ResourceManager.GetString("TOP_LEVEL_FOLDER_LOAD_SUMMARY_EMPTY_WORKSPACE", resourceCulture);
            }
        }
        
        public static string TRACK_STREAM_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("TRACK_STREAM_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string TRACK_STREAM_IN_PC {
            get {
                return ResourceManager.GetString("TRACK_STREAM_IN_PC", resourceCulture);
            }
        }
        
        public static string TRACK_STREAM_TITLE {
            get {
                return ResourceManager.GetString("TRACK_STREAM_TITLE", resourceCulture);
            }
        }
        
        public static string TRACK_WORKSPACE_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("TRACK_WORKSPACE_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string Title_Annotate {
            get {
                return ResourceManager.GetString("Title_Annotate", resourceCulture);
            }
        }
        
        public static string TrackInPendingChanges {
            get {
                return ResourceManager.GetString("TrackInPendingChanges", resourceCulture);
            }
        }
        
        public static string TrackingStream {
            get {
                return ResourceManager.GetString("TrackingStream", resourceCulture);
            }
        }
        
        public static string TrackingWorkspace {
            get {
                return ResourceManager.GetString("TrackingWorkspace", resourceCulture);
            }
        }
        
        public static string UNDOING_LOCAL_CHANGES {
            get {
                return ResourceManager.GetString("UNDOING_LOCAL_CHANGES", resourceCulture);
            }
        }
        
        public static string UNDO_LOCAL_CHANGES_TITLE {
            get {
                return ResourceManager.GetString("UNDO_LOCAL_CHANGES_TITLE", resourceCulture);
            }
        }
        
        public static string UNDO_LOCKED_HEADER {
            get {
                return ResourceManager.GetString("UNDO_LOCKED_HEADER", resourceCulture);
            }
        }
        
        public static string UNDO_LOCKED_HOLD_TOOLTIP {
            get {
                return ResourceManager.GetString("UNDO_LOCKED_HOLD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string UNDO_LOCKED_LABEL {
            get {
                return ResourceManager.GetString("UNDO_LOCKED_LABEL", resourceCulture);
            }
        }
        
        public static string UNDO_LOCKED_PROMPT_TOOLTIP {
            get {
                return ResourceManager.GetString("UNDO_LOCKED_PROMPT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string UNDO_LOCKED_RELEASE_TOOLTIP {
            get {
                return ResourceManager.GetString("UNDO_LOCKED_RELEASE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string UNDO_LOCKED_TOOLTIP {
            get {
                return ResourceManager.GetString("UNDO_LOCKED_TOOLTIP", resourceCulture);
            }
        }
        
        public static string UNDO_TITLE {
            get {
                return ResourceManager.GetString("UNDO_TITLE", resourceCulture);
            }
        }
        
        public static string UNDO_WARNING {
            get {
                return ResourceManager.GetString("UNDO_WARNING", resourceCulture);
            }
        }
        
        public static string UNEXPECTED_WIZARD_PROBLEM {
            get {
                return ResourceManager.GetString("UNEXPECTED_WIZARD_PROBLEM", resourceCulture);
            }
        }
        
        public static string UNLOAD_COMPONENT_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("UNLOAD_COMPONENT_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string UNLOAD_COMPONENT_MESSAGE {
            get {
                return ResourceManager.GetString("UNLOAD_COMPONENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string UNLOAD_COMPONENT_TITLE {
            get {
                return ResourceManager.GetString("UNLOAD_COMPONENT_TITLE", resourceCulture);
            }
        }
        
        public static string UNLOAD_DELETE_WORKSPACE_MESSAGE {
            get {
                return ResourceManager.GetString("UNLOAD_DELETE_WORKSPACE_MESSAGE", resourceCulture);
            }
        }
        
        public static string UNLOAD_FAILED_TITLE {
            get {
                return ResourceManager.GetString("UNLOAD_FAILED_TITLE", resourceCulture);
            }
        }
        
        public static string UNLOAD_REMOVE_COMPONENT_MESSAGE {
            get {
                return ResourceManager.GetString("UNLOAD_REMOVE_COMPONENT_MESSAGE", resourceCulture);
            }
        }
        
        public static string UNLOAD_WORKSPACE_FAILED_MESSAGE {
            get {
                return ResourceManager.GetString("UNLOAD_WORKSPACE_FAILED_MESSAGE", resourceCulture);
            }
        }
        
        public static string UNLOAD_WORKSPACE_TITLE {
            get {
                return ResourceManager.GetString("UNLOAD_WORKSPACE_TITLE", resourceCulture);
            }
        }
        
        public static string UNLOCKING_RESOURCES {
            get {
                return ResourceManager.GetString("UNLOCKING_RESOURCES", resourceCulture);
            }
        }
        
        public static string UNLOCK_RESOURCES_MESSAGE {
            get {
                return ResourceManager.GetString("UNLOCK_RESOURCES_MESSAGE", resourceCulture);
            }
        }
        
        public static string UNLOCK_RESOURCES_TITLE {
            get {
                return ResourceManager.GetString("UNLOCK_RESOURCES_TITLE", resourceCulture);
            }
        }
        
        public static string UNLOCK_TARGET_REQUIRED {
            get {
                return ResourceManager.GetString("UNLOCK_TARGET_REQUIRED", resourceCulture);
            }
        }
        
        public static string UPDATING_BASELINE_PROPERTIES {
            get {
                return ResourceManager.GetString("UPDATING_BASELINE_PROPERTIES", resourceCulture);
            }
        }
        
        public static string UPDATING_IGNORES {
            get {
                return ResourceManager.GetString("UPDATING_IGNORES", resourceCulture);
            }
        }
        
        public static string USER_PROPERTIES_PROGRESS {
            get {
                return ResourceManager.GetString("USER_PROPERTIES_PROGRESS", resourceCulture);
            }
        }
        
        public static string USER_PROPERTIES_SUBTITLE {
            get {
                return ResourceManager.GetString("USER_PROPERTIES_SUBTITLE", resourceCulture);
            }
        }
        
        public static string USER_PROPERTIES_TITLE {
            get {
                return ResourceManager.GetString("USER_PROPERTIES_TITLE", resourceCulture);
            }
        }
        
        public static string USE_PC {
            get {
                return ResourceManager.GetString("USE_PC", resourceCulture);
            }
        }
        
        public static string UnlockResourcesFailed {
            get {
                return ResourceManager.GetString("UnlockResourcesFailed", resourceCulture);
            }
        }
        
        public static string UnlockResourcesTitle {
            get {
                return ResourceManager.GetString("UnlockResourcesTitle", resourceCulture);
            }
        }
        
        public static string UnresolvedLink {
            get {
                return ResourceManager.GetString("UnresolvedLink", resourceCulture);
            }
        }
        
        public static string VALIDATE_REPOSITORIES {
            get {
                return ResourceManager.GetString("VALIDATE_REPOSITORIES", resourceCulture);
            }
        }
        
        public static string VALIDATING_LOAD {
            get {
                return ResourceManager.GetString("VALIDATING_LOAD", resourceCulture);
            }
        }
        
        public static string VALIDATING_REPOSITORIES {
            get {
                return ResourceManager.GetString("VALIDATING_REPOSITORIES", resourceCulture);
            }
        }
        
        public static string VALUE_PROPERTY {
            get {
                return ResourceManager.GetString("VALUE_PROPERTY", resourceCulture);
            }
        }
        
        public static string VALUE_UNKNOWN {
            get {
                return ResourceManager.GetString("VALUE_UNKNOWN", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_AccessGroupTextForComponent {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_AccessGroupTextForComponent", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_AccessGroupTextForQuery {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_AccessGroupTextForQuery", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_AccessGroupTextForStream {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_AccessGroupTextForStream", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_AccessGroupTextForWorkspace {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_AccessGroupTextForWorkspace", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_PrivateTextForComponent {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_PrivateTextForComponent", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_PrivateTextForQuery {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_PrivateTextForQuery", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_PrivateTextForWorkspace {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_PrivateTextForWorkspace", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_PublicTextForComponent {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_PublicTextForComponent", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_PublicTextForQuery {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_PublicTextForQuery", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_PublicTextForWorkspace {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_PublicTextForWorkspace", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_ScopedTextForComponent {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_ScopedTextForComponent", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_ScopedTextForComponentWithTeamAreaOwner {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_ScopedTextForComponentWithTeamAreaOwner", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_ScopedTextForQuery {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_ScopedTextForQuery", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_ScopedTextForStream {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_ScopedTextForStream", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_ScopedTextForStreamWithTeamAreaOwner {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_ScopedTextForStreamWithTeamAreaOwner", resourceCulture);
            }
        }
        
        public static string VisibilitySelectionPage_ScopedTextForWorkspace {
            get {
                return ResourceManager.GetString("VisibilitySelectionPage_ScopedTextForWorkspace", resourceCulture);
            }
        }
        
        public static string WORKSPACE {
            get {
                return ResourceManager.GetString("WORKSPACE", resourceCulture);
            }
        }
        
        public static string WORKSPACE_1 {
            get {
                return ResourceManager.GetString("WORKSPACE_1", resourceCulture);
            }
        }
        
        public static string WORKSPACE_LOADED {
            get {
                return ResourceManager.GetString("WORKSPACE_LOADED", resourceCulture);
            }
        }
        
        public static string WORKSPACE_TAG_FOR_DEFAULT_NAME {
            get {
                return ResourceManager.GetString("WORKSPACE_TAG_FOR_DEFAULT_NAME", resourceCulture);
            }
        }
        
        public static string WORKSPACE_TOOLTIP_WITH_VISIBILITY_DESCRIPTION {
            get {
                return ResourceManager.GetString("WORKSPACE_TOOLTIP_WITH_VISIBILITY_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string WORK_AREA {
            get {
                return ResourceManager.GetString("WORK_AREA", resourceCulture);
            }
        }
        
        public static string WarnOpenHistoryGraphUrl {
            get {
                return ResourceManager.GetString("WarnOpenHistoryGraphUrl", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_InaccessibleComponent_Multiple {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_InaccessibleComponent_Multiple", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_InaccessibleComponent_Single {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_InaccessibleComponent_Single", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogMessagePlural {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogMessagePlural", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogTitle {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogTitle", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessagePlural {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessagePlural", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessageSingular {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessageSingular", resourceCulture);
            }
        }
        
        public static string WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogTitle {
            get {
                return ResourceManager.GetString("WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogTitle", resourceCulture);
            }
        }
        
        public static string WorksapceOrStream {
            get {
                return ResourceManager.GetString("WorksapceOrStream", resourceCulture);
            }
        }
        
        public static string WorkspacePermissionDialog_DescriptionForStream {
            get {
                return ResourceManager.GetString("WorkspacePermissionDialog_DescriptionForStream", resourceCulture);
            }
        }
        
        public static string WorkspacePermissionDialog_DescriptionForWorkspace {
            get {
                return ResourceManager.GetString("WorkspacePermissionDialog_DescriptionForWorkspace", resourceCulture);
            }
        }
        
        public static string WorkspacePermissionDialog_Title {
            get {
                return ResourceManager.GetString("WorkspacePermissionDialog_Title", resourceCulture);
            }
        }
        
        public static string WorkspacePermissionDialog_WindowTitle {
            get {
                return ResourceManager.GetString("WorkspacePermissionDialog_WindowTitle", resourceCulture);
            }
        }
        
        public static string WorkspaceUpdate_InaccessibleComponentTitle_multiple {
            get {
                return ResourceManager.GetString("WorkspaceUpdate_InaccessibleComponentTitle_multiple", resourceCulture);
            }
        }
        
        public static string WorkspaceUpdate_InaccessibleComponentTitle_single {
            get {
                return ResourceManager.GetString("WorkspaceUpdate_InaccessibleComponentTitle_single", resourceCulture);
            }
        }
        
        public static string WorkspaceUpdate_InaccessibleComponentsInBaselineHierarchy {
            get {
                return ResourceManager.GetString("WorkspaceUpdate_InaccessibleComponentsInBaselineHierarchy", resourceCulture);
            }
        }
        
        public static string Workspace_AccessGroupVisibilityText {
            get {
                return ResourceManager.GetString("Workspace_AccessGroupVisibilityText", resourceCulture);
            }
        }
        
        public static string Workspace_PrivateVisibilityText {
            get {
                return ResourceManager.GetString("Workspace_PrivateVisibilityText", resourceCulture);
            }
        }
        
        public static string Workspace_PublicVisibilityText {
            get {
                return ResourceManager.GetString("Workspace_PublicVisibilityText", resourceCulture);
            }
        }
        
        public static string Workspace_ScopedVisibilityText {
            get {
                return ResourceManager.GetString("Workspace_ScopedVisibilityText", resourceCulture);
            }
        }
        
        public static string Workspaces_Search_Input {
            get {
                return ResourceManager.GetString("Workspaces_Search_Input", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap refresh {
            get {
                object obj = ResourceManager.GetObject("refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
