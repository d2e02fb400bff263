/*
 * Holds one process-wide instance that exposes five drag-and-drop events, each with a Raise
 * method. Every Raise method calls the subscribers one at a time, and each call has its own
 * try/catch. A handler that throws is logged at warning level, and the remaining handlers still
 * run.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Sample code for using drag and drop that support dragging RTC objects.
    /// </summary>
    public class DragDropServiceUtil
    {
        /// <summary>
        /// Created on the first DefaultInstance access and never replaced afterwards.
        /// </summary>
        private static DragDropServiceUtil instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// The private constructor makes DefaultInstance the only way to get an instance.
        /// </summary>
        private DragDropServiceUtil() 
        {
        }

        /// <summary>
        /// Drag drop service
        /// </summary>
        public static DragDropServiceUtil DefaultInstance
        {
            get
            {
                // The lock makes threads that race on the first access all receive the same
                // instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new DragDropServiceUtil();
                    }
                }
                // Returned outside the lock, which is enough because the field never changes once
                // it is set.
                return instance;
            }
        }

        /// <summary>
        /// The static instance keeps every subscribed handler, and the object behind it, reachable
        /// until that handler is removed.
        /// </summary>
        public event EventHandler<RTCDragEventArgs> RTCDropEvent;
        public event EventHandler<RTCDragEventArgs> RTCDragEnterEvent;
        public event EventHandler<RTCDragEventArgs> RTCDragLeaveEvent;
        public event EventHandler<QueryContinueDragEventArgs> RTCQueryContinueDragEvent;
        public event EventHandler<GiveFeedbackEventArgs> RTCGiveFeedbackDragEvent;

        public void RaiseOnRTCDropEvent(object sender, RTCDragEventArgs args)
        {
            // When there are no subscribers the event is null and nothing is raised.
            if (RTCDropEvent != null)
            {
                // GetInvocationList returns a snapshot array, so handlers added or removed during
                // this loop do not change the current pass.
                foreach (Delegate D in RTCDropEvent.GetInvocationList())
                {
                    try
                    {
                        D.DynamicInvoke(new object[] { sender, args });
                    }
                    catch (Exception ex)
                    {
                        // The exception is swallowed here. The caller never sees it, and the loop
                        // moves on to the next subscriber.
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same per-subscriber dispatch as RaiseOnRTCDropEvent, here for drag-enter.
        /// </summary>
        public void RaiseOnRTCDragEnterEvent(object sender, RTCDragEventArgs args)
        {
            if (RTCDragEnterEvent != null)
            {
                foreach (Delegate D in RTCDragEnterEvent.GetInvocationList())
                {
                    try
                    {
                        D.DynamicInvoke(new object[] { sender, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same per-subscriber dispatch as RaiseOnRTCDropEvent, here for drag-leave.
        /// </summary>
        public void RaiseOnRTCDragLeaveEvent(object sender, RTCDragEventArgs args)
        {
            if (RTCDragLeaveEvent != null)
            {
                foreach (Delegate D in RTCDragLeaveEvent.GetInvocationList())
                {
                    try
                    {
                        D.DynamicInvoke(new object[] { sender, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Every handler receives the same args object, so a later handler sees any change an
        /// earlier one made to it, such as its Action.
        /// </summary>
        public void RaiseOnRTCQueryContinueDragEvent(object sender, QueryContinueDragEventArgs args)
        {
            if (RTCQueryContinueDragEvent != null)
            {
                foreach (Delegate D in RTCQueryContinueDragEvent.GetInvocationList())
                {
                    try
                    {
                        D.DynamicInvoke(new object[] { sender, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// As with query-continue, the one GiveFeedbackEventArgs instance is shared by all handlers
        /// in order.
        /// </summary>
        public void RaiseOnRTCGiveFeedbackDragEvent(object sender, GiveFeedbackEventArgs args)
        {
            if (RTCGiveFeedbackDragEvent != null)
            {
                foreach (Delegate D in RTCGiveFeedbackDragEvent.GetInvocationList())
                {
                    try
                    {
                        D.DynamicInvoke(new object[] { sender, args });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : " + ex.Message);
                    }
                }
            }
        }
    }
}
