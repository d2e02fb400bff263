/*
 * Delivers every outgoing change in a sandbox through chained stages, each run by a blocking,
 * cancellable progress dialog. A login prescan runs first and starts the post-login stage only on
 * success. The post-login stage fetches component, baseline, outgoing change set and
 * unresolved-change data into locals shared between its work and completion delegates. The
 * completion delegate checks unresolved changes against the caller's preferences and prompts for a
 * missing comment and for work items. A second operation then sets comments and associates work
 * items before a generic deliver handler runs. A cancel or an error at any stage ends the chain.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.util
{
    public static class DeliverAllUtility
    {

        #region public methods
        /// <summary>
        /// PreOperationLogin reads the properties of the shared directories first. When none are
        /// shared, the nothing-to-deliver message runs. The post-login stage is deferred into an
        /// Action that runs only when every share's repository is logged in.
        /// </summary>
        public static void DeliverAllChangesets(DependencyObject parent, string sandbox, string[] sharedirArray,
            DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            Action login = new Action(() => DeliverAllChangesetsPostLogin(parent, sandbox, deliverScmOptions, deliverWorkItemOptions));
            PreOperationUtility.PreOperationLogin(parent, sandbox, sharedirArray, new ThreadStart(ShowNothingToDeliverMessage), login);
        }

        /// <summary>
        /// Does no share or login check of its own, so a caller that reaches it directly skips the
        /// prescan.
        /// </summary>
        public static void DeliverAllChangesetsPostLogin(DependencyObject parent, string sandbox, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {

            OperationRunner<Object, Object> actualDeliverOperation = new OperationRunner<System.Object, System.Object>(new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.DeliverAll));
            actualDeliverOperation.IsBlocking = true;
            actualDeliverOperation.CanCancel = true;

            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null;
            List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos = null;
            // The sync arrays start empty rather than null, so a cancelled or failed fetch still
            // leaves non-null arrays. The unresolved lists stay null until GetUnresolvedChanges
            // fills them.
            ComponentSyncInformation[] componentSyncInfos = new List<ComponentSyncInformation>().ToArray();
            BaselineSyncInformation[] baselineSyncInfos = new List<BaselineSyncInformation>().ToArray();
            OutgoingFileSyncInformation[] outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>().ToArray();

            actualDeliverOperation.Run(
                delegate(Object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        // The fetch weights add up to 80 of the 100 units: 10 for components, 10
                        // for baselines, 40 for outgoing change sets and 20 for unresolved
                        // changes.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);
                        SyncCache.Instance.GetComponentSyncInformation(sandbox, out componentSyncInfos, new SubProgressMonitor(monitor, 10));

                        SyncCache.Instance.GetOutgoingBaselineInformationForAllWorkspaces(sandbox, out baselineSyncInfos, new SubProgressMonitor(monitor, 10));
                        SyncCache.Instance.GetOutgoingChangesetDataForAllWorkspaces(out outgoingFileSyncInfos, new SubProgressMonitor(monitor, 40));
                        AcceptAllUtility.GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos, new SubProgressMonitor(monitor, 20));
                    }
                    finally
                    {
                        monitor.Done();
                    }

                    return inparm;
                }, new Object(),
                    delegate(Object inparm, Object outparm, bool isCancelled, Exception e)
                    {
                        // The checks below read the outer variables that the work delegate wrote.
                        if (!isCancelled)
                        {
                            if (e != null)
                            {
                                ExceptionHandler.Handle(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.DELIVER_CHANGES_ERROR, e);
                            }
                            else
                            {
                                // Delivery needs at least one outgoing change set or outgoing
                                // baseline. With neither, the delegate ends without any message.
                                if ((outgoingFileSyncInfos != null && outgoingFileSyncInfos.Length > 0) ||
                                    (baselineSyncInfos != null && baselineSyncInfos.Length > 0))
                                {

                                    // Each unresolved-change check runs only when its preference
                                    // is enabled and the list is non-empty. The preference
                                    // callback must return OK; any other result stops the deliver.
                                    // Existing unresolved changes are checked before new ones.
                                    if (deliverScmOptions.CheckForExistingUnresolvedChanges && (existingUnresolvedFileSyncInfos != null) && (existingUnresolvedFileSyncInfos.Count > 0))
                                    {
                                        MessageBoxResult result = deliverScmOptions.ExistingUnresolvedChangesAction(existingUnresolvedFileSyncInfos);
                                        if (!result.Equals(MessageBoxResult.OK))
                                        {
                                            return;
                                        }
                                    }

                                    if (deliverScmOptions.CheckForNewUnresolvedChanges && (newUnresolvedFileSyncInfos != null) && (newUnresolvedFileSyncInfos.Count > 0))
                                    {
                                        MessageBoxResult result = deliverScmOptions.NewUnresolvedChangesAction(newUnresolvedFileSyncInfos);
                                        if (!result.Equals(MessageBoxResult.OK))
                                        {
                                            return;
                                        }
                                    }

                                    String comment = null;
                                    bool userCanceled = false;
                                    // A false result from GetChangeSetComment stops the flow only
                                    // when userCanceled is false. When userCanceled is true, the
                                    // flow goes on with comment as the call left it, and a null
                                    // comment later means no comment is set.
                                    if (ShouldAskForNewComment(outgoingFileSyncInfos))
                                    {
                                        if (!FilesystemUtil.GetChangeSetComment(parent, String.Empty, out comment, out userCanceled))
                                        {
                                            if (!userCanceled)
                                            {
                                                return;
                                            }
                                        }
                                    }

                                    WorkItemSummary[] workItems = null;
                                    // Work items are requested only when ScmWorkItemUtil decides
                                    // they are needed. A cancelled picker stops the deliver, while
                                    // a null result goes on with no association.
                                    if (ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingFileSyncInfos))
                                    {
                                        bool operationCancelled;
                                        workItems = ScmWorkItemUtil.GetNewWorkItemsForAssociation(parent, outgoingFileSyncInfos, deliverWorkItemOptions, out operationCancelled);
                                        if (operationCancelled)
                                        {
                                            return;
                                        }
                                    }

                                    // Only components and outgoing change sets go forward.
                                    // Baselines were used above only to decide whether there is
                                    // anything to deliver.
                                    AssociateWorkItemsAndDeliverAll(parent, sandbox, comment, workItems, componentSyncInfos, outgoingFileSyncInfos, deliverScmOptions);
                                }
                            }
                        }
                    });
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns true as soon as one change set has a null or empty comment. A null or empty
        /// sequence returns false. For example, comments "fix" then "" return true on the second
        /// entry.
        /// </summary>
        private static bool ShouldAskForNewComment(IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos)
        {
            if (outgoingFileSyncInfos == null)
            {
                // No need to ask
                return false;
            }

            foreach (var outgoingFileSyncInfo in outgoingFileSyncInfos)
            {
                if (String.IsNullOrEmpty(outgoingFileSyncInfo.changeSetComment))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Second stage: fills in missing comments and work-item links, then starts the deliver
        /// only if that work finishes without a cancel or an error.
        /// </summary>
        private static void AssociateWorkItemsAndDeliverAll(DependencyObject parent,
            string sandbox,
            string changeSetComment,
            WorkItemSummary[] workItems,
            IEnumerable<ComponentSyncInformation> componentSyncInfos,
            IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos,
            DeliverScmPreferences deliverOptions)
        {
            OperationRunner<Object, Object> associateWIOperation = new OperationRunner<System.Object, System.Object>(new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.DeliverAll));
            associateWIOperation.IsBlocking = true;
            associateWIOperation.CanCancel = true;

            associateWIOperation.Run(
                delegate(Object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress, 100);

                        // A change set can land in both lists. It goes into unSetComment when its
                        // comment is null or empty, and into unAssociatedWI when its work-item
                        // array is null or zero-length.
                        List<OutgoingFileSyncInformation> unSetComment = new List<OutgoingFileSyncInformation>();
                        List<OutgoingFileSyncInformation> unAssociatedWI = new List<OutgoingFileSyncInformation>();
                        foreach (OutgoingFileSyncInformation info in outgoingFileSyncInfos)
                        {
                            if (String.IsNullOrEmpty(info.changeSetComment))
                            {
                                unSetComment.Add(info);
                            }
                            if (info.workItemInfos == null)
                            {
                                unAssociatedWI.Add(info);
                            }
                            else if (info.workItemInfos.Length == 0)
                            {
                                unAssociatedWI.Add(info);
                            }
                        }

                        // A null comment skips this step. Otherwise the comment is applied only to
                        // change sets that had none, using 30 of the 100 units.
                        if (changeSetComment != null)
                        {
                            FilesystemUtil.SetChangesetComment(unSetComment.ToArray(), changeSetComment, new SubProgressMonitor(monitor, 30));
                        }

                        // A null work-item array skips association. Otherwise the chosen work
                        // items are linked only to change sets that have no work items, using the
                        // remaining 70 units.
                        if(workItems != null)
                        {
                            AssociateRemoveWorkItemUtility.AssociateWorkItems(new SubProgressMonitor(monitor, 70), unAssociatedWI, workItems);
                        }
                    }
                    finally
                    {
                        monitor.Done();
                    }

                    return inparm;
                }, new Object(),
                    delegate(Object inparm, Object outparm, bool isCancelled, Exception e)
                    {

                        if (!isCancelled)
                        {
                            if (e != null)
                            {
                                ExceptionHandler.HandleException(ScmWorkItemLibraryResources.DeliverAll, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                            }
                            else
                            {
                                // Only the sandbox, components and preferences are passed; the
                                // workspace, baseline and outgoing change set arguments are null.
                                RunDeliver(parent, sandbox, null, componentSyncInfos, null, null, deliverOptions);
                            }
                        }
                    });
        }

        /// <summary>
        /// Wraps the arguments in a GenericDeliverHandler and runs its command directly, with
        /// parent as the argument.
        /// </summary>
        private static void RunDeliver(DependencyObject parent, string sandbox, IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos,
            IEnumerable<ComponentSyncInformation> componentSyncInfos,
            IEnumerable<BaselineSyncInformation> baselineSyncInfos,
            IEnumerable<OutgoingFileSyncInformation> outgoingChangesetInfos,
            DeliverScmPreferences deliverOptions)
        {
            var handler = new GenericDeliverHandler(parent, sandbox, workspaceSyncInfos, componentSyncInfos,
                baselineSyncInfos, outgoingChangesetInfos, deliverOptions);
            handler.ExecuteCommandExplicitly(parent);
        }

        /// <summary>
        /// Passed to the prescan as the callback that runs when none of the given directories is
        /// shared.
        /// </summary>
        private static void ShowNothingToDeliverMessage()
        {
            MessageDialog.Info(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.DELIVER_CHANGES_NOTHING_TO_DELIVER);
        }

        #endregion

    }
}
