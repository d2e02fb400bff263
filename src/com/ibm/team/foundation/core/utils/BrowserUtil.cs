/*
 * Opens a URL with Process.Start after path-encoding it, which lets the shell pass it to the
 * default browser. Failures are traced as warnings and return null. The Uri overload forwards the
 * Uri's string form.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.Web;

namespace com.ibm.team.foundation.core.utils
{
    public class BrowserUtil
    {

        /// <summary>
        /// Opens the url in System's default browser.
        /// </summary>
        public static Process OpenInDefaultBrowser(String url)
        {
            try
            {
                // UrlPathEncode escapes characters such as spaces (a space becomes %20) up to the
                // query string and leaves the query as given; Process.Start can return null even
                // on success.
                return Process.Start(HttpUtility.UrlPathEncode(url));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Unable to open the specified url"); //$NON-NLS-1$
                RTCTrace.Msg(TraceLevel.Warning, e.Message);
            }
            return null;
        }

        /// <summary>
        /// Opens the url in System's default browser.
        /// </summary>
        public static Process OpenInDefaultBrowser(Uri url)
        {
            return OpenInDefaultBrowser(url.ToString());
        }

    }
}
