/*
 * Imports the MSHTML link element interface. It exposes href, rel, type and media as read/write
 * BSTR properties, and each getter and setter uses the same dispatch ID as its property.
 * TypeIdentifier lets this local copy match the same interface from other assemblies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F205-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface IHTMLLinkElement
    {
        /// <summary>
        /// Reads or sets the URL the link points to.
        /// </summary>
        [DispId(1005)]
        string href
        {
            [DispId(1005)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1005)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Reads or sets the link relation, such as stylesheet.
        /// </summary>
        [DispId(1006)]
        string rel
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

        /// <summary>
        /// Reads or sets the MIME type declared on the link.
        /// </summary>
        [DispId(1008)]
        string type
        {
            [DispId(1008)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1008)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Reads or sets the media the link applies to.
        /// </summary>
        [DispId(1016)]
        string media
        {
            [DispId(1016)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1016)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
