using System;
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.events;
using com.ibm.team.repository.common.events;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers.web
{

    /// <summary>
    /// The event listener for change set menu contribution on web event from FilesystemCore Eclipse plugin. The
    /// menu could be found in work item web editor, pending changes view from eclipse SDO.
    /// 
    ///    1. Receives the event of change set menu contribution request. 
    ///    2. Looks up menu contribution extensions to VS menu registry with wrapper as context.
    ///    3. Fills in menu items into the given list.
    /// </summary>
    public class ChangeSetMenuContributionOnWebListener
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static ChangeSetMenuContributionOnWebListener instance = null;

        /// <summary>
        /// Lock guarding the singleton instance and the event registration
        /// </summary>
        private static readonly object lockInstance = new object();

        /// <summary>
        /// Collects the contributed menu items
        /// </summary>
        private delegate void CollectMenu();

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static ChangeSetMenuContributionOnWebListener DefaultInstance
        {
            get
            {
                // The lock ensures that only one instance is built, so the constructor subscribes
                // to the mediator events only once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ChangeSetMenuContributionOnWebListener();
                    }
                }
                // Once assigned, instance is never reset, so reading it outside the lock returns
                // the same object every time.
                return instance;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private ChangeSetMenuContributionOnWebListener()
        {
            // Subscribing and setting the flag together tells the mediator that change set menus
            // from web pages have a contributor.
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent += new EventHandler<WebBrowserMenuRequestEventArgs>(this.OnContextMenuRequest);
            // The above line means visual studio has contributors for presenting change set menu from web.
            WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu = true;

            // Need to update the mediator since the contributor is registered/unregistered when the domains are loaded/unloaded.
            DomainUpdateEventMediator.DefaultInstance.DomainAdded += new EventHandler<DomainUpdateEventArgs>(this.OnDomainAdded);
            // The domain events keep the subscription and the flag in step with loading and
            // unloading of the SCM domain.
            DomainUpdateEventMediator.DefaultInstance.DomainRemoved += new EventHandler<DomainUpdateEventArgs>(this.OnDomainRemoved);
        }

        /// <summary>
        /// Listener to the web context menu request
        /// </summary>
        /// <param name="sender">  the object from which the event is being fired</param>
        /// <param name="e">    the event arguments </param>
        private void OnContextMenuRequest(object sender, WebBrowserMenuRequestEventArgs e)
        {
            // Only change set links are handled; requests for any other link type are left for
            // other listeners.
            if (e.RepoUrl != null && e.LinkType != null
                   && "com.ibm.team.scm.ChangeSet".Equals(e.LinkType))
            {
                // The capacity is only an upper bound, because links without a change set id are
                // skipped.
                List<ChangeSetWrapper> itemList = new List<ChangeSetWrapper>(e.Links.Length);
                string changeSetID;
                string workspaceID;
                foreach (string href in e.Links)
                {
                    // The workspace id stays null when the URL carries no workspace parameter.
                    WebMenuUtil.GetParametersFromURL(href, out changeSetID, out workspaceID);
                    if (changeSetID != null)
                    {
                        // Only the repository, workspace and change set ids are known here; the
                        // other fields are blank placeholders and the work item list is empty.
                        ChangeSetWrapper changeSetWrapper = new ChangeSetWrapper(e.RepoUrl, workspaceID, null, "", changeSetID, "", null, "", "", null, WrapperContext.EDITOR, new List<WorkItemDataInChangeset>());
                        changeSetWrapper.ViewHint = WrapperViewContext.MENU;
                        itemList.Add(changeSetWrapper);
                    }
                }

                // When no link yields a change set id, the request is left unhandled and no menu
                // items are contributed.
                if (itemList.Count > 0)
                {
                    Selection selection = Selection.Create<ChangeSetWrapper>(e.DependencyObject, itemList);
                    // Need to be Send priority since it is synchronous call, can not pop up menu until this returns
                    CollectMenu myCollect = () =>
                    {
                        // Handled is set only after the items have been collected, inside the
                        // dispatched call.
                        MenuContributionRegistry.INSTANCE.CollectContextMenuItemContributions(selection, e.ContributedMenu);
                        e.Handled = true;
                    };
                    (e.Dispatcher ?? Dispatcher.CurrentDispatcher).Invoke(DispatcherPriority.Send, myCollect);
                }
            }
        }

        /// <summary>
        /// Listener to the domain being deactivated.
        /// </summary>
        /// <param name="sender">  the object from which the event is being fired</param>
        /// <param name="e">  the event including the deactivated domain ID </param>
        private void OnDomainRemoved(object sender, DomainUpdateEventArgs e)
        {
            // Only the SCM domain affects this contributor; other domain names are ignored.
            if (e.domainName == "SCM")
            {
                lock (lockInstance)
                {
                    // Removing a handler that was never added has no effect, so repeated removals
                    // are harmless.
                    WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent -= new EventHandler<WebBrowserMenuRequestEventArgs>(this.OnContextMenuRequest);
                    // Visual studio no longer has contributors for presenting change set menu from web.
                    WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu = false;
                }
            }
        }

        /// <summary>
        /// Listener to the domain being activated.
        /// </summary>
        /// <param name="sender">  the object from which the event is being fired</param>
        /// <param name="e">   the event including the activated domain ID </param>
        private void OnDomainAdded(object sender, DomainUpdateEventArgs e)
        {
            // Only the SCM domain affects this contributor; other domain names are ignored.
            if (e.domainName == "SCM")
            {
                lock (lockInstance)
                {
                    // Here remove and add to prevent the same menu adding twice even we couldn't identify
                    // whether we have registered this event already when this event is fired.
                    WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent -= new EventHandler<WebBrowserMenuRequestEventArgs>(this.OnContextMenuRequest);

                    // Because of the removal just above, the handler is attached at most once
                    // however many times the domain is added.
                    WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent += new EventHandler<WebBrowserMenuRequestEventArgs>(this.OnContextMenuRequest);
                    // The above line means visual studio has contributors for presenting change set menu from web.
                    WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu = true;
                }
            }
        }

    }
}
