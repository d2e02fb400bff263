using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    class ImageUtil
    {
        private const string ASSEMBLY_PATH = "Client";
        public const string PACK_NAME = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public static String ERROR_OBJ = "error_obj.gif";
        public static String WARNING_OBJ = "warning_obj.gif";
        public static String SUCCESS_OBJ = "success_obj.gif";
        public static String ERROR_OVR = "error_ovr.gif";
        public static String SUCCESS_OVR = "success_ovr.gif";
        public static String WARN_OVR = "warn_ovr.gif";
        public static String OPERATION_OBJ = "operation_obj.gif";
        public static String REMOVE_OBJ = "remove_all.gif";
        public static String ACTION_HINT = "smartmode_co.gif";

        public static Uri GetImageUri(String iconName, String relativePath, String assemblyName)
        {
            // relativePath goes between images/ and the icon name with no separator added, so it
            // needs its own trailing slash, as in "sub/".
            return new Uri(PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName, UriKind.Absolute);
        }

        public static Image GetImage(String iconName)
        {
            try
            {
                Image imageControl = new Image();
                // Any exception while building the source is logged and becomes a null return
                // instead of propagating.
                imageControl.Source = GetImageSource(iconName);

                return imageControl;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
            }

            return null;
        }

        public static ImageSource GetImageSource(String iconName)
        {
            // Unlike GetImage, this method catches nothing; the URI comes from the one-argument
            // overload.
            return new BitmapImage(GetImageUri(iconName));
        }


        public static Uri GetImageUri(String iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch(Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
            }

            return null;
        }
    }
}
