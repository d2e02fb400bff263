/*
 * Builds and launches a combine of two or more outgoing change sets selected in a pending-changes
 * view. The constructor snapshots the selection into a cache of change-set tree items, and every
 * later step reads only that cache. EvaluateCanExecute enables the command when the cache holds at
 * least two items from one workspace and one component. CreateOperation rejects conflicting sets,
 * checks that the repository is logged in, runs a wizard for the work item, comment and cleanup
 * options, and returns a CombineChangeSetsOperation or null to stop. Afterwards,
 * HandleOperationFailure passes out-of-sync shares to the operation's dilemma, and PostRun warns
 * when linking the work item failed.
 */
namespace com.ibm.team.scm.workitem.handlers {
using System.Windows;
using System.Windows.Input;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.client;

using com.ibm.team.filesystem.common.@internal;
using com.ibm.team.scm.common;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.dialogs;
using System.Collections.Generic;
using System;
using System.Drawing;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.workitem.ui.wrappers;


	public class CombineChangeSetsHandler : OperationCommandHandler {

	    /// <summary>
	    /// Decides how the selection is read: as parent nodes whose children are change sets, or as
	    /// the change-set nodes themselves.
	    /// </summary>
	    readonly PCTreeItemType type;
	    readonly AbstractPendingChangesControl pendingChangesControl;
	    /// <summary>
	    /// Filled once, in the constructor, so a later change to the view's selection does not
	    /// reach this handler.
	    /// </summary>
	    List<PCTreeItem> changeSetTreeItemsCache = new List<PCTreeItem>();

	    public CombineChangeSetsHandler(AbstractPendingChangesControl control, PCTreeItemType type) 
			: base(control, ScmWorkItemCommands.CombineChangeSets) {
			this.pendingChangesControl = control;
			this.type = type;

			// Must run after the control and type fields are set, because it reads both.
			populateChangeSetTreeItemsCache();
		}

		public override String ActionTitle {
			get {
				return FilesystemUIResourceUtil.CombineChangeSetsTitleStr;
			}
		}

		protected override string ErrorMessage {
			get {
				return FilesystemUIResourceUtil.CombineChangeSetsFailed;
			}
		}

		/// <summary>
		/// Holds only items whose Wrapper is a ChangeSetWrapper, which later lets the wrapper list
		/// be built by a cast without null checks.
		/// </summary>
		private void populateChangeSetTreeItemsCache() {
			//get the selected items from the list...
			List<PCTreeItem> selectedTreeItems = pendingChangesControl.GetSelectedItems();
			// An empty or missing selection leaves the cache empty, so EvaluateCanExecute returns
			// false.
			if (selectedTreeItems == null || selectedTreeItems.Count == 0) {
				return;
			}

			//we can combine change set tree items OR their parent node
			switch (type) {
				// A selected parent node contributes all of its change-set children, and other
				// kinds of child are skipped; for example, two parents with 2 and 3 change sets
				// give a cache of 5.
				case PCTreeItemType.OUTGOING_CHANGE_SET:
					foreach (PCTreeItem item in selectedTreeItems) {
						foreach (PCTreeItem  subItem in item.SubItems) {
							if (subItem.Wrapper is ChangeSetWrapper) {
								changeSetTreeItemsCache.Add(subItem);
							}
						}
					}
					break;
				// Here the selected items are the change sets; any selected item of another kind
				// is ignored.
				case PCTreeItemType.OUTGOING_CHANGE_SET_CHANGE_SET:
					foreach (PCTreeItem pcTreeItem  in selectedTreeItems) {
						if (pcTreeItem.Wrapper is ChangeSetWrapper) {
							changeSetTreeItemsCache.Add(pcTreeItem);
						}
					}
					break;
				// Any other item type leaves the cache empty, which keeps the command disabled.
				default:
					return;
			}
		}

		/// <summary>
		/// The checks run from cheapest to most involved, and the first one that fails disables the
		/// command.
		/// </summary>
		protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
			//need at least two change sets to combine
			if (changeSetTreeItemsCache.Count < 2) {
				return false;
			}
			//all change sets must come from the same workspace
			if (!TreeItemsUtil.AreUnderOneWorkspace(changeSetTreeItemsCache)) {
				return false;
			}
			//all change sets must come from the same component
			if (!TreeItemsUtil.AreUnderOneComponent(changeSetTreeItemsCache)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps the cache order, so index 0 is the same change set that supplies the repository
		/// URL and the workspace id later.
		/// </summary>
		List<ChangeSetWrapper> getChangeSetWappers() {
			List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>();
			foreach (PCTreeItem item in changeSetTreeItemsCache) {
				changeSetWrappers.Add(item.Wrapper as ChangeSetWrapper);
			}
			return changeSetWrappers;
		}

	    protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea) {
			// Returning null means no operation runs.
			if (changeSetTreeItemsCache == null || changeSetTreeItemsCache.Count == 0) {
				return null;
			}

			// If the selected change sets have workspace conflicts, a warning is shown and nothing
			// is combined.
			if (TreeItemsUtil.AreThereConflicts(changeSetTreeItemsCache)) {
				OpenWarningDialog(ActionTitle, FilesystemUIResourceUtil.CombineChangeSetsWorkspaceConflictsWarning);
				return null;
			}

			List<ChangeSetWrapper> changeSetWrappers = getChangeSetWappers();

			// The first change set's repository URL is used for the whole combine.
			string repositoryUrl = changeSetWrappers ==null ? null : changeSetWrappers[0].RepositoryURL;
            var handler = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(pendingChangesControl, string.Empty);
            // A null connection, or one that is not logged in, ends the command quietly with no
            // operation.
            var repository = RepositoryConnectionUtils.ValidateRepositoryConnection(pendingChangesControl, repositoryUrl, handler);
			if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN) {
				return null;
			}

