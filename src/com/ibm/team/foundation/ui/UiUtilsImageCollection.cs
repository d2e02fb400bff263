/*
 * Builds pack URIs for GIF images in the images folder of the Client assembly and turns them into
 * WPF image sources, WPF Image controls or System.Drawing images. GetImageUri, GetImage and
 * GetDrawingImage log failures as warnings and return null instead of throwing.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Controls;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui
{
    public static class UiUtilsImageCollection
    {

        private static readonly string ASSEMBLY_PATH = "Client";

        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public const string PACK_NAME = "pack://application:,,,/";

        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

        public const string FORWARD_SLASH = "/";

        public const string BACKWARD_SLASH = "\\";

        public const string WARNING_ICON = "Warning.gif";

        public const string ERROR_ICON = "error.gif";

        public const string INFO_ICON = "info.gif";

        public const string OK_ICON = "ok.gif";

        public const string REFRESH_ICON = "refresh.gif";

        /// <summary>
        /// Uses the same file as INFO_ICON.
        /// </summary>
        public const string HELP_ICON = "info.gif";

        public const string PROGRESS_ICON = "progress.gif";

        public static Uri GetImageUri(string iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static ImageSource GetImageSource(string iconName)
        {
            // There is no catch here, so a null URI or a load error reaches the caller; GetImage
            // catches them.
            return new BitmapImage(GetImageUri(iconName));
        }

        public static Image GetImage(string iconName)
        {
            try
            {
                return new Image() { Source = GetImageSource(iconName) };
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static System.Drawing.Image GetDrawingImage(string iconName)
        {
            try
            {
                System.Windows.Resources.StreamResourceInfo iconStream = System.Windows.Application.GetResourceStream(GetImageUri(iconName));
                // GetResourceStream gives null when no resource matches, and that case returns
                // null instead of an image.
                return iconStream != null ? System.Drawing.Image.FromStream(iconStream.Stream) : null;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
