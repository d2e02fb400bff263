/*
 * Imports the COM interface that returns a parent window handle for a given reason GUID, returning
 * the HRESULT as an int.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.process.webui.winform
{
    [
    Guid(@"79eac9d5-bafa-11ce-8c82-00aa004ba90b"),  // IWindowForBindingUI
    ComImport,
    ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IWindowForBindingUI
    {
        [PreserveSig]
        int GetWindow([In] ref Guid rguidReason, [In, Out] ref IntPtr phwnd);
    }
}
