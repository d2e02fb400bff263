/*
 * Raises an event whose handlers take an extra progress monitor argument. The caller's monitor is
 * split among the handlers, and their failures are collected into a MultiStatus instead of
 * stopping at the first one. Cancellation is handled differently: it propagates as
 * OperationCanceledException.
 */
#region Using directives

using System;
using System.Reflection;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;


#endregion

namespace com.ibm.team.foundation.core.events
{
    public static class ProgressMonitorEvents
    {
        public static void RaiseEvent(Delegate[] delegates, Object sender, EventArgs args, IProgressMonitor monitor, MultiStatus status)
        {
            // A single handler gets the caller's monitor as is, with no BeginWork or Done around
            // it.
            if (delegates.Length == 1)
            {
                RaiseEvent(delegates[0], sender, args, monitor, status);
                return;
            }
            // With n handlers the monitor is given n steps and each handler a one-tick
            // SubProgressMonitor; for example, with three handlers each one advances the parent by
            // a third.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, delegates.Length);
            foreach (var @delegate in delegates)
            {
                RaiseEvent(@delegate, sender, args, new SubProgressMonitor(monitor, 1), status);
            }
            monitor.Done();
        }
        private static void RaiseEvent(Delegate d, Object sender, EventArgs args, IProgressMonitor monitor, MultiStatus status)
        {
            try
            {
                d.DynamicInvoke(new object[] { sender, args, monitor });
            }
            catch (Exception e)
            {
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }
                // DynamicInvoke wraps handler exceptions, so the inner exception is unwrapped both
                // to recognise a cancellation and to record the real message.
                if (e is TargetInvocationException)
                {
                    e = e.InnerException;
                }
                if (e is OperationCanceledException)
                {
                    throw e;
                }
                status.Add(new Status(Severity.ERROR, e.Message, e));
            }
            ProgressMonitorUtil.CheckCancel(monitor);
        }
    }
}
