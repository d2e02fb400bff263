/*
 * Maps icon names to images embedded in an assembly's images resource folder and loads them for
 * WPF or System.Drawing callers. Each icon is a file-name constant or static field; callers pass
 * one to GetImageUri, which prefixes it with a pack URI pointing at that folder. GetImageSource
 * and GetImage build WPF image objects from the URI, while GetDrawingImage reads the resource
 * stream and decodes it with GDI+. Failures in GetImageUri, GetImage and GetDrawingImage are
 * logged through RTCTrace at Warning level and turned into a null result, whereas GetImageSource
 * lets exceptions reach its caller.
 */
using System;
using System.IO;
using System.Linq;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Static holder with no instance state; every method derives its result from the passed icon
    /// name and the fixed prefix alone, so the same name always yields the same URI.
    /// </summary>
    public static class SCMImageCollection
    {

        /// <summary>
        /// Use the pack protocol and the URI from .NET 3.0 to access images within assemblies. 
        /// See http://msdn2.microsoft.com/en-us/library/ms746622.aspx (assemblies)
        /// See http://msdn2.microsoft.com/en-us/library/aa970069.aspx (pack)
        /// See http://msdn2.microsoft.com/en-us/library/system.uri.aspx (URI)
        /// </summary>
        public const string PACK_NAME = "pack://application:,,,/"; //$NON-NLS-1$
        /// <summary>
        /// Assembly segment of the pack URI. It is static readonly rather than const, so it must
        /// stay declared above IMAGE_PATH_PREFIX: static initializers run in textual order, and a
        /// later position would leave it null when the prefix is built.
        /// </summary>
        private static readonly string ASSEMBLY_PATH = "Client"; //$NON-NLS-1$
        /// <summary>
        /// The ;component part marks the following path as a resource inside the named assembly;
        /// the trailing slash lets icon names be appended directly.
        /// </summary>
        private const string COMPONENT_RESOURCE_PATH = ";component/images/"; //$NON-NLS-1$
        public const string FORWARD_SLASH = "/"; //$NON-NLS-1$
        public const string BACKWARD_SLASH = "\\"; //$NON-NLS-1$
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;


        /////////////////////////////////////////////////////////////////////////////////////////////
        ///
        ///  WHEN YOU ADD NEW CONSTANTS FOR ICONS PLEASE KEEP THEM SORTED 
        ///  ALSO KEEP THIS LIST SORTED PLEASE
        ///
        ///  ALSO PLEASE NOTE: On Linux, these case-sensitive, so name your file in all lowercase.
        ///  you can't just rename the constant names as it'll fail on linux later.
        /// 
        ////////////////////////////////////////////////////////////////////////////////////////////

        //*********************//

        //COST Related

        public const String CURRENT_ICON        = @"current_ovr.gif";


        //*********************//
        //Navigator icons for Repository
        public const String PROJECT_AREA_ICON       = @"projectarea_obj.gif";
        public const String TEAM_AREA_ICON          = @"teamarea_obj.gif";
        public const String ACCESS_GROUP_ICON       = @"access-group_obj.gif";


        public const String STREAMS_ICON            = @"streams_obj.gif";
        public const String STREAM_ICON             = @"stream_obj.gif";
        public const String NEW_STREAM_ICON         = @"new_strm_pal16.gif";
        public const String COMPONENT_ICON          = @"compont_unld_obj.gif";
        public const String TEAM_COMPONENT_ICON     = @"teamcompnt_unld_obj.gif";

        public const String COMPONENT_LOAD_ICON         = @"compont_obj.gif";
        public const String TEAM_COMPONENT_LOAD_ICON    = @"teamcompnt_obj.gif";

        public const String COMPONENT_CREATE_ICON   = @"create_compont.gif";
        public const String COMPONENT_FOLDER_ICON   = @"compts_obj.gif";

        public const String NEW_BASELINE_ICON       = @"create_baseline.gif";
        public const String BASELINE_ICON           = @"baseline_obj.gif";
        public const String SCM_SUSPENDED_CS_FOLDER = @"suspend_folder.gif";

        public const String SCM_QUERIES_FOLDER      = @"scm_query_node_obj.gif";
        public const String SCM_QUERY_STREAM_ICON   = @"scm_query_stream_obj.gif";
        public const String SCM_QUERY_WORKSPACE_ICON = @"scm_query_workspace_obj.gif";
        public const String SCM_QUERY_SNAPSHOT_ICON = @"scm_query_snapshot_obj.gif";
        public const String SCM_QUERY_BASELINE_ICON = @"scm_query_baseline_obj.gif";

        //Component hierarchy icons
        public const String COMPONENT_SUBHIERARCHY_CYCLE_OVRL = @"branch-has-cycle_ovr.gif";
        public const String COMPONENT_HIERARCHY_CYCLE_ABOVE_OVRL = @"cycle-above_ovr.gif";
        public const String COMPONENT_HIERARCHY_CYCLE_BELOW_OVRL = @"cycle-below_ovr.gif";
        public const String COMPONENT_HIERARCHY_CYCLE_OVRL = @"cycle_ovr.gif";
        /// <summary>
        /// COMPONENT_MISSING_OVRL and BASELINE_MISSING_OVRL name the same file, so replacing that
        /// image changes both overlays.
        /// </summary>
        public const String COMPONENT_MISSING_OVRL = @"presence_offline_ovr.gif";
        public const String BASELINE_MISSING_OVRL = @"presence_offline_ovr.gif";

        //*********************//

        //*********************//
        //Navigator icons for Workspace
 	    public const String MYWORKSPACES_ROOT_ICON  = @"workspaces_obj.gif";
 	    public const String WORKSPACE_ICON          = @"workspace_obj.gif";
        public const String WORKSPACE_GROUP_REPO_ICON = @"jazz-src-repo_obj.gif";
        public const String NEW_WORKSPACE_ICON      = @"new_wrksp_pal16.gif";

        //*********************//

        //*********************//

        //Navigator icons for sandboxes

        public const String FOLDER_ICON             = @"folder_obj.gif";
        public const String OPEN_FOLDER_ICON         = @"open_folder_obj.gif";
        /// <summary>
        /// Pack URI lookups match these names against the embedded file names, so the spelling and
        /// case here must match the file as stored.
        /// </summary>
        public const String ADD_TO_FOLDER_ICON      = @"Folder_add_to_folder.gif";
        public const String CREATE_FOLDER_ICON      = @"Folder_create_folder.gif";
        public const String MOVE_TO_FOLDER_ICON     = @"Folder_move_to_folder.gif";
        public const String REMOVE_FROM_FOLDER_ICON = @"Folder_remove_from_folder.gif";
        public const String MY_SOURCE_CONTROL_ICON  = @"Folder_my_source_control_domain.gif";
        public const String INFO_ICON               = @"info.gif";
        public const String SANDBOX_HISTORY_ROOT_ICON = @"sandbox-history_obj.gif";


        public const String SANDBOX_ICON            = @"sandbox_obj.gif";
        public const String FILE_ICON               = @"file_obj.gif";
        public const String CHANGE_EXPLORER_ICON    = @"chg_explorer.gif";
        public const String CHANGESET_ICON          = @"change_obj.gif";
        public const String SNAPSHOT_ICON           = @"snapshot_obj.gif";

        //*********************//
        //DirtyTraverse Decorator Overlays
 	    public const String REFRESH_ICON  = @"refresh_co.gif";
        public const String DELETE_ICON   = @"delete_edit.gif";
        public const String REMOVE_ICON   = @"remove_co.gif";
        public const String USER_ICON     = @"presence_offline.gif";
        public const String USER_OVERLAY  = @"user_ovr.gif";
        public const String PERSONAL_COMP_OVERLAY = @"personal_comp_ovr.gif";
        public const String PROJECT_COMP_OVERLAY  = @"projcompnt_ovr.gif";
        public const String MY_COMP_OVERLAY = @"mycompnt_ovr.gif";

        //Editor and UI Other Icons
        public const String BASELINE_DIAGRAM_ENABLED = @"graphical_baselines.gif";
        public const String BASELINE_DIAGRAM_DISABLED = @"graphical_baselines_disabled.gif";

        //Repository Files Icons
        public const String REPOSITORYFILES_ICON = @"filesystem_view.gif";
        public const String LOAD_AS_ICON = @"load_as.gif";
        public const String ERROR_ICON   = @"error.gif"; 
        /// <summary>
        /// Names written without the @ prefix behave identically, since none of them contain
        /// backslashes.
        /// </summary>
        public const String WARNING_ICON = "warning.gif";

        // DECORATORS FOR SANDBOX PACKAGES/FILES
        // lock files
        public const String OVERLAY_LOCK_USER = "lock_blue_ovr.gif";
        public const String OVERLAY_LOCK_TEAM = "lock_orange_ovr.gif";
        

        // symbolic link icon
        public static string SYM_LINK_ICON = "symbolic_link.gif";

        public static string USER = "user_obj.gif";

        // simple action icons
        public static string ACTION_LOCK_RESOURCE = "locks.gif";

        public static string ACTION_UNLOCK_RESOURCE = "unlock.gif";

        public static string ACTION_CHECK_IN_RESOURCE = "checkin_chnge.gif";

        public static string ACTION_DELIVER_RESOURCE = "deliver_action.gif";

        public static string CURRENT_SANDBOX_ICON = "current-sandbox_obj.gif";
       
        public const String VERSION_CONTROLLED_ICON = @"version_controlled.gif";

        public static string COMBINE_CHANGESET_ICON = "combine_changes.gif";

        // decorators for change sets
        public const String IGNORED_ICON        = "ignored_ovr.gif";
        public const String UNRESOLVED_ICON     = "pending_under.gif";

        public const String INCOMING_ICON       = "in_ovr.gif";
        public const String INCOMING_OUTOING_ICON = "inout_ovr.gif";
        public const String OUTOING_ICON        = "out_ovr.gif";
        public const String CONFLICT_ICON       = "merconflic_ovr.gif";

        

        public const String POTENTIAL_CONFLICT_ICON = "conf_ovr.gif";
        public const String LOCK_ICON               = "lock_orange_ovr.gif";
        public const String LOCK_BLUE_ICON          = "lock_blue_ovr.gif";

        public const String SUSPENDED_OVR           = "suspended_ovr.gif";

        public const String CHANGE_PLUS_OVR       = "chng-plus_ovr.gif";
        public const String CHANGE_PLUS_MANY_OVR  = "chng-plus-many_ovr.gif";


        // editor icons
        public const string ACTION_GAP_EDITOR               = "port_obj.gif";
        /// <summary>
        /// Shares change_obj.gif with CHANGESET_ICON.
        /// </summary>
        public const string SHOW_PENDING_CHANGES_ICON       = "change_obj.gif";
        public static string COLLAPSE_ALL_ICON              = "collapseAll.gif";
        public static string EXPAND_ALL_ICON                = "expandall.gif";
        public static string LOCATECHANGESET_ICON           = "locate-chg-sets_obj.gif";
        public const string COMPLETE_CHANGESET_ICON         = "compchange.gif";
        public static string GENERATE_LOAD_RULES_ICON       = "load-rule_co.gif";

        /// <summary>
        /// These five are PNG files. The extension is part of each name because GetImageUri appends
        /// names exactly as given.
        /// </summary>
        public static string LCS_MATCH_FULL         = "match-full_obj.png";
        public static string LCS_MATCH_THREE_FULL   = "match-threequater_obj.png";
        public static string LCS_MATCH_HALF_FULL    = "match-half_obj.png";
        public static string LCS_MATCH_QUARTER_FULL = "match-quater_obj.png";
        public static string LCS_MATCH_EMPTY        = "match-empty_obj.png";

        // open in
        public static string OPEN_SANDBOX_PROJECT_ICON      = "sandbox-project_co.gif";
        public static string EXPLORE_SANDBOX_ICON           = "sandbox-explorer_co.gif";
        public static string OPEN_SANDBOX_IN_EXPLORER_ICON  = "windows-explorer_co.gif";

        // resource decorators
        public static string ACCEPT_OVR             = "accept_ovr.gif";
        public static string ADD_TO_IGNORELIST_OVR  = "add_ignorelist_ovr.gif";
        public static string CHECKIN_COMMENT_OVR    = "check_in_comment_ovr.gif";
        public static string DISCONNECT_OVR         = "disconnect_ovr.gif";
        public static string MOVE_GENERIC_OVR       = "move_ovr.gif";
        public static string PROPERTIES_OVER        = "properties_ovr.gif";
        public static string RELATED_ARTIFACTS_OVR  = "related_artifact_ovr.gif";
        public static string RELATED_WORKITEMS_OVR  = "related_workitem_ovr.gif";
        public static string REMOVE_IGNORELIST_OVR  = "remove_ignorelist_ovr.gif";
        public static string RENAME_OVR             = "rename_ovr.gif";
        public static string SHARE_OVR              = "share_ovr.gif";
        public static string STATUS_OVR             = "status_ovr.gif";
        public static string UNDO_OVR               = "undo_ovr.gif";

        // icons for remaining items
        public static String TRACK_PENDING_CHANGES_ICON         = "zoom_fullview.gif";
        /// <summary>
        /// Static readonly, unlike its neighbours, so it cannot be reassigned but is still read at
        /// run time rather than inlined.
        /// </summary>
        public static readonly String CREATE_CONFIGURATION_FILE = "create_configuration_file.gif";

        // related artifact icons
        public const String RELATED_ARTIFACT_TYPE_ICON      = @"related_artifact_type.gif";
        public const String RELATED_ARTIFACT_TESTCASE       = @"related_artifact_test_case.gif";
        public const String RELATED_ARTIFACT_TESTSCRIPT     = @"related_artifact_test_script.gif";
        public const String RELATED_ARTIFACT_TESTSUITE      = @"related_artifact_test_suite.gif";
        public const String RELATED_ARTIFACT_REQUIREMENT    = @"related_artifact_requirement.gif";
        public const String RELATED_ARTIFACT_UNRESOLVED     = @"related_artifact_unresolved.gif";
        //*********************//

        /// <summary>
        /// Return an image from the images package, to be used in a WPF application
        /// </summary>
        public static Uri GetImageUri(String iconName)
        {
            // The Uri constructor throws on a string it cannot parse as an absolute URI. The catch
            // turns that into a logged warning and a null result, so callers must handle null;
            // GetImageSource does not check for it.
            try
            {
                return new Uri(SCMImageCollection.IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                // RTCTrace.Msg writes Warning messages only when this assembly's switch or the
                // logger's last known switch is at Warning or higher, so this failure can pass
                // silently.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Return an image source  from the images package, to be used in a WPF application
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static System.Windows.Media.ImageSource GetImageSource(String iconName)
        {         
            // There is no try here. A null URI from GetImageUri makes the BitmapImage constructor
            // throw ArgumentNullException, and that exception and any load error reach the caller;
            // GetImage is the wrapper that catches them.
            var bi = new BitmapImage(GetImageUri(iconName));
            return bi;         
        }

        /// <summary>
        /// Return an image from the images package, to be used in a WPF application
        /// </summary>
        public static Image GetImage(String iconName)
        {
            try
            {
                // Creating a WPF Image control requires an STA thread. On other threads the
                // constructor throws, and the catch below returns null.
                Image i = new Image();
                i.Source = GetImageSource(iconName);
                return i;
            }
            catch (Exception e)
            {
                // A null from this method can come from a failure here or from a URI failure in
                // GetImageUri, since the resulting BitmapImage exception lands in this catch.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Return an image from the images package, to be used in both SWT and WPF
        /// </summary>
        public static System.Drawing.Image GetDrawingImage(String iconName)
        {
            try
            {
                // If GetImageUri returns null, GetResourceStream throws and the catch below
                // handles it. The stream is not disposed, which System.Drawing.Image.FromStream
                // requires: GDI+ reads from the stream for as long as the returned image is in
                // use.
                StreamResourceInfo iconStream = System.Windows.Application.GetResourceStream(GetImageUri(iconName));

                // A null StreamResourceInfo yields null without any log entry, unlike the
                // exception paths.
                if (iconStream != null)
                {
                    // GIF and PNG files are both decoded through GDI+ here. Data that is not a
                    // valid image makes FromStream throw ArgumentException, which is caught below.
                    return System.Drawing.Image.FromStream(iconStream.Stream);
                }
                return null;
            }
            catch (Exception e)
            {
                // Logged at Warning like the other methods, so when both switches are below
                // Warning a null return leaves no trace.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }

      

    }
}
