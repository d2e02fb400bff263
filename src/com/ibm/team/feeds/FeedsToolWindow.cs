/*
 * Hosts a feed view inside a Visual Studio tool window pane and keeps a single shared registry
 * that maps a channel's URL string to the pane showing it. Creating a pane places a new FeedsView
 * in it with the pane as its parent. Disposing a pane raises an event through the Visual Studio
 * feeds mediator, and the registry handles it by dropping the entry. The registry also drops
 * entries when a channel is removed through the feeds event mediator, and it disposes a pane when
 * DeleteToolWindow is called. Registry changes and lazy creation share one lock.
 */
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.view;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace com.ibm.team.feeds
{
    [Guid("c51f0227-4a8e-441e-b8e0-dcb6efff15fa")]
    public class FeedsToolWindow : WpfToolWindowPane
    {

        public FeedsToolWindow() : base(null)
        {
            this.Caption = FeedsResources.ToolWindowTitle;
            FeedsView control = new FeedsView();
            control.ParentToolWindowPane = this;
            this.Content = control;
        }

        public FeedsView GetFeedsView()
        {
            if (this.Content == null)
                return null;

            // The constructor sets Content to a FeedsView, so the cast holds as long as the
            // content is not replaced with another type.
            return (FeedsView)this.Content;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            //Triggers OnToolWindowDisposed() in FeedsToolWindowCache.
            VisualStudioFeedsEventsMediator.DefaultInstance.OnFeedsToolWindowDisposed(new FeedsToolWindowEventArgs(this));
        }
    }

    /// <summary>
    /// Carries the pane that raised the disposed event, so the registry can find its entry by
    /// comparing panes.
    /// </summary>
    public class FeedsToolWindowEventArgs : EventArgs
    {
        FeedsToolWindow toolWindow;

        public FeedsToolWindowEventArgs(FeedsToolWindow toolWindow)
        {
            this.toolWindow = toolWindow;
        }

        public FeedsToolWindow ToolWindow
        {
            get { return toolWindow; }
        }
    }

    //Singleton class to maintain the relation to Feed's Channel and Visual Studio Tool Window.
    //Used to activate a Tool Window if there is any.
    public class FeedsToolWindowCache
    {

        /// <summary>
        /// Guards both lazy creation of the single instance and every change to the registry.
        /// </summary>
        static object lockinstance = new object();
        static FeedsToolWindowCache instance;
        /// <summary>
        /// Keys are channel URL strings from getUrl, with at most one pane per key; adding an
        /// existing key again is ignored.
        /// </summary>
        Dictionary<String, FeedsToolWindow> toolWindowRegistry;

        private FeedsToolWindowCache()
        {
            toolWindowRegistry = new Dictionary<String, FeedsToolWindow>();
            FeedsEventMediator.DefaultInstance.ChannelRemoved += OnChannelDeleted;
            VisualStudioFeedsEventsMediator.DefaultInstance.FeedsToolWindowDisposed += OnToolWindowDisposed;
        }

        public static FeedsToolWindowCache DefaultInstance
        {
            get
            {
                lock (lockinstance)
                {
                    if (instance == null)
                    {
                        try
                        {
                            instance = new FeedsToolWindowCache();
                        }
                        catch (Exception e)
                        {
                            // If construction throws, instance stays null, the error is traced and
                            // the next access tries again; callers get null in the meantime.
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "FeedsToolWindowCache: Default instance could not be created. Feeds will open in single document only - " + e);
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns null both for unknown keys and for a key registered with a null pane.
        /// </summary>
        public FeedsToolWindow GetToolWindow(String key)
        {
            if (ExistsToolWindow(key))
            {
                return toolWindowRegistry[key];
            }
            return null;
        }

        public bool ExistsToolWindow(String key)
        {
            return this.toolWindowRegistry != null ? this.toolWindowRegistry.ContainsKey(key) : false;
        }

        public void AddToolWindow(String key, FeedsToolWindow toolWindow)
        {
            lock (lockinstance)
            {
                if (!toolWindowRegistry.ContainsKey(key))
                {
                    toolWindowRegistry.Add(key, toolWindow);
                }
            }
        }

        public void DeleteToolWindow(String key)
        {
            lock (lockinstance)
            {
                if (toolWindowRegistry.ContainsKey(key))
                {
                    FeedsToolWindow toolWindow = toolWindowRegistry[key];
                    // The entry is removed before the pane is disposed. If disposal raises the
                    // disposed event, OnToolWindowDisposed then finds nothing to remove, and the
                    // C# lock allows the same thread to re-enter it.
                    toolWindowRegistry.Remove(key);
                    if (toolWindow != null)
                    {
                        toolWindow.Dispose();
                    }
                }
            }
        }

        //Used when Tool Window was closed by the user directly.
        private void OnToolWindowDisposed(Object sender, FeedsToolWindowEventArgs args)
        {
            lock (lockinstance)
            {
                FeedsToolWindow toolWindow = args.ToolWindow;
                String truKey = null;

                // Searches by value because the event carries only the pane, and the first match
                // wins. Removal waits until after the loop, because changing the dictionary while
                // enumerating its keys would throw.
                foreach (String key in toolWindowRegistry.Keys)
                {
                    if (toolWindowRegistry[key].Equals(toolWindow))
                    {
                        truKey = key;
                        break;
                    }
                }
                if (truKey != null)
                {
                    toolWindowRegistry.Remove(truKey);
                }
            }
        }

        //Used when Channel that is bound to a Tool Window was deleted from within a Feed's list.
        private void OnChannelDeleted(Object sender, ChannelEventArgs args)
        {
            lock (lockinstance)
            {
                // Uses the same URL key the pane was registered under, so deleting a channel drops
                // its entry without disposing the pane.
                String truKey = args.Channel.getUrl();

                if (toolWindowRegistry.ContainsKey(truKey))
                {
                    toolWindowRegistry.Remove(truKey);
                }
            }
        }
    }
}
