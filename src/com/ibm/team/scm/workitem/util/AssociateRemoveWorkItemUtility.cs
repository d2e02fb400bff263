/*
 * Links, lists and unlinks work items for the outgoing change sets of versionables in a sandbox.
 * Each sandbox entry point passes a post-login step to FilesystemUtil.DoLoginOperation. That step
 * fetches outgoing change set info inside an OperationRunner driven by a ProgressMonitorDialog.
 * Its completion callback checks for cancellation, then errors, then empty results, and only then
 * opens a selection or add/remove dialog. From there a second runner can start that calls
 * FilesystemWorkItemClient.DefaultInstance to add or remove links. Progress is split by giving
 * BeginWork a total and handing SubProgressMonitor shares to nested calls, and linked work items
 * are recorded in work item history on success.
 */
namespace com.ibm.team.scm.workitem.util
{
	using com.ibm.team.filesystem.client;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.operationrunner;
	using com.ibm.team.repository.client;
	using com.ibm.team.repository.common;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.scm.ui.util;
	using com.ibm.team.scm.workitem.resources;
	using com.ibm.team.workitem.common.query;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows;
	using com.ibm.team.workitem.common.wrapper;
	using com.ibm.team.workitem.ui.explorer.attributes;
	using com.ibm.team.workitem.ui.wrappers;
	using com.ibm.team.workitem.ui.utils;
	using com.ibm.team.workitem.ui.dialogs.workitemselection;

