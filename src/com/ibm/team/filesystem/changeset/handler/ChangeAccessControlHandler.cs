/*
 * Adds a Manage menu entry that opens access-control editing for the selected changes or folders
 * in a change set tree. On execute it reads the current selection and turns each item into one
 * argument record naming its component, versionable item and repository. It hands the whole list
 * to AccessPermissionHandler through an OperationRunner that reports progress in a dialog. Whether
 * the command is enabled depends only on the types of the selected items.
 */
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.handlers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.changeset.handler {
	public class ChangeAccessControlHandler : CommandHandler, IMenuItemProvider {

		/// <summary>
		/// Read once from the control in the constructor, so a later change to the control's
		/// RepositoryURL is not picked up.
		/// </summary>
		private readonly string repositoryURL;
		private readonly ChangeSetBaseControl control;

		public ChangeAccessControlHandler(ChangeSetBaseControl parentControl)
			: base(parentControl, ChangeSetExplorerCommands.ChangeAccessControl) {
			this.control = parentControl;
			this.repositoryURL = parentControl.RepositoryURL;
		}

		public override string ActionTitle {
			get { return ChangeSetExplorerResources.ChangeAccessControlMenu; }
		}


		/// <summary>
		/// Builds the menu entry with this handler's command binding so the menu item routes to
		/// PerformExecute and EvaluateCanExecute; it sits in the Manage group with relevance 8.
		/// </summary>
		public ContributedMenuItem GetContributedMenuItem() {
			ContributedMenuItem item = new ContributedMenuItem();
			item.Command = ChangeSetExplorerCommands.ChangeAccessControl;
			item.Header = ChangeSetExplorerResources.ChangeAccessControlMenu;
			item.CommandBindings.Add(Binding);
			item.MenuGroup = MenuGroup.Manage;
			item.Relevance = 8;
			return item;
		}

		protected override string ErrorMessage {
			get { return ChangeSetExplorerResources.ErrorFilesOperation; }
		}

		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs eargs) {
			List<ChangesetTreeItem> selectedItems = control.GetSelectedItems();
			ProgressMonitorDialog operationMonitor = new ProgressMonitorDialog(control, ChangeSetExplorerResources.OpeningCompareEditor);

			HandleChangeAccessControl(selectedItems, this.repositoryURL, operationMonitor);
		}


		/// <summary>
		/// Builds the argument list item by item. If any item fails a check, the method returns
		/// before running anything, so one unusable item cancels the whole request rather than
		/// being skipped.
		/// </summary>
		private static void HandleChangeAccessControl(List<ChangesetTreeItem> selectedItems, string repositoryURL, IProgressViewer viewer) {
			List<ReadAccessHandlerArguments> argsList = new List<ReadAccessHandlerArguments>();
			foreach (ChangesetTreeItem selectedItem in selectedItems) {
				if (selectedItem == null) {
					return;
				}
				// Only Change, Folder and FolderChange items carry a versionable to act on.
				if (selectedItem.Type != ChangesetTreeItemType.Change
					&& selectedItem.Type != ChangesetTreeItemType.Folder
					&& selectedItem.Type != ChangesetTreeItemType.FolderChange
					) {
					return;
				}

				ReadAccessHandlerArguments args = new ReadAccessHandlerArguments();

				// The component ID comes from the nearest item of Component type found from this
				// item; without one the request is abandoned.
				ChangesetTreeItem comp = selectedItem.FindItemOfType(ChangesetTreeItemType.Component);
				if (comp == null) {
					return;
				}
				args.componentID = comp.ComponentID;

				ChangeSyncDTO change = null;
				// Folder items keep their change inside a ChangeFolderSyncDTO and are unwrapped
				// through FolderChange, while the other accepted types hold a ChangeSyncDTO
				// directly.
				if (selectedItem.Type != ChangesetTreeItemType.Folder) {
					change = selectedItem.FindHandleOfType<ChangeSyncDTO>();
				}
				else {
					ChangeFolderSyncDTO folderChange = selectedItem.FindHandleOfType<ChangeFolderSyncDTO>();
					if (folderChange != null) {
						change = folderChange.FolderChange;
					}
				}
				if (change == null) {
					return;
				}

				VersionableInfo v = new VersionableInfo();
				v.ItemID = change.VersionableItemId;
				v.Type = change.VersionableItemType;
				v.TypeNamespace = "com.ibm.team.filesystem";

				// Each argument record names exactly one versionable, so a selection of three
				// items gives three records.
				args.versionables = new List<VersionableInfo>();
				args.versionables.Add(v);

				args.repositoryURL = repositoryURL;
				// Folder items also carry their owning workspace as parent context, tagged with
				// the "workspace" type.
				if (selectedItem.Type == ChangesetTreeItemType.Folder) {
					//set the context of the  item
					args.parentSeed_ItemID = selectedItem.OwningWorkspaceID;
					args.parentSeed_repoUrl = repositoryURL;
					args.parentSeed_Type = "workspace";
				}
				argsList.Add(args);
			}

			// Runs the permission lookup for all records with progress shown in the viewer, then
			// passes the results to the completion callback.
			new OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>>(viewer).Run(
				new OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>>.RunWithProgress(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun),
				argsList,
				new OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>>.RunCompleted(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRunCompleted));
		}

		/// <summary>
		/// An empty selection yields true; any item that is not a Change or Folder disables the
		/// command.
		/// </summary>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
			List<ChangesetTreeItem> selectedItems = control.GetSelectedItems();
			if (selectedItems == null) {
				return false;
			}
			foreach (ChangesetTreeItem selectedItem in selectedItems) {
				if (selectedItem.Type != ChangesetTreeItemType.Change
								&& selectedItem.Type != ChangesetTreeItemType.Folder) {
					return false;
				}
			}
			return true;
		}
	}
}
