using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.resources;
using System.Drawing;
using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Accept all utility. Common code invoked from both toolbar actions and menu items.
    /// </summary>
    public static class AcceptAllUtility
    {
        /// <summary>
        ///  Performs an AcceptAll Changesets, using current preferences.
        /// 
        /// </summary>
        /// <param name="parent">the dialogs parent control.</param>
        /// <param name="sandbox">the Name of the Sandbox.</param>
        /// <param name="sharedirArray">the Path of Sharedir.</param>
        /// <param name="acceptScmPrefs">Accept Preferences</param>
        public static void AcceptAll(DependencyObject parent, String sandbox, String[] sharedirArray, AcceptScmPreferences acceptScmPrefs)
        {
            //********************
            // Log in to the repo before continuing.
            PreOperationUtility.PreOperationLogin(parent, sandbox, sharedirArray,
                delegate
                {
                    ShowNothingToAcceptMessage();
                },
                delegate
                {
                    AcceptAllAndDeliverAllPostLogin(parent, sandbox, null, acceptScmPrefs);
                });
        }

        /// <summary>
        ///  Performs an AcceptAllAndDeliverAll Changesets and WorkItems, using current preferences.
        /// </summary>
        /// <param name="parent">the dialogs parent control.</param>
        /// <param name="sandbox">the Name of the Sandbox.</param>
        /// <param name="sharedirArray">the Path of Sharedir.</param>
        /// <param name="deliverScmOptions">Deliver dialog parameters</param>
        /// <param name="deliverWorkItemOptions">Deliver work item preferences</param>
        /// <param name="acceptScmPrefs">Accept Preferences</param>
        public static void AcceptAllAndDeliverAll(DependencyObject parent, String sandbox, String[] sharedirArray, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions, AcceptScmPreferences acceptScmPrefs)
        {
            Action deliverAction = delegate
            {
                DeliverAllUtility.DeliverAllChangesets(parent, sandbox, sharedirArray, deliverScmOptions, deliverWorkItemOptions);
            };

            //********************
            // Log in to the repo before continuing.
            PreOperationUtility.PreOperationLogin(parent, sandbox, sharedirArray,
                delegate
                {
                    ShowNoSharedItemsMessage();
                },
                delegate
                {
                    AcceptAllAndDeliverAllPostLogin(parent, sandbox, deliverAction, acceptScmPrefs);
                });
        }

        private static void AcceptAllAndDeliverAllPostLogin(DependencyObject parent, String sandbox, Action deliverAction, AcceptScmPreferences acceptScmPrefs)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.ACCEPT_CHANGES);

            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;

            // Stay null unless a conflict check preference is set, which is why the checks below
            // test for null before Count.
            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null, existingUnresolvedFileSyncInfos = null;
            // Start as empty arrays rather than null so the handler and the length checks below
            // still get a usable value if a fetch leaves them untouched.
            ComponentSyncInformation[] componentSyncInfos = new ComponentSyncInformation[0];
            BaselineSyncInformation[] incomingBaselineInfos = new BaselineSyncInformation[0];
            IncomingFileSyncInformation[] incomingFileSyncInfos = new IncomingFileSyncInformation[0];
            // Set on the worker thread and read in the completion delegate; it stays false when
            // neither conflict check preference is set.
            bool doesUnresolvedConflictWithIncoming = false;
            runner.Run(
                delegate(Object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        // The sub-monitor ticks add up to 100 only when the conflict checks run
                        // (10+30+20+30+10); otherwise 60 of 100 are reported before Done.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);

                        // Fetch the sync information.
                        SyncCache.Instance.GetComponentSyncInformation(sandbox, out componentSyncInfos, new SubProgressMonitor(monitor, 10));
                        // Covers all workspaces, not just the given sandbox, so the incoming test
                        // below can be true because of another workspace.
                        SyncCache.Instance.GetIncomingChangesetDataForAllWorkspaces(out incomingFileSyncInfos, new SubProgressMonitor(monitor, 30));
                        SyncCache.Instance.GetIncomingBaslineDataForAllWorkspaces(out incomingBaselineInfos, new SubProgressMonitor(monitor, 20));

                        // we also can check for two types unresolved file changes conflicting with incoming, necessitating an accept credential check and message
                        if (acceptScmPrefs.CheckForConflictWithExistingFiles || acceptScmPrefs.CheckForConflictWithNewFiles)
                        {
                            // ********************
                            // we have to know whether any non-accepted files conflict with present or incoming changes.
                            // move the unresolved checks to back thread.
                            GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos, new SubProgressMonitor(monitor, 30));

                            // determine if there is an unresolved conflict with changesets OR baselines
                            doesUnresolvedConflictWithIncoming = FilesystemUtil.DoesUnresolvedConflictWithIncoming(sandbox, newUnresolvedFileSyncInfos, incomingFileSyncInfos, new SubProgressMonitor(monitor, 10));
                        }

                        return inparm;
                    }
                    finally
                    {
                        // Runs on both success and exception so the progress dialog is always
                        // closed before the completion delegate.
                        monitor.Done();
                    }
                },
                new Object(),
                delegate(Object inparm, Object outparm, Boolean isCancelled, Exception e)
                {
                    // A cancel skips every prompt and the accept itself, and is not reported as an
                    // error.
                    if (isCancelled) return;

                    if (e != null)
                    {
                        ExceptionHandler.HandleException(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES, e);
                        return;
                    }

                    // SHOW POSSIBLE USER NOTIFICATIONS IF PREFERREDS ARE SET.

                    // POSSIBLE ASK TO CONFIRM DELIVERY FIRST
                    // ********************
                    // the change sets and baselines are listed above as created in the monitor thread in fetching the sync info.
                    // If there is any incoming to be processed, we check first to see whether the user wants to deliver first.
                    // Except, If there is no incoming 'Deliver and Accept' behaves like, and thus benefits from, 'Accept'.
                    if ((incomingFileSyncInfos != null && incomingFileSyncInfos.Length > 0) || (incomingBaselineInfos != null && incomingBaselineInfos.Length > 0))
                    {
                        // This is 'Accept and Deliver ...', ask the user whether he wants to deliver first.
                        // If the call is the non-deliver case, deliverAction will be null, skip this check.
                        if (deliverAction != null)
                        {
                            // Defaults to Cancel, so closing the box or pressing Escape stops both
                            // accept and deliver.
                            MessageBoxResult mb = MessageDialog.OkCancel(
                                null,
                                ScmWorkItemLibraryResources.AcceptBeforeDeliverTitle,
                                ScmWorkItemLibraryResources.AcceptBeforeDeliverMessage,
                                SystemIcons.Question,
                                MessageBoxResult.Cancel);
                            if (!mb.Equals(MessageBoxResult.OK))
                                return;
                        }

                        // POSSIBLE ASK TO CONFIRM OVERWRITE EXISTING UNRESOLVED
                        // We should assure that any unresolved conflicting changes are deliberate
                        if (acceptScmPrefs.CheckForConflictWithExistingFiles)
                        {
                            if (existingUnresolvedFileSyncInfos != null && existingUnresolvedFileSyncInfos.Count > 0)
                            {
                                // The caller supplies the prompt; any result other than OK stops
                                // the accept, so the action must return OK to continue.
                                MessageBoxResult okMsg = acceptScmPrefs.ExistingUnresolvedChangesAction.Invoke(existingUnresolvedFileSyncInfos);
                                if (!okMsg.Equals(MessageBoxResult.OK))
                                    return;
                            }
                        }

                        // POSSIBLE ASK TO CONFIRM OVERWRITE NEW UNRESOLVED
                        // and we should assure that any unresolved conflicting changes are deliberate
                        if (acceptScmPrefs.CheckForConflictWithNewFiles)
                        {
                            if (newUnresolvedFileSyncInfos != null && newUnresolvedFileSyncInfos.Count > 0)
                            {
                                // New unresolved files only need a prompt when they overlap
                                // incoming change sets, but any incoming baseline always triggers
                                // the prompt.
                                if (doesUnresolvedConflictWithIncoming || (incomingBaselineInfos != null && incomingBaselineInfos.Length > 0))
                                {
                                    MessageBoxResult okMsg = acceptScmPrefs.NewUnresolvedChangesAction.Invoke(newUnresolvedFileSyncInfos);
                                    if (!okMsg.Equals(MessageBoxResult.OK))
                                        return;
                                }
                            }
                        }
                        // ********************
                    }

                    // The deliver action is passed on to the accept handler; when it is null only
                    // the accept is performed.
                    GenericAcceptHandler acceptHandler = new GenericAcceptHandler(parent, sandbox, null, componentSyncInfos, null, null, deliverAction, acceptScmPrefs);
                    // Reuses the same progress dialog so accept progress shows in the window that
                    // reported the fetch.
                    acceptHandler.ExecuteCommandExplicitly(dialog);
                });
        }

        /// <summary>
        /// Splits unresolved changes into files added locally (new) and all others (existing); both
        /// lists are always set, even when the fetch returns null.
        /// </summary>
        internal static void GetUnresolvedChanges(out List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos, out List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);
                newUnresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();
                existingUnresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();

                // Fetch the unresolved changes.

                UnresolvedFileSyncInfo[] unresolvedFileChangesArr;
                // Fetches only loaded workspaces, unlike the incoming fetch which spans all
                // workspaces.
                SyncCache.Instance.GetUnresolvedChangesDataForLoadedWorkspaces(out unresolvedFileChangesArr, new SubProgressMonitor(monitor, 30));
                // A null result leaves both lists empty, which the caller treats as nothing to
                // confirm.
                if (unresolvedFileChangesArr == null)
                    return;

                // ********************************
                // record new and existing
                foreach (UnresolvedFileSyncInfo ufsi in unresolvedFileChangesArr)
                {
                    // For example, three unresolved entries with one added file give one new entry
                    // and two existing entries.
                    if (ufsi.added)
                        newUnresolvedFileSyncInfos.Add(ufsi);
                    else
                        existingUnresolvedFileSyncInfos.Add(ufsi);
                }
                // ********************************
            }
            finally
            {
                // Called even if the fetch throws, so the 100 units begun above are always closed
                // out.
                monitor.Done();
            }
        }

        /// <summary>
        /// Shows the nothing to accept message.
        /// </summary>
        private static void ShowNothingToAcceptMessage()
        {
            MessageDialog.Info(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ACCEPT_CHANGES_NOTHING_TO_ACCEPT);
        }

        /// <summary>
        /// Shows the no shared items message.
        /// </summary>
        private static void ShowNoSharedItemsMessage()
        {
            MessageDialog.Info(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.NO_ITEMS_UNDER_SOURCE_CONTROL);
        }
    }
}
