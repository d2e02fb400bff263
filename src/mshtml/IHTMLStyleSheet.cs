/*
 * Imports the MSHTML stylesheet interface, reduced to its href property, which is read and set
 * through DispId 1006.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F2E3-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface IHTMLStyleSheet
    {
        /// <summary>
        /// Reads or sets the URL the stylesheet is loaded from, passed as a BSTR.
        /// </summary>
        [DispId(1006)]
        string href
        {
            [DispId(1006)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1006)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
