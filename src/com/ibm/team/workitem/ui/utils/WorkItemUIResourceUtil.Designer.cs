namespace com.ibm.team.workitem.ui.utils {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WorkItemUIResourceUtil {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WorkItemUIResourceUtil() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.workitem.ui.utils.WorkItemUIResourceUtil", typeof(WorkItemUIResourceUtil).Assembly);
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
        
        public static string AssociateWorkItemMsg {
            get {
                return ResourceManager.GetString("AssociateWorkItemMsg", resourceCulture);
            }
        }
        
        public static string AssociateWorkItem_Menu {
            get {
                return ResourceManager.GetString("AssociateWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_ChangeSets_Label_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_ChangeSets_Label_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_ChangeSets_Label_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_ChangeSets_Label_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_PannelName_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_PannelName_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_PannelName_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_PannelName_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_PannelSummary_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_PannelSummary_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_PannelSummary_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_PannelSummary_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_RadioButton_DiscardChangeSet {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_RadioButton_DiscardChangeSet", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_RadioButton_SuspendChangeSet {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_RadioButton_SuspendChangeSet", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_SuspendOrDiscardChangeSet_Label_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_SuspendOrDiscardChangeSet_Label_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage1_SuspendOrDiscardChangeSet_Label_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage1_SuspendOrDiscardChangeSet_Label_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_ChangeSetComment_Label {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_ChangeSetComment_Label", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_CheckBox_RemoveOldChangeSets_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_CheckBox_RemoveOldChangeSets_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_CheckBox_RemoveOldChangeSets_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_CheckBox_RemoveOldChangeSets_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_PannelName_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_PannelName_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_PannelName_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_PannelName_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_PannelSummary_Combine {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_PannelSummary_Combine", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_PannelSummary_Duplicate {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_PannelSummary_Duplicate", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_RadioButton_CurrentWorkItem {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_RadioButton_CurrentWorkItem", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_RadioButton_NoCurrentWorkItem {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_RadioButton_NoCurrentWorkItem", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_RadioButton_SelectWorkItem {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_RadioButton_SelectWorkItem", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage2_WorkItemMode_Label {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage2_WorkItemMode_Label", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage3_PannelName {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage3_PannelName", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage3_PannelSummary {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage3_PannelSummary", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage3_RadioButton_CreateNew {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage3_RadioButton_CreateNew", resourceCulture);
            }
        }
        
        public static string CombineOrDuplicateChangeSetsWizardPage3_RadioButton_SelectExisting {
            get {
                return ResourceManager.GetString("CombineOrDuplicateChangeSetsWizardPage3_RadioButton_SelectExisting", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage1_PannelName {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage1_PannelName", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage1_PannelSummary {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage1_PannelSummary", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage1_RadioButton_CreateNew {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage1_RadioButton_CreateNew", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage1_RadioButton_SelectExisting {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage1_RadioButton_SelectExisting", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_Button_AddReviewer {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_Button_AddReviewer", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_Button_RemoveReviewer {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_Button_RemoveReviewer", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_CheckBox_ResolveWorkItems {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_CheckBox_ResolveWorkItems", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_GroupBox_Review {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_GroupBox_Review", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_PannelName {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_PannelName", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_PannelSummary {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_PannelSummary", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_TextBlock_ReviewMessage {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_TextBlock_ReviewMessage", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_TextBlock_ReviewSubject {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_TextBlock_ReviewSubject", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWizardPage2_TextBox_ReviewSubject {
            get {
                return ResourceManager.GetString("DeliverAndResolveWizardPage2_TextBox_ReviewSubject", resourceCulture);
            }
        }
        
        public static string ERROR_WorkItemCreationFailed {
            get {
                return ResourceManager.GetString("ERROR_WorkItemCreationFailed", resourceCulture);
            }
        }
        
        public static string ErrorAssociateWorkItem {
            get {
                return ResourceManager.GetString("ErrorAssociateWorkItem", resourceCulture);
            }
        }
        
        public static string ErrorFetchingWorkItems {
            get {
                return ResourceManager.GetString("ErrorFetchingWorkItems", resourceCulture);
            }
        }
        
        public static string ErrorOpenWorkItem {
            get {
                return ResourceManager.GetString("ErrorOpenWorkItem", resourceCulture);
            }
        }
        
        public static string LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL {
            get {
                return ResourceManager.GetString("LighweightWorkItemCreator_CONTEXT_PROJECTAREA_NULL", resourceCulture);
            }
        }
        
        public static string LocateChangeSet_ContextMenu {
            get {
                return ResourceManager.GetString("LocateChangeSet_ContextMenu", resourceCulture);
            }
        }
        
        public static string LocateChangesetEditorButtonRemove {
            get {
                return ResourceManager.GetString("LocateChangesetEditorButtonRemove", resourceCulture);
            }
        }
        
        public static string NoWorkItemsToDisplay {
            get {
                return ResourceManager.GetString("NoWorkItemsToDisplay", resourceCulture);
            }
        }
        
        public static string OpenWorkItem_Menu {
            get {
                return ResourceManager.GetString("OpenWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string OpenWorkItems {
            get {
                return ResourceManager.GetString("OpenWorkItems", resourceCulture);
            }
        }
        
        public static string OpenWorkItems_Menu {
            get {
                return ResourceManager.GetString("OpenWorkItems_Menu", resourceCulture);
            }
        }
        
        public static string QuickEditWorkItem_Menu {
            get {
                return ResourceManager.GetString("QuickEditWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string SelectWorkItems {
            get {
                return ResourceManager.GetString("SelectWorkItems", resourceCulture);
            }
        }
        
        public static string SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA {
            get {
                return ResourceManager.GetString("SetupWorkItemViewPage_NOT_CONNECTED_TO_PROJECT_AREA", resourceCulture);
            }
        }
        
        public static string ShowWorkItems {
            get {
                return ResourceManager.GetString("ShowWorkItems", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReviewAction_CannotSubmitForReviewTitle {
            get {
                return ResourceManager.GetString("SubmitForCodeReviewAction_CannotSubmitForReviewTitle", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReviewAction_CodeReviewExistsWarningDescription {
            get {
                return ResourceManager.GetString("SubmitForCodeReviewAction_CodeReviewExistsWarningDescription", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReviewAction_CodeReviewsExistWarningDescription {
            get {
                return ResourceManager.GetString("SubmitForCodeReviewAction_CodeReviewsExistWarningDescription", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReviewAction_NotAuthorWarningDescription {
            get {
                return ResourceManager.GetString("SubmitForCodeReviewAction_NotAuthorWarningDescription", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_ApprovalDescription {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_ApprovalDescription", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_CommonReviewPage_2 {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_CommonReviewPage_2", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_ErrorFetchingCodeReviewOption {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_ErrorFetchingCodeReviewOption", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_ErrorFetchingTargetStream {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_ErrorFetchingTargetStream", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_FetchingCodeReviewOption {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_FetchingCodeReviewOption", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_FetchingTargetStream {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_FetchingTargetStream", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_GroupName {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_GroupName", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_ReviewersGroup {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_ReviewersGroup", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_SelectReviewerDescription {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_SelectReviewerDescription", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_SelectReviewerTitle {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_SelectReviewerTitle", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_SelectStreamButton {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_SelectStreamButton", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_TargetStreamLabel {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_TargetStreamLabel", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_TargetStreamNoneLabel {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_TargetStreamNoneLabel", resourceCulture);
            }
        }
        
        public static string SubmitForCodeReview_WizardDescription {
            get {
                return ResourceManager.GetString("SubmitForCodeReview_WizardDescription", resourceCulture);
            }
        }
        
        public static string SubmitForReviewWizardPage2_CheckBox_SuspendChangeSets {
            get {
                return ResourceManager.GetString("SubmitForReviewWizardPage2_CheckBox_SuspendChangeSets", resourceCulture);
            }
        }
        
        public static string SubmitForReviewWizardPage2_PannelName {
            get {
                return ResourceManager.GetString("SubmitForReviewWizardPage2_PannelName", resourceCulture);
            }
        }
        
        public static string SubmitForReviewWizardPage2_PannelSummary {
            get {
                return ResourceManager.GetString("SubmitForReviewWizardPage2_PannelSummary", resourceCulture);
            }
        }
        
        public static string SubmitForReviewWizardPage2_TextBox_ReviewSubject {
            get {
                return ResourceManager.GetString("SubmitForReviewWizardPage2_TextBox_ReviewSubject", resourceCulture);
            }
        }
        
        public static string WorkItemDisplayFormat {
            get {
                return ResourceManager.GetString("WorkItemDisplayFormat", resourceCulture);
            }
        }
        
        public static string WorkItemLabel {
            get {
                return ResourceManager.GetString("WorkItemLabel", resourceCulture);
            }
        }
        
        public static string WorkItemsAgainstTheBuild {
            get {
                return ResourceManager.GetString("WorkItemsAgainstTheBuild", resourceCulture);
            }
        }
        
        public static string WorkItemsIncludedInBuild {
            get {
                return ResourceManager.GetString("WorkItemsIncludedInBuild", resourceCulture);
            }
        }
        
        public static string WorkItemsIncludedInBuildMsg {
            get {
                return ResourceManager.GetString("WorkItemsIncludedInBuildMsg", resourceCulture);
            }
        }
        
        public static string WorkItemsReportedInBuildMsg {
            get {
                return ResourceManager.GetString("WorkItemsReportedInBuildMsg", resourceCulture);
            }
        }
    }
}
