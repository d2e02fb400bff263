/*
 * Turns icon file names into WPF pack URIs, bitmap sources and Image controls for images stored as
 * resources under the images folder of the Client assembly. The calls nest: GetImage wraps
 * GetImageSource, which wraps GetImageUri, and each layer adds one step on top of the one below
 * it. The public name fields supply the file names callers pass in. Failures while building the
 * URI or the Image are written to the trace and come back as null rather than being thrown.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;

using com.ibm.team.build.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.util
{
    public class BuildImageCollection
    {
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";
        private const string ASSEMBLY_PATH = "Client";
        
        public static string PACK_NAME = "pack://application:,,,/";
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;
        public static string FORWARD_SLASH = "/";
        public static string BACKWARD_SLASH = @"\";

        /// <summary>
        /// Each icon name is a bare file name inside the images folder. It is appended directly to
        /// the prefix, with no separator or escaping added.
        /// </summary>
        public static string BUILDS_ICON = "build.gif";
        public static string MY_BUILD_ICON = "mybuild.gif";
        public static string BUILDS_FOLDER_ICON = "builds_obj.gif";
      
        public static string BUILD_ENGINE_FOLDER_ICON = "folder_obj.gif";
        /// <summary>
        /// Engine folders and definition folders share the same image file.
        /// </summary>
        public static string BUILD_DEFINITION_FOLDER_ICON = "folder_obj.gif";
        public static string BUILD_ENGINE_ICON = "build_engine_obj.gif";
        public static string BUILD_ENGINE_WARN_ICON = "warning_engine.gif";
        public static string BUILD_DEFINITION_ICON = "build_type_obj.gif";
        public static string BUILD_QUEUE_ICON = "buildque.gif";

        public static string BUILD_FAILED = "error-log.gif";
        public static string BUILD_SUCCEEDED = "completedblds_obj.gif";
        public static string BUILD_WARNING = "warningblds.gif";
        public static string BUILD_INCOMPLETE = "incomplete.gif";
        public static string BUILD_RUNNING = "running.gif";
        public static string BUILD_CANCELED = "cancelled.gif";
        public static string BUILD_PENDING = "pending.gif";

        public static string BUILD_RUNNING_PERSONAL = "inprogress_personal_build.gif";
        public static string BUILD_RESULT_PERSONAL = "bld_rslt_personal.gif";
        public static string BUILD_PENDING_PERSONAL = "pending_personal_build.gif";
        public static string BUILD_CANCELED_PERSONAL = "cancelled_personal_build.gif";
        public static string BUILD_INCOMPLETE_PERSONAL = "incomplete_personal_build.gif";

        public static string BUILD_STATUS_ERROR = "build_type_err.gif";
        public static string BUILD_STATUS_OK = "build_type_ok.gif";
        public static string BUILD_STATUS_WARN = "build_type_warn.gif";

        public static string REQUEST_BUILD = "rquebuild.gif";
        public static string STOP_BUILD = "stop.gif";
        /// <summary>
        /// Cancelling a build and a failed build use the same image file as BUILD_FAILED.
        /// </summary>
        public static string CANCEL_BUILD = "error-log.gif";
        public static string DELETE_BUILD = "delete_edit.gif";
        public static string WORKITEMS = "sectn_wkitems.gif";
        public const string REFRESH_ICON = "refresh.gif";

        /// <summary>
        /// Gets the Image uri 
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static Uri GetImageUri(String iconName)
        {
            // A URI that fails to build is traced and returns null instead of throwing.
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack, is traced at warning level.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Gets the <code>BitmapImage</code> for the icon
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static System.Windows.Media.ImageSource GetImageSource(String iconName)
        {
            // A null URI makes the BitmapImage constructor throw; GetImage catches that, callers
            // of this method do not.
            return new BitmapImage(GetImageUri(iconName));
        }

        /// <summary>
        /// Gets the <code>Image</code> for the icon
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static System.Windows.Controls.Image GetImage(String iconName)
        {
            // Any failure to load the image is traced and yields null, so callers must check the
            // result.
            try
            {
                // GetImageSource always returns a new BitmapImage when it does not throw. A
                // returned Image therefore always has a Source, and only a null result signals
                // failure.
                return new System.Windows.Controls.Image { Source = GetImageSource(iconName) };
            }
            catch (Exception ex)
            {
                // This catch receives the exception that GetImageSource raises when GetImageUri
                // returned null.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.ToString());
                return null;
            }
        }
    }
}
