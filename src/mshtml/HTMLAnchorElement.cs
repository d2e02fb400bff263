using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Embedded interop type of an anchor (a) element; href is the first member of its vtable.
    /// </summary>
    [ComImport]
    [Guid("3050F1DA-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface HTMLAnchorElement
    {
        [DispId(0)]
        string href
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
