/*
 * Builds WPF pack URIs and images for GIF icons held under images/ in an assembly's resources,
 * naming the icons through the constants below. GetImageUri joins the pack prefix, assembly name,
 * component path and icon name, defaulting to the assembly that contains ImagePool. GetImageSource
 * loads that URI into a BitmapImage, and GetImage puts it in an Image control, returning null
 * after tracing a warning if that throws.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.filesystem.changesummary
{
    public class ImagePool
    {
        /// <summary>
        /// Pack-URI prefix for application resources; the comma run is part of the fixed pack
        /// syntax, not a typo.
        /// </summary>
        public const string PACK_NAME = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        public const string RESOURCE_PATH = "resources/";
        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = "\\";

        //Change summary view icon
        public const string CHANGE_SUMMARY_ICON = "change_summary.gif";
        //Component icon
        public const string COMPONENT_ICON = "component_obj.gif";
        //Folder Icon
        public const string FOLDER_ICON = "folder_obj.gif";
        //File Icon
        public const string FILE_ICON = "file_obj.gif";
        //Change workspace icon
        public const string CHANGE_WORKSPACE_ICON = "change_workspace.gif";
        //File has been changed icon           
        public const string OVERLAY_FILE_CHANGE_DIRTY_ICON = "overlay_change_dirty.gif";
        //File has been added icon           
        public const string OVERLAY_FILE_CHANGE_ADD_ICON = "overlay_change_add.gif";
        //File has been deleted icon           
        public const string OVERLAY_FILE_CHANGE_DEL_ICON = "overlay_change_delete.gif";
        //Baseline Icon
        public const string BASELINE_ICON = "baseline_obj.gif"; 
        //IN Workspace folder 
        public const string IN_FOLDER_ICON = "in_folder_obj.gif"; 
        //Outof Workspace folder 
        public const string OUT_FOLDER_ICON = "out_folder_obj.gif";
        //Symbolic Link
        public const string SYM_LINK_ICON = "symbolic_link.gif";
        //Change set icon in table
        public const string CHANGESET_ICON = "change_obj.gif";

        public const string OVERLAY_OUT_SMALL_ICON = "out_ovr.gif";
        public const string OVERLAY_OUT_BIG_ICON = "outchg_ovr.gif";
        public const string OVERLAY_OUT_ADD_ICON = "outadd_ovr.gif";
        public const string OVERLAY_OUT_DELETE_ICON = "outdel_ovr.gif";

        public const string OVERLAY_IN_SMALL_ICON = "in_ovr.gif";
        public const string OVERLAY_IN_BIG_ICON = "inchg_ovr.gif";
        public const string OVERLAY_IN_ADD_ICON = "inadd_ovr.gif";
        public const string OVERLAY_IN_DELETE_ICON = "indel_ovr.gif";
        public const string CHANGESET_COMPLETE_ICON = "compchange.gif";
        public const string OVERLAY_WORKITEM_ICON = "chng-plus_ovr.gif";
        public const string OVERLAY_MANY_WORKITEM_ICON = "chng-plus-many_ovr.gif";

        //Check box icon
        public const string DETAILS_PANE_CHECKED_ICON = "checked.gif";

        // Warning icon
        public const string WARNING_ICON = "warning.gif";
        
        public static System.Uri GetImageUri(string iconName)
        {
            // Resolves against this library's own assembly, not the caller's, so other assemblies
            // must use the two-argument overload.
            string assembly = typeof(ImagePool).Assembly.GetName().Name;
            return GetImageUri(iconName, assembly);
        }
        
        public static System.Uri GetImageUri(string iconName, string assemblyName)
        {
            // UriKind.Absolute is valid because the pack prefix makes the URI absolute.
            return new System.Uri(PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + iconName, UriKind.Absolute);
        }
 
        /// <summary>
        /// Plain string joining, not a pack URI: relativePath must supply its own trailing
        /// separator. For example, "x/" and "a.gif" give "resources/x/a.gif".
        /// </summary>
        public static string GetResourcePath(string iconName, string relativePath)
        {
            return RESOURCE_PATH + relativePath + iconName;
        }

        public static ImageSource GetImageSource(string iconName)
        {
            // Not wrapped in try, so errors raised while building the bitmap reach the caller;
            // only GetImage catches them.
            return new BitmapImage(GetImageUri(iconName));
        }

        public static Image GetImage(string iconName)
        {
            try
            {
                return new Image() { Source = GetImageSource(iconName) };
            }
            catch(Exception x)
            {
                // Failures are logged as warnings and the method returns null, so callers must
                // handle a missing image.
                RTCTrace.Msg(TraceLevel.Warning, x.ToString());                
            }
            return null;
        }
    }
}
