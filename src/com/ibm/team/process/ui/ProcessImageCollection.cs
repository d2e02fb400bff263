using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui
{
    /// <summary>
    /// Pack URIs and images of the process UI's icons (images folder of this assembly).
    /// </summary>
    public static class ProcessImageCollection
    {
        private const string IMAGE_PATH_PREFIX = "pack://application:,,,/Client;component/images/";

        /// <summary>
        /// Icon of the project areas root node (no own file is named anywhere: the project area
        /// icon).
        /// </summary>
        public const string PROJECT_AREA_ROOT_ICON = "projectarea_obj.gif";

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

        /// <summary>
        /// An Image of the icon, or null when it can't be loaded.
        /// </summary>
        public static Image GetImage(string iconName)
        {
            try
            {
                return new Image() { Source = new BitmapImage(GetImageUri(iconName)) };
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
