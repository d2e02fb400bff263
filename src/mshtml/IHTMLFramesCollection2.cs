/*
 * COM interop declaration for the MSHTML frames collection. TypeIdentifier marks it for type
 * equivalence. Its default member item, at DispId 0, takes a VARIANT index by reference and
 * returns a VARIANT.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
  [TypeIdentifier]
  [ComImport]
  [DefaultMember("item")]
  [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
  public interface IHTMLFramesCollection2
  {
    [DispId(0)]
    [return: MarshalAs(UnmanagedType.Struct)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    object item([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
  }
}
