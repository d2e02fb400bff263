/*
 * Imports the MSHTML style element interface. It exposes the style type as a read/write string and
 * the linked stylesheet object as read-only.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F375-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface IHTMLStyleElement
    {
        [DispId(1002)]
        string type
        {
            [DispId(1002)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1002)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// This property has only a getter, so the sheet object cannot be replaced through it.
        /// </summary>
        [DispId(1004)]
        IHTMLStyleSheet styleSheet
        {
            [DispId(1004)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
