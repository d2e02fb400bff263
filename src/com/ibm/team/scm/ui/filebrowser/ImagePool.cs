using System;
using System.Resources;
using System.Drawing;
using System.Reflection;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.filebrowser
{
   public class ImagePool{

     /// <summary>
     /// Assembly short name; it forms the ";component" part of the pack URI so images resolve
     /// inside this assembly's resources.
     /// </summary>
     private static readonly String ASSEMBLY_PATH = (typeof(ImagePool).Assembly.GetName()).Name;
     private const String PACK_NAME = "pack://application:,,,/";
     private const String COMPONENT_RESOURCE_PATH = ";component/images/";
     private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

    // File Icons
     public const String REPOSITORYFILES_ICON = "filesystem_view.gif";
          

     /// <summary>
     /// Get the pack URI of an image with a specific <paramref name="iconName"/>
     /// </summary>
     /// <param name="iconName">the name of the image that is to be returned.</param>
     /// <returns>The absolute URI of the image with a specific filename.</returns>
     public static Uri GetImageUri(String iconName)
     {
          // Throws on a malformed result, unlike GetImageSource, which traces and returns null.
          return new Uri(IMAGE_PATH_PREFIX+iconName, UriKind.Absolute);
     }

     /// <summary>
     /// Get an ImageSource containing an image with a specific <paramref name="iconName"/>
     /// </summary>
     /// <param name="iconName">the name of the image that is to be returned.</param>
     /// <returns>An ImageSource containing an image with a specific filename.</returns>
     public static System.Windows.Media.Imaging.BitmapImage GetImageSource(String iconName)
     {
          // Stays null when the URI or bitmap cannot be built; callers must accept a null image.
          System.Windows.Media.Imaging.BitmapImage bi = null;
          try
          {
               Uri uri = new Uri(IMAGE_PATH_PREFIX+iconName, UriKind.Absolute);
               bi = new System.Windows.Media.Imaging.BitmapImage(uri);
          }
          catch (Exception e)
          {
               // Failure is only traced as a warning, so a missing icon never breaks menu or
               // toolbar creation.
               RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception occurred in getting Image: " + e.ToString());
          }
          return bi;
     }

     /// <summary>
     /// Get an Image containing an image with a specific <paramref name="iconName"/>
     /// </summary>
     /// <param name="iconName">the name of the image that is to be returned.</param>
     /// <returns>An Image showing the image with a specific filename.</returns>
     public static System.Windows.Controls.Image GetImage(String iconName)
     {
          // A null source from GetImageSource still yields an empty Image; null is returned only
          // if creating the control throws.
          try
          {
               return new System.Windows.Controls.Image { Source = GetImageSource(iconName)};
          }
          catch (Exception e)
          {
               RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
          }
          return null;
     }
}
}
