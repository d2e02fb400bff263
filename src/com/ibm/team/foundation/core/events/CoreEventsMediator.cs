/*
 * Acts as a process-wide hub where UI and core code raise and subscribe to notifications such as
 * history clearing, preference changes, new operation advice, expander toggles and a daemon not
 * logged in. A single shared instance is reached through DefaultInstance. Subscribers attach to
 * its events, and producers call the matching On method. Each On method walks the event's
 * invocation list and calls handlers one at a time, so a handler that throws is traced as a
 * warning and the remaining handlers still run. With no handler attached the On methods do
 * nothing, and OnNewOperationAdvise returns false.
 */
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;

namespace com.ibm.team.foundation.core.events
{
    public class CoreEventsMediator
    {
        /// <summary>
        /// Holds the lazily created singleton; it stays null until DefaultInstance is first read
        /// and is not reassigned afterwards.
        /// </summary>
        private static CoreEventsMediator instance = null;
        /// <summary>
        /// Guards creation of instance so that two threads reading DefaultInstance at the same time
        /// cannot each build their own mediator.
        /// </summary>
        private static Object lockInstance = new Object();
        public event EventHandler<EventArgs> ClearHistory;
        public event EventHandler<EventArgs> NotificationPreferenceChanged;
        public event EventHandler<EventArgs> CurrentWorkPreferenceChanged;
        public event EventHandler<EventArgs> SubscribeWorkItemPreferenceChanged;
        public event EventHandler<EventArgs> SecurityPreferenceChanged;
        public event EventHandler<AdviseEventArgs> NewOperationAdvice;
        public event EventHandler<EventArgs> ExpanderItemExpandCollapse;
        public event EventHandler<EventArgs> DaemonNotLoggedIn;

        /// <summary>
        /// Without an access modifier the constructor is private, so DefaultInstance is the only
        /// way to obtain a mediator.
        /// </summary>
        CoreEventsMediator() { }

        public static CoreEventsMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new CoreEventsMediator();
                    }
                }
                // The return sits outside the lock; once assigned, instance does not change, so
                // every caller gets the same object.
                return instance;
            }
        
        }


        /// <summary>
        /// Raises ClearHistory with this mediator as sender and a new EventArgs built for each
        /// handler.
        /// </summary>
        public void OnClearHistory()
        {
            if (ClearHistory != null)
            {
                // Invoking handlers one by one, rather than calling the event directly, is what
                // lets the try block isolate a failing subscriber from the rest.
                foreach (var @delegate in ClearHistory.GetInvocationList())
                {
                    try
                    {
                        @delegate.DynamicInvoke(new object[] { this, new EventArgs() });
                    }
                    catch (Exception e)
                    {
                        // A handler failure is only traced at warning level; it is not rethrown to
                        // the caller.
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnClearHistory:" +
                                                         "Error responding to clear history : " + e.Message);

                    }

                }
            }

        }
        /// <summary>
        /// Forwards the caller's args unchanged, so every handler receives the same instance.
        /// </summary>
        public void OnNotificationPreferenceChanged(EventArgs args)
        {
            if (NotificationPreferenceChanged != null)
            {
                foreach (Delegate theDelegate in NotificationPreferenceChanged.GetInvocationList())
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnNotificationPreferenceChanged:" +
                                                         "Error responding to Notificaiton Preference Change : " + e.Message);

                    }
                }
            }
        }
        public void OnCurrentWorkPreferenceChanged(EventArgs args)
        {
            if (CurrentWorkPreferenceChanged != null)
            {
                foreach (Delegate theDelegate in CurrentWorkPreferenceChanged.GetInvocationList())
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, args });

                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnCurrentWorkPreferenceChanged:" +
                                                        "Error responding to Current Work Preference Change : " + e.Message);

                    }
                }
            }
        }

        public void OnSubscribeWorkItemPreferenceChanged(EventArgs args)
        {
            if (SubscribeWorkItemPreferenceChanged != null)
            {
                foreach (Delegate theDelegate in SubscribeWorkItemPreferenceChanged.GetInvocationList())
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnSubscribeWorkItemPreferenceChanged:" +
                                                         "Error responding to - subscribe on comment - Preference Change : " + e.Message);

                    }
                }
            }
        }

        public void OnSecurityPreferenceChanged(EventArgs args)
        {
            if (SecurityPreferenceChanged != null)
            {
                foreach (Delegate theDelegate in SecurityPreferenceChanged.GetInvocationList())
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnSecurityPreferenceChanged:" +
                                                         "Error responding to Security Preference Change : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the operations and the isSilent flag in one AdviseEventArgs shared by all
        /// handlers. It reports whether anyone was listening: true when at least one handler was
        /// attached, even if every handler threw, and false when the event has no subscribers.
        /// </summary>
        public bool OnNewOperationAdvise(OperationData[] args, bool isSilent = false)
        {
            if (NewOperationAdvice != null)
            {
                Delegate[] delegates = NewOperationAdvice.GetInvocationList();
                AdviseEventArgs theArgs = new AdviseEventArgs(args,isSilent);
                foreach (Delegate theDelegate in delegates)
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, theArgs });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::NewOperationAdvice:" +
                                                         "Error responding to Notificaiton Preference Change : " + e.Message);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same isolation pattern as the preference events: args pass through as given,
        /// and each handler failure is traced separately.
        /// </summary>
        public void OnExpanderItemExpandCollapse(EventArgs args)
        {
            if (ExpanderItemExpandCollapse != null)
            {
                foreach (Delegate theDelegate in ExpanderItemExpandCollapse.GetInvocationList())
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::ExpanderItemExpandCollapse:" +
                                                         "Error responding to Expand/Collapse event : " + e.Message);

                    }
                }
            }
        }

        /// <summary>
        /// Takes no arguments; like OnClearHistory it builds a fresh EventArgs per handler, so
        /// handlers cannot share state through it.
        /// </summary>
        public void OnDaemonNotLoggedIn()
        {
            if (DaemonNotLoggedIn != null)
            {
                foreach (Delegate theDelegate in DaemonNotLoggedIn.GetInvocationList())
                {
                    try
                    {
                        theDelegate.DynamicInvoke(new object[] { this, new EventArgs() });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnDaemonNotLoggedIn:" +
                                                         "Error responding to DaemonNotLoggedIn event : " + e.Message);

                    }
                }
            }
        }
    }
}
