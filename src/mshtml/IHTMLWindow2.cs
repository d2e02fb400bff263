/*
 * COM interop declaration of the MSHTML window interface. It extends the frames collection and
 * declares only item and execScript.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
  [TypeIdentifier]
  [ComImport]
  [DefaultMember("item")]
  [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
  public interface IHTMLWindow2 : IHTMLFramesCollection2
  {
    /// <summary>
    /// Redeclared with new, hiding the inherited item and keeping the same DispId 0 signature.
    /// </summary>
    [DispId(0)]
    [return: MarshalAs(UnmanagedType.Struct)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    new object item([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);

    /// <summary>
    /// Passes the code and language as BSTRs at DispId 1165. The language defaults to JScript when
    /// omitted.
    /// </summary>
    [DispId(1165)]
    [return: MarshalAs(UnmanagedType.Struct)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    object execScript([In] [MarshalAs(UnmanagedType.BStr)] string code, [In] [MarshalAs(UnmanagedType.BStr)] string language = "JScript");
  }
}
