/*
 * Opens an artifact URL by first offering it to the registered open-URL listeners and, if none
 * handles it, opening it in the web UI. Empty URLs are ignored, and failures are only traced.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.web;
using System;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.process.ui.utils
{
    public class OpenArtifactUtil
    {
        public static void OpenArtifact(DependencyObject dObj, string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    if (!OpenUrlListenerRegistry.DefaultInstance.NotifyListeners(dObj, url))
                    {
                        WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, ex.Message);
                }
            }
        }
    }
}
