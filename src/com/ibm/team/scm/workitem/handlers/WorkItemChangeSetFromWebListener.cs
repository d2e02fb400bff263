/*
 * Turns a context-menu click in an embedded web browser into a change-set search for the work
 * items the clicked links name. One lazily created instance subscribes to the browser event
 * mediator. For clicks owned by ChangeSetExplorerCommands, it builds work item wrappers from the
 * links and queues a WorkItemChangeSetHandler on a dispatcher.
 */
using System;
using System.Collections.Generic;

using System.Windows.Threading;
using com.ibm.team.process.ui.events;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.filesystem.ui.commands;

namespace com.ibm.team.scm.workitem.handlers
{
    public class WorkItemChangeSetFromWebListener
    {
        private static WorkItemChangeSetFromWebListener instance;
        private static readonly object lockInstance = new object();

        /// <summary>
        /// Reading DefaultInstance forces the instance into existence, which is what subscribes to
        /// the event; the GetType call only touches the property.
        /// </summary>
        public static void Initialize()
        {
            DefaultInstance.GetType();
        }

        public static WorkItemChangeSetFromWebListener DefaultInstance
        {
            get
            {
                // The lock ensures concurrent first reads create one instance and therefore one
                // subscription.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkItemChangeSetFromWebListener();
                    }
                }

                return instance;
            }
        }

        private WorkItemChangeSetFromWebListener()
        {
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += new EventHandler<WebBrowserMenuClickedEventArgs>(OnContextMenuRequest);
        }

        /// <summary>
        /// Clicks from other owners are ignored. Two link kinds are read: work item URLs, keyed
        /// either by item id or by number, and header menu links read through
        /// WorkItemURIUtil.GetId. A link that yields no id adds no wrapper.
        /// </summary>
        private void OnContextMenuRequest(object sender, WebBrowserMenuClickedEventArgs args)
        {
            if (args.OwnerType != null)
            {
                if (args.OwnerType == typeof(ChangeSetExplorerCommands))
                {
                    // The capacity is the link count, but the list can end up shorter or empty.
                    List<WorkItemWrapper> wrappers = new List<WorkItemWrapper>(args.Links.Length);
                    if ("com.ibm.team.workitem.WorkItem".Equals(args.LinkType))
                    {
                        string id = null;
                        foreach (string link in args.Links)
                        {
                            // An itemOid link gives an item id string, and the wrapper is built
                            // with number 0.
                            if (link.Contains("/resource/itemOid/com.ibm.team.workitem.WorkItem/"))
                            {
                                WorkItemURIUtil.GetItemIdFromUrl(link, "/resource/itemOid/com.ibm.team.workitem.WorkItem/", ref id);
                                if (id != null)
                                {
                                    WorkItemWrapper workItemWrapper = new WorkItemWrapper(args.RepoUrl, id, null, 0);
                                    wrappers.Add(workItemWrapper);
                                }
                            }
                            else if (link.Contains("/resource/itemName/com.ibm.team.workitem.WorkItem/"))
                            {
                                string itemName = null;
                                // The extracted name must parse as an int: "123" gives 123, while
                                // "abc" is skipped.
                                WorkItemURIUtil.GetItemIdFromUrl(link, "/resource/itemName/com.ibm.team.workitem.WorkItem/", ref itemName);
                                int num;
                                if (itemName != null && int.TryParse(itemName, out num))
                                {
                                    WorkItemWrapper workItemWrapper = new WorkItemWrapper(args.RepoUrl, null, null, num);
                                    wrappers.Add(workItemWrapper);
                                }
                            }
                        }
                    }
                    else if ("workitemHeaderMenuItems".Equals(args.LinkType))
                    {
                        foreach (string link in args.Links)
                        {
                            int? workitemId = WorkItemURIUtil.GetId(link);
                            if (workitemId != null)
                            {
                                // The nullable id is unwrapped only after the null check, so the
                                // cast cannot throw.
                                WorkItemDisplayWrapper workItemWrapper = new WorkItemDisplayWrapper(args.RepoUrl, null, null, (int)workitemId);
                                wrappers.Add(workItemWrapper);
                            }
                        }
                    }


                    // Running only with at least one wrapper also protects
                    // WorkItemChangeSetHandler.GetRepositoryURL, which reads element 0.
                    if (wrappers.Count > 0)
                    {
                        WorkItemChangeSetHandler handler = new WorkItemChangeSetHandler(wrappers.ToArray());
                        ExecuteCommand execute = () =>
                        {
                            handler.ExecuteCommandExplicitly(this);
                        };

                        // Uses the event's dispatcher when one is given, otherwise the current
                        // thread's. BeginInvoke returns at once, and Send is the highest priority,
                        // so the command runs ahead of other queued work.
                        Dispatcher dispatcher = args.Dispatcher ?? Dispatcher.CurrentDispatcher;
                        dispatcher.BeginInvoke(DispatcherPriority.Send, execute);
                    }
                }
            }
        }

        private delegate void CollectMenu();

        /// <summary>
        /// Gives the lambda a concrete delegate type for Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void ExecuteCommand();
    }
}
