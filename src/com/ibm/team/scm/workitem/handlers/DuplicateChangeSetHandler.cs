using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.workitem.ui.wrappers;

using drawing = System.Drawing;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// Command handler that duplicates one selected, complete change set through the
    /// combine/duplicate wizard and runs the resulting operation against the change set's
    /// repository.
    /// </summary>
    public class DuplicateChangeSetHandler : OperationCommandHandler
    {
        private readonly PCTreeItemType type; // tree item type

        private readonly AbstractPendingChangesControl pendingChangesControl; // pending changes control for the selected item

        private PCTreeItem changeSetTreeItemCache = null; // tree item cache

        // Constructor
        public DuplicateChangeSetHandler(AbstractPendingChangesControl control, PCTreeItemType type) : base(control, ScmWorkItemCommands.DuplicateChangeSet)
        {
            pendingChangesControl = control;
            this.type = type;

            // The selection is read once here, so a handler instance only ever acts on the item
            // that was selected when it was constructed.
            populateChangeSetTreeItemCache(); // cache out the selected tree item
        } // end of constructor DuplicateChangeSetHandler()

        // Title of the action
        public override string ActionTitle
        {
            get { return FilesystemUIResourceUtil.DuplicateChangeSetTitleStr; }
        }

        // Operation failed message
        protected override string ErrorMessage
        {
            get { return FilesystemUIResourceUtil.DuplicateChangeSetFailed; }
        }

        // Method to cache the selected tree item for later use, it can only cache when the selected tree item is a valid change set
        private void populateChangeSetTreeItemCache()
        {
            // Only a single selected item is cached; a null list, an empty selection or a multiple
            // selection all leave the cache null, which keeps the command disabled.
            List<PCTreeItem> selectedTreeItems = pendingChangesControl.GetSelectedItems();

            // exit if there is no selected item or if there more than one selected item
            if (selectedTreeItems == null || selectedTreeItems.Count != 1)
            {
                return;
            }

            // if the tree node type is change set, we caches the selected tree item directly
            if (type == PCTreeItemType.ChangeSet)
            {
                PCTreeItem selectedTreeItem = selectedTreeItems[0];

                // A change-set node whose wrapper is of some other type is not cached, so later
                // casts to ChangeSetWrapper only run on a cached item.
                if (selectedTreeItem.Wrapper is ChangeSetWrapper)
                {
                    changeSetTreeItemCache = selectedTreeItem;
                }
            }
        } // end of method populateChangeSetTreeItemCache()

        // Method to check if the Duplicate function can be enabled or not
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (changeSetTreeItemCache == null)
            {
                return false;
            }

            // Enabled only when the cached change set is complete; an open change set cannot be
            // duplicated from here.
            if (!TreeItemsUtil.AreThereCompleteChangeSets(new List<PCTreeItem> { changeSetTreeItemCache }))
            {
                return false;
            }

            return true;
        } // end of method EvaluateCanExecute()

        // Get the change set wapper
        private ChangeSetWrapper getChangeSetWapper()
        {
            return changeSetTreeItemCache.Wrapper as ChangeSetWrapper;
        } // end of method getChangeSetWapper()

        // Operation to create a duplicate change set operation and send to the server
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Checked again because the command can still be invoked when nothing was cached.
            if (changeSetTreeItemCache == null)
            {
                return null;
            }

            // Conflicts in the workspace stop the duplicate before any connection or wizard work
            // happens, and the user sees a warning instead.
            if (TreeItemsUtil.AreThereConflicts(new List<PCTreeItem> { changeSetTreeItemCache }))
            {
                OpenWarningDialog(ActionTitle, FilesystemUIResourceUtil.DuplicateChangeSetWorkspaceConflictsWarning);
                return null;
            }

            ChangeSetWrapper csWrapper = getChangeSetWapper();
            string repoURI = csWrapper.RepositoryURL;

            // checking for repository connection
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(pendingChangesControl, string.Empty);
            ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(pendingChangesControl, repoURI, progressViewer);
            // Returning null cancels the command without error when the repository cannot be
            // reached or the user is not logged in.
            if (repo == null || repo.State != TeamRepositoryState.LOGGED_IN)
            {
                return null;
            }

            // getting the current work item info
            WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
            // A value of -1 means there is no current work item; the wizard is told this through
            // the flag on the next line.
            int currentWorkItemId = currentWorkItem != null ? currentWorkItem.Id : -1;
            bool hasCurrentWorkItemId = currentWorkItemId != -1;

            // open the Duplicate wizard
            CombineOrDuplicateChangeSetsWizardController controller = new CombineOrDuplicateChangeSetsWizardController(pendingChangesControl,
                ActionTitle, repoURI, new List<PCTreeItem> { changeSetTreeItemCache }, hasCurrentWorkItemId, currentWorkItemId, false);
            // Show blocks until the wizard closes; only a finished wizard produces an operation,
            // so cancelling returns null.
            controller.Show();

            CombineOrDuplicateChangeSetsWizardData wizardData = controller.WizardData as CombineOrDuplicateChangeSetsWizardData;
            if (wizardData != null && wizardData.IsFinished)
            {
                // getting the duplicated change set parameters from the wizard completion
                string wizardWorkItemId = null;
                // In current-or-none mode the current work item is linked, or none when there is
                // no current work item; otherwise only the first chosen work item is used and any
                // further ones are ignored.
                if (wizardData.IsCurrentOrNoWorkItemMode)
                {
                    wizardWorkItemId = currentWorkItem != null ? currentWorkItem.ItemId : null;
                }
                else if (wizardData.WorkItems != null && wizardData.WorkItems.Count > 0)
                {
                    wizardWorkItemId = wizardData.WorkItems[0].ItemId;
                }

                string workspaceId = csWrapper.WorkspaceId;
                string changeSetId = csWrapper.ChangeSetId;

                return new DuplicateChangeSetOperation(repoURI, workspaceId, changeSetId, wizardWorkItemId,
                    wizardData.ChangeSetComment, wizardData.IsRemoveOldChangeSets, wizardData.IsDiscardOldChangeSets);
            }

            return null;
        } // end of method CreateOperation()

        // Handle operation failure
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            DuplicateChangeSetOperation duplicateOP = operation as DuplicateChangeSetOperation;

            if (duplicateOP == null)
            {
                return base.HandleOperationFailure(operation);
            }

            var result = duplicateOP.Result;
            if (result == null)
            {
                return base.HandleOperationFailure(operation);
            }

            // check if the operation failed due to out of sync
            if (result.OutOfSyncShares != null)
            {
                // handle the out of sync dilemma if there are...
                duplicateOP.OutOfSyncDilemma.Handle(this.ParentControl, ActionTitle, result.OutOfSyncShares);
                return false;
            }

            return base.HandleOperationFailure(operation);
        } // end of method HandleOperationFailure()

        // Do something after the operation is done, i.e. post-run
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            DuplicateChangeSetOperation duplicateOP = operation as DuplicateChangeSetOperation;

            if (duplicateOP != null)
            {
                var result = duplicateOP.Result;
                
                // A failed work-item link still counts as success for the duplicate itself, so it
                // only produces a warning after the run.
                if (result != null && result.WorkItemLinkFailed)
                {
                    OpenWarningDialog(ActionTitle, FilesystemUIResourceUtil.DuplicateChangeSetWorkItemLinkWarning);
                }
            }

            // Always returns true, whatever the outcome of the run.
            return true;
        } // end of method PostRun()

        // Helper method to open warning dialog
        void OpenWarningDialog(string title, string message)
        {
            WPFUtil.ShowModalDialog(new BasicMessageDialog(this.ParentControl, title, message, drawing.SystemIcons.Exclamation,
                BasicMessageDialog.OK, MessageBoxResult.OK));
        } // end of method OpenWarningDialog()
    }
} // end of namespace
