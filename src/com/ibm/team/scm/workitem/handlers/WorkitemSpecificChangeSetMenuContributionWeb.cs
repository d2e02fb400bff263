/*
 * Adds this package's own items to web-browser context menus shown for change set links. A lazily
 * created singleton subscribes OnContextMenuRequest to the mediator's menu request event, and
 * Initialize only forces that creation. For each request it wraps the parsed links as change set
 * wrappers and asks the menu contribution registry for items that fit that selection. It keeps
 * only the items whose command is owned by VisualStudioScmWorkItemCommands, which are the ones the
 * click handler later acts on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.handlers.web;
using com.ibm.team.process.client;

namespace com.ibm.team.scm.workitem.handlers
{
    class WorkitemSpecificChangeSetMenuContributionWeb
    {

        private static WorkitemSpecificChangeSetMenuContributionWeb instance;
        private static readonly object lockInstance = new object();

        public static void Initialize()
        {
            WorkitemSpecificChangeSetMenuContributionWeb instance = WorkitemSpecificChangeSetMenuContributionWeb.DefaultInstance;
        }

        public static WorkitemSpecificChangeSetMenuContributionWeb DefaultInstance
        {
            get
            {
                // Locking keeps two threads from both creating an instance and subscribing the
                // handler twice.
                lock (lockInstance)
                {
                    if (instance == null)
                        instance = new WorkitemSpecificChangeSetMenuContributionWeb();
                }
                return instance;
            }
        }

        private WorkitemSpecificChangeSetMenuContributionWeb()
        {
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent += new EventHandler<WebBrowserMenuRequestEventArgs>(OnContextMenuRequest);
        }

        private void OnContextMenuRequest(object sender, WebBrowserMenuRequestEventArgs e)
        {
            if (e.RepoUrl != null && e.LinkType != null &&
                "com.ibm.team.scm.ChangeSet".Equals(e.LinkType))
            {
                // Nothing is contributed when the mediator reports that a change set menu
                // contributor already exists.
                if (!WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu)
                {

                    List<ChangeSetWrapper> wrappers = new List<ChangeSetWrapper>(e.Links.Length);
                    foreach (String link in e.Links)
                    {
                        String changeSetID;
                        String workspaceID;
                        WebMenuUtil.GetParametersFromURL(link, out changeSetID, out workspaceID);
                        // Links with no parsable change set id are left out; a missing workspace
                        // id is passed on as null.
                        if (changeSetID != null)
                        {
                            ChangeSetWrapper wrapper = new ChangeSetWrapper(e.RepoUrl, workspaceID, null, "", changeSetID, "", null, "", "", null, WrapperContext.WebMenu, new List<WorkItemDataInChangeset>());
                            wrapper.ViewHint = WrapperViewContext.WorkItemEditor;
                            wrappers.Add(wrapper);
                        }
                    }
                    if (wrappers.Count > 0)
                    {
                        // The selection is built on the event's DependencyObject before
                        // dispatching and is captured by the lambda.
                        Selection selection = Selection.Create<ChangeSetWrapper>(e.DependencyObject, wrappers);
                        // Invoke, unlike BeginInvoke, waits for the lambda, so ContributedMenu and
                        // Handled are filled in before OnContextMenuRequest returns; it runs at
                        // Send priority on e.Dispatcher or the current dispatcher.
                        CollectMenu command = () =>
                        {
                            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
                            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
                            registry.CollectContextMenuItemContributions(selection, menuItems);
                            foreach (ContributedMenuItem menuItem in menuItems)
                            {

                                // Only RoutedUICommands owned by VisualStudioScmWorkItemCommands
                                // are kept, the same owner test the click handler makes.
                                if (menuItem.Command != null && menuItem.Command is RoutedUICommand &&
                                    (menuItem.Command as RoutedUICommand).OwnerType == typeof(VisualStudioScmWorkItemCommands))
                                {
                                    e.ContributedMenu.Add(menuItem);
                                }
                            }
                            // Handled is set whenever wrappers exist, even if no item passed the
                            // owner test.
                            e.Handled = true;
                        };
                        (e.Dispatcher ?? Dispatcher.CurrentDispatcher).Invoke(DispatcherPriority.Send, command);
                    }

                }
            }
        }

        /// <summary>
        /// Parameterless delegate type so the lambda can be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void CollectMenu();

    }
}
