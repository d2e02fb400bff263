/*
 * Imports an MSHTML frames collection as a COM interface. Its default member item takes a VARIANT
 * index by reference and returns the matching entry as a VARIANT.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [DefaultMember("item")]
    [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    public interface IHTMLFramesCollection2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0)]
        object item([In][MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
    }
}
