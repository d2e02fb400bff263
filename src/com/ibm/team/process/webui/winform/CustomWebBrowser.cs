using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace com.ibm.team.process.webui.winform
{
    public partial class CustomWebBrowser : WebBrowser
    {
        /// <summary>
        /// Initialises nothing itself; the custom behaviour comes from the site returned by
        /// CreateWebBrowserSiteBase.
        /// </summary>
        public CustomWebBrowser()
        {
        }

        // IHttpSecurity Return Codes
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        /// <summary>
        /// HRESULT error codes have the high bit set, so unchecked is needed to hold them in an int
        /// as negative values.
        /// </summary>
        public const int E_NOINTERFACE = unchecked((int)0x80004002);

        // IWindowFoeBindingUI Return Codes
        public const int RPC_E_RETRY = unchecked((int)0x80010109);

        protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
        {
            // Replacing the default site routes the control's QueryService calls to the handlers
            // below.
            return new CustomWebBrowserSite(this);
        }

        // IHttpSecurity interface GUID
        public static System.Guid IID_IHttpSecurity = new Guid("79eac9d7-bafa-11ce-8c82-00aa004ba90b");
        public static System.Guid IID_IWindowForBindingUI = new Guid("79eac9d5-bafa-11ce-8c82-00aa004ba90b");

        // 57b6c80a - 34c2 - 4602 - bc26 - 66a02fc57153
        public static System.Guid IID_IHttpNegotiate3 = new Guid("57b6c80a-34c2-4602-bc26-66a02fc57153");

        // Wrapper class for the WebBrowserSite class
        private partial class CustomWebBrowserSite : WebBrowserSite, UCOMIServiceProvider, IHttpSecurity, IWindowForBindingUI, IHttpNegotiate3
        {
            /// <summary>
            /// Kept so GetWindow can hand out the control's window handle.
            /// </summary>
            private CustomWebBrowser myWebBrowser;
            public CustomWebBrowserSite(CustomWebBrowser myWebBrowser) : base(myWebBrowser)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "************ Inside MyWebBrowserSite constructor");
                this.myWebBrowser = myWebBrowser;
            }

            #region UCOMIServiceProvider Members

            // Called by MSHTML to retrieve the object that implements the IHttpSecurity interface
            public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
            {
                // Only riid is checked and guidService is ignored, so any service that asks for
                // one of these interfaces gets this site.
                if (riid == IID_IHttpSecurity)
                {
                    // The returned pointer carries a reference that the caller releases.
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IHttpSecurity));
                    return S_OK;
                }
                else if (riid == IID_IWindowForBindingUI)
                {
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IWindowForBindingUI));
                    return S_OK;
                }
                else if (riid == IID_IHttpNegotiate3)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "************ Inside IID_IHttpNegotiate3 block");
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IHttpNegotiate3));
                    return S_OK;
                }
                // The out parameter must be set on every path, and E_NOINTERFACE reports the
                // interface as unsupported.
                ppvObject = IntPtr.Zero;
                return E_NOINTERFACE;
            }

            #endregion

            #region IWindowForBindingUI Members

            // Called by MSHTML to retrieve the HWND of the dialog or window it creates for its UI.
            public int GetWindow(ref Guid rguidReason, ref IntPtr phwnd)
            {
                // The reason GUID is matched against the same interface IDs that QueryService
                // offers.
                if (rguidReason == IID_IHttpSecurity || // Called for IHttpSecurity UI.
                    rguidReason == IID_IWindowForBindingUI || // Called for IWindowForBindingUI UI.
                    rguidReason == IID_IHttpNegotiate3) // Called for IHttpNegotiate3 UI.
                {
                    // Return the window that should parent the UI 
                    phwnd = myWebBrowser.Handle;
                    return S_OK;
                }
                else  // Some other unknown UI.
                {
                    phwnd = IntPtr.Zero;
                    return S_FALSE;	// Use default window.
                }
            }

            #endregion
            #region IHttpSecurity Members

            public int OnSecurityProblem(UInt32 dwProblem)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "OnSecurityProblem method invoked.");
                // Returning S_OK would instead tell the browser to ignore the problem.
                return S_FALSE; // Let the default UI report the problem
            }

            public int GetSerializedClientCertContext(out IntPtr ppbCert, ref int pcbCert)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "GetSerializedClientCertContext method invoked");
                ppbCert = IntPtr.Zero;
                // No certificate is supplied, and pcbCert is left unchanged.
                return S_FALSE;  // Continue operation normally
            }
            #endregion
        }
    }
}
