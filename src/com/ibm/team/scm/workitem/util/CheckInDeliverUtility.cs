/*
 * Checks in selected files and then delivers them, optionally changing the change-set comment and
 * work-item links in between. CheckInAndDeliver reads resource properties first and starts
 * CheckInAndDeliverWithProgress only when the share is shared and its repository is logged in.
 * That stage checks each file in and looks up the committed change sets. PostCheckInHandler may
 * then prompt for a comment and work items, and AddCommentWIAndDeliverWithProgress applies them
 * and starts DeliverVersionablesHandler. CheckInToNewChangesetAndDeliver checks everything into
 * one new change set and uses caller-supplied values without prompting, with each stage run from
 * the previous runner's completion callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// A utility with helper methods for working work items and deliver.
    /// </summary>
    public class CheckInDeliverUtility
    {
        /// <summary>
        /// Check in and deliver the selected files.
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="sharedir">The absolute path of the shareable.</param>
        /// <param name="files">A list of files in the selection.</param>
        /// <param name="checkinOptions">Options for the check-in.</param>
        /// <param name="deliverScmOptions">Options for the delivery.</param>
        /// <param name="deliverWorkItemOptions">Options for work item association on delivery.</param>
        public static void CheckInAndDeliver(string sandbox, string sharedir, IList<string> files, ChangeSetCheckinParms checkinOptions, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            // This first runner only fetches resource properties. The check-in itself is started
            // from its completion callback, under a separate dialog.
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.CheckInDeliver);

            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO> runner =
                new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO>(monitorDialog);

            runner.IsBlocking = true;
            runner.CanCancel = true;
            // DoGetResourceProperties is the work delegate and GetResourcePropertiesArgs(sandbox,
            // sharedir) is its input. The callback receives the same args back along with the
            // properties DTO.
            runner.Run(
                FilesystemUtil.DoGetResourceProperties,
                new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
                delegate(
                    FilesystemUtil.GetResourcePropertiesArgs args, com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO properties, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        // An out-of-sync workspace gets its own warning through
                        // WarnOutOfSyncWorkspaces instead of the generic error dialog. In both
                        // cases the operation stops here.
                        if (error is WorkspaceOutofSyncException)
                        {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(ScmWorkItemLibraryResources.CheckInDeliver,
                                                    ScmWorkItemLibraryResources.CheckInDeliverError, error);
                        }
                    }
                    else if (properties.Shared)
                    {
                        // check if logged into the repo
                        string repoURL =
                            FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                        // The URL is resolved from the share's repository id, then validated using
                        // the dispatcher of the thread running this callback, and the resulting
                        // connection is tested for a login.
                        bool isLoggedIn =
                            CommonLoginUtils.IsRepoLoggedIn(RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoURL));
                        // When the share is not shared or the repository is not logged in, the
                        // method ends without a message and nothing is checked in.
                        if (isLoggedIn)
                        {
                            CheckInAndDeliverWithProgress(sandbox, sharedir, files, checkinOptions,
                                                          deliverScmOptions, deliverWorkItemOptions);
                        }
                    }
                });
        }

        /// <summary>
        /// This second stage checks in each file, turns the committed change-set ids into
        /// OutgoingFileSyncInformation and hands that to PostCheckInHandler from the completion
        /// callback.
        /// </summary>
        internal static void CheckInAndDeliverWithProgress(string sandbox,
                                                           string sharedir,
                                                           IList<string> files,
                                                           ChangeSetCheckinParms checkinOptions,
                                                           DeliverScmPreferences deliverScmOptions,
                                                           DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            RTCTrace.Msg(TraceLevel.Info, "CheckInAndDeliverWithProgress : Enter");
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.CheckInDeliver);

            OperationRunner<Object, OutgoingFileSyncInformation[]> runner =
                new OperationRunner<Object, OutgoingFileSyncInformation[]>(monitorDialog);

            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(delegate(Object obj, IProgressMonitor monitor)
            {
                try
                {
                    // The task is begun with 50 units. Each file reports 1 through its sub-monitor
                    // plus 10 through Worked, and the final lookup is given 50; for example, two
                    // files report 2×(1+10) = 22 units before that last step.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.CheckinInProgress, 50);

                    // perform the check-in on each file.
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    // Collects the ids from every file's check-in, in order. AddRange does not
                    // drop repeats, so a change set reported for two files appears twice.
                    List<string> newChangeSetsCreated = new List<string>();

                    foreach (String file in files)
                    {
                        CheckInResultDTO result = client.CheckInChanges(sandbox, file, new SubProgressMonitor(monitor, 1));

                        // A cancelled result, or one without committed change sets, adds nothing,
                        // and the loop goes on to the next file.
                        if (!result.Cancelled && null != result.ChangeSetsCommitted)
                        {
                            newChangeSetsCreated.AddRange(result.ChangeSetsCommitted);
                        }

                        monitor.Worked(10);
                        // Checked after every file, so the loop can stop between files once a
                        // cancel is requested.
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }

                    // All collected ids are looked up in one call. If the lookup gives null or an
                    // empty array, PostCheckInHandler stops before any delivery.
                    return FilesystemUtil.GetOutgoingChangeSetInfoFromChangeSetIds(new SubProgressMonitor(monitor, 50),
                                                                                   newChangeSetsCreated.
                                                                                       ToArray());
                }
                finally
                {
                    monitor.Done();
                }
            },
                                null,
                                delegate(Object obj, OutgoingFileSyncInformation[] outgoingChangeSetInfo, bool isCancelled, Exception e)
                                {
                                    if (isCancelled)
                                    {
                                        return;
                                    }
                                    if (e != null)
                                    {
                                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.CheckInDeliver,
                                                                ScmWorkItemLibraryResources.CheckInDeliverError, e);
                                    }
                                    else
                                    {
                                        // Only a successful, uncancelled check-in reaches this
                                        // point. It calls the overload that takes checkinOptions,
                                        // which may prompt the user.
                                        PostCheckInHandler(sandbox, files, outgoingChangeSetInfo, checkinOptions,
                                                           deliverScmOptions, deliverWorkItemOptions);
                                    }
                                });
        }

        /// <summary>
        /// This overload is used when the comment and work items are already known. After the null
        /// and empty guard, it forwards them unchanged to AddCommentWIAndDeliverWithProgress with
        /// no prompting.
        /// </summary>
        private static void PostCheckInHandler(string sandbox,
                                               IList<string> files,
                                               OutgoingFileSyncInformation[] outgoingChangeSetInfo,
                                               String newComment,
                                               WorkItemSummary[] workItemSummary,
                                               DeliverScmPreferences deliverScmOptions,
                                               DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            if (null == outgoingChangeSetInfo)
            {
                // nothing created
                RTCTrace.Msg(TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is null");
                return;
            }
            else if (0 == outgoingChangeSetInfo.Length)
            {
                // nothing created
                RTCTrace.Msg(TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is empty");
                return;
            }

            AddCommentWIAndDeliverWithProgress(sandbox, files, newComment, workItemSummary, outgoingChangeSetInfo,
                                               deliverScmOptions);
        }

        /// <summary>
        /// This overload runs after CheckInAndDeliverWithProgress. The comment and work items start
        /// as null, which downstream means the comment and associations are left alone. Prompts
        /// fill them only when the client context is ECLIPSE_CLIENT and the mode is GUI.
        /// </summary>
        private static void PostCheckInHandler(string sandbox,
                                               IList<string> files,
                                               OutgoingFileSyncInformation[] outgoingChangeSetInfo,
                                               ChangeSetCheckinParms checkinOptions,
                                               DeliverScmPreferences deliverScmOptions,
                                               DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            if (null == outgoingChangeSetInfo)
            {
                // nothing created
                RTCTrace.Msg(TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is null");
                return;
            }
            else if (0 == outgoingChangeSetInfo.Length)
            {
                // nothing created
                RTCTrace.Msg(TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is empty");
                return;
            }

            string oldComment = string.Empty;
            string newComment = null;
            WorkItemSummary[] workItemSummary = null;

            // these cannot happen in the ui context
            if (ClientEnvironment.ClientContext == ClientContext.ECLIPSE_CLIENT)
            {
                if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.GUI))
                {
                    // get the old comment
                    if (null != outgoingChangeSetInfo[0])
                    {
                        // The first outgoing entry's comment is the starting text. When there are
                        // several change sets, only the first one's comment is offered.
                        oldComment = outgoingChangeSetInfo[0].changeSetComment;
                    }

                    if (checkinOptions.AskForCheckinComment)
                    {
                        // newComment gets a value here only when AskForCheckinComment is set;
                        // otherwise it stays null and the comment is not changed downstream.
                        FilesystemUtil.GetChangeSetComment(oldComment, out newComment);
                    }

                    if (ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingChangeSetInfo))
                    {
                        bool cancelled;
                        // The first argument is passed as null. deliverWorkItemOptions is read
                        // only at this call.
                        workItemSummary = ScmWorkItemUtil.GetNewWorkItemsForAssociation(null, outgoingChangeSetInfo,
                                                                                        deliverWorkItemOptions,
                                                                                        out cancelled);
                        if (cancelled)
                        {
                            // Cancelling the work-item prompt abandons the rest of the flow: no
                            // comment change, no association and no delivery, though the check-in
                            // has already happened.
                            return;
                        }
                    }
                }
            }

            // Also reached outside the GUI Eclipse case with both values null, in which case only
            // the delivery runs.
            AddCommentWIAndDeliverWithProgress(sandbox, files, newComment, workItemSummary, outgoingChangeSetInfo,
                                               deliverScmOptions);
        }

        /// <summary>
        /// Set new comment and/or new associated work items on the outgoing changesets. 
        /// Note that this API does not need to perform the check-in again.
        ///  
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="files">A list of files in the selection.</param>
        /// <param name="changeSetComment">New changeset comment. Null if no comment change.</param>
        /// <param name="wiSummaryList">List of work items to associate.</param>
        /// <param name="outgoingChangeSetInfos">The outgoing changesets to update.</param> 
        /// <param name="deliverOptions">How to do the delivery once work item association and change set commit 
        /// completes.</param>
        public static void AddCommentWIAndDeliverWithProgress(string sandbox,
                                                              IList<string> files,
                                                              string changeSetComment,
                                                              WorkItemSummary[] wiSummaryList,
                                                              OutgoingFileSyncInformation[] outgoingChangeSetInfos,
                                                              DeliverScmPreferences deliverOptions)
        {
            // Runs the optional edits under a new dialog, and the delivery from the completion
            // callback.
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.CheckInDeliver);

            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(monitorDialog);

            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(delegate(Object obj, IProgressMonitor monitor)
            {
                try
                {
                    // The 100 units are split as 50 for the comment edit and 50 for work-item
                    // association. A step skipped because its argument is null reports nothing.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.DeliverInProgress, 100);

                    if (null != changeSetComment)
                    {
                        monitor.Subtask = ScmWorkItemLibraryResources.EditingChangeSetCommentProgress;

                        // set the new changeset comment
                        FilesystemUtil.SetChangesetComment(outgoingChangeSetInfos, changeSetComment,
                                                           new SubProgressMonitor(monitor, 50));
                    }

                    // A null list skips association. An empty but non-null array is still passed
                    // to AssociateWorkItems.
                    if (null != wiSummaryList)
                    {
                        monitor.Subtask = ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress;

                        // set the new work item associations
                        AssociateRemoveWorkItemUtility.AssociateWorkItems(new SubProgressMonitor(monitor, 50),
                                                                          outgoingChangeSetInfos, wiSummaryList);
                    }
                }
                finally
                {
                    monitor.Done();
                }
                // The runner's result type is Object, and the callback ignores the returned null.
                return null;
            },
                                null,
                                delegate(Object obj, Object obj1, bool isCancelled, Exception e)
                                {
                                    if (isCancelled)
                                    {
                                        return;
                                    }
                                    if (e != null)
                                    {
                                        // A failure in either edit is reported and the delivery is
                                        // skipped.
                                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.CheckInDeliver,
                                                                ScmWorkItemLibraryResources.CheckInDeliverError, e);
                                    }
                                    else
                                    {
                                        // add to history, so we can use it again later.
                                        ScmWorkItemUtil.AddWorkItemsToHistory(wiSummaryList);

                                        // Delivery follows any successful pass, even when both the
                                        // comment and the list were null. The handler gets null as
                                        // its first argument and is run with null, so sandbox,
                                        // files and deliverOptions decide what is delivered.
                                        DeliverVersionablesHandler deliverHandler =
                                            new DeliverVersionablesHandler(null,
                                                                           sandbox, files, deliverOptions);

                                        deliverHandler.ExecuteCommandExplicitly(null);
                                    }
                                });
        }

        /// <summary>
        /// Checks in the files into the new changeset with given comments. It then proceeds
        /// to associate work items given. Finally end it in the delivery as per the user delivery options.
        /// This API does not need to perform the check-in again.
        /// </summary>
        /// <param name="sandbox">The absolute path of the sandbox.</param>
        /// <param name="sharedir">The absolute path of the shareable.</param>
        /// <param name="files">A list of files in the selection.</param>
        /// <param name="newComment">Comment for the new changeset.</param>
        /// <param name="workItems">Work items to associate with the new changeset.</param>
        /// <param name="deliverScmOptions">Options for the delivery.</param>
        /// <param name="deliverWorkItemOptions">Options for work item association on delivery.</param>
        public static void CheckInToNewChangesetAndDeliver(string sandbox, string sharedir,
                                                           IList<string> files, string newComment,
                                                           WorkItemSummary[] workItems,
                                                           DeliverScmPreferences deliverScmOptions,
                                                           DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            // This entry point makes no resource-properties or login check before checking in.
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, 
                ScmWorkItemLibraryResources.PushNewChanges);

            OperationRunner<Object, OutgoingFileSyncInformation[]> runner =
                new OperationRunner<Object, OutgoingFileSyncInformation[]>(monitorDialog);

            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(
                delegate(object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        // The 100 units are split as 70 for the check-in and 20 for the lookup; no
                        // sub-monitor is given the remaining 10.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.CreatingNewChangeset, 100);

                        // perform the check-in on each file.
                        CheckInResultDTO result = FilesystemUtil.CheckInChangesToNewChangeset(sandbox, files, string.Empty,
                            new SubProgressMonitor(monitor, 70));

                        // sanity check, we don't want them to be found to long tailing changesets
                        if (!result.Cancelled && result.ChangeSetsCommitted != null &&
                            result.ChangeSetsCommitted.Length == 1)
                        {
                            // Continues only when exactly one change set was committed. A
                            // cancelled result, no ids, or two or more ids all fall through to
                            // return null.
                            return FilesystemUtil.
                                GetOutgoingChangeSetInfoFromChangeSetIds(new SubProgressMonitor(monitor, 20),
                                                                               result.ChangeSetsCommitted);
                        }

                        // A null result makes the completion callback skip PostCheckInHandler
                        // without a message. So when more than one change set was committed, this
                        // flow delivers nothing.
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object inparm, OutgoingFileSyncInformation[] outgoingSyncInfo, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }

                    if (e != null)
                    {
                        // Errors here go through ExceptionHandler.HandleException with the
                        // PushNewChanges strings, rather than the Handle method used by the other
                        // flows.
                        ExceptionHandler.HandleException(ScmWorkItemLibraryResources.PushNewChanges,
                                                         ScmWorkItemLibraryResources.PushNewChangesError, e);
                    }
                    else if (outgoingSyncInfo != null)
                    {
                        // Calls the overload that takes the caller's comment and work items, so
                        // nothing is prompted. The check-in used an empty comment, and a non-null
                        // newComment replaces it in the next stage.
                        PostCheckInHandler(sandbox, files, outgoingSyncInfo, newComment, workItems,
                                           deliverScmOptions, deliverWorkItemOptions);
                    }
                });
        }
    }
}
