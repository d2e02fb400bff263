using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;

namespace com.ibm.team.process.webui.winform
{
    public partial class CustomWebBrowser
    {
        // The IHttpNegotiate3 half of the site: requests and responses pass unchanged, and the
        // client certificate is left to the default (GetSerializedClientCertContext, other half).
        private partial class CustomWebBrowserSite
        {
            private const int E_NOTIMPL = unchecked((int)0x80004001);

            public int BeginningTransaction(string szURL, string szHeaders, uint dwReserved, out IntPtr pszAdditionalHeaders)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "BeginningTransaction method invoked for " + szURL);
                pszAdditionalHeaders = IntPtr.Zero;
                return S_OK;
            }

            public int OnResponse(uint dwResponseCode, string szResponseHeaders, string szRequestHeaders, out IntPtr pszAdditionalRequestHeaders)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "OnResponse method invoked, response code " + dwResponseCode);
                pszAdditionalRequestHeaders = IntPtr.Zero;
                return S_OK;
            }

            public int GetRootSecurityId(out IntPtr pbSecurityId, ref uint pcbSecurityId, uint dwReserved)
            {
                // E_NOTIMPL lets the browser use the security id of the URL itself.
                pbSecurityId = IntPtr.Zero;
                return E_NOTIMPL;
            }
        }
    }
}
