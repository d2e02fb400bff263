/*
 * Builds WPF pack URIs that point at image resources compiled under an images folder of an
 * assembly, and loads such an image as a System.Drawing image. The URI overloads chain from fewest
 * to most arguments. The relative path defaults to empty, and the assembly defaults to the one
 * holding ImagePool. GetImage resolves the icon through the one-argument form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Resources;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem
{
    internal class ImagePool
    {

        public const string PACK_NAME = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = "\\";

        // Please keep these icons in alphabetical order
        public const string ACCEPT_ICON = "accept_action.gif";  // Accept action icon
        public const string CHANGE_SUMMARY = "change_summary.gif";      // Change Summary icon
        public const string EDIT_CHANGE_SET_COMMENT = "check_in_comment_ovr.gif"; // Edit/Override Change Set Comment icon
        public const string LOCATE_CHANGE_SET = "locate_change_obj.gif";  // Locate Change Set icon
        public const string RELATED_ARTIFACTS = "related_artifact_ovr.gif"; // Related Artifacts icon

        public static Uri GetImageUri(string iconName)
        {
            return ImagePool.GetImageUri(iconName, string.Empty);
        }

        public static Uri GetImageUri(string iconName, string relativePath)
        {
            // Only the simple assembly name goes into the pack URI, so by default images resolve
            // from this library's own resources.
            string assemblyName = typeof(ImagePool).Assembly.GetName().Name;

            return ImagePool.GetImageUri(iconName, relativePath, assemblyName);
        }

        public static Uri GetImageUri(string iconName, string relativePath, string assemblyName)
        {
            return new Uri(PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName, UriKind.Absolute);
        }

        public static System.Drawing.Image GetImage(string iconName)
        {
            System.Drawing.Image img = null;

            // Any exception from resolving or decoding the resource is only traced as a warning,
            // so callers get null instead of an exception.
            try
            {
                var imgStreamInfo = Application.GetContentStream(ImagePool.GetImageUri(iconName));
                if (imgStreamInfo != null)
                {
                    img = Image.FromStream(imgStreamInfo.Stream);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }

            return img;
        }
    }
}
