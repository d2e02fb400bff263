/*
 * Imports the MSHTML element interface with four members: attribute lookup, the tag name, and the
 * inner and outer HTML. All calls go through the listed dispatch IDs, and TypeIdentifier lets the
 * local copy match the same interface from other assemblies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface IHTMLElement
    {
        /// <summary>
        /// Returns the attribute value as a VARIANT. lFlags is passed as 0 when the caller omits
        /// it.
        /// </summary>
        [DispId(-2147417610)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object getAttribute([In][MarshalAs(UnmanagedType.BStr)] string strAttributeName, [In] int lFlags = 0);

        [DispId(-2147417108)]
        string tagName
        {
            [DispId(-2147417108)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Reads or replaces the element's contents as a BSTR, without the element's own tag.
        /// </summary>
        [DispId(-2147417086)]
        string innerHTML
        {
            [DispId(-2147417086)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147417086)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Like innerHTML, but the string includes the element's own tag, so setting it replaces
        /// the element itself.
        /// </summary>
        [DispId(-2147417084)]
        string outerHTML
        {
            [DispId(-2147417084)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147417084)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
