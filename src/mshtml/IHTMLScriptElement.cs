/*
 * Imports the MSHTML script element interface, whose only member is the script's source text as a
 * read/write BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface IHTMLScriptElement
    {
        /// <summary>
        /// Setting this property replaces the inline script's contents, and getting it returns
        /// them.
        /// </summary>
        [DispId(1006)]
        string text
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
