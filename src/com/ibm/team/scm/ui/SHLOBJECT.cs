using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui
{
    // The CharSet must match the CharSet of the corresponding PInvoke signature
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct REPARSE_DATA_BUFFER
    {
        /// <summary>
        /// The field order and widths follow the native reparse data layout; reordering them breaks
        /// marshalling.
        /// </summary>
        public uint   ReparseTag;
        public short  ReparseDataLength;
        public short  Reserved;
        public short SubsNameOffset;
        public short SubsNameLength;
        public short PrintNameOffset;
        public short PrintNameLength;
        /// <summary>
        /// A fixed 16K-character buffer, that is 32 KB of UTF-16, for the target names located by
        /// the offset and length fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16 * 1024)]
        public char[] ReparseTarget;
    };

    /// <summary>
    /// Wrapper for SHFILEINFO structure so it can be passed to PInvoke calls
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        /// <summary>Handle to the icon that represents the file. You are responsible for destroying this handle with DestroyIcon when you no longer need it.</summary>
        public IntPtr hIcon;
        /// <summary>Index of the icon image within the system image list.</summary>
        public int iIcon;
        /// <summary>Array of values that indicates the attributes of the file object. For information about these values, see the IShellFolder::GetAttributesOf method.</summary>
        public uint dwAttributes;
        /// <summary>String containing the name of the file as it appears in the Microsoft Windows Shell, or the path and file name of the file that contains the icon representing the file.</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        /// <summary>String describing the type of file.</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
