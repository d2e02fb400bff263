namespace com.ibm.team.filesystem.ui.util {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FilesystemUIResourceUtil {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FilesystemUIResourceUtil() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil", typeof(FilesystemUIResourceUtil).Assembly);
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
        
        public static string AddSnapshots {
            get {
                return ResourceManager.GetString("AddSnapshots", resourceCulture);
            }
        }
        
        public static string AssignComment {
            get {
                return ResourceManager.GetString("AssignComment", resourceCulture);
            }
        }
        
        public static string AssociateWorkItem_Menu {
            get {
                return ResourceManager.GetString("AssociateWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string AssociateWorkItems {
            get {
                return ResourceManager.GetString("AssociateWorkItems", resourceCulture);
            }
        }
        
        public static string Baselines {
            get {
                return ResourceManager.GetString("Baselines", resourceCulture);
            }
        }
        
        public static string CancelButtonLabel {
            get {
                return ResourceManager.GetString("CancelButtonLabel", resourceCulture);
            }
        }
        
        public static string ChangeSetViaPortingFormat {
            get {
                return ResourceManager.GetString("ChangeSetViaPortingFormat", resourceCulture);
            }
        }
        
        public static string ChangeSetsIncludedDirectly {
            get {
                return ResourceManager.GetString("ChangeSetsIncludedDirectly", resourceCulture);
            }
        }
        
        public static string ChangeSetsIncludedIndirectly {
            get {
                return ResourceManager.GetString("ChangeSetsIncludedIndirectly", resourceCulture);
            }
        }
        
        public static string ChangesetsFormat {
            get {
                return ResourceManager.GetString("ChangesetsFormat", resourceCulture);
            }
        }
        
        public static string ChangesetsNotIncluded {
            get {
                return ResourceManager.GetString("ChangesetsNotIncluded", resourceCulture);
            }
        }
        
        public static string CheckInAndAssociateWorkItemFailed {
            get {
                return ResourceManager.GetString("CheckInAndAssociateWorkItemFailed", resourceCulture);
            }
        }
        
        public static string CheckInAndAssociateWorkItemTitleStr {
            get {
                return ResourceManager.GetString("CheckInAndAssociateWorkItemTitleStr", resourceCulture);
            }
        }
        
        public static string CheckInAndAssociateWorkItem_Menu {
            get {
                return ResourceManager.GetString("CheckInAndAssociateWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string CombineChangeSetsFailed {
            get {
                return ResourceManager.GetString("CombineChangeSetsFailed", resourceCulture);
            }
        }
        
        public static string CombineChangeSetsTitleStr {
            get {
                return ResourceManager.GetString("CombineChangeSetsTitleStr", resourceCulture);
            }
        }
        
        public static string CombineChangeSetsWorkItemLinkWarning {
            get {
                return ResourceManager.GetString("CombineChangeSetsWorkItemLinkWarning", resourceCulture);
            }
        }
        
        public static string CombineChangeSetsWorkspaceConflictsWarning {
            get {
                return ResourceManager.GetString("CombineChangeSetsWorkspaceConflictsWarning", resourceCulture);
            }
        }
        
        public static string CombineChangeSets_Menu {
            get {
                return ResourceManager.GetString("CombineChangeSets_Menu", resourceCulture);
            }
        }
        
        public static string CurrentWorkActivateConfirmMessage {
            get {
                return ResourceManager.GetString("CurrentWorkActivateConfirmMessage", resourceCulture);
            }
        }
        
        public static string CurrentWorkActivateConfirmTitleStr {
            get {
                return ResourceManager.GetString("CurrentWorkActivateConfirmTitleStr", resourceCulture);
            }
        }
        
        public static string CurrentWorkDeliverConfirmMessage {
            get {
                return ResourceManager.GetString("CurrentWorkDeliverConfirmMessage", resourceCulture);
            }
        }
        
        public static string CurrentWorkDeliverConfirmTitleStr {
            get {
                return ResourceManager.GetString("CurrentWorkDeliverConfirmTitleStr", resourceCulture);
            }
        }
        
        public static string CurrentWorkSuspendConfirmMessage {
            get {
                return ResourceManager.GetString("CurrentWorkSuspendConfirmMessage", resourceCulture);
            }
        }
        
        public static string CurrentWorkSuspendConfirmTitleStr {
            get {
                return ResourceManager.GetString("CurrentWorkSuspendConfirmTitleStr", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWorkItemFailed {
            get {
                return ResourceManager.GetString("DeliverAndResolveWorkItemFailed", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWorkItemTitleStr {
            get {
                return ResourceManager.GetString("DeliverAndResolveWorkItemTitleStr", resourceCulture);
            }
        }
        
        public static string DeliverAndResolveWorkItem_Menu {
            get {
                return ResourceManager.GetString("DeliverAndResolveWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string DuplicateChangeSetFailed {
            get {
                return ResourceManager.GetString("DuplicateChangeSetFailed", resourceCulture);
            }
        }
        
        public static string DuplicateChangeSetTitleStr {
            get {
                return ResourceManager.GetString("DuplicateChangeSetTitleStr", resourceCulture);
            }
        }
        
        public static string DuplicateChangeSetWorkItemLinkWarning {
            get {
                return ResourceManager.GetString("DuplicateChangeSetWorkItemLinkWarning", resourceCulture);
            }
        }
        
        public static string DuplicateChangeSetWorkspaceConflictsWarning {
            get {
                return ResourceManager.GetString("DuplicateChangeSetWorkspaceConflictsWarning", resourceCulture);
            }
        }
        
        public static string DuplicateChangeSet_Menu {
            get {
                return ResourceManager.GetString("DuplicateChangeSet_Menu", resourceCulture);
            }
        }
        
        public static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        public static string ErrorFetchingBaseline {
            get {
                return ResourceManager.GetString("ErrorFetchingBaseline", resourceCulture);
            }
        }
        
        public static string FetchingBaseline {
            get {
                return ResourceManager.GetString("FetchingBaseline", resourceCulture);
            }
        }
        
        public static string FetchingChangeSets {
            get {
                return ResourceManager.GetString("FetchingChangeSets", resourceCulture);
            }
        }
        
        public static string FetchingRepositories {
            get {
                return ResourceManager.GetString("FetchingRepositories", resourceCulture);
            }
        }
        
        public static string IncludedByFolderTitle {
            get {
                return ResourceManager.GetString("IncludedByFolderTitle", resourceCulture);
            }
        }
        
        public static string MissingWorkItemForDeliver {
            get {
                return ResourceManager.GetString("MissingWorkItemForDeliver", resourceCulture);
            }
        }
        
        public static string MissingWorkItemForReview {
            get {
                return ResourceManager.GetString("MissingWorkItemForReview", resourceCulture);
            }
        }
        
        public static string NoBaseline {
            get {
                return ResourceManager.GetString("NoBaseline", resourceCulture);
            }
        }
        
        public static string NoWorkItemsInChangeSets {
            get {
                return ResourceManager.GetString("NoWorkItemsInChangeSets", resourceCulture);
            }
        }
        
        public static string OperationFailedMessage {
            get {
                return ResourceManager.GetString("OperationFailedMessage", resourceCulture);
            }
        }
        
        public static string OperationIsInProgress {
            get {
                return ResourceManager.GetString("OperationIsInProgress", resourceCulture);
            }
        }
        
        public static string ProblemResolvingWorkItems {
            get {
                return ResourceManager.GetString("ProblemResolvingWorkItems", resourceCulture);
            }
        }
        
        public static string RemoveOnWorkItemCommand_Menu {
            get {
                return ResourceManager.GetString("RemoveOnWorkItemCommand_Menu", resourceCulture);
            }
        }
        
        public static string RemoveWorkItem_Menu {
            get {
                return ResourceManager.GetString("RemoveWorkItem_Menu", resourceCulture);
            }
        }
        
        public static string RemoveWorkItems {
            get {
                return ResourceManager.GetString("RemoveWorkItems", resourceCulture);
            }
        }
        
        public static string RemoveWorkItemsWarning {
            get {
                return ResourceManager.GetString("RemoveWorkItemsWarning", resourceCulture);
            }
        }
        
        public static string ResolveWorkItemCommand_Menu {
            get {
                return ResourceManager.GetString("ResolveWorkItemCommand_Menu", resourceCulture);
            }
        }
        
        public static string ResolveWorkItems {
            get {
                return ResourceManager.GetString("ResolveWorkItems", resourceCulture);
            }
        }
        
        public static string ResolvingWorkitems {
            get {
                return ResourceManager.GetString("ResolvingWorkitems", resourceCulture);
            }
        }
        
        public static string SearchSnapshotsCaption {
            get {
                return ResourceManager.GetString("SearchSnapshotsCaption", resourceCulture);
            }
        }
        
        public static string SubmitChangeSetForReview {
            get {
                return ResourceManager.GetString("SubmitChangeSetForReview", resourceCulture);
            }
        }
        
        public static string SubmitForReviewCheckinAndSubmit {
            get {
                return ResourceManager.GetString("SubmitForReviewCheckinAndSubmit", resourceCulture);
            }
        }
        
        public static string SubmitForReviewCommand_Menu {
            get {
                return ResourceManager.GetString("SubmitForReviewCommand_Menu", resourceCulture);
            }
        }
        
        public static string SubmitForReviewFailed {
            get {
                return ResourceManager.GetString("SubmitForReviewFailed", resourceCulture);
            }
        }
        
        public static string SubmitForReviewSuspendCheckInChanges {
            get {
                return ResourceManager.GetString("SubmitForReviewSuspendCheckInChanges", resourceCulture);
            }
        }
        
        public static string SubmitForReviewSuspendWarningCheckIn {
            get {
                return ResourceManager.GetString("SubmitForReviewSuspendWarningCheckIn", resourceCulture);
            }
        }
        
        public static string SubmitForReviewTitleStr {
            get {
                return ResourceManager.GetString("SubmitForReviewTitleStr", resourceCulture);
            }
        }
    }
}
