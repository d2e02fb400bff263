/*
 * Builds WPF images for the reports UI from GIF files embedded in the ReportsUI assembly,
 * addressed through pack URIs.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.reports.util {	
	
	class ReportsImageCollection 	{
		public static String PACK_NAME = @"pack://application:,,,/";
		
		private const String COMPONENT_RESOURCE_PATH = @";component/images/";
		private const String ASSEMBLY_PATH = "ReportsUI";
		/// <summary>
		/// The prefix is built once. GetImageUri appends a file name, e.g. REPORT gives the prefix
		/// followed by reports.gif.
		/// </summary>
		private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;
		
		public static String FORWARD_SLASH = "/";
		public static String BACKWARD_SLASH = "\\";

		public static  String REPORTS_DOMAIN = "reports_obj.gif";
		
		public static  String REPORTS_FOLDER = "folder_obj.gif";
		
		public static  String REPORT = "reports.gif";
		public static  String DEFAULT_REPORT = "default-report.gif";
		public static  String REFRESH = "refresh.gif";
		public static  String DELETE = "delete.gif";
		public static  String RENAME = "rename.gif";

		public static Uri GetImageUri(String iconName) {
			try {
				// A failure to build the Uri is logged as a warning and returned as null.
				return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
			} catch (Exception e) {
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
				return null;
			}
		}

		public static System.Windows.Media.ImageSource GetImageSource(String iconName) {
			return new BitmapImage(GetImageUri(iconName));			
		}
		
		/// <summary>
		/// A null Uri makes the BitmapImage constructor throw. GetImage logs that and any load
		/// error and returns null, while GetImageSource lets exceptions through.
		/// </summary>
		public static System.Windows.Controls.Image GetImage(String iconName) {
			try {
				return new Image { Source = GetImageSource(iconName) };
			} catch (Exception e) {
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
				return null;
			}
		}
	}
}
