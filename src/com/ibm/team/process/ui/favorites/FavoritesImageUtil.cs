/*
 * Builds WPF pack URIs for images in the images folder of the Client assembly's resources and
 * wraps them as BitmapImage sources or Image controls. GetImage builds on GetImageSource, which
 * builds on GetImageUri. Failures in the first and last are traced as warnings and returned as
 * null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Media.Animation;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.process.ui.favorites
{
    class FavoritesImageUtil
    {
        #region Constants

        private static readonly String ASSEMBLY_PATH = "Client";

        public const String PACK_NAME = "pack://application:,,,/";
        private const String COMPONENT_RESOURCE_PATH = ";component/images/";
        /// <summary>
        /// Built once from the pack scheme, the assembly name and the component images path. An
        /// icon name is appended directly after it.
        /// </summary>
        private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public const string FORWARD_SLASH = "/";

        public const string BACKWARD_SLASH = "\\";
        #endregion

        #region Static methods
       

        /// <summary>
        /// Returns null instead of throwing when the combined string is not a valid absolute URI;
        /// the exception text goes to the trace as a warning.
        /// </summary>
        public static System.Uri GetImageUri(String iconName)
        {
            try
            {
                return new System.Uri(IMAGE_PATH_PREFIX + iconName, System.UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }



        /// <summary>
        /// Has no catch of its own, so exceptions from the BitmapImage constructor reach the
        /// caller; GetImage is the variant that catches them.
        /// </summary>
        public static ImageSource GetImageSource(String iconName)
        {
            return new BitmapImage(GetImageUri(iconName));
        }

        /// <summary>
        /// This helper method is meant for use only when a bindable image source is not required.
        /// </summary>
        public static Image GetImage(String iconName)
        {
            // Catches anything GetImageSource throws, so callers get null rather than an
            // exception.
            try
            {
                Image image = new Image();
                image.Source = GetImageSource(iconName);
                return image;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }
        #endregion

        #region Icon Names
        /// <summary>
        /// Icon file names to pass to the methods above; they are resolved against the images path.
        /// </summary>
        public const String REFRESH_ICON = "refresh_co.gif";
        public const String DELETE_ICON = "delete_edit.gif";

        #endregion
    }
}
