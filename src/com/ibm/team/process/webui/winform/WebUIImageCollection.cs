/*
 * Builds pack URIs for images stored as resources in the WinFormsBrowser assembly and loads them
 * as System.Drawing images for WinForms use. GetImage gets its URI from GetImageUri, reads the
 * content stream through the WPF Application, and decodes it; every failure in either method is
 * traced as a warning and yields null.
 */
using System;
using System.Diagnostics;
using System.IO;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.webui.winform
{
    public static class WebUIImageCollection
    {
        public const string PACK_NAME = "pack://application:,,,/";

        private static readonly string ASSEMBLY_PATH = "WinFormsBrowser";

        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        public const string FORWARD_SLASH = "/";

        public const string BACKWARD_SLASH = "\\";

        ///shared
        public static String LOCATECHANGESET_ICON = "locate_change_obj.gif";


        public static Uri GetImageUri(String iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;
        }

        public static System.Drawing.Image GetImage(String iconName)
        {
            try
            {
                System.Windows.Resources.StreamResourceInfo sri = System.Windows.Application.GetContentStream(GetImageUri(iconName));
                // A null result from GetContentStream means no resource was found, so null is
                // returned without tracing.
                if (sri != null) return System.Drawing.Image.FromStream(sri.Stream);
                return null;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;
        }

    }
}
