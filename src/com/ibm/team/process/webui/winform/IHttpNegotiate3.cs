/*
 * Imports an IUnknown-based COM interface whose methods negotiate HTTP request and response
 * headers and client security data for a download.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.process.webui.winform
{
    [
    Guid(@"57b6c80a-34c2-4602-bc26-66a02fc57153"),
    ComImport,
    ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IHttpNegotiate3
    {
        /// <summary>
        /// Because of PreserveSig, the HRESULT comes back as an int instead of an exception, and
        /// extra headers come back as a raw unmanaged string pointer.
        /// </summary>
        [PreserveSig]
        int BeginningTransaction([MarshalAs(UnmanagedType.LPWStr), In] string szURL, [MarshalAs(UnmanagedType.LPWStr), In] string szHeaders, [MarshalAs(UnmanagedType.U4), In] uint dwReserved, out IntPtr pszAdditionalHeaders);

        [PreserveSig]
        int OnResponse([MarshalAs(UnmanagedType.U4), In] uint dwResponseCode, [MarshalAs(UnmanagedType.LPWStr), In] string szResponseHeaders, [MarshalAs(UnmanagedType.LPWStr), In] string szRequestHeaders, out IntPtr pszAdditionalRequestHeaders);

        /// <summary>
        /// pcbSecurityId goes in as the buffer size and comes back as the number of bytes written
        /// to pbSecurityId.
        /// </summary>
        [PreserveSig]
        int GetRootSecurityId(out IntPtr pbSecurityId, [MarshalAs(UnmanagedType.U4), In, Out] ref uint pcbSecurityId, [MarshalAs(UnmanagedType.U4), In] uint dwReserved);

        [PreserveSig]
        int GetSerializedClientCertContext(out IntPtr ppbCert, [In, Out] ref int pcbCert);
    }
}
