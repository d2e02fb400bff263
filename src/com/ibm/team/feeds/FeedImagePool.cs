/*
 * Turns feed icon names into WPF pack URIs under the application's images folder, then into bitmap
 * sources and Image controls. Each step logs a failure as a warning and returns null instead of
 * throwing, and a null is passed on, so a bad name gives an Image with no source rather than an
 * error.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Pack URIs, image sources and menu icons for the feed images (the names are those of
    /// FeedsConstants) in this assembly's images folder.
    /// </summary>
    public static class FeedImagePool
    {
        private const string IMAGE_PATH_PREFIX = "pack://application:,,,/Client;component/images/";

        public static readonly string ERROR = FeedsConstants.ERROR_ICON;
        public static readonly string NEWS_ICON = FeedsConstants.NEWS_ICON;
        public static readonly string BLANK_ICON = FeedsConstants.BLANK_ICON;
        public static readonly string BLANK_OVER_ICON = FeedsConstants.BLANK_OVER_ICON;
        public static readonly string FEED_TITLE_ICON = FeedsConstants.FEED_TITLE_ICON;
        public static readonly string PROGRESS_ICON = FeedsConstants.PROGRESS_ICON;

        public static Uri GetImageUri(string iconName)
        {
            try
            {
                // For example "x.png" becomes the prefix followed by "x.png"; a malformed result
                // raises UriFormatException, which is logged below.
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static ImageSource GetImageSource(Uri imageUri)
        {
            try
            {
                // A null URI from the step before gives a null source rather than an exception.
                return imageUri == null ? null : new BitmapImage(imageUri);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        public static Image GetIconImage(string iconName)
        {
            Image image = new Image();
            // Always returns an Image; its Source is null when either step above failed.
            image.Source = GetImageSource(GetImageUri(iconName));
            return image;
        }
    }
}
