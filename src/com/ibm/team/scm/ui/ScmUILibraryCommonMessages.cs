/*
 * Holds shared SCM UI message strings as public static fields, each copied from the property of
 * the same name on SCMUILibraryResources (aliased as messages) when the class is first used.
 * Callers read these fields instead of the resource class, so they all see the same values. The
 * fields are set once by static initializers, so a later change in what the resource class returns
 * does not reach them. They are not readonly, so code that assigns one replaces the text for every
 * caller.
 */
namespace com.ibm.team.scm.ui
{
    using messages = com.ibm.team.scm.ui.resources.SCMUILibraryResources;

    /// <summary>
    /// The messages of the SCM UI library that other parts share. Static fields copied from the
    /// resource class when this type is first used.
    /// </summary>
    public class ScmUILibraryCommonMessages
    {
        /// <summary>
        /// Each field takes the resource property of the same name. Keep the names matched when
        /// adding a message, so the field and the resource text stay paired.
        /// </summary>
        public static string ACCEPT_TITLE = messages.ACCEPT_TITLE;
        public static string Add_To_Container_Error_Title = messages.Add_To_Container_Error_Title;
        public static string CompareWithLocal = messages.CompareWithLocal;
        public static string CompareWithOther = messages.CompareWithOther;
        public static string CompareWithPrevious = messages.CompareWithPrevious;
        /// <summary>
        /// The container messages come as title and message pairs for the add, create and remove
        /// cases.
        /// </summary>
        public static string Create_Container_Error_Message = messages.Create_Container_Error_Message;
        public static string Create_Container_Error_Title = messages.Create_Container_Error_Title;
        public static string DELIVER_FILES = messages.DELIVER_FILES;
        /// <summary>
        /// The four DELIVER_NOFLOWTARGET fields together form one message: its text, message id,
        /// user action and user explanation. These are the same four parts that MessageDetails
        /// takes in EditorUtil.
        /// </summary>
        public static string DELIVER_NOFLOWTARGET_MessageId = messages.DELIVER_NOFLOWTARGET_MessageId;
        public static string DELIVER_NOFLOWTARGET_USERACTION = messages.DELIVER_NOFLOWTARGET_USERACTION;
        public static string DELIVER_NOFLOWTARGET_USEREXPLANATION = messages.DELIVER_NOFLOWTARGET_USEREXPLANATION;
        public static string DELIVER_NOFLOWTARGET_USERMSG = messages.DELIVER_NOFLOWTARGET_USERMSG;
        public static string DELIVER_TITLE = messages.DELIVER_TITLE;
        public static string DefaultEditorNotFound = messages.DefaultEditorNotFound;
        public static string Deliver_More_Than_Selected_Warning = messages.Deliver_More_Than_Selected_Warning;
        public static string Disonnect_cfa_dialog_message = messages.Disonnect_cfa_dialog_message;
        public static string EDIT_COMMENT_MESSAGE = messages.EDIT_COMMENT_MESSAGE;
        public static string EDIT_COMMENT_TITLE = messages.EDIT_COMMENT_TITLE;
        public static string ERROR_GETTING_CHANGESETINFO = messages.ERROR_GETTING_CHANGESETINFO;
        public static string Error_can_not_start_daemon = messages.Error_can_not_start_daemon;
        public static string GenericErrorLoadAs = messages.GenericErrorLoadAs;
        public static string GenericErrorOpeningFile = messages.GenericErrorOpeningFile;
        public static string GettingResourcePath = messages.GettingResourcePath;
        public static string LoadAs = messages.LoadAs;
        public static string LoadFileAs = messages.LoadFileAs;
        public static string LoadFolderAs = messages.LoadFolderAs;
        public static string LoadWizardData_load_dialog_title = messages.LoadWizardData_load_dialog_title;
        public static string LocalFileNotFound = messages.LocalFileNotFound;
        public static string LockInfoContributorName_User = messages.LockInfoContributorName_User;
        public static string My_Source_Control_Title = messages.My_Source_Control_Title;
        public static string OpenFile = messages.OpenFile;
        public static string OpenLocalFile = messages.OpenLocalFile;
        public static string OpenRemoteFile = messages.OpenRemoteFile;
        public static string OpeningLocalFile = messages.OpeningLocalFile;
        public static string OpeningRemoteFile = messages.OpeningRemoteFile;
        public static string Operation_disconnecting_sandbox = messages.Operation_disconnecting_sandbox;
        public static string Remove_From_Container_Confirm_Message = messages.Remove_From_Container_Confirm_Message;
        public static string Remove_From_Container_Confirm_Title = messages.Remove_From_Container_Confirm_Title;
        public static string Remove_From_Container_Error_Message = messages.Remove_From_Container_Error_Message;
        public static string Remove_From_Container_Error_Title = messages.Remove_From_Container_Error_Title;
        public static string ResourceLockedDecorator = messages.ResourceLockedDecorator;
        /// <summary>
        /// The SELECT_ titles cover a single or a plural choice of streams, of workspaces, or of
        /// both, so a picker can take the title that matches what it allows.
        /// </summary>
        public static string SELECT_STREAMS_AND_WORKSPACES_TITLE = messages.SELECT_STREAMS_AND_WORKSPACES_TITLE;
        public static string SELECT_STREAMS_TITLE = messages.SELECT_STREAMS_TITLE;
        public static string SELECT_STREAM_TITLE = messages.SELECT_STREAM_TITLE;
        public static string SELECT_STREAM_WORKSPACE_TITLE = messages.SELECT_STREAM_WORKSPACE_TITLE;
        public static string SELECT_WORKSPACES_TITLE = messages.SELECT_WORKSPACES_TITLE;
        public static string SELECT_WORKSPACE_TITLE = messages.SELECT_WORKSPACE_TITLE;
        /// <summary>
        /// Static initializers run in the order written, but no field here depends on another.
        /// </summary>
        public static string VALIDATING_LOAD = messages.VALIDATING_LOAD;
    }
}
