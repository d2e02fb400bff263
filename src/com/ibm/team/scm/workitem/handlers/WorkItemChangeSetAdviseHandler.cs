/*
 * Adds an "associate work items" action to team advisor advice that asks for a work item, and when
 * the action runs it links the work items the user picks to a change set. Two advice formats are
 * recognized. One is tag-based, read through RSFParser, and covers save, create and compare
 * advice. The other is attribute-based XML, identified by a problem id and handled by the nested
 * CompatibilityHandler. Both paths then take the same three steps: a background repository fetch,
 * a modal selection dialog in the finish callback, and a second background operation that does the
 * association. Each path carries its state through these steps in one argument object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.workitem.util;
using System.Windows.Threading;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.ui;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.dialogs.workitemselection;


namespace com.ibm.team.scm.workitem.handlers
{
    public class WorkItemChangeSetAdviseHandler
    {
        /// <summary>
        /// Tag names looked up in tag-based advice XML, and the flag value that means a work item
        /// is wanted.
        /// </summary>
        private const string WANTS_WI_KEY = "fWantsWorkitem";
        private const string REPOSITORY_UUID_KEY = "fRepositoryUuid";
        private const string CHANGEST_UUID_KEY = "fChangeSet";
        private const string WORKSPACE_UUID_KEY = "fWorkspace";
        private const string TRUE = "true";

        /// <summary>
        /// Every instance adds one more subscription of the same static handler to the default
        /// mediator, so each extra instance makes each matching advice get the action once more.
        /// </summary>
        public WorkItemChangeSetAdviseHandler()
        {
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += new EventHandler<AdviseActionEventArgs>(NewActionAdvises);
        }

        /// <summary>
        /// Runs for every advice the mediator raises. The tag-based check is tried first. Only when
        /// it fails is the advice treated as attribute-based, and then the action is added only if
        /// the problem id matches and wants-workitem is "true" in any casing.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            if (InterestedAdvise(e.Data))
            {
                //filesystem team advisor with wants-wi option
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResourceUtil.AssociateWorkItems, new AdviseAction(AssociateWorkItem)));
                // Returning here keeps the compatibility check from adding a second action for the
                // same advice.
                return;
            }

            //SCM team advisor
            string adviceProblem = ScmWorkItemUtil.GetAdviceProblemId(e.Data);
            if (WorkItemChangeSetAdviseHandler.CompatibilityHandler.REQUIRE_WI_PROBLEM_ID.Equals(adviceProblem))
            {
                string wantsWI;
                // TryGetValue leaves wantsWI null when the attribute is absent, and the next check
                // treats null as not wanted.
                CompatibilityHandler.GetActionData_30(e.Data).TryGetValue(WorkItemChangeSetAdviseHandler.CompatibilityHandler.WANTS_WI_KEY_30, out wantsWI);

                if (!String.IsNullOrEmpty(wantsWI) && wantsWI.ToLower().Equals(TRUE))
                {
                    e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResourceUtil.AssociateWorkItems, new AdviseAction(CompatibilityHandler.AssociateWorkItem_30)));
                }
            }
        }

        /// <summary>
        /// Both conditions must hold: the advice type is save, create or compare, and the
        /// fWantsWorkitem tag equals "true" ignoring case. For example "TRUE" on a save advice
        /// matches, while "yes", or "true" on any other type, does not.
        /// </summary>
        private static bool InterestedAdvise(string xmlData)
        {
            AdviseType adviseType = RSFParser.GetAdviseType(xmlData);
            if ((adviseType == AdviseType.SAVE
                || adviseType == AdviseType.CREATE
                || adviseType == AdviseType.COMPARE)
                && TRUE.Equals(RSFParser.GetValueByTag(xmlData, WANTS_WI_KEY), StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The repository id is used as read, while the change set and workspace values first go
        /// through GetUUIDFromHandle. A missing workspace id is passed on as null. The repository
        /// fetch then runs with progress on a status-bar viewer bound to the calling thread's
        /// dispatcher, so its finish callback can open UI.
        /// </summary>
        private static void AssociateWorkItem(String repoURI, string xmlData)
        {
            IDictionary<string, string> actions = GetActionData(xmlData);
            string repositoryUUid;
            actions.TryGetValue(REPOSITORY_UUID_KEY, out repositoryUUid);
            string changesetId;
            actions.TryGetValue(CHANGEST_UUID_KEY, out changesetId);
            changesetId = RSFParser.GetUUIDFromHandle(changesetId);
            string workspaceId;
            actions.TryGetValue(WORKSPACE_UUID_KEY, out workspaceId);
            workspaceId = RSFParser.GetUUIDFromHandle(workspaceId);

            // Without a repository or change set there is nothing to associate, so the action ends
            // silently.
            if (string.IsNullOrEmpty(repositoryUUid) || string.IsNullOrEmpty(changesetId))
            {
                return;
            }

            AddWIArgs args = new AddWIArgs(changesetId, repositoryUUid, workspaceId);

            (new OperationRunner<AddWIArgs, TeamRepositoryDTO>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.FetchingRepositories)))
                .Run(ExecuteGetRepository, args, FinishGetRepository);
        }

        /// <summary>
        /// Background step. It returns null when the repository is unknown or not logged in, and
        /// FinishGetRepository then ends the flow without a message. Done is called in finally, so
        /// the monitor is closed on every exit path.
        /// </summary>
        private static TeamRepositoryDTO ExecuteGetRepository(AddWIArgs argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 25);
            try
            {

                TeamRepositoryDTO repoDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(argument.RepositoryUUID, new SubProgressMonitor(monitor, 20));
                if (repoDTO == null || !repoDTO.StateLoggedIn)
                {
                    return null;
                }
                monitor.Worked(20);

                return repoDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Finish step, run on the dispatcher. It opens the work item selection dialog for the
        /// fetched repository. When the dialog is confirmed with at least one item, it fills the
        /// same argument object and starts the association run. Cancelling, or confirming an empty
        /// selection, does nothing. Any exception thrown while showing the dialog or starting the
        /// run is shown in an error dialog, not rethrown.
        /// </summary>
        private static void FinishGetRepository(AddWIArgs argument, TeamRepositoryDTO repoDTO, bool iscanceled, Exception exception)
        {
            if (argument == null || repoDTO == null)
            {
                return;
            }

            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }
            //display WI selection dialog
            try
            {
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoDTO.RepositoryURI);

                List<WorkItemSummary> selectedWIs = null;
                WorkItemSelectionDialog wiDialog = new WorkItemSelectionDialog(null, repo, true);
                WPFUtil.ShowModalDialog(wiDialog);
                // DialogResult is a nullable bool, so a false result and a closed dialog with no
                // result (null) are both treated as cancel.
                if (wiDialog.DialogResult == true)
                {
                    selectedWIs = wiDialog.GetResults();
                }

                if (selectedWIs != null && selectedWIs.Count > 0)
                {
                    //Associate work items
                    argument.WorkItemSummaryList = selectedWIs;
                    // The association step needs the repository URI, not the UUID, so the URI is
                    // copied onto the argument together with the selection set just above.
                    argument.RepositoryURI = repoDTO.RepositoryURI;
                    // Selected items are recorded in history before the association runs, whatever
                    // its outcome.
                    ScmWorkItemUtil.AddWorkItemsToHistory(null, selectedWIs, repoDTO.RepositoryURI);

                    new OperationRunner<AddWIArgs, bool>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssociateWorkItems))
                        .Run(ExecuteAssociateWI, argument, FinishAssociateWI);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, e);
            }
        }

        /// <summary>
        /// Returns false, with no progress reported, for an empty selection. It starts 100 units
        /// and reports one per work item, so three items report 3 of 100. Cancellation is checked
        /// after each item, so items added before a cancel stay associated.
        /// </summary>
        private static bool ExecuteAssociateWI(AddWIArgs argument, IProgressMonitor monitor)
        {
            if (argument.WorkItemSummaryList == null || argument.WorkItemSummaryList.Count == 0)
            {
                return false;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
            try
            {
                foreach (WorkItemSummary wi in argument.WorkItemSummaryList)
                {
                    FilesystemWorkItemClient.DefaultInstance.AddWorkItem(argument.RepositoryURI, argument.WorkspaceID, argument.ChangesetID, wi.ItemId, monitor);
                    monitor.Worked(1);
                    ProgressMonitorUtil.CheckCancel(monitor);
                }

                return true;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Only an exception is reported; a false result or a cancel shows nothing.
        /// </summary>
        private static void FinishAssociateWI(AddWIArgs argument, bool result, bool iscanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }
        }

        /// <summary>
        /// The returned map is keyed by tag name and read with TryGetValue, so an absent tag
        /// becomes a null id.
        /// </summary>
        private static IDictionary<string, string> GetActionData(string xmlData)
        {
            string[] tags = new String[] { WORKSPACE_UUID_KEY, CHANGEST_UUID_KEY, REPOSITORY_UUID_KEY };
            return RSFParser.GetValuesByTags(xmlData, tags);
        }

        /// <summary>
        /// Handles attribute-based advice. The ids come from hyphenated attribute names anywhere in
        /// the XML, and they are used as read, without GetUUIDFromHandle. Apart from that, the
        /// fetch, dialog and association flow matches the outer class step for step.
        /// </summary>
        private static class CompatibilityHandler
        {
            /// <summary>
            /// The problem id that marks this format, and the attribute names looked up in the map
            /// built by GetActionData_30.
            /// </summary>
            internal const string REQUIRE_WI_PROBLEM_ID = "require-workitem-problem";
            internal const string WANTS_WI_KEY_30 = "wants-workitem";
            internal const string REPOSITORY_UUID_KEY_30 = "repository-uuid";
            internal const string CHANGEST_UUID_KEY_30 = "changeset-uuid";
            internal const string WORKSPACE_UUID_KEY_30 = "source-workspace-uuid";

            /// <summary>
            /// Returns silently when the repository or change set id is missing. The workspace id
            /// may be null.
            /// </summary>
            internal static void AssociateWorkItem_30(String repoURI, string xmlData)
            {
                IDictionary<string, string> actions = GetActionData_30(xmlData);
                string repositoryUUid;
                actions.TryGetValue(REPOSITORY_UUID_KEY_30, out repositoryUUid);
                string changesetId;
                actions.TryGetValue(CHANGEST_UUID_KEY_30, out changesetId);

                string workspaceId;
                actions.TryGetValue(WORKSPACE_UUID_KEY_30, out workspaceId);

                if (string.IsNullOrEmpty(repositoryUUid) || string.IsNullOrEmpty(changesetId))
                {
                    return;
                }

                AddWIArgs_30 args = new AddWIArgs_30(changesetId, repositoryUUid, workspaceId);

                (new OperationRunner<AddWIArgs_30, TeamRepositoryDTO>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.FetchingRepositories)))
                    .Run(ExecuteGetRepository, args, FinishGetRepository);
            }

            /// <summary>
            /// Same as the outer ExecuteGetRepository: null for an unknown or logged-out
            /// repository, which stops the flow.
            /// </summary>
            private static TeamRepositoryDTO ExecuteGetRepository(AddWIArgs_30 argument, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 25);
                try
                {

                    TeamRepositoryDTO repoDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(argument.RepositoryUUID, new SubProgressMonitor(monitor, 20));
                    if (repoDTO == null || !repoDTO.StateLoggedIn)
                    {
                        return null;
                    }
                    monitor.Worked(20);

                    return repoDTO;
                }
                finally
                {
                    monitor.Done();
                }
            }

            /// <summary>
            /// Same as the outer FinishGetRepository. The association starts only after a
            /// confirmed, non-empty selection, and errors are shown in a dialog.
            /// </summary>
            private static void FinishGetRepository(AddWIArgs_30 argument, TeamRepositoryDTO repoDTO, bool iscanceled, Exception exception)
            {
                if (argument == null || repoDTO == null)
                {
                    return;
                }

                if (exception != null)
                {
                    ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
                }
                //display WI selection dialog
                try
                {
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoDTO.RepositoryURI);

                    List<WorkItemSummary> selectedWIs = null;
                    WorkItemSelectionDialog wiDialog = new WorkItemSelectionDialog(null, repo, true);
                    WPFUtil.ShowModalDialog(wiDialog);
                    if (wiDialog.DialogResult == true)
                    {
                        selectedWIs = wiDialog.GetResults();
                    }

                    if (selectedWIs != null && selectedWIs.Count > 0)
                    {
                        //Associate work items
                        argument.WorkItemSummaryList = selectedWIs;
                        argument.RepositoryURI = repoDTO.RepositoryURI;
                        ScmWorkItemUtil.AddWorkItemsToHistory(null, selectedWIs, repoDTO.RepositoryURI);

                        new OperationRunner<AddWIArgs_30, bool>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssociateWorkItems))
                                .Run(ExecuteAssociateWI, argument, FinishAssociateWI);
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, e);
                }
            }

            /// <summary>
            /// One progress unit per work item out of 100, with a cancel check after each one. An
            /// empty list returns false.
            /// </summary>
            private static bool ExecuteAssociateWI(AddWIArgs_30 argument, IProgressMonitor monitor)
            {
                if (argument.WorkItemSummaryList == null || argument.WorkItemSummaryList.Count == 0)
                {
                    return false;
                }

                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
                try
                {
                    foreach (WorkItemSummary wi in argument.WorkItemSummaryList)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(argument.RepositoryURI, argument.WorkspaceID, argument.ChangesetID, wi.ItemId, monitor);
                        monitor.Worked(1);
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }

                    return true;
                }
                finally
                {
                    monitor.Done();
                }
            }

            /// <summary>
            /// Reports only exceptions.
            /// </summary>
            private static void FinishAssociateWI(AddWIArgs_30 argument, bool result, bool iscanceled, Exception exception)
            {
                if (exception != null)
                {
                    ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
                }
            }

            /// <summary>
            /// Flattens the attributes of every element into one name-to-value map. Null or empty
            /// input gives an empty map, and malformed XML throws from the InnerXml setter. A null
            /// XmlResolver stops the parser from resolving external resources such as DTDs. Only
            /// element nodes at the top level are walked, so declarations and comments are skipped.
            /// </summary>
            internal static IDictionary<string, string> GetActionData_30(string xmlData)
            {
                IDictionary<string, string> actionMap = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(xmlData))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.InnerXml = xmlData;
                    foreach (Object node in xmlDoc.ChildNodes)
                    {
                        // comment node
                        if (node is XmlElement)
                        {
                            GetAllAttributes((XmlElement)node, actionMap);
                        }
                    }
                }
                return actionMap;
            }

            /// <summary>
            /// Walks depth-first, reading an element's own attributes before its children, and the
            /// first value seen for a name wins. For example, in &lt;a repository-uuid="x"&gt;&lt;b
            /// repository-uuid="y"/&gt;&lt;/a&gt; the map keeps "x". Names are taken as written,
            /// including any prefix.
            /// </summary>
            private static void GetAllAttributes(XmlElement element, IDictionary<string, string> actionMap)
            {
                if (element.Attributes != null && element.Attributes.Count > 0)
                {
                    foreach (Object attrs in element.Attributes)
                    {
                        if (attrs is XmlNode)
                        {
                            XmlNode node = (XmlNode)attrs;
                            String nodeName = node.Name;
                            String nodeValue = node.Value;

                            if (!actionMap.ContainsKey(nodeName))
                            {
                                actionMap[nodeName] = nodeValue;
                            }
                        }
                    }
                }

                foreach (Object childElement in element.ChildNodes)
                {
                    if (childElement is XmlElement)
                    {
                        GetAllAttributes((XmlElement)childElement, actionMap);
                    }
                }
            }

            /// <summary>
            /// State for one run. ChangesetID and RepositoryUUID are fixed at construction, and
            /// RepositoryURI and WorkItemSummaryList are filled in by FinishGetRepository before
            /// the association runs.
            /// </summary>
            private class AddWIArgs_30
            {
                public String ChangesetID
                {
                    get;
                    private set;
                }

                public String RepositoryUUID
                {
                    get;
                    private set;
                }

                public String WorkspaceID
                {
                    get;
                    set;
                }

                public String RepositoryURI
                {
                    get;
                    set;
                }

                public List<WorkItemSummary> WorkItemSummaryList
                {
                    get;
                    set;
                }

                public AddWIArgs_30(String csId, String repoUUID, String workspaceId)
                {
                    ChangesetID = csId;
                    RepositoryUUID = repoUUID;
                    WorkspaceID = workspaceId;
                }
            }
        }

        /// <summary>
        /// State for one run of the tag-based flow. The ids are set once, and the URI and selection
        /// are added after the dialog.
        /// </summary>
        private class AddWIArgs
        {
            public String ChangesetID
            {
                get;
                private set;
            }

            public String RepositoryUUID
            {
                get;
                private set;
            }

            public String WorkspaceID
            {
                get;
                set;
            }

            public String RepositoryURI
            {
                get;
                set;
            }

            public List<WorkItemSummary> WorkItemSummaryList
            {
                get;
                set;
            }

            public AddWIArgs(String csId, String repoUUID, String workspaceId)
            {
                ChangesetID = csId;
                RepositoryUUID = repoUUID;
                WorkspaceID = workspaceId;
            }
        }
    }

}