	/// <summary>
	/// Every member is static and no fields are kept, so each call carries its own state through
	/// parameters and closures.
	/// </summary>
	public class AssociateRemoveWorkItemUtility
    {
        /// <summary>
        /// The post-login step is wrapped in a ThreadStart delegate that captures the same
        /// versionables and sandbox passed to the login call.
        /// </summary>
        public static void AssociateWorkItemsWithProgress(IList<string> versionables, string sandbox)
        {
            FilesystemUtil.DoLoginOperation(sandbox, versionables,
                ScmWorkItemLibraryResources.Associateworkitems,
                new System.Threading.ThreadStart(delegate() { AssociateWorkItemsPostLogin(versionables, sandbox); }),
                true);
        }
        #region Associate Work Items
        /// <summary>
        /// First phase of association: fetches outgoing change set info, asks the user to pick work
        /// items, then hands both arrays to the second phase.
        /// </summary>
        private static void AssociateWorkItemsPostLogin(IList<string> versionables, string sandbox)
        {

            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Associateworkitems);
            OperationRunner<object, OutgoingFileSyncInformation[]> opRunner = new OperationRunner<object, OutgoingFileSyncInformation[]>(pmdialog);
            opRunner.IsBlocking = true;
            opRunner.CanCancel = true;
            opRunner.Run(delegate(object obj, IProgressMonitor monitor)
            {
                try
                {
                    // The monitor is restarted with 100 units, and the fetch gets a 50-unit share
                    // of them; the finally block calls Done so the monitor is finished even when
                    // the fetch throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.GetChangeSetInfo, 100);
                    return FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 50), versionables, sandbox);
                }
                finally
                {
                    monitor.Done();
                }
            },
            new object(),
    delegate(object obj, OutgoingFileSyncInformation[] outgoingChangeSetInfo, bool isCancelled, Exception e)
    {
        // The checks run in order: cancel, then error, then null or empty result, and each of them
        // stops the flow before any dialog opens.
        if (isCancelled)
            return;
        if (e != null)
        {
            ExceptionHandler.Handle(ScmWorkItemLibraryResources.Associateworkitems, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
            return;
        }
        if (outgoingChangeSetInfo == null)
            return;

        if (outgoingChangeSetInfo.Length == 0)
        {
            // An empty result is only traced as a warning, so the user sees nothing in this case.
            RTCTrace.Msg(TraceLevel.Warning, "OutgoingChangeSetInfo is of zero length");
            return;
        }
        List<WorkItemSummary> wisummaryList = null;
        // Only the first entry's sourceRepositoryURI picks the repository for the selection
        // dialog, and the same selection is then linked to every entry in the array.
        if (outgoingChangeSetInfo[0] != null)
        {
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(outgoingChangeSetInfo[0].sourceRepositoryURI);
            wisummaryList = WorkItemSelectionDialog.GetWorkItems(null, repo);
        }
        // A null list, whether the first entry was null or the dialog returned none, ends the flow
        // without linking anything.
        if (wisummaryList == null)
            return;

        // Overload resolution on the two array arguments picks the private second-phase method,
        // not the public login entry point of the same name.
        AssociateWorkItemsWithProgress(outgoingChangeSetInfo, wisummaryList.ToArray());
    }
);
        }

        /// <summary>
        /// Second phase of association: AssociateWorkItems gets a 70-unit share of 100, and the
        /// summaries come back as the runner's result so the completion callback can add them to
        /// history.
        /// </summary>
        private static void AssociateWorkItemsWithProgress(OutgoingFileSyncInformation[] syncinfos, WorkItemSummary[] wisummaryArray)
        {

            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Associateworkitems);
            OperationRunner<object, List<WorkItemSummary>> opRunner = new OperationRunner<object, List<WorkItemSummary>>(pmdialog);
            opRunner.IsBlocking = true;
            opRunner.CanCancel = true;
            opRunner.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Associteworkitemsprogress, 100);

                    AssociateWorkItems(new SubProgressMonitor(monitor, 70), syncinfos, wisummaryArray);

                    // The summaries are copied into a new list, which becomes the result passed to
                    // AssociateWIRunCompleted.
                    List<WorkItemSummary> wiSummaryList = new List<WorkItemSummary>();
                    wiSummaryList.AddRange(wisummaryArray);
                    return wiSummaryList;
                }
                finally
                {
                    monitor.Done();
                }
            },
            null, AssociateWIRunCompleted);

        }



        /// <summary>
        /// Links every work item to every change set through nested loops, so 2 change sets and 3
        /// work items make 6 AddWorkItem calls. A null work item list returns before BeginWork, and
        /// then this method never calls Done on the monitor.
        /// </summary>
        public static void AssociateWorkItems(IProgressMonitor monitor, IList<OutgoingFileSyncInformation> syncinfos, IList<WorkItemSummary> wisummaryList)
        {
            if (wisummaryList == null)
                return;
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Associteworkitemsprogress, 100);
            try
            {
                // The default of 10 applies only to an empty list, and in that case the inner loop
                // never runs.
                int wipercent = 10;

                if (wisummaryList.Count > 0)
                {
                    // Integer division gives each work item its share: 3 items get 33 each, and
                    // 150 items get 0, which is raised to 1.
                    wipercent = 100 / wisummaryList.Count;
                    if (wipercent <= 0)
                        wipercent = 1;
                }
                foreach (OutgoingFileSyncInformation syncinfo in syncinfos)
                {
                    foreach (WorkItemSummary wi in wisummaryList)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(syncinfo.sourceRepositoryURI, syncinfo.sourceWorkspaceId, syncinfo.changesetId, wi.ItemId, new SubProgressMonitor(monitor, wipercent));
                        monitor.Worked(wipercent);
                        // Cancellation is checked after each link, so it takes effect between
                        // calls; links already added are not undone here.
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion callback for the summary-based second phase: it ignores cancellation, reports
        /// errors, and on success records the summaries in work item history.
        /// </summary>
        private static void AssociateWIRunCompleted(object obj, IEnumerable<WorkItemSummary> wiSummaryList, bool isCancelled, Exception e)
        {
            if (isCancelled)
                return;

            if (e != null)
            {
                ExceptionHandler.Handle(ScmWorkItemLibraryResources.Associateworkitems, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                return;
            }
            if (wiSummaryList != null)
                ScmWorkItemUtil.AddWorkItemsToHistory(wiSummaryList);
        }

        /// <summary>
        /// Same sequence as the summary overload, but for the history wrappers produced by the
        /// wrapper-based entry point.
        /// </summary>
        private static void AssociateWIRunCompleted(object obj, IEnumerable<WorkItemHistoryWrapper> wiHistoryWrappers, bool isCancelled, Exception e)
        {
            if (isCancelled)
                return;

            if (e != null)
            {
                ExceptionHandler.Handle(ScmWorkItemLibraryResources.Associateworkitems, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                return;
            }
            if (wiHistoryWrappers != null)
                ScmWorkItemUtil.AddWorkItemsToHistory(wiHistoryWrappers);
        }

        /// <summary>
        /// Works on one known change set given by repository URL, workspace id and change set id,
        /// with no login step and no selection dialog. Linking gets 70 of 100 units, and building
        /// history wrappers gets the remaining 30.
        /// </summary>
        public static void AssociateWorkItemsWithProgress(string repoUrl, string workspaceItemId, string changeSetItemId, WorkItemWrapper[] workItemWrappers)
        {
            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Associateworkitems);
            OperationRunner<object, IEnumerable<WorkItemHistoryWrapper>> opRunner = new OperationRunner<object, IEnumerable<WorkItemHistoryWrapper>>(pmdialog);
            opRunner.IsBlocking = true;
            opRunner.CanCancel = true;
            opRunner.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Associteworkitemsprogress, 100);

                    AssociateWorkItems(repoUrl, workspaceItemId, changeSetItemId, workItemWrappers, new SubProgressMonitor(monitor, 70));

                    // Checking cancellation here skips the history lookup when the user cancelled
                    // right after linking.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    return GetWorkItemHistoryWrappers(repoUrl, workItemWrappers, new SubProgressMonitor(monitor, 30));
                }
                finally
                {
                    monitor.Done();
                }
            },
            null, AssociateWIRunCompleted);
        }

        /// <summary>
        /// Builds one history wrapper per work item from the repository for repoURL. The total is
        /// 10 units with 2 per item, so 3 items use 6 units and 5 items use all 10.
        /// </summary>
        private static List<WorkItemHistoryWrapper> GetWorkItemHistoryWrappers(string repoURL, IEnumerable<WorkItemWrapper> workItemWrappers, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.UpatingWIHistoryProgress, 10);
                List<WorkItemHistoryWrapper> wiHistoryWrappers = new List<WorkItemHistoryWrapper>();
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoURL);
                foreach (WorkItemWrapper wiWrapper in workItemWrappers)
                {
                    WorkItemHistoryWrapper wiHistoryWrapper = WorkItemWrapperUtil.GetWorkItemHistoryWrapper(repo, wiWrapper.WorkItemItemID, new SubProgressMonitor(monitor, 2));
                    wiHistoryWrappers.Add(wiHistoryWrapper);
                    // Cancellation is checked after each lookup, so a cancel between items stops
                    // the remaining lookups.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                return wiHistoryWrappers;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Links each wrapper's work item to the single change set. A null or empty array returns
        /// before BeginWork is called.
        /// </summary>
        private static void AssociateWorkItems(string repoURL, string workspaceItemId, string changeSetItemId, WorkItemWrapper[] workItemWrappers,
            IProgressMonitor monitor)
        {
            if (workItemWrappers == null)
                return;
            if (workItemWrappers.Length == 0)
                return;
            try
            {
                // The total equals the number of wrappers, so each AddWorkItem call's 1-unit
                // sub-monitor covers exactly one item.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress, workItemWrappers.Length);

                foreach (WorkItemWrapper wiWrapper in workItemWrappers)
                {
                    FilesystemWorkItemClient.DefaultInstance.AddWorkItem(repoURL, workspaceItemId, changeSetItemId, wiWrapper.WorkItemItemID, new SubProgressMonitor(monitor, 1));
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion

        #region Show Work Items
        /// <summary>
        /// Entry point for listing linked work items; commandDescription is carried through to the
        /// dialog.
        /// </summary>
        public static void ShowWorkItems(IList<string> versionables, string sandbox, string commandDescription)
        {
            FilesystemUtil.DoLoginOperation(sandbox, versionables,
                ScmWorkItemLibraryResources.AssociatedWorkItems,
                new System.Threading.ThreadStart(delegate() { ShowWorkItemsPostLogin(versionables, sandbox, commandDescription); }),
                true);
        }
        /// <summary>
        /// Fetches outgoing change set info, groups the linked work items by repository, and opens
        /// one AddRemoveWorkItemDialog per repository to show them.
        /// </summary>
        private static void ShowWorkItemsPostLogin(IList<string> versionables, string sandbox, string commandDescription)
        {

            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.AssociatedWorkItems);
            OperationRunner<object, Dictionary<string, HashSet<WorkItemInfo>>> opRunner = new OperationRunner<object, Dictionary<string, HashSet<WorkItemInfo>>>(pmdialog);
            opRunner.IsBlocking = true;
            opRunner.CanCancel = true;

            // The runner's operation delegate assigns this captured local, and the completion
            // callback reads it, so the callback relies on the operation having run first.
            OutgoingFileSyncInformation[] outgoingFileSyncInfos = null;
            opRunner.Run(delegate(object obj, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatedWorkItems, 100);
                    // The fetch gets 80 of 100 units, and the grouping after it uses no share of
                    // the monitor.
                    outgoingFileSyncInfos = FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 80), versionables, sandbox);

                    // group the values of outgoingFileSyncInfos by repo Uri to minimize number
                    // of add remove work item dialog to be shown to user
                    return GroupWorkItemsByRepository(outgoingFileSyncInfos);
                }
                finally
                {
                    monitor.Done();
                }
            },
            new object(),
            delegate(object obj, Dictionary<string, HashSet<WorkItemInfo>> repoUriToWorkItemInfos, bool isCancelled, Exception e)
            {
                if (isCancelled)
                    return;
                if (e != null)
                {
                    ExceptionHandler.Handle(ScmWorkItemLibraryResources.AssociatedWorkItems, ScmWorkItemLibraryResources.OutgoingChangeSetError, e);
                    return;
                }
                // A null info array ends the flow even if a grouping was returned.
                if (outgoingFileSyncInfos == null || repoUriToWorkItemInfos == null)
                    return;

                if (repoUriToWorkItemInfos.Keys.Count == 0)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "No work items to remove because no repository URIs were found");
                    return;
                }
                foreach (string repoUri in repoUriToWorkItemInfos.Keys)
                {
                    // Here the dialog's last argument is false, while the remove path passes true.
                    AddRemoveWorkItemDialog workItemDialog = new AddRemoveWorkItemDialog(null, repoUri, commandDescription, false);
                    // The set is copied into an array because ShowWorkItems takes an array; the
                    // order follows HashSet enumeration.
                    WorkItemInfo[] workitemInfos = new WorkItemInfo[repoUriToWorkItemInfos[repoUri].Count];
                    repoUriToWorkItemInfos[repoUri].CopyTo(workitemInfos);
                    workItemDialog.ShowWorkItems(workitemInfos);
                }
            }
);
        }
        #endregion

        #region Remove Work Items
        /// <summary>
        /// Entry point for unlinking work items; the post-login step runs through the same login
        /// call as the other entry points.
        /// </summary>
        public static void RemoveWorkItems(IList<string> versionables, string sandbox, string commandDescription)
        {
            FilesystemUtil.DoLoginOperation(sandbox, versionables,
                ScmWorkItemLibraryResources.RemoveWorkItems,
                new System.Threading.ThreadStart(delegate() { RemoveWorkItemsPostLogin(versionables, sandbox, commandDescription); }),
                true);
        }

        /// <summary>
        /// Same fetch and grouping as ShowWorkItemsPostLogin, but each repository's dialog returns
        /// the work items the user chose to remove, and a non-empty choice starts
        /// RemoveWorkItemsWithProgress.
        /// </summary>
        private static void RemoveWorkItemsPostLogin(IList<string> versionables, string sandbox, string commandDescription)
        {

            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.RemoveWorkItems);
            OperationRunner<object, Dictionary<string, HashSet<WorkItemInfo>>> opRunner = new OperationRunner<object, Dictionary<string, HashSet<WorkItemInfo>>>(pmdialog);
            opRunner.IsBlocking = true;
            opRunner.CanCancel = true;

            OutgoingFileSyncInformation[] outgoingFileSyncInfos = null;
            opRunner.Run(delegate(object obj, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.RemoveWorkItemsInProgress, 100);
                    outgoingFileSyncInfos = FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 80), versionables, sandbox);
                    
                    // group the values of outgoingFileSyncInfos by repo Uri to minimize number
                    // of add remove work item dialog to be shown to user
                    return GroupWorkItemsByRepository(outgoingFileSyncInfos);
                }
                finally
                {
                    monitor.Done();
                }
            },
            new object(),
            delegate(object obj, Dictionary<string, HashSet<WorkItemInfo>> repoUriToWorkItemInfos, bool isCancelled, Exception e)
            {
                if (isCancelled)
                    return;
                if (e != null)
                {
                    ExceptionHandler.Handle(ScmWorkItemLibraryResources.RemoveWorkItems, ScmWorkItemLibraryResources.ErrorRemoveWorkItem, e);
                    return;
                }
                // Both the grouping and the captured info array must be present before any dialog
                // opens.
                if (repoUriToWorkItemInfos == null || outgoingFileSyncInfos == null)
                    return;
                
                if (repoUriToWorkItemInfos.Keys.Count == 0)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "No work items to remove because no repository URIs were found");
                    return;
                }
                foreach (string repoUri in repoUriToWorkItemInfos.Keys)
                {
                    AddRemoveWorkItemDialog workItemDialog = new AddRemoveWorkItemDialog(null, repoUri, commandDescription, true);
                    WorkItemInfo[] workitemInfos = new WorkItemInfo[repoUriToWorkItemInfos[repoUri].Count];
                    repoUriToWorkItemInfos[repoUri].CopyTo(workitemInfos);

                    // Every outgoing change set is passed along with the chosen items;
                    // RemoveWorkItemsWithProgress then narrows each change set to the chosen items
                    // it actually links.
                    WorkItemInfo[] overlappingWorkItems = workItemDialog.GetRemovedWorkItems(workitemInfos);
                    if (overlappingWorkItems.Length != 0)
                        RemoveWorkItemsWithProgress(outgoingFileSyncInfos, overlappingWorkItems);
                }
            }
);
        }

        /// <summary>
        /// For each outgoing change set, finds which of the removed work items it links (20-unit
        /// share) and unlinks those (80-unit share). The runner's result is null, so the completion
        /// callback only handles cancellation and errors.
        /// </summary>
        public static void RemoveWorkItemsWithProgress(OutgoingFileSyncInformation[] outgoingSyncInfos, WorkItemInfo[] removedWorkItems)
        {
            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.RemoveWorkItems);
            OperationRunner<object, object> opRunner = new OperationRunner<object, object>(pmdialog);
            
            opRunner.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.RemoveWorkItemsInProgress, 100);
                    foreach (OutgoingFileSyncInformation outgoingSyncInfo in outgoingSyncInfos)
                    {
                        WorkItemInfo[] overlappingWorkItemInfos = GetOverlappingWorkItemInfo(outgoingSyncInfo, removedWorkItems, new SubProgressMonitor(monitor, 20));
                        // A change set that links none of the removed items is skipped, and no
                        // RemoveWorkItem call is made for it.
                        if (overlappingWorkItemInfos == null || overlappingWorkItemInfos.Length == 0)
                            continue;
                        RemoveWorkItems(outgoingSyncInfo, overlappingWorkItemInfos, new SubProgressMonitor(monitor, 80));
                    }
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            },
            new object(),
            delegate(object obj, object nullobj, bool cancelled, Exception error)
            {
                if (cancelled)
                    return;

                if (error != null)
                {
                    ExceptionHandler.Handle(ScmWorkItemLibraryResources.RemoveWorkItems, ScmWorkItemLibraryResources.ErrorRemoveWorkItem, error);
                    return;
                }
            }
            );

        }


        /// <summary>
        /// Unlinks each given work item from one change set, using the same share arithmetic as
        /// AssociateWorkItems: 4 items get 25 units each, and more than 100 items get 1 each.
        /// </summary>
        public static void RemoveWorkItems(OutgoingFileSyncInformation outgoingSyncInfo,
            WorkItemInfo[] removedWorkItems, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.RemoveWorkItemsInProgress, 100);
            try
            {
                // The default of 10 applies only to an empty array, and then the loop makes no
                // calls.
                int wipercent = 10;

                if (removedWorkItems.Length > 0)
                {
                    wipercent = 100 / removedWorkItems.Length;
                    if (wipercent <= 0)
                        wipercent = 1;
                }
                foreach (WorkItemInfo wi in removedWorkItems)
                {
                    FilesystemWorkItemClient.DefaultInstance.RemoveWorkItem(outgoingSyncInfo.sourceRepositoryURI, outgoingSyncInfo.sourceWorkspaceId, outgoingSyncInfo.changesetId, wi.WorkItemId,
                                                                             new SubProgressMonitor(monitor, wipercent));
                    monitor.Worked(wipercent);
                    // Cancellation is checked after each removal, so links removed before a cancel
                    // stay removed.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Maps each sourceRepositoryURI to the set of work items linked by that repository's
        /// change sets. For example, change sets on one repository linking {1,2} and {2,3} give
        /// that repository {1,2,3}. A change set with null workItemInfos still adds its repository
        /// with an empty set.
        /// </summary>
        private static Dictionary<string, HashSet<WorkItemInfo>> GroupWorkItemsByRepository(IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos)
        {
            Dictionary<string, HashSet<WorkItemInfo>> groupedWorkItems = new Dictionary<string, HashSet<WorkItemInfo>>();

            foreach (OutgoingFileSyncInformation outgoingFileSyncInfo in outgoingFileSyncInfos)
            {
                HashSet<WorkItemInfo> workItemInfos = null;
                // Change sets from the same repository share one set, so the callers open one
                // dialog per repository instead of one per change set.
                if (groupedWorkItems.ContainsKey(outgoingFileSyncInfo.sourceRepositoryURI))
                {
                    workItemInfos = groupedWorkItems[outgoingFileSyncInfo.sourceRepositoryURI];
                }
                else
                {
                    workItemInfos = new HashSet<WorkItemInfo>();
                    groupedWorkItems[outgoingFileSyncInfo.sourceRepositoryURI] = workItemInfos;
                }
                if (outgoingFileSyncInfo.workItemInfos != null)
                {
                    foreach (WorkItemInfo workItemInfo in outgoingFileSyncInfo.workItemInfos)
                    {
                        // Duplicate detection depends on WorkItemInfo's Equals and GetHashCode,
                        // because the HashSet uses them.
                        if (!workItemInfos.Contains(workItemInfo))
                        {
                            workItemInfos.Add(workItemInfo);
                        }
                    }
                }
            }
    
            return groupedWorkItems;
        }


        /// <summary>
        /// Returns the entries of workItems that equal, by Equals, a work item linked to this
        /// change set. For example, linked {1,2} and removed {2,5} give [2]. It returns null when
        /// the change set has no linked infos, and the caller treats that the same as an empty
        /// array.
        /// </summary>
        private static WorkItemInfo[] GetOverlappingWorkItemInfo(OutgoingFileSyncInformation outgoingFileSyncInfo, IEnumerable<WorkItemInfo> workItems, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FindLinkedWorkItemsProgress, 100);
    
                if (outgoingFileSyncInfo.workItemInfos == null)
                    return null;

                List<WorkItemInfo> commonWorkItemInfos = new List<WorkItemInfo>();
                foreach (WorkItemInfo workItemInfo in outgoingFileSyncInfo.workItemInfos)
                {
                    foreach (WorkItemInfo commonWorkItemInfo in workItems)
                    {
                        if (workItemInfo.Equals(commonWorkItemInfo))
                        {
                            // The entry is taken from workItems, not from the change set, and an
                            // item repeated in workItems is added once for each match.
                            commonWorkItemInfos.Add(commonWorkItemInfo);
                        }
                    }
                }
                return commonWorkItemInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion
    }
}
