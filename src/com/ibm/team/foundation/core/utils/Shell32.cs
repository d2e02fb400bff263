using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// This class contains wrapper for exposed shell32 win32 API.
    /// </summary>
    [ComVisible(false)]
    public static class Shell32
    {
        /// <summary>
        /// Shell change-notify event ids and flags passed to SHChangeNotify.
        /// </summary>
        private const uint SHCNE_ATTRIBUTES = 0x00000800;

        private const uint SHCNE_UPDATEDIR = 0x00001000;

        private const uint SHCNE_UPDATEITEM = 0x00002000;

        /// <summary>
        /// SHCNF_PATHW means the parameters are UTF-16 path strings, which matches
        /// StringToHGlobalUni below.
        /// </summary>
        private const uint SHCNF_PATHW = 0x0005;

        /// <summary>
        /// SHCNF_FLUSH makes the call wait until the shell has processed the notification, so
        /// freeing the buffer right after it returns is done only after the shell is finished with
        /// it.
        /// </summary>
        private const uint SHCNF_FLUSH = 0x1000;

        /// <summary>
        /// ShowWindow values for ShellExecute: normal, maximized, or shown without activating.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;

        private const int SW_SHOWMAXIMIZED = 3;

        private const int SW_SHOWNA = 8;

        /// <summary>
        /// Shell API used to notify changes to the system.
        /// https://msdn.microsoft.com/en-in/library/windows/desktop/bb762118(v=vs.85).aspx
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SHChangeNotify(uint eventId, uint uFlags, IntPtr param1, IntPtr param2);

        /// <summary>
        /// Win32 API - ShellExecute
        /// Using this API, we can launch registered apps for files
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int ShellExecute(IntPtr hwnd,string Operation,string filename, string parameters, string directory, int showCmd);

        /// <summary>
        /// Notifies shell with changes made to the folders/files
        /// </summary>
        /// <param name="path">path to set/remove registered shell overlay icons.</param>
        public static void RefreshItemInExplorer(String path)
        {
            try
            {
                // The same unmanaged buffer is passed as both item parameters. It is freed only
                // when no exception is thrown in between.
                IntPtr pathPtr = Marshal.StringToHGlobalUni(path);
                SHChangeNotify(SHCNE_UPDATEITEM, 
                                SHCNF_PATHW | SHCNF_FLUSH, 
                                pathPtr, pathPtr);
                Marshal.FreeHGlobal(pathPtr);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Notifies shell about attribute changes.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb762118(v=vs.85).aspx
        /// </summary>
        /// <param name="path">path for setting/removing registered shell overlay icons.</param>
        public static void RefreshFolderAttributesInExplorer(String path)
        {
            try
            {
                IntPtr pathPtr = Marshal.StringToHGlobalUni(path);
                // A null second parameter is the form these single-path events use.
                SHChangeNotify(SHCNE_ATTRIBUTES,
                                SHCNF_PATHW | SHCNF_FLUSH,
                                pathPtr, IntPtr.Zero);
                Marshal.FreeHGlobal(pathPtr);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Notifies shell with changes in folder.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb762118(v=vs.85).aspx
        /// </summary>
        /// <param name="path">path for setting/removing registered shell overlay icons.</param>
        public static void RefreshFolderInExplorer(String path)
        {
            try
            {
                IntPtr pathPtr = Marshal.StringToHGlobalUni(path);
                SHChangeNotify(SHCNE_UPDATEDIR,
                                SHCNF_PATHW | SHCNF_FLUSH,
                                pathPtr, IntPtr.Zero);
                Marshal.FreeHGlobal(pathPtr);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Opens folder in a new window (Shows files/subfolders present inside given folder path).
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx
        /// </summary>
        /// <param name="Folder">full path to the folder to be displayed in window</param>
        public static void OpenFolder(String Folder)
        {
            // The return value is ignored; ShellExecute reports failure through a value of 32 or
            // less.
            ShellExecute(IntPtr.Zero, "open", Folder, null, null, SW_SHOWMAXIMIZED);
        }

        /// <summary>
        /// Opens folder in a new window (Same as 'Open' API - additionaly this shows the window without activating it).
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx
        /// </summary>
        /// <param name="Folder">full path to the folder to be displayed in window</param>
        public static void DisplayWindow(String Folder)
        {
            // SW_SHOWNA shows the window without taking focus from the caller.
            ShellExecute(IntPtr.Zero, "open", Folder, null, null, SW_SHOWNA);
        }

        /// <summary>
        /// Explores folder in a new window (Same as 'Open' API - additionaly this opens the folder in FULL SCREEN).
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx
        /// </summary>
        /// <param name="Folder">full path to the folder to be explored in window</param>
        public static void ExploreFolder(String Folder)
        {
            ShellExecute(IntPtr.Zero, "explore", Folder, null, null, SW_SHOWMAXIMIZED);
        }

        /// <summary>
        /// Opens file in associated application.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx
        /// </summary>
        /// <param name="FileName">full path to the file</param>
        public static void OpenFile(String FileName)
        {
            // A null verb runs the file's default action.
            ShellExecute(IntPtr.Zero, null, FileName, null, null, SW_SHOWNORMAL);
        }
    }
}
