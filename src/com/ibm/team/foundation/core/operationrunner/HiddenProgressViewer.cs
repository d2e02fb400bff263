/*
 * An IProgressViewer that shows nothing: progress calls are ignored, and unhandled exceptions only
 * go to the trace log.
 */
#region using

using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

#endregion

namespace com.ibm.team.foundation.core.operationrunner
{
    public class HiddenProgressViewer : IProgressViewer
    {
        #region IProgressViewer Members
        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
            // The full exception text from ToString, including the stack trace, is appended after
            // the message.
            RTCTrace.Msg(TraceLevel.Warning, exceptionMessage + "\n" + e);
        }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
            if (blocking)
            {
                // Blocking display is rejected, so a blocking run cannot use this viewer; the
                // cancel handler is not kept.
                throw new NotSupportedException("HiddenProgressViewer does not support blocking operations");
            }
        }

        public void Start()
        {
        }

        public void ProgressChanged(double progressPercentage, string task, string subTask)
        {
        }

        public void Finish(bool cancelled)
        {
        }

        #endregion
    }
}
