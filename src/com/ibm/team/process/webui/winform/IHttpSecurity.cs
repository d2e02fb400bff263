/*
 * Imports an IUnknown COM interface that supplies a window handle for prompts and receives
 * security problem codes, returning HRESULTs as ints.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.process.webui.winform
{
    [
    Guid(@"79eac9d7-bafa-11ce-8c82-00aa004ba90b"),
    ComImport,
    ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IHttpSecurity
    {
        [PreserveSig]
        int GetWindow([In] ref Guid rguidReason, [In, Out] ref IntPtr phwnd);

        [PreserveSig]
        int OnSecurityProblem([MarshalAs(UnmanagedType.U4), In] UInt32 dwProblem);
    }
}
