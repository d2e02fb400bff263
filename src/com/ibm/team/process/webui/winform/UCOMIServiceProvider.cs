/*
 * Imports the COM service provider. QueryService returns a raw interface pointer for a service
 * GUID and interface ID, with the HRESULT as an int.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.process.webui.winform
{
    [
    Guid(@"6d5140c1-7436-11ce-8034-00aa006009fa"), // UCOMIServiceProvider
    ComImport,
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface UCOMIServiceProvider
    {
        [PreserveSig]
        int QueryService([In]ref Guid guidService, [In]ref Guid riid, out IntPtr ppvObject);
    }

}
