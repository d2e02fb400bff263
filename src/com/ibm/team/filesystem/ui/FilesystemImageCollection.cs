using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The filesystem UI's images, named by their path in the assembly (e.g.
    /// "images\\snapshot_obj.gif"), as pack URIs, image sources or WPF images.
    /// </summary>
    public static class FilesystemImageCollection
    {
        /// <summary>
        /// The load and unload workspace actions' images; their file names are not known, so each
        /// names itself (GetImage then gives null and the menu item shows no icon).
        /// </summary>
        public const string ACTION_LOAD_WS = "ACTION_LOAD_WS";

        public const string ACTION_UNLOAD_WS = "ACTION_UNLOAD_WS";

        /// <summary>The filter button's image when the view's tree is shown; its file name is not known either.</summary>
        public const string FILTER_BUTTON_ENABLED = "FILTER_BUTTON_ENABLED";

        private const string IMAGE_PATH_PREFIX = "pack://application:,,,/Client;component/";

        /// <summary>The pack URI of the image; null when the name makes no URI.</summary>
        public static Uri GetImageUri(string iconPath)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconPath.Replace('\\', '/'), UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static ImageSource GetImageSource(string iconPath)
        {
            return new BitmapImage(GetImageUri(iconPath));
        }

        /// <summary>An image control showing the image; null when it can't be loaded.</summary>
        public static Image GetImage(string iconPath)
        {
            try
            {
                Image image = new Image();
                image.Source = GetImageSource(iconPath);
                return image;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
