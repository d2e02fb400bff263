/*
 * Reacts to changes in the current work item and to newly created change sets. When the current
 * work item switches or its status changes, it looks up the related change sets in the
 * pending-changes view. After a Yes/No prompt that defaults to No, it runs a suspend, resume or
 * deliver handler on them. The constructor subscribes to the filesystem mediator's new-change-set
 * event, and each new change set in the current work item's repository is linked to that work item
 * through an OperationRunner that reports on the status bar. Every prompt-driven path reads the
 * pending-changes view through one property and stops when it is null.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.@internal.events;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.workitem;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.filesystem.ui.events;

namespace com.ibm.team.scm.workitem.handlers
{
	public class CurrentWorkItemChangedHandler
	{
		public CurrentWorkItemChangedHandler()
		{
			// Each instance adds its own subscription, so every constructed handler runs
			// OnNewChangeSetAdded for each event raised.
			FilesystemEventMediator.DefaultInstance.NewChangeSetAdded += OnNewChangeSetAdded;
		}

		/// <summary>
		/// Handles a switch of current work item in two independent steps: first it offers to
		/// suspend the old item's active change sets, then it offers to resume the new item's
		/// change sets. One call can show both prompts.
		/// </summary>
		void OnCurrentWorkItemChanged(object sender, EventArgs e)
		{
			// Events arrive as plain EventArgs, so args of any other type, or no open
			// pending-changes view, make the call do nothing.
			CurrentWorkItemEventArgs currentWorkItemChangeEventArgs = e as CurrentWorkItemEventArgs;
			if (currentWorkItemChangeEventArgs == null || PendingChangesView == null)
			{
				return;
			}

            // A null old item, as on the first selection of current work, skips straight to the
            // resume step.
            if (currentWorkItemChangeEventArgs.OldCurrentWorkItem != null)
			{
                // ask if user wants to suspend all cs link to the old work item
                var csList = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(currentWorkItemChangeEventArgs.OldCurrentWorkItem.WorkItemItemID, PCTreeItemType.ACTIVE);
                // A null or empty list skips the prompt, so the user is only asked when there are
                // change sets to act on.
                if (csList != null && csList.Count > 0)
                {
                    // No is the default choice, and only an explicit Yes leads to the suspend
                    // handler running.
                    MessageBoxResult res = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmMessage, MessageBoxResult.No);
                    if (res == MessageBoxResult.Yes)
                    {
                        var handler = new SuspendChangeSetHandler(PendingChangesView, csList, FilesystemOperationInVSContextManager.DefaultInstance);
                        handler.ExecuteCommandExplicitly(sender);
                    }

                }
			}

			if (currentWorkItemChangeEventArgs.NewCurrentWorkItem != null)
			{ 
                // ask if user wants to resume all cs link to the new work item
                var csList = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(currentWorkItemChangeEventArgs.NewCurrentWorkItem.WorkItemItemID, PCTreeItemType.SUSPEND_ACTIVE);
                if (csList != null && csList.Count > 0)
                {
                    MessageBoxResult res = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkActivateConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkActivateConfirmMessage, MessageBoxResult.No);
                    if (res == MessageBoxResult.Yes)
                    {
                        var handler = new ResumeChangeSetHandler(PendingChangesView, csList, FilesystemOperationInVSContextManager.DefaultInstance);
                        handler.ExecuteCommandExplicitly(sender);
                    }

                }
			}
		}

        /// <summary>
        /// Handles status changes of the same current work item. PAUSED offers to suspend its
        /// active change sets, ACIVATED offers to deliver them, and any other state does nothing.
        /// </summary>
        void OnCurrentWorkStatusChanged(object sender, EventArgs e)
        {
             CurrentWorkItemStatusChangedEventArgs eventargs = e as CurrentWorkItemStatusChangedEventArgs;
             if (eventargs == null || PendingChangesView == null)
            {
                return;
            }

             if (eventargs.CurrentWorkItemState == CurrentWorkItemState.PAUSED)
             {
                 // ask if user wants to suspend all cs link to the current work item
                 var csList = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(eventargs.CurrentWorkItem.WorkItemItemID, PCTreeItemType.ACTIVE);
                 if (csList != null && csList.Count > 0)
                 {
                     MessageBoxResult res = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmMessage, MessageBoxResult.No);
                     if (res == MessageBoxResult.Yes)
                     {
                         var handler = new SuspendChangeSetHandler(PendingChangesView, csList, FilesystemOperationInVSContextManager.DefaultInstance);
                         handler.ExecuteCommandExplicitly(sender);
                     }

                 }
             }
             else if (eventargs.CurrentWorkItemState == CurrentWorkItemState.ACIVATED)
             {
                 // ask if user wants to deliver all cs link to the current work item
                 var csList = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(eventargs.CurrentWorkItem.WorkItemItemID, PCTreeItemType.ACTIVE);
                 if (csList != null && csList.Count > 0)
                 {
                     MessageBoxResult res = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkDeliverConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkDeliverConfirmMessage, MessageBoxResult.No);
                     if (res == MessageBoxResult.Yes)
                     {
                         // Unlike the suspend and resume handlers, this one is built without the
                         // operation context manager.
                         var handler = new ExternalDeliverHandler(PendingChangesView, csList);
                         handler.ExecuteCommandExplicitly(sender);
                     }

                 }
             }
        }

        /// <summary>
        /// Links each newly added change set to the current work item, provided both belong to the
        /// same repository.
        /// </summary>
        void OnNewChangeSetAdded(object sender, NewChangeSetAddedEventArgs e)
        {
            var repoURL = e.RepoURL;
            var currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;

            // string.Equals is an ordinal comparison, so a change set from a second connected
            // repository, or a URL differing only in case, is not linked.
            if (currentWork == null || !currentWork.RepositoryURL.Equals(repoURL))
            {
                return;
            }

            // Dispatcher.CurrentDispatcher belongs to the thread raising the event, so the
            // progress viewer is bound to that thread.
            var runner = new OperationRunner<NewChangeSetAddedEventArgs, bool>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssociateWorkItems));
            // Run passes e to AssocateCurrentWork, then hands its result, cancel flag and any
            // exception to FinishAssocateCurrentWork.
            runner.Run(AssocateCurrentWork, e, FinishAssocateCurrentWork);
        }

        /// <summary>
        /// The current work item is read again here rather than taken from the event handler, so a
        /// change made after the event is honoured and yields false without linking.
        /// </summary>
        bool AssocateCurrentWork(NewChangeSetAddedEventArgs argument, IProgressMonitor monitor)
        {
            // Work is scaled to 100 units, but only 70 are reported after the link call; Done then
            // completes the remainder.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.AssociateWorkItems, 100);

            try
            {
                var currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;

                if (currentWork == null || !currentWork.RepositoryURL.Equals(argument.RepoURL))
                {
                    return false;
                }

                var client = FilesystemWorkItemClient.DefaultInstance;
                client.AddWorkItem(argument.RepoURL, argument.WorkspaceId, argument.ChangeSetId, currentWork.ItemId, monitor);
                monitor.Worked(70);

                // The cancel check comes after AddWorkItem, so it cannot stop a link that has
                // already been added.
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                // The finally block closes the monitor on the early false return and when an
                // exception escapes as well.
                monitor.Done();
            }

            return true;
        }

        void FinishAssocateCurrentWork(NewChangeSetAddedEventArgs argument, bool result, bool iscanceled, Exception exception)
        {
            // Only an exception reaches the user; a false result or a cancellation ends silently.
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }
        }

        /// <summary>
        /// The view is re-read from the environment on every access and is null when no
        /// pending-changes view exists, which the prompt handlers check first.
        /// </summary>
        AbstractPendingChangesControl PendingChangesView
		{
            get { return FilesystemClientUIEnvironment.CurrentPendingChangesView; }
		}
	}
}
