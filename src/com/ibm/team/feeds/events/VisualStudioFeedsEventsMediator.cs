/*
 * Process-wide event hub through which Feeds code announces that an inline comment was added or
 * that a Feeds tool window was disposed. Subscribers attach to the public events on
 * DefaultInstance, and internal code raises them with OnCommentAdded and
 * OnFeedsToolWindowDisposed. Both raisers call each subscriber in turn inside its own try block. A
 * listener that throws is traced at Info level and the remaining listeners still run. The final
 * success trace is written only when no listener threw.
 */
using System;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.events
{
    /// <summary>
    /// Class used for firing events
    /// </summary>
    public class VisualStudioFeedsEventsMediator
    {
        /// <summary>
        /// Private so that instances come only through DefaultInstance.
        /// </summary>
        private VisualStudioFeedsEventsMediator()
        {
            // do nothing
        }

        /// <summary>
        /// Gets an instance of the singleton.
        /// </summary>
        public static VisualStudioFeedsEventsMediator DefaultInstance
        {
            get
            {
                // Takes the lock on every read, not just the first, so two threads racing on first
                // access cannot each create an instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new VisualStudioFeedsEventsMediator();
                    }
                }

                return instance;

            }
        }

        #region Events

        /// <summary>
        /// When a comment was added we will notify the Feeds listeners.
        /// </summary>
        public event EventHandler<InlineCommentEventArgs> CommentAdded;

        /// <summary>
        /// When a Feeds toolwindow is closed, notify the Feeds listeners.
        /// </summary>
        public event EventHandler<FeedsToolWindowEventArgs> FeedsToolWindowDisposed;
        #endregion

        internal void OnCommentAdded(InlineCommentEventArgs args)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Firing CommentAdded event for Feeds");
            if (CommentAdded == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "CommentAdded - No delegates exist");
                return;
            }

            // Takes the invocation list so each delegate is called separately; one multicast call
            // would stop at the first exception and skip the listeners after it.
            Delegate[] delegates = CommentAdded.GetInvocationList();
            bool executedSuccessfully = true;
            foreach (var dlg in delegates)
            {
                try
                {
                    // DynamicInvoke wraps an exception thrown by the listener in a
                    // TargetInvocationException, which the catch below traces and swallows.
                    dlg.DynamicInvoke(this, args);
                }
                catch (Exception ex)
                {
                    executedSuccessfully = false;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OnCommentAdded: Error invoking event :" + ex);
                }
            }

            if (executedSuccessfully)
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "CommentAdded event for Feeds fired successfully");

        }

        internal void OnFeedsToolWindowDisposed(FeedsToolWindowEventArgs args)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Firing OnFeedsToolWindowDisposed for Feeds");
            // Same per-listener isolation as OnCommentAdded; with no subscribers only a verbose
            // trace is written.
            if (FeedsToolWindowDisposed != null)
            {
                Delegate[] delegates = FeedsToolWindowDisposed.GetInvocationList();
                bool executedSuccessfully = true;
                foreach (var dlg in delegates)
                {
                    try
                    {
                        dlg.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        executedSuccessfully = false;
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OnFeedsToolWindowDisposed: Error invoking event : :" + ex);
                    }
                }

                if (executedSuccessfully)
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "OnFeedsToolWindowDisposed for Feeds fired successfully");
            }
            else
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "OnFeedsToolWindowDisposed - No delegates exist");
            }
        }

        #region singleton helpers

        /// <summary>
        /// Static field initializer, so the lock object exists before DefaultInstance is first
        /// read.
        /// </summary>
        private static Object lockInstance = new Object();
        private static VisualStudioFeedsEventsMediator instance = null;

        #endregion singleton helpers
    }
}
