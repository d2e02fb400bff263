/*
 * Re-exposes selected FilesystemClientResources strings as public static read-only properties for
 * the locate-changeset editor, work item association, load rules and multiple-sandbox messages.
 * Each getter reads the resource on every access and stores nothing itself, so a change to the
 * resource value shows up in the next read.
 */
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client
{
    public static class FilesystemClientResourceUtil
    {
        /// <summary>
        /// The first four properties keep the resource key names exactly as they are, so renaming a
        /// key here means renaming the property along with it.
        /// </summary>
        public static string LCS_source_msg { get { return FilesystemClientResources.LCS_source_msg; } }
        public static string LCS_Source_Msg_with_comp { get { return FilesystemClientResources.LCS_Source_Msg_with_comp; } }
        public static string LCS_target_msg { get { return FilesystemClientResources.LCS_target_msg; } }
        public static string LCS_Fetching_WorkItems { get { return FilesystemClientResources.LCS_Fetching_WorkItems; } }
        public static string AssociateWorkItems_process { get { return FilesystemClientResources.AssociateWorkItems_process; } }
        public static string RemoveWorkItems_process { get { return FilesystemClientResources.RemoveWorkItems_process; } }
        public static string OperationIsInProgress { get { return FilesystemClientResources.OperationIsInProgress; } }
        /// <summary>
        /// The property name differs from the key it reads, Creating_Load_Rule_Progress, so a
        /// search by property name will not find the resource.
        /// </summary>
        public static string CreateLoadRuleProgress { get { return FilesystemClientResources.Creating_Load_Rule_Progress; } }
        public static string LoadRuleDialogTitle { get { return FilesystemClientResources.LoadRuleDialogTitle; } }
        /// <summary>
        /// The LocateChangeset properties below mostly read keys with unrelated names. For example,
        /// LocateChangesetEditorSourceLabel reads Changesets_label and
        /// LocateChangesetFetchingSnapshots reads FilesystemClient_operation_fetching_snapshots.
        /// </summary>
        public static string LocateChangesetResultTextFormat { get { return FilesystemClientResources.LocateChangesetResult_TextFormat; } }
        public static string LocateChangesetEditorSourceLabel { get { return FilesystemClientResources.Changesets_label; } }
        public static string LocateChangesetEditorSourceMessage { get { return FilesystemClientResources.LCSEditor_sourcelabelmessage; } }
        public static string LocateChangesetEditorTargetLabel { get { return FilesystemClientResources.LCSEditor_targetlabel; } }
        public static string LocateChangesetEditorTargetMessage { get { return FilesystemClientResources.LCSEditor_targetlabelmessage; } }
        public static string LocateChangesetEditorButtonAddStream { get { return FilesystemClientResources.LCSTargetButton_addstream; } }
        public static string LocateChangesetFetchingSnapshots { get { return FilesystemClientResources.FilesystemClient_operation_fetching_snapshots; } }
        public static string LocateChangesetEditorButtonAddWorkspace { get { return FilesystemClientResources.LCSTargetButton_addworkspace; } }
        public static string LocateChangesetEditorTitle { get { return FilesystemClientResources.LocateChangesetEditor_Title; } }
        /// <summary>
        /// This reads the key Locate_Changeset_ProjectArea_ButtonLabel, not one under the
        /// LCSTargetButton prefix used by the other two button properties.
        /// </summary>
        public static string LocateChangesetEditorButtonAddProjectArea { get { return FilesystemClientResources.Locate_Changeset_ProjectArea_ButtonLabel; } }
        public static string LocateChangesetEditorShowResultView { get { return FilesystemClientResources.LCS_Show_Result_View; } }
        public static string LocateChangesetEditorShowResultError { get { return FilesystemClientResources.LCS_Show_Result_Error; } }
        public static string LocateChangesetEditorDisconnectedRepository { get { return FilesystemClientResources.LocateChangeset_RepositoryDisconnected; } }
        /// <summary>
        /// Reads the upper-case key INACCESSIBLE under a differently cased property name.
        /// </summary>
        public static string Inaccessible { get { return FilesystemClientResources.INACCESSIBLE; } }
        public static string NoChangesetIncluded { get { return FilesystemClientResources.NoChangesetIncluded; } }
        /// <summary>
        /// These keep the upper-case key names unchanged as property names.
        /// </summary>
        public static string MULTIPLE_SANDBOX_LOAD_MESSAGE { get { return FilesystemClientResources.MULTIPLE_SANDBOX_LOAD_MESSAGE; } }
        public static string MULTIPLE_SANDBOX_SHARE_TITLE { get { return FilesystemClientResources.MULTIPLE_SANDBOX_SHARE_TITLE; } }
        public static string MULTIPLE_SANDBOX_LOAD_DETAIL { get { return FilesystemClientResources.MULTIPLE_SANDBOX_LOAD_DETAIL; } }
        public static string REASON { get { return FilesystemClientResources.REASON; } }
        public static string LCS_BuildSnapshots { get { return FilesystemClientResources.LCS_BuildSnapshots; } }
    }
}
