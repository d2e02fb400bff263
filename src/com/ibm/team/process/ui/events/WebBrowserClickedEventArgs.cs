/*
 * Event payloads passed through WebBrowserEventMediator. The click and context-menu arguments fix
 * their values at construction. The two menu arguments can be changed by handlers: they expose a
 * Handled flag that raises PropertyChanged when set. They also derive a Dispatcher from an
 * optional DependencyObject, so a handler can reach the thread that owns the UI element.
 * DefaultKeyMatcher never matches on its own; the mediator checks for its type to choose a
 * fallback handler when no other matcher accepts a click.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.utils;

namespace com.ibm.team.process.ui.events
{
    #region DefaultKeyMatcher

    // the default matcher does not hit any events unless other events have been checked first.
    public class DefaultKeyMatcher : WebBrowserClickEventKeyMatcher
    {
        /// <summary>
        /// Always false, so a handler registered with this matcher is never chosen in
        /// RaiseClickedEvent's matching pass. It runs only as the fallback, when no other
        /// registered matcher accepted the click.
        /// </summary>
        public bool Matches(string repositoryURL, string uri)
        {
            return false;
        }
    }
    #endregion DefaultKeyMatcher

    public class WebBrowserEventArgument : EventArgs
    {
        public string RepositoryURL { get; private set; }
        public string Href { get; private set; }

        public WebBrowserEventArgument(string repositoryURL, string href)
        {
            this.RepositoryURL = repositoryURL;
            this.Href = href;
        }
    }

    public class WebBrowserContextMenuEventArgument : EventArgs
    {
        //This is the repository URL where the context menu has originated from.
        public string RepositoryURL { get; private set; }

        //Represents the artifact for which we would need to display the context menu
        public string Href { get; private set; }

        //This is the context node which contained the href
        public string Context { get; private set; }

        /// <summary>
        /// An integer copied unchanged from RaiseContextMenuSelected's action argument; this class
        /// gives it no meaning of its own.
        /// </summary>
        public int Action { get; private set; }

        public WebBrowserContextMenuEventArgument(string repositoryURL, string href, string context, int action)
        {
            this.RepositoryURL = repositoryURL;
            this.Href = href;
            this.Context = context;
            this.Action = action;
        }
    }

    public class WebBrowserMenuRequestEventArgs : EventArgs, INotifyPropertyChanged
    {
        private bool handled = false;

        /// <summary>
        /// Public, mutable lists that handlers fill in while the request is raised; the constructor
        /// makes sure both are non-null.
        /// </summary>
        public List<ContributedMenuItem> ContributedMenu;
        public List<ContributedMenuItem> DisabledMenu;
        public string RepoUrl { get; private set; }
        public string HrefLink { get; set; }
        public string[] Links { get; private set; }
        public string LinkType { get; private set; }
        public DependencyObject DependencyObject { get; set; }
        /// <summary>
        /// Null until a DependencyObject is assigned; after that it is the Dispatcher of that
        /// object, which callers can use to run work on its thread.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get
            {
                if (DependencyObject == null)
                {
                    return null;
                }
                return DependencyObject.Dispatcher;
            }
        }
        /// <summary>
        /// Setting Handled raises PropertyChanged on every assignment, even when the value stays
        /// the same.
        /// </summary>
        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
                OnPropertyChanged("Handled");
            }
        }
        public WebBrowserMenuRequestEventArgs(string repoUrl, string[] links, string linkType, List<ContributedMenuItem> contributedMenu)
        {
            this.RepoUrl = repoUrl;
            this.Links = links;
            this.LinkType = linkType;
            // A null contributedMenu becomes an empty list, so handlers can add items without a
            // null check.
            this.ContributedMenu = contributedMenu ?? new List<ContributedMenuItem>();
            // DisabledMenu always starts as a new empty list; the capacity of 2 is only a sizing
            // hint and not a limit.
            this.DisabledMenu = new List<ContributedMenuItem>(2);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one subscriber is attached, because invoking a
        /// null event would throw.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class WebBrowserMenuClickedEventArgs : EventArgs, INotifyPropertyChanged
    {
        private bool handled = false;

        /// <summary>
        /// Public writable flag that starts false and can be set by any handler that receives these
        /// arguments.
        /// </summary>
        public bool forceRefresh = false; 

        public string RepoUrl { get; private set; }
        public string[] Links { get; private set; }
        /// <summary>
        /// Href, unlike the other values, can be reassigned after construction. Links is stored
        /// exactly as passed and can be null, because this constructor creates no defaults.
        /// </summary>
        public string Href { get; set; }
        public string CommandName { get; private set; }
        public string LinkType { get; private set; }
        public Type OwnerType { get; private set; }
        public DependencyObject DependencyObject { get; set; }
        /// <summary>
        /// Null when no DependencyObject has been set, as in WebBrowserMenuRequestEventArgs.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get
            {
                if (DependencyObject == null)
                {
                    return null;
                }
                return DependencyObject.Dispatcher;
            }
        }
        /// <summary>
        /// Like the request arguments, every assignment raises PropertyChanged("Handled").
        /// </summary>
        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
                OnPropertyChanged("Handled");
            }
        }
        public WebBrowserMenuClickedEventArgs(string repoUrl, string[] links, string commandName, Type ownerType, String linkType)
        {
            this.RepoUrl = repoUrl;
            this.Links = links;
            this.CommandName = commandName;
            this.OwnerType = ownerType;
            this.LinkType = linkType;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
