using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Convert a file path to the appropriate image for it's icon (file or folder type).
	/// </summary>
	public class PathToImageConverter : IValueConverter
	{	
	    // Singleton Instance
	    public static PathToImageConverter Instance = new PathToImageConverter();
	
	    const string PACK_URI = "pack://application:,,,/{0};component/images/{1}";
	    
	    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	    {
	    	// A null value throws here, before any icon lookup.
	    	var val = value.ToString();
	    	
	    	// setup the default icon to be a generic file
		    var imgFile = "file_obj.gif";	    	
	    	// determine if the value passed is a file or directory path
	    	if(System.IO.Directory.Exists(val))
	    	{
	    		// is directory show a folder
	    		imgFile = "folder_obj.gif";
	    	}
	    	else
	    	{
	    		// this is a file, use the OS to compute its icon 
	    		try	    		
	    		{
	    			var fileInfo = new SHFILEINFO();    			
	    			var cbFileInfo = (uint)Marshal.SizeOf(fileInfo);
	    			// SHGFI_ICON 0x000000100     // get icon
	    			// SHGFI_SMALLICON 0x000000001   // get small icon	
					Win32.SHGetFileInfo(val, 0, ref fileInfo, cbFileInfo, 0x101);
										
	    			// If the lookup throws, the warning is logged and the generic file image below
	    			// is returned instead. The bitmap is a copy, so the icon handle is destroyed after.
	    			try
	    			{
	    				return Imaging.CreateBitmapSourceFromHIcon(fileInfo.hIcon,
        								System.Windows.Int32Rect.Empty,
									    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
	    			}
	    			finally
	    			{
	    				Win32.DestroyIcon(fileInfo.hIcon);
	    			}
		    	}
		    	catch(Exception e)
		    	{
		    		RTCTrace.Msg(TraceLevel.Warning, e.ToString());
		    	}		    		    	
	    	}
	    	
	    	string imgPath = String.Format(PACK_URI, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, imgFile);	
	    	var imagePath = new Uri(imgPath);
	    	var img = new BitmapImage(imagePath);
	    	
	    	return img;
	    }
	    
	    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	    {
	        throw new Exception(SCMUILibraryResources.NOT_IMPLEMENTED);
	    }
	}
}