            //WI currently being worked on (if there is one)
			WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
			// Uses -1 to mean that no work item is current.
			int currentWorkItemID = (currentWorkItem != null) ? currentWorkItem.Id : -1;

            // Tells the wizard whether it can offer the current work item.
            bool currentWorkItemRelevant = (currentWorkItemID != -1);

            var wizardController = new CombineOrDuplicateChangeSetsWizardController(pendingChangesControl, ActionTitle,
                repositoryUrl, changeSetTreeItemsCache, currentWorkItemRelevant, currentWorkItemID, true);
            wizardController.Show();

            // Any other kind of wizard data, or a wizard that was not finished (for example,
            // cancelled), produces no operation.
            if (!(wizardController.WizardData is CombineOrDuplicateChangeSetsWizardData)) {
                return null;
            }
            var wizardData = (CombineOrDuplicateChangeSetsWizardData) wizardController.WizardData;
            if (!wizardData.IsFinished) {
                return null;
            }

            //get the work item to use in the new (combined) change set
            string workItemItemID = null;
            // In current-or-none mode the current work item is used, or none if there is no
            // current one. Otherwise only the first chosen work item is linked, and none is linked
            // when the list is empty.
            if (wizardData.IsCurrentOrNoWorkItemMode) {
                workItemItemID = currentWorkItem != null ? currentWorkItem.ItemId : null;
            } else if (wizardData.WorkItems != null && wizardData.WorkItems.Count > 0) {
                workItemItemID = wizardData.WorkItems[0].ItemId;
            }

            int index = 0;
			// All cached change sets are in one workspace when the command is enabled, so the
			// first one's id stands for all of them.
			string workspaceId = changeSetWrappers[0].WorkspaceId;
            // The ids keep the cache order; with three cached change sets the array is filled at
            // indices 0, 1 and 2.
            string[] changeSetItemIds = new string[changeSetWrappers.Count];
            foreach (ChangeSetWrapper ChangeSetWrapper in changeSetWrappers) {
                changeSetItemIds[index++] = ChangeSetWrapper.ChangeSetId;
            }

            return new CombineChangeSetsOperation(
                repositoryUrl, 
                workspaceId, 
                changeSetItemIds, 
                workItemItemID,
                wizardData.ChangeSetComment, 
                wizardData.IsRemoveOldChangeSets, 
                wizardData.IsDiscardOldChangeSets);
		}

        /// <summary>
        /// Out-of-sync shares in the result are handed to the operation's OutOfSyncDilemma, and
        /// false is returned in place of the base handling. Any other failure, or a missing result,
        /// falls back to the base handling.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation) {
            var combineYourChangeSetsOperation = operation as CombineChangeSetsOperation;
            if (combineYourChangeSetsOperation == null) {
                return base.HandleOperationFailure(operation);
            }

            CombineChangeSetsResultDTO resultDTO = combineYourChangeSetsOperation.Result;
            if (resultDTO == null) {
                return base.HandleOperationFailure(operation);
            }

            if (resultDTO.OutOfSyncShares != null) {
                combineYourChangeSetsOperation.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, resultDTO.OutOfSyncShares);
                return false;
            }

            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// A failed work item link only triggers a warning, because the combine itself has already
        /// run; the method returns true in every case.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled) {
            var combineYourChangeSetsOperation = operation as CombineChangeSetsOperation;
            if (combineYourChangeSetsOperation != null) {
                CombineChangeSetsResultDTO resultDTO = combineYourChangeSetsOperation.Result;
                if (resultDTO != null && resultDTO.WorkItemLinkFailed) {
                    OpenWarningDialog(ActionTitle, FilesystemUIResourceUtil.CombineChangeSetsWorkItemLinkWarning);
                }
            }
            return true;
        }
    
		/// <summary>
		/// Shows a modal exclamation message with a single OK button, parented to the handler's
		/// control.
		/// </summary>
		void OpenWarningDialog(string title, string message) {
			WPFUtil.ShowModalDialog(new BasicMessageDialog(ParentControl, title, message,  
				SystemIcons.Exclamation, BasicMessageDialog.OK, MessageBoxResult.OK));
	    }
    }

}
