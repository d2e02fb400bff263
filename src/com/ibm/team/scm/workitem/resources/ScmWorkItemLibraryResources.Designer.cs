namespace com.ibm.team.scm.workitem.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ScmWorkItemLibraryResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScmWorkItemLibraryResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources", typeof(ScmWorkItemLibraryResources).Assembly);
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
        
        internal static string ACCEPT_CHANGES {
            get {
                return ResourceManager.GetString("ACCEPT_CHANGES", resourceCulture);
            }
        }
        
        internal static string ACCEPT_CHANGES_NOTHING_TO_ACCEPT {
            get {
                return ResourceManager.GetString("ACCEPT_CHANGES_NOTHING_TO_ACCEPT", resourceCulture);
            }
        }
        
        internal static string AcceptBeforeDeliverMessage {
            get {
                return ResourceManager.GetString("AcceptBeforeDeliverMessage", resourceCulture);
            }
        }
        
        internal static string AcceptBeforeDeliverTitle {
            get {
                return ResourceManager.GetString("AcceptBeforeDeliverTitle", resourceCulture);
            }
        }
        
        internal static string ALREADY_SHARED_ERROR {
            get {
                return ResourceManager.GetString("ALREADY_SHARED_ERROR", resourceCulture);
            }
        }
        
        internal static string AssociateCR {
            get {
                return ResourceManager.GetString("AssociateCR", resourceCulture);
            }
        }
        
        internal static string AssociateCRError {
            get {
                return ResourceManager.GetString("AssociateCRError", resourceCulture);
            }
        }
        
        internal static string AssociatedWorkItems {
            get {
                return ResourceManager.GetString("AssociatedWorkItems", resourceCulture);
            }
        }
        
        internal static string AssociatedWorkItems_Dialog_Title {
            get {
                return ResourceManager.GetString("AssociatedWorkItems_Dialog_Title", resourceCulture);
            }
        }
        
        internal static string AssociateWorkItemButtonLabel {
            get {
                return ResourceManager.GetString("AssociateWorkItemButtonLabel", resourceCulture);
            }
        }
        
        internal static string Associateworkitems {
            get {
                return ResourceManager.GetString("Associateworkitems", resourceCulture);
            }
        }
        
        internal static string AssociatingWorkItemsInProgress {
            get {
                return ResourceManager.GetString("AssociatingWorkItemsInProgress", resourceCulture);
            }
        }
        
        internal static string Associteworkitemsprogress {
            get {
                return ResourceManager.GetString("Associteworkitemsprogress", resourceCulture);
            }
        }
        
        internal static string CancelButtonLabel {
            get {
                return ResourceManager.GetString("CancelButtonLabel", resourceCulture);
            }
        }
        
        internal static string Checkin {
            get {
                return ResourceManager.GetString("Checkin", resourceCulture);
            }
        }
        
        internal static string CheckIn_Not_Associate_Question {
            get {
                return ResourceManager.GetString("CheckIn_Not_Associate_Question", resourceCulture);
            }
        }
        
        internal static string CheckInDeliver {
            get {
                return ResourceManager.GetString("CheckInDeliver", resourceCulture);
            }
        }
        
        internal static string CheckInDeliverError {
            get {
                return ResourceManager.GetString("CheckInDeliverError", resourceCulture);
            }
        }
        
        internal static string CheckinInProgress {
            get {
                return ResourceManager.GetString("CheckinInProgress", resourceCulture);
            }
        }
        
        internal static string ChooseUsersAsReviewers {
            get {
                return ResourceManager.GetString("ChooseUsersAsReviewers", resourceCulture);
            }
        }
        
        internal static string ClipBoardReadError {
            get {
                return ResourceManager.GetString("ClipBoardReadError", resourceCulture);
            }
        }
        
        internal static string ContinueWithoutWIButtonLabel {
            get {
                return ResourceManager.GetString("ContinueWithoutWIButtonLabel", resourceCulture);
            }
        }
        
        internal static string CreatingNewChangeset {
            get {
                return ResourceManager.GetString("CreatingNewChangeset", resourceCulture);
            }
        }
        
        internal static string DeleteResources {
            get {
                return ResourceManager.GetString("DeleteResources", resourceCulture);
            }
        }
        
        internal static string DeleteResourcesError {
            get {
                return ResourceManager.GetString("DeleteResourcesError", resourceCulture);
            }
        }
        
        internal static string DeleteResourcesInProgress {
            get {
                return ResourceManager.GetString("DeleteResourcesInProgress", resourceCulture);
            }
        }
        
        internal static string Deliver {
            get {
                return ResourceManager.GetString("Deliver", resourceCulture);
            }
        }
        
        internal static string DELIVER_CHANGES_ERROR {
            get {
                return ResourceManager.GetString("DELIVER_CHANGES_ERROR", resourceCulture);
            }
        }
        
        internal static string DELIVER_CHANGES_NOTHING_TO_DELIVER {
            get {
                return ResourceManager.GetString("DELIVER_CHANGES_NOTHING_TO_DELIVER", resourceCulture);
            }
        }
        
        internal static string DELIVER_CHANGES_TITLE {
            get {
                return ResourceManager.GetString("DELIVER_CHANGES_TITLE", resourceCulture);
            }
        }
        
        internal static string Deliver_Not_Associate_Question {
            get {
                return ResourceManager.GetString("Deliver_Not_Associate_Question", resourceCulture);
            }
        }
        
        internal static string DeliverAll {
            get {
                return ResourceManager.GetString("DeliverAll", resourceCulture);
            }
        }
        
        internal static string DeliverChanges {
            get {
                return ResourceManager.GetString("DeliverChanges", resourceCulture);
            }
        }
        
        internal static string DeliverError {
            get {
                return ResourceManager.GetString("DeliverError", resourceCulture);
            }
        }
        
        internal static string DELIVERING_CHANGES {
            get {
                return ResourceManager.GetString("DELIVERING_CHANGES", resourceCulture);
            }
        }
        
        internal static string DeliverInProgress {
            get {
                return ResourceManager.GetString("DeliverInProgress", resourceCulture);
            }
        }
        
        internal static string DeliverNoOutgoing {
            get {
                return ResourceManager.GetString("DeliverNoOutgoing", resourceCulture);
            }
        }
        
        internal static string DeliverUsePC {
            get {
                return ResourceManager.GetString("DeliverUsePC", resourceCulture);
            }
        }
        
        internal static string DISCONNECT {
            get {
                return ResourceManager.GetString("DISCONNECT", resourceCulture);
            }
        }
        
        internal static string DISCONNECT_HELP {
            get {
                return ResourceManager.GetString("DISCONNECT_HELP", resourceCulture);
            }
        }
        
        internal static string EditingChangeSetCommentProgress {
            get {
                return ResourceManager.GetString("EditingChangeSetCommentProgress", resourceCulture);
            }
        }
        
        internal static string ERROR_ACCEPTING_CHANGES {
            get {
                return ResourceManager.GetString("ERROR_ACCEPTING_CHANGES", resourceCulture);
            }
        }
        
        internal static string ERROR_SHARING {
            get {
                return ResourceManager.GetString("ERROR_SHARING", resourceCulture);
            }
        }
        
        internal static string ErrorAssociateWorkItem {
            get {
                return ResourceManager.GetString("ErrorAssociateWorkItem", resourceCulture);
            }
        }
        
        internal static string ErrorFetchingWorkItem {
            get {
                return ResourceManager.GetString("ErrorFetchingWorkItem", resourceCulture);
            }
        }
        
        internal static string ErrorRemoveWorkItem {
            get {
                return ResourceManager.GetString("ErrorRemoveWorkItem", resourceCulture);
            }
        }
        
        internal static string FETCHING_CHANGES {
            get {
                return ResourceManager.GetString("FETCHING_CHANGES", resourceCulture);
            }
        }
        
        internal static string FetchWorkItemDetails {
            get {
                return ResourceManager.GetString("FetchWorkItemDetails", resourceCulture);
            }
        }
        
        internal static string FetchWorkitemDetailsInProgress {
            get {
                return ResourceManager.GetString("FetchWorkitemDetailsInProgress", resourceCulture);
            }
        }
        
        internal static string FindLinkedWorkItemsProgress {
            get {
                return ResourceManager.GetString("FindLinkedWorkItemsProgress", resourceCulture);
            }
        }
        
        internal static string GetChangeSetInfo {
            get {
                return ResourceManager.GetString("GetChangeSetInfo", resourceCulture);
            }
        }
        
        internal static string Getting_Resouce_information {
            get {
                return ResourceManager.GetString("Getting_Resouce_information", resourceCulture);
            }
        }
        
        internal static string InvalidWorkItemURI {
            get {
                return ResourceManager.GetString("InvalidWorkItemURI", resourceCulture);
            }
        }
        
        internal static string NO_ITEMS_UNDER_SOURCE_CONTROL {
            get {
                return ResourceManager.GetString("NO_ITEMS_UNDER_SOURCE_CONTROL", resourceCulture);
            }
        }
        
        internal static string OpenCR {
            get {
                return ResourceManager.GetString("OpenCR", resourceCulture);
            }
        }
        
        internal static string OpenCRError {
            get {
                return ResourceManager.GetString("OpenCRError", resourceCulture);
            }
        }
        
        internal static string OpeningWorkItems {
            get {
                return ResourceManager.GetString("OpeningWorkItems", resourceCulture);
            }
        }
        
        internal static string OpeningWorkItemsMessage {
            get {
                return ResourceManager.GetString("OpeningWorkItemsMessage", resourceCulture);
            }
        }
        
        internal static string OpenUsers {
            get {
                return ResourceManager.GetString("OpenUsers", resourceCulture);
            }
        }
        
        internal static string OpenWorkItems {
            get {
                return ResourceManager.GetString("OpenWorkItems", resourceCulture);
            }
        }
        
        internal static string OutgoingChangeSetError {
            get {
                return ResourceManager.GetString("OutgoingChangeSetError", resourceCulture);
            }
        }
        
        internal static string PushNewChanges {
            get {
                return ResourceManager.GetString("PushNewChanges", resourceCulture);
            }
        }
        
        internal static string PushNewChangesError {
            get {
                return ResourceManager.GetString("PushNewChangesError", resourceCulture);
            }
        }
        
        internal static string RemoveCR {
            get {
                return ResourceManager.GetString("RemoveCR", resourceCulture);
            }
        }
        
        internal static string RemoveCRError {
            get {
                return ResourceManager.GetString("RemoveCRError", resourceCulture);
            }
        }
        
        internal static string RemoveWorkItem {
            get {
                return ResourceManager.GetString("RemoveWorkItem", resourceCulture);
            }
        }
        
        internal static string RemoveWorkItems {
            get {
                return ResourceManager.GetString("RemoveWorkItems", resourceCulture);
            }
        }
        
        internal static string RemoveWorkItemsInProgress {
            get {
                return ResourceManager.GetString("RemoveWorkItemsInProgress", resourceCulture);
            }
        }
        
        internal static string REPOSITORIES_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("REPOSITORIES_NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string ScmWorkItemRepoURIMismatch {
            get {
                return ResourceManager.GetString("ScmWorkItemRepoURIMismatch", resourceCulture);
            }
        }
        
        internal static string SelectWorkitems {
            get {
                return ResourceManager.GetString("SelectWorkitems", resourceCulture);
            }
        }
        
        internal static string SHARE {
            get {
                return ResourceManager.GetString("SHARE", resourceCulture);
            }
        }
        
        internal static string SHARE_HELP {
            get {
                return ResourceManager.GetString("SHARE_HELP", resourceCulture);
            }
        }
        
        internal static string ShareFilesWithDeliver {
            get {
                return ResourceManager.GetString("ShareFilesWithDeliver", resourceCulture);
            }
        }
        
        internal static string ShareWithDeliverMessageManyFiles {
            get {
                return ResourceManager.GetString("ShareWithDeliverMessageManyFiles", resourceCulture);
            }
        }
        
        internal static string ShareWithDeliverMessageManyFolders {
            get {
                return ResourceManager.GetString("ShareWithDeliverMessageManyFolders", resourceCulture);
            }
        }
        
        internal static string ShareWithDeliverMessageOneFile {
            get {
                return ResourceManager.GetString("ShareWithDeliverMessageOneFile", resourceCulture);
            }
        }
        
        internal static string ShareWithDeliverMessageOneFolder {
            get {
                return ResourceManager.GetString("ShareWithDeliverMessageOneFolder", resourceCulture);
            }
        }
        
        internal static string ShareWithDeliverTitle {
            get {
                return ResourceManager.GetString("ShareWithDeliverTitle", resourceCulture);
            }
        }
        
        internal static string Sharing_File_Message {
            get {
                return ResourceManager.GetString("Sharing_File_Message", resourceCulture);
            }
        }
        
        internal static string Sharing_Folder_Message {
            get {
                return ResourceManager.GetString("Sharing_Folder_Message", resourceCulture);
            }
        }
        
        internal static string SHARING_SELECTED {
            get {
                return ResourceManager.GetString("SHARING_SELECTED", resourceCulture);
            }
        }
        
        internal static string UpatingWIHistoryProgress {
            get {
                return ResourceManager.GetString("UpatingWIHistoryProgress", resourceCulture);
            }
        }
        
        internal static string WorkItemsChangeSet_Menu {
            get {
                return ResourceManager.GetString("WorkItemsChangeSet_Menu", resourceCulture);
            }
        }
    }
}
