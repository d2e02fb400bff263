/*
 * Routes browser link clicks, context-menu selections and menu events to registered handlers
 * through one lazily created, process-wide instance. Each click handler is registered together
 * with a key matcher. The matcher is stored in a dictionary keyed by the same delegate that is
 * subscribed to the event. Raising a click walks the invocation list, looks up each delegate's
 * matcher and invokes only the handlers that match. If none match, it falls back to a
 * DefaultKeyMatcher handler. A separate tool-window click channel works the same way, but without
 * the fallback. Context-menu and menu events invoke every subscriber and catch each handler's
 * exception separately.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.events
{
    public class WebBrowserEventMediator
    {
        private static readonly object lockInstance = new object();

        private static WebBrowserEventMediator instance;

        public static WebBrowserEventMediator DefaultInstance
        {
            get
            {
                // The lock makes creation happen only once, even when several threads read
                // DefaultInstance at the same time. The return can sit outside the lock because
                // instance is never reset once it is set.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WebBrowserEventMediator();
                    }
                }

                return instance;
            }
        }

        // Hold the listeners for the firing of a ProcessWebBrowserClickedEvents
        private readonly List<WebBrowserClickEventKeyMatcher> keys;
        /// <summary>
        /// Maps each click handler to the matcher given with it. The keys are the same delegates
        /// that are subscribed to WebBrowserLinkClicked, so each entry of GetInvocationList can be
        /// looked up here. Delegate equality compares target and method, so a second delegate for
        /// the same method on the same object counts as already present.
        /// </summary>
        private readonly IDictionary<Delegate, WebBrowserClickEventKeyMatcher> delegateMap;
        /// <summary>
        /// The same handler-to-matcher pairing for the tool-window click channel, kept apart from
        /// delegateMap.
        /// </summary>
        private readonly IDictionary<Delegate, WebBrowserClickEventKeyMatcher> delegateMapToolWinForm;

        internal event EventHandler<WebBrowserEventArgument> WebBrowserLinkClicked;

        //See bug 321088 - Provide Set Playback option in utility
        internal event EventHandler<WebBrowserEventArgument> ToolWinFormWebBrowserLinkClicked;

        public event EventHandler<WebBrowserMenuRequestEventArgs> WebBrowserMenuRequestEvent;
        public event EventHandler<WebBrowserMenuClickedEventArgs> WebBrowserMenuClickedEvent;
        internal event EventHandler<WebBrowserContextMenuEventArgument> WebBrowserContextMenuClicked;
        public bool HasContributorForChangeSetMenu { get; set; }

        /// <summary>
        /// Private, so the only instance comes from DefaultInstance. The dictionary capacities of 5
        /// and 1 are sizing hints, not limits.
        /// </summary>
        private WebBrowserEventMediator()
        {
            this.delegateMap = new Dictionary<Delegate, WebBrowserClickEventKeyMatcher>(5);
            this.delegateMapToolWinForm = new Dictionary<Delegate, WebBrowserClickEventKeyMatcher>(1);
            HasContributorForChangeSetMenu = false;
        }

        /// <summary>
        /// Subscribes the handler and records its matcher together, so the event and delegateMap
        /// stay in step. Returns false and changes nothing when an equal delegate is already
        /// registered. A null handler makes ContainsKey throw ArgumentNullException. A null
        /// keyMatcher is stored, but that handler then never matches in RaiseClickedEvent.
        /// </summary>
        public bool AddClickListener(EventHandler<WebBrowserEventArgument> handler, WebBrowserClickEventKeyMatcher keyMatcher)
        {
            bool added = false;
            //Add handler if not present 
            if (!this.delegateMap.ContainsKey(handler))
            {
                this.WebBrowserLinkClicked += handler;
                this.delegateMap.Add(handler, keyMatcher);
                added = true;
            }

            return added;
        }

        /// <summary>
        /// Removes the subscription and the matcher only for a handler registered through
        /// AddClickListener; handlers it does not know are ignored.
        /// </summary>
        public void RemoveClickListener(EventHandler<WebBrowserEventArgument> handler)
        {
            if (this.delegateMap.ContainsKey(handler))
            {
                this.WebBrowserLinkClicked -= handler;
                this.delegateMap.Remove(handler);
            }
        }

        /// <summary>
        /// Returns true when at least one matcher accepted the repository URL and href. Returns
        /// false when no handler is registered, when none matched, or when only the fallback ran.
        /// </summary>
        public bool RaiseClickedEvent(object sender, String repositoryURL, String href)
        {
            bool contained = false;
            if (WebBrowserLinkClicked != null)
            {
                // The invocation list is a snapshot taken once, so handlers added or removed
                // during the loop do not change this call.
                Delegate[] array = WebBrowserLinkClicked.GetInvocationList();
                try
                {
                    Delegate defaultHandler = null;
                    foreach (Delegate item in array)
                    {
                        WebBrowserClickEventKeyMatcher delegateMatcher;
                        // Every handler whose matcher accepts is invoked, each with its own
                        // argument object. Example: handler A has a matcher that returns true and
                        // handler B uses DefaultKeyMatcher. A runs, contained becomes true, and B
                        // is not called.
                        if (this.delegateMap.TryGetValue(item, out delegateMatcher) && delegateMatcher != null && delegateMatcher.Matches(repositoryURL, href))
                        {
                            contained = true;
                            item.DynamicInvoke(sender, new WebBrowserEventArgument(repositoryURL, href));
                        }

                        // When several handlers use DefaultKeyMatcher, the last one in the
                        // invocation list becomes the fallback and the earlier ones never run. A
                        // delegate that is missing from delegateMap leaves delegateMatcher null,
                        // so it fails this test.
                        if (delegateMatcher is DefaultKeyMatcher)
                        {
                            defaultHandler = item;
                        }
                    }

                    // call the default handlers if we didn't find anyone specific to handle the event
                    if (!contained && defaultHandler != null)
                    {
                        // The fallback runs only when nothing matched. contained stays false, so
                        // the caller still receives false even though the fallback ran.
                        defaultHandler.DynamicInvoke(sender, new WebBrowserEventArgument(repositoryURL, href));
                    }
                }
                catch (Exception e)
                {
                    // The try surrounds the whole loop, so an exception from one handler, which
                    // DynamicInvoke wraps in TargetInvocationException, skips every handler after
                    // it. The exception is only traced, and contained keeps whatever value it had
                    // reached.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to WebBrowserClick : " + e.Message);
                }
            }

            return contained;
        }

        //See bug 321088 - Provide Set Playback option in utility
        public bool AddToolWinFormClickListener(EventHandler<WebBrowserEventArgument> handler, WebBrowserClickEventKeyMatcher keyMatcher)
        {
            // Same registration rule as AddClickListener, applied to the tool-window event and its
            // own dictionary. A handler can be registered on both channels independently.
            bool added = false;
            //Add handler if not present 
            if (!this.delegateMapToolWinForm.ContainsKey(handler))
            {
                this.ToolWinFormWebBrowserLinkClicked += handler;
                this.delegateMapToolWinForm.Add(handler, keyMatcher);
                added = true;
            }

            return added;
        }

        //See bug 321088 - Provide Set Playback option in utility
        public void RemoveToolWinFormClickListener(EventHandler<WebBrowserEventArgument> handler)
        {
            // Affects only the tool-window channel; a registration made through AddClickListener
            // stays in place.
            if (this.delegateMapToolWinForm.ContainsKey(handler))
            {
                this.ToolWinFormWebBrowserLinkClicked -= handler;
                this.delegateMapToolWinForm.Remove(handler);
            }
        }

        //See bug 321088 - Provide Set Playback option in utility
        public bool RaiseToolWinFormClickedEvent(object sender, String repositoryURL, String href)
        {
            // Returns true only when some tool-window matcher accepted the pair.
            bool contained = false;
            if (ToolWinFormWebBrowserLinkClicked != null)
            {
                Delegate[] array = ToolWinFormWebBrowserLinkClicked.GetInvocationList();
                try
                {
                    // There is no DefaultKeyMatcher fallback here, so a handler registered with
                    // DefaultKeyMatcher on this channel never runs. As in RaiseClickedEvent, one
                    // try covers the whole loop.
                    foreach (Delegate item in array)
                    {
                        WebBrowserClickEventKeyMatcher delegateMatcher;
                        if (this.delegateMapToolWinForm.TryGetValue(item, out delegateMatcher) && delegateMatcher != null && delegateMatcher.Matches(repositoryURL, href))
                        {
                            contained = true;
                            item.DynamicInvoke(sender, new WebBrowserEventArgument(repositoryURL, href));
                        }
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to WebBrowserClick : " + e.Message);
                }
            }

            return contained;
        }

        /// <summary>
        /// No duplicate check and no matcher: adding the same handler twice makes it run twice for
        /// each selection, and each removal takes off one copy.
        /// </summary>
        public void AddContextMenuClickListener(EventHandler<WebBrowserContextMenuEventArgument> handler)
        {
            this.WebBrowserContextMenuClicked += handler;
        }

        public void RemoveContextMenuClickListener(EventHandler<WebBrowserContextMenuEventArgument> handler)
        {
            this.WebBrowserContextMenuClicked -= handler;
        }

        public void RaiseContextMenuSelected(object sender, String repositoryURL, String href, string context, int action)
        {
            if (this.WebBrowserContextMenuClicked != null)
            {
                Delegate[] array = this.WebBrowserContextMenuClicked.GetInvocationList();
                foreach (Delegate item in array)
                {
                    // Each subscriber gets its own argument object, and each call has its own try,
                    // so a throwing handler is traced and the remaining handlers still run.
                    try
                    {
                        item.DynamicInvoke(sender, new WebBrowserContextMenuEventArgument(repositoryURL, href, context, action));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to WebBrowserClick : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// All handlers share the one args object. Items one handler adds to ContributedMenu or
        /// DisabledMenu, and its Handled value, are visible to the handlers after it. Setting
        /// Handled does not stop the loop, and an exception is traced per handler.
        /// </summary>
        public void RaiseMenuRequestEvent(object sender, WebBrowserMenuRequestEventArgs args)
        {
            if (WebBrowserMenuRequestEvent != null)
            {
                Delegate[] array = WebBrowserMenuRequestEvent.GetInvocationList();
                foreach (Delegate item in array)
                {
                    try
                    {
                        item.DynamicInvoke(sender, args);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to WebBrowserMenuRequestEvent : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same shared args and the same per-handler catch as RaiseMenuRequestEvent; every
        /// subscriber is called whatever Handled says.
        /// </summary>
        public void RaiseMenuClickedEvent(object sender, WebBrowserMenuClickedEventArgs args)
        {
            if (WebBrowserMenuClickedEvent != null)
            {
                Delegate[] array = WebBrowserMenuClickedEvent.GetInvocationList();
                foreach (Delegate item in array)
                {
                    try
                    {
                        item.DynamicInvoke(sender, args);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to WebBrowserMenuClickedEvent : " + e.Message);
                    }
                }
            }
        }
    }
}
