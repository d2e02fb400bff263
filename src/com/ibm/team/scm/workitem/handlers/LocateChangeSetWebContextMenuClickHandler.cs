/*
 * Turns clicks on web-browser context menu items owned by VisualStudioScmWorkItemCommands into
 * opening the locate-change-set editor. A lazily created singleton subscribes the static Handler
 * to the mediator's click event, and Initialize only forces that creation. Handler either parses
 * the clicked links into change set data through GetParametersFromURL, or turns them into work
 * item wrappers, fetching work items from the repository where a link names one. It then queues
 * the editor on the event's dispatcher, or on the current one if none is given. Clicks from other
 * owners or with other link types are ignored.
 */
using com.ibm.team.process.ui.events;
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.commands;
using System.Windows.Threading;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.handlers
{
    class LocateChangeSetWebContextMenuClickHandler
    {

        /// <summary>
        /// Sole instance, created under lockInstance by DefaultInstance; creating it is what hooks
        /// Handler up to the click event.
        /// </summary>
        private static LocateChangeSetWebContextMenuClickHandler instance;
        private static readonly object lockInstance = new object();

        /// <summary>
        /// Path segment that comes before a change set's item id in a link; GetParametersFromURL
        /// takes the id from just after it.
        /// </summary>
        private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";
        /// <summary>
        /// Query parameter name that carries the workspace id.
        /// </summary>
        private const string SCM_WS_TOKEN = "workspace";

        public static void Initialize()
        {
            // DefaultInstance is read only for its side effect of subscribing Handler; the local
            // variable is never used.
            LocateChangeSetWebContextMenuClickHandler instance = LocateChangeSetWebContextMenuClickHandler.DefaultInstance;
        }

        public static LocateChangeSetWebContextMenuClickHandler DefaultInstance
        {
            get
            {
                // The lock keeps two threads from both seeing null and building two instances,
                // which would subscribe Handler twice.
                lock (lockInstance)
                {
                    if (instance == null)
                        instance = new LocateChangeSetWebContextMenuClickHandler();
                }
                return instance;
            }
        }

        private LocateChangeSetWebContextMenuClickHandler()
        {
            // Only one instance is ever built, through DefaultInstance, so this subscription runs
            // once.
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += new EventHandler<WebBrowserMenuClickedEventArgs>(Handler);
        }

        internal static void Handler(object sender, WebBrowserMenuClickedEventArgs args)
        {
            // Only menu items whose command is owned by VisualStudioScmWorkItemCommands are
            // handled; clicks on other items pass through untouched.
            if (args.OwnerType != null && args.OwnerType == typeof(VisualStudioScmWorkItemCommands))
            {
                if ("com.ibm.team.scm.ChangeSet".Equals(args.LinkType))
                {
                    // The id from Href only gates this branch; its value is not used further.
                    int? id = WorkItemURIUtil.GetId(args.Href);
                    if (id.HasValue)
                    {

                        List<ChangeSetData> csDataList = new List<ChangeSetData>();

                        // Each link becomes one ChangeSetData even when no change set id could be
                        // parsed, so the list is non-empty whenever Links is.
                        foreach (string link in args.Links)
                        {
                            string changeSetId;
                            string workspaceID;
                            GetParametersFromURL(link, out changeSetId, out workspaceID);

                            ChangeSetData csData = new ChangeSetData(args.RepoUrl, workspaceID, changeSetId, null);
                            csDataList.Add(csData);
                        }
                        if (csDataList.Count > 0)
                        {
                            // BeginInvoke queues the editor at Send priority and returns at once,
                            // on args.Dispatcher or, if that is null, the current thread's
                            // dispatcher; the list is captured by the lambda.
                            ExecuteCommand command = () =>
                            {
                                LocateChangeSetViewUtil.ShowLocateChangeSetEditor(WorkItemURIUtil.GetRepository(args.RepoUrl), null, csDataList);
                            };
                            (args.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Send, command);
                        }
                    }
                }
                else if ("com.ibm.team.workitem.WorkItem".Equals(args.LinkType) || "workitemHeaderMenuItems".Equals(args.LinkType))
                {
                    // Sized to the link count, though links that yield no work item are skipped.
                    List<WorkItemWrapper> workItemWrappers = new List<WorkItemWrapper>(args.Links.Length);
                    if ("com.ibm.team.workitem.WorkItem".Equals(args.LinkType))
                    {
                        foreach (String url in args.Links)
                        {
                            String wiid = null;
                            int wiidNumber = -1;
                            // Links are told apart by path: itemOid links carry an item id string,
                            // itemName links carry a numeric id. A link with neither path keeps
                            // wiid null and wiidNumber -1, so it is never fetched or added.
                            if (url.Contains("/resource/itemOid/com.ibm.team.workitem.WorkItem/"))
                            {
                                WorkItemURIUtil.GetItemIdFromUrl(url, "/resource/itemOid/com.ibm.team.workitem.WorkItem/", ref wiid);
                            }
                            else if (url.Contains("/resource/itemName/com.ibm.team.workitem.WorkItem/"))
                            {

                                String wiidNumStr = null;
                                WorkItemURIUtil.GetItemIdFromUrl(url, "/resource/itemName/com.ibm.team.workitem.WorkItem/", ref wiidNumStr);
                                if (wiidNumStr != null)
                                {
                                    int parsedWiidNumStr;

                                    // If GetItemIdFromUrl yields "42", wiidNumber becomes 42;
                                    // non-numeric text leaves it at -1.
                                    if (int.TryParse(wiidNumStr, out parsedWiidNumStr))
                                        wiidNumber = parsedWiidNumStr;
                                }
                            }

                            // The repository is looked up again for every link, and the fetches
                            // below run on the thread that raised the click, before anything is
                            // dispatched.
                            ITeamRepository repo = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(args.RepoUrl);
                            WorkItemDTO workItemDto = null;

                            if (wiid != null) // its a workitemoid
                            {
                                workItemDto = com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance.GetWorkItem(wiid, repo, true, false, false, false, new NullProgressMonitor());
                            }
                            else if (wiidNumber > 0) // its a workem name
                            {
                                // Only positive ids are fetched; -1 marks a missing or unparsable
                                // id.
                                workItemDto = com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance.GetWorkItemById(wiidNumber.ToString(), repo, true, false, false, false, new NullProgressMonitor());
                            }
                            // A failed lookup leaves workItemDto null and the link is dropped.
                            if (workItemDto != null)
                            {
                                // For a name-based link wiid is still null here, so the fetched
                                // DTO's item id is used.
                                wiid = wiid ?? workItemDto.ItemId;

                                string initialSummary;
                                int initialWorkItemID;

                                WorkItemWebEditorUtil.GetIdAndSummary(workItemDto, out initialSummary, out initialWorkItemID);

                                WorkItemWrapper wiWrapper = new WorkItemDisplayWrapper(args.RepoUrl, wiid, initialSummary, initialWorkItemID);
                                workItemWrappers.Add(wiWrapper);
                            }
                        }
                    }
                    else
                    {
                        // Header menu links are not fetched: each wrapper gets only the numeric
                        // id, with no item id or summary.
                        foreach (String url in args.Links)
                        {
                            int? id = WorkItemURIUtil.GetId(url);
                            if (id.HasValue)
                            {
                                WorkItemWrapper wiWrapper = new WorkItemDisplayWrapper(args.RepoUrl, null, null, id.Value);
                                workItemWrappers.Add(wiWrapper);
                            }
                        }
                    }
                    // The editor gets work items only, with a null change set list, the reverse of
                    // the change set branch.
                    if (workItemWrappers.Count > 0)
                    {
                        ExecuteCommand command = () =>
                        {
                            LocateChangeSetViewUtil.ShowLocateChangeSetEditor(WorkItemURIUtil.GetRepository(args.RepoUrl), workItemWrappers, null);
                        };
                        (args.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Send, command);
                    }
                }
            }
        }


        /// <summary>
        /// Splits a change set link into its change set id and workspace id; both stay null for a
        /// null or empty URL. For
        /// .../resource/itemOid/com.ibm.team.scm.ChangeSet/_cs1?workspace=_ws1 the id is the text
        /// between the path segment and "?", "_cs1", and the workspace is "_ws1".
        /// </summary>
        public static void GetParametersFromURL(string url, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;

            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            int index = url.IndexOf(SCM_CS_SERVICE);
            int queryIndex = url.IndexOf("?");

            // If "?" is present but the path segment is not, changeSetID stays null, yet the query
            // is still searched for a workspace.
            if (index != -1 && queryIndex != -1)
            {
                int length = queryIndex - (index + SCM_CS_SERVICE.Length);
                changeSetID = url.Substring(index + SCM_CS_SERVICE.Length, length);
            }
            else if (queryIndex == -1 && index != -1 && url.Length > index)
            {
                // With no query string the id runs to the end of the URL and the workspace stays
                // null.
                changeSetID = url.Substring(index + SCM_CS_SERVICE.Length);
                return;
            }

            // Only the text after the first "?" is split on "&", so a workspace given first
            // after "?" is matched as well.
            string[] tokens = url.Substring(queryIndex + 1).Split('&');
            foreach (string token in tokens)
            {
                // A token must be longer than the bare name; Substring then skips the name and one
                // more character, the "=" in workspace=_ws1.
                if (token.StartsWith(SCM_WS_TOKEN) && token.Length > SCM_WS_TOKEN.Length)
                {
                    workspaceID = token.Substring(SCM_WS_TOKEN.Length + 1);
                }

                // The first non-empty workspace wins; a bare "workspace=" yields an empty string
                // and the search goes on.
                if (!string.IsNullOrEmpty(workspaceID))
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Parameterless delegate type so the lambdas can be passed to Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void ExecuteCommand();
    }
}
