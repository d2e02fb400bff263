/*
 * Builds WPF pack URIs for images stored under the images folder of an assembly, and can wrap such
 * a URI in an Image control. The overloads chain: the one-argument GetImageUri passes an empty
 * relative path, the two-argument forms fill in the name of the assembly holding this class, and
 * the three-argument forms do the work. GetImage builds its URI through GetImageUri and loads it
 * as the Image's BitmapImage source. The file name constants are meant for the iconName argument.
 */
using System;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui {
	/// <summary>
    /// Serves the image resources embedded in this assembly.
    /// </summary>
    public class ImagePool
    {
        public static string REPOSITORY_LOGIN  = "repository_logged_in.gif"; 
        public static string REPOSITORY_LOGOUT  = "repository_rep.gif";
        public static string USER     = "user_obj.gif";
        public static string TEAM_AREA = "team-area.gif";
        public static string PROJECT_AREA = "project-area.gif";
		
        /// <summary>
        /// PACK_NAME and COMPONENT_RESOURCE_PATH are joined around the assembly name to form the
        /// resource prefix.
        /// </summary>
        public const string PACK_NAME = "pack://application:,,,/";
        public const string COMPONENT_RESOURCE_PATH = ";component/images/";
        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = "\\";
        public const string STREAM_ICON = "stream_obj.gif";   
        public const string WORKSPACE_ICON = "workspace_obj.gif";
        public const string BASELINE_ICON = "baseline_obj.gif";
        public const string COMPONENT_ICON = "compont_obj.gif";
        public const string CHANGE_ICON = "change_obj.gif";
        public const string SNAPSHOT_ICON = "snapshot_obj.gif";
		public const string LOCKS_ICON="locks.gif";
        public const string VIEW_HISTORY="historyview.gif";
        public const string WORKSPACE="workspace_obj.gif";
        public const string STREAM="stream_obj.gif";
        public const string SOURCE_CONTROL="streams_obj.gif";
        public const string COMPONENT = "compont_obj.gif";


        public static System.Uri GetImageUri(string iconName)
        {
            return GetImageUri(iconName, String.Empty);
        }

        public static System.Uri GetImageUri(string iconName, string relativePath)
        {
            String assemblyName =
                Assembly.GetExecutingAssembly().GetName().Name;
            return GetImageUri(iconName, relativePath, assemblyName);
        }

        public static System.Uri GetImageUri(string iconName, string relativePath, string assemblyName)
        {
            String uri = PACK_NAME + assemblyName + COMPONENT_RESOURCE_PATH + relativePath + iconName;            
            // The string must form a valid absolute URI, or the Uri constructor throws a
            // UriFormatException.
            Uri resourceUri = new Uri(uri, UriKind.Absolute);
            return resourceUri;
        }

        public static Image GetImage(string iconName, string relativePath)
        {
            String assemblyName =
                Assembly.GetExecutingAssembly().GetName().Name;
            return GetImage(iconName, relativePath, assemblyName);
        }

        public static Image GetImage(string iconName, string relativePath, string assemblyName)
        {
            Uri imageUri = GetImageUri(iconName, relativePath, assemblyName);
            
            Image image = new Image();
            image.Source = new BitmapImage(imageUri);
            return image;
        }
    }
}
