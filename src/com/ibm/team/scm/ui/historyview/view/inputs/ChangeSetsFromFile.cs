/*
 * Supplies the change-set history of one file or folder, plus the view's description and context
 * menu. ComputeResult fetches folder history, all-in-repository history or flow-scoped item
 * history, and keeps non-folder results in MergeHistory. It then builds a description that depends
 * on the flow kind. When the wrapper lacks workspace details, FillInFlowDetails and
 * ComputeFileItemWrapper rebuild it from the sync cache or the server, preferring MergeHistory's
 * context. GetContextMenuItems offers open, load and compare actions for one selected change set
 * and a two-way compare for two. Equals and IsEqual decide when two inputs show the same history.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.scm.ui.historyview.view.inputs {
	/// <summary>
	/// Holds a FileItemWrapper as its wrapper and a kind code; the kind selects folder history and
	/// suppresses menus for folders.
	/// </summary>
	public class ChangeSetsFromFile : ChangeSetResultInput {
		/// <summary>
		/// Kind codes passed to the constructor and compared by IsSymlink and IsFolder; any other
		/// value is treated like FILE.
		/// </summary>
		public static int FILE = 0;
		public static int LINK = 1;
		public static int FOLDER = 2;

		private int type;

		/**
	     * @param wrapper The FileItemWrapper for which change sets are to be computed.
	     */
		public ChangeSetsFromFile(FileItemWrapper wrapper, int type) : base(wrapper) {
			this.type = type;
		}

		/// <summary>True to show all change sets in the snapshot, false otherwise
		/// </summary>
		public Boolean ShowAllInRepository { get; set; }

		/// <summary>
		/// Read-only view of the kind code given at construction.
		/// </summary>
		public int Type { get { return type; } }

		/// <summary>
		/// The added-by and date-added columns are switched off for file history.
		/// </summary>
		public override Boolean ShowAddedByColumn => false;

		public override Boolean ShowDateAddedColum => false;

		public Boolean IsSymlink => type == ChangeSetsFromFile.LINK;

		public Boolean IsFolder => type == ChangeSetsFromFile.FOLDER;

		/// <summary>
		/// Ten units of work: four go to the history fetch and one to the description lookup. The
		/// out componentWrapper comes from the wrapper as it stands at the end, which may have been
		/// rebuilt by FillInFlowDetails.
		/// </summary>
		protected override ScmHistoryEntry[] ComputeResult(Wrapper wrapper, ITeamRepository repository,
				out ComponentWrapper componentWrapper, out string description, IProgressMonitor monitor) {
			// Replaces the caller's monitor with one that has begun the task, so Done in the
			// finally block closes this task even when a call throws.
			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetResultInput_operation_description, /*total work*/10);
			try {
				FileItemWrapper fileItemWrapper = (FileItemWrapper)wrapper;

				ScmClient client = com.ibm.team.scm.client.ScmClient.DefaultInstance;

				// Check whether the caller has configured the client to return all history
				bool includeAllVersionables = ScmClient.DefaultInstance.VersionIdentifierOptions != null && ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInHistory;

				// Don't use the context type id from the snaphost as it may no longer exist
				string historyFlowKind = ScmCommonConstants.MapContextTypeId(fileItemWrapper.ComponentWrapper.GetContextTypeId());

				// Calc the change set history of the file
				ScmItemHistory fileHistory;
				// Folders always use the flow-scoped folder history and ignore
				// ShowAllInRepository.
				if (IsFolder) {
					fileHistory = client.GetFolderHistory(repository,
                        fileItemWrapper.ComponentId, fileItemWrapper.FileItemId, historyFlowKind, fileItemWrapper.ContextId,
						new SubProgressMonitor(monitor, 4));
				} else {
					// With ShowAllInRepository the history spans the whole repository for the
					// component and item and takes no context id or flow kind; otherwise it is
					// limited to the wrapper's context and flow kind.
					fileHistory = ShowAllInRepository ?
						client.GetAllInRepositoryItemHistory(repository, fileItemWrapper.ComponentId, fileItemWrapper.FileItemId,
							includeAllVersionables, new SubProgressMonitor(monitor, 4)) :
						client.GetItemHistory(repository, fileItemWrapper.ContextId, fileItemWrapper.ComponentId, fileItemWrapper.FileItemId,
							includeAllVersionables, historyFlowKind, new SubProgressMonitor(monitor, 4));
                    // Only file and link histories are kept; FillInFlowDetails and ComputeWrapper
                    // use MergeHistory's context id when it is set.
                    MergeHistory = fileHistory;
                }

				/*
				 *  Create a description for the view part
				 */
				if (!IsFolder && ShowAllInRepository)
				{
					// Repository-wide history names the repository URL instead of a workspace, so
					// no further lookup happens here; the unit of work is reported directly.
					description = string.Format(ScmUIHistoryViewResources.AllChangeSetsFromFile_description, fileItemWrapper.Name, fileItemWrapper.RepositoryURL);
                    monitor.Worked(1);
				}
				else if (historyFlowKind.ToLower().Equals("baseline"))
				{
					// Fetches the baseline by the wrapper's baseline id and uses the first
					// returned entry's id and name in the description.
					IFilesystemRestClient fileSystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new NullProgressMonitor());
					List<string> baselineItemIds = new List<string> { fileItemWrapper.BaselineId };
					ParmsGetBaselines parameters = new ParmsGetBaselines() { repositoryUrl = fileItemWrapper.RepositoryURL, baselineItemIds = baselineItemIds.ToArray() };
					GetBaselinesDTO result = fileSystemRestClient.postGetBaselines(parameters, new SubProgressMonitor(monitor, 1));
					description = string.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description_baseline, fileItemWrapper.Name, result.BaselinesInRepository[0].Id, result.BaselinesInRepository[0].Name);
				}
				else if (historyFlowKind.ToLower().Equals("changehistory"))
				{
					// A change-history flow needs no server lookup; only the file name appears in
					// the description.
					description = string.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description_changehistory, fileItemWrapper.Name);
                }
				else
				{
					// Get the workspace name for the current wrapper
					if (fileItemWrapper.ComponentWrapper == null || (fileItemWrapper.ComponentWrapper.DescribingDTO == null && (fileItemWrapper.ComponentWrapper.WorkspaceWrapper == null || fileItemWrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO == null)))
					{
						fileItemWrapper = FillInFlowDetails(fileItemWrapper, monitor);
						// The rebuilt wrapper replaces the input's wrapper, so later calls such as
						// GetContextMenuItems see the filled-in workspace details.
						this.Wrapper = fileItemWrapper;
					}
					// The workspace is looked up by the fetched history's context id, not by the
					// wrapper's, and its Stream flag picks the stream or workspace wording.
					WorkspaceDTO workspace = client.GetWorkspace(repository, fileHistory.Context.ItemId,
						new SubProgressMonitor(monitor, 1));
					if (workspace.Workspace.Stream)
					{
						description = string.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description_stream, fileItemWrapper.Name, workspace.Workspace.Name);
                    }
					else
					{
						description = string.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description, fileItemWrapper.Name, workspace.Workspace.Name);
					}
				}
				componentWrapper = fileItemWrapper.ComponentWrapper;
				return fileHistory.HistoryEntries;
			}
			finally {
				monitor.Done();
			}
		}
        /// <summary>
        /// Uses MergeHistory's context id when a file history has been stored; otherwise, for
        /// example for folders, it falls back to the wrapper's own context id.
        /// </summary>
        private FileItemWrapper FillInFlowDetails(FileItemWrapper fiw, IProgressMonitor monitor)
        {
            if (MergeHistory == null)
            {
                return ComputeFileItemWrapper(fiw.ContextId, monitor);
            }
            else
            {
				return ComputeFileItemWrapper(MergeHistory.Context.ItemId, monitor);
            }
        }
        /// <summary>
        /// Yields a wrapper only after ComputeResult has stored a file history; before that, or for
        /// folders, it returns null.
        /// </summary>
        protected override Wrapper ComputeWrapper(IProgressMonitor monitor) {
            if (MergeHistory != null)
            {
                return ComputeFileItemWrapper(MergeHistory.Context.ItemId, monitor);
            }
			return null;
        }
        /// <summary>
        /// Builds a copy of the current wrapper bound to the given context id. Component id and
        /// name, file id, name, state id and describing DTO are carried over unchanged.
        /// </summary>
        private FileItemWrapper ComputeFileItemWrapper(string contextId, IProgressMonitor monitor)
        {
            FileItemWrapper fiw = (FileItemWrapper)Wrapper;
            Value contextValue = null;
            Value componentValue = null;
            // The loaded workspaces in the sync cache are searched first. A match supplies the
            // context name, the workspace DTO and the matching component entry.
            List<WorkspaceWrapper> workspaces = SyncCache.Instance.GetLoadedWorkspaces();
            string contextName = null;
            foreach (WorkspaceWrapper ww in workspaces)
            {
                if (ww.ItemId == contextId)
                {
                    contextName = ww.Name;
                    componentValue = ww.DescribingDTO;
                    foreach (var c in ((WorkspaceSyncDTO)ww.DescribingDTO).Components)
                    {
                        if (c.ComponentItemId == fiw.ComponentId)
                        {
                            contextValue = c;
                            break;
                        }
                    }
                    break;
                }
            }
            // When no loaded workspace matches, the details are fetched from the server. The
            // component entry value then stays null.
            if (componentValue == null) {
                var wd = FilesystemClient.DefaultInstance.GetWorkspaceDetails(fiw.RepositoryURL, contextId, false, true, new SubProgressMonitor(monitor, 10));
                componentValue = wd;
                contextName = wd.Name;
            }
            return new FileItemWrapper(new ComponentWrapper(new WorkspaceWrapper(fiw.RepositoryURL, contextId, contextName, null, componentValue, false), fiw.ComponentWrapper.ComponentId, fiw.ComponentWrapper.ComponentName, contextValue), fiw.FileItemId, fiw.Name, fiw.FileItemStateId, fiw.DescribingDTO);
        }

        /// <summary>
        /// Returns null when the selection holds anything other than change sets, or when the input
        /// is a folder. One selection yields four items and two selections yield one. Three or more
        /// selected change sets give an empty array.
        /// </summary>
        public override ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection) {
			// Current implementation of context menu items only applies to ChangeSetWrapper objects

			if (!selection.AreAllOfType(typeof(ChangeSetWrapper)) || IsFolder) {
				return null;
			}

			FileItemWrapper wrapper = (FileItemWrapper)this.Wrapper;

			// Create a list of menu items. Commands will all be of type Operation and so we may set handlers here.
			List<ContributedMenuItem> menuItemList = new List<ContributedMenuItem>(4);

			if (selection.Count == 1) {
				ChangeSetWrapper selectedChangeSet = (ChangeSetWrapper)selection.SelectedElements[0];

				// The after-state id is taken from the selected row's merge entry when that row is
				// found. With no state id, the handlers work from the change set id alone.
				HistoryViewItem historyViewItem = GetSelectedHistoryViewItem(historyView, selectedChangeSet);
				string befStateId = null;
				if (historyViewItem != null) {
					befStateId = GetStateId(historyViewItem);}

				/*******************************************************
				 * Create the Open File command menu item
				 ******************************************************/

				ContributedMenuItem openCommandMenuItem = new ContributedMenuItem();
				openCommandMenuItem.Command = HistoryCommands.OpenChangeSetFile;
				openCommandMenuItem.Header = HistoryCommands.OpenChangeSetFile.Text;
				openCommandMenuItem.MenuGroup = MenuGroup.OPEN;
				openCommandMenuItem.CommandBindings.Add(new OpenChangeSetFileHandler(historyView, wrapper, selectedChangeSet.ChangeSetId, befStateId).Binding);
				// Relevance values are 8 for open and load, 6 for compare with local, 4 for
				// compare with previous and 2 for compare with other.
				openCommandMenuItem.Relevance = 8;

				menuItemList.Add(openCommandMenuItem);

				// Load and compare-with-local stay visible but are disabled when no copy file area
				// is configured.
				bool isCopyFileAreaConfigured = SyncCache.Instance.GetCopyFileArea() != null;

				/*******************************************************
				 * Create the Load File into Copy File Area Command menu item
				 ******************************************************/

				ContributedMenuItem loadCommandMenuItem = new ContributedMenuItem();
				loadCommandMenuItem.Command = HistoryCommands.LoadFile;
				loadCommandMenuItem.Header = HistoryCommands.LoadFile.Text;
				loadCommandMenuItem.MenuGroup = MenuGroup.LOWER_LEVEL;
				loadCommandMenuItem.Relevance = 8;
				loadCommandMenuItem.IsEnabled = isCopyFileAreaConfigured;

				// With a known after-state the file state is fixed directly; without one it is
				// derived from the change set.
				IFileStateProvider fileStateProvider = befStateId == null ?
                    new AfterChangeSetFileStateProvider(wrapper, selectedChangeSet.ChangeSetId) :
                    new SimpleFileStateProvider(befStateId);

				loadCommandMenuItem.CommandBindings.Add(new LoadFileHandler(historyView, wrapper, fileStateProvider).Binding);

				menuItemList.Add(loadCommandMenuItem);

				/*******************************************************
				 * Create the Compare With Local command menu item
				 ******************************************************/

				ContributedMenuItem compareLocalCommandMenuItem = new ContributedMenuItem();
				compareLocalCommandMenuItem.Command = HistoryCommands.CompareWithLocal;
				compareLocalCommandMenuItem.Header = HistoryCommands.CompareWithLocal.Text;
				compareLocalCommandMenuItem.MenuGroup = MenuGroup.LOWER_LEVEL;
				compareLocalCommandMenuItem.Relevance = 6;
				compareLocalCommandMenuItem.IsEnabled = isCopyFileAreaConfigured;
				compareLocalCommandMenuItem.CommandBindings.Add(new CompareFileWithLocalHandler(historyView, wrapper, selectedChangeSet.ChangeSetId, befStateId).Binding);

				menuItemList.Add(compareLocalCommandMenuItem);

				/*******************************************************
				 * Create the diff against the previous change command menu item
				 ******************************************************/

				ContributedMenuItem compareCommandMenuItem = new ContributedMenuItem();
				// The compare handler supplies both the command and its binding, so the item's
				// command and binding always come from the same handler.
				OperationCommandHandler compareCommandHandler = GetCompareCommandHandler(historyView, wrapper, selectedChangeSet);
				compareCommandMenuItem.Command = compareCommandHandler.Command;
				compareCommandMenuItem.Header = HistoryCommands.CompareWithPrevious.Text;
				compareCommandMenuItem.MenuGroup = MenuGroup.LOWER_LEVEL;
				compareCommandMenuItem.Relevance = 4;
                compareCommandMenuItem.CommandBindings.Add(compareCommandHandler.Binding);

				menuItemList.Add(compareCommandMenuItem);
			}
			// Two change sets are selected.
			else if (selection.Count == 2) {
				ChangeSetWrapper selectedChangeSet1 = (ChangeSetWrapper)selection.SelectedElements[0];
				HistoryViewItem selectedChangeSetItem1 = GetSelectedHistoryViewItem(historyView, selectedChangeSet1);
				ChangeSetWrapper selectedChangeSet2 = (ChangeSetWrapper)selection.SelectedElements[1];
				HistoryViewItem selectedChangeSetItem2 = GetSelectedHistoryViewItem(historyView, selectedChangeSet2);

				// If there is no history view, both indices stay -1 and the else branch keeps the
				// selection order.
				int selectedChangeSet1Index = -1;
				int selectedChangeSet2Index = -1;

				if (historyView != null) {
					selectedChangeSet1Index = historyView.GetHistoryIndex(selectedChangeSet1.ChangeSetId);
					selectedChangeSet2Index = historyView.GetHistoryIndex(selectedChangeSet2.ChangeSetId);
				}

				CompareFileData[] compareFileData;
				// The change set with the larger history index goes first. For example, indices 3
				// and 7 put the entry at 7 first and the entry at 3 second.
				if (selectedChangeSet1Index < selectedChangeSet2Index) {
					compareFileData = new CompareFileData[] {
						new CompareFileData(selectedChangeSet2.ChangeSetId, GetStateId(selectedChangeSetItem2), selectedChangeSetItem2.Comment, wrapper.Name),
						new CompareFileData(selectedChangeSet1.ChangeSetId, GetStateId(selectedChangeSetItem1), selectedChangeSetItem1.Comment, wrapper.Name)
					};
				} else {
					compareFileData = new CompareFileData[] {
						new CompareFileData(selectedChangeSet1.ChangeSetId, GetStateId(selectedChangeSetItem1),
							selectedChangeSetItem1.Comment, wrapper.Name),
						new CompareFileData(selectedChangeSet2.ChangeSetId, GetStateId(selectedChangeSetItem2),
							selectedChangeSetItem2.Comment, wrapper.Name)
					};
				}

				/*******************************************************
				 * Create the Compare With Other command menu item
				 ******************************************************/

				ContributedMenuItem compareWithOtherCommandMenuItem = new ContributedMenuItem();
				compareWithOtherCommandMenuItem.Command = HistoryCommands.CompareWithOther;
				compareWithOtherCommandMenuItem.Header = HistoryCommands.CompareWithOther.Text;
				compareWithOtherCommandMenuItem.MenuGroup = MenuGroup.LOWER_LEVEL;
				compareWithOtherCommandMenuItem.Relevance = 2;
				compareWithOtherCommandMenuItem.CommandBindings.Add(new CompareFileWithOtherHandler(historyView, wrapper, compareFileData).Binding);

				menuItemList.Add(compareWithOtherCommandMenuItem);

			}

			// Return the list of menu items.
			return menuItemList.ToArray();
		}
		/// <summary>
		/// Public and static, so the same compare-with-previous handler is built for any file
		/// wrapper and selected change set.
		/// </summary>
		public static OperationCommandHandler GetCompareCommandHandler(HistoryView historyView, FileItemWrapper wrapper, ChangeSetWrapper selectedChangeSet) {
			return new CompareFileWithPreviousHandler(historyView, wrapper, selectedChangeSet.ChangeSetId);
		}

		/// <summary>
		/// Maps the change set to its row through the view's history index, then fetches the item
		/// at that index.
		/// </summary>
		private static HistoryViewItem GetSelectedHistoryViewItem(HistoryView historyView, ChangeSetWrapper selectedChangeSet) {
			int selectedChangeSetItemIndex = historyView.GetHistoryIndex(selectedChangeSet.ChangeSetId);
			return historyView.GetHistoryViewItemAtIndex(selectedChangeSetItemIndex);
		}

		/// <summary>
		/// Only ScmHistoryEntry2 merge entries carry an after-state id; any other entry gives null.
		/// </summary>
		private static string GetStateId(HistoryViewItem historyViewItem) {
			if (historyViewItem.MergeEntry is ScmHistoryEntry2) {
				return (historyViewItem.MergeEntry as ScmHistoryEntry2).AfterStateId;
			}
			return null;
		}
        /// <summary>
        /// Two inputs over the same component, item and repository are equal in repository-wide
        /// mode only when both use that mode. Otherwise they must also share the workspace id.
        /// Inputs whose wrapper is not a FileItemWrapper are never equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            IHistoryInput toCompare = obj as IHistoryInput;

            if (toCompare == null) { return false; }
            if (toCompare is ChangeSetsFromFile)
            {
                ChangeSetsFromFile cff = toCompare as ChangeSetsFromFile;
                FileItemWrapper cffFiw = this.Wrapper as FileItemWrapper;
                FileItemWrapper cff2Fiw = cff.Wrapper as FileItemWrapper;

                if (cff2Fiw == null || cffFiw == null) { return false; }

                if (cff.ShowAllInRepository || this.ShowAllInRepository)
                {
                    return AreEqual(cffFiw.ComponentId, cff2Fiw.ComponentId) && AreEqual(cffFiw.FileItemId, cff2Fiw.FileItemId) && AreEqual(cffFiw.RepositoryURL, cff2Fiw.RepositoryURL) && cff.ShowAllInRepository == this.ShowAllInRepository;
                }
                else
                {
                    return AreEqual(cffFiw.ComponentId, cff2Fiw.ComponentId) && AreEqual(cffFiw.FileItemId, cff2Fiw.FileItemId) && AreEqual(cffFiw.RepositoryURL, cff2Fiw.RepositoryURL) && AreEqual(cffFiw.WorkspaceId, cff2Fiw.WorkspaceId);
                }
            }
            return false;
        }
        /// <summary>
        /// Looser than Equals: ignores ShowAllInRepository and the workspace id, and matches on
        /// component id, item id and repository URL only.
        /// </summary>
        public override bool IsEqual(IHistoryInput input)
        {
            if (input == null) { return false; }
            if (input is ChangeSetsFromFile)
            {
                ChangeSetsFromFile cff = input as ChangeSetsFromFile;
                FileItemWrapper cffFiw = this.Wrapper as FileItemWrapper;
                FileItemWrapper cff2Fiw = cff.Wrapper as FileItemWrapper;

                if (cff2Fiw == null || cffFiw == null) { return false; }

                return AreEqual(cffFiw.ComponentId, cff2Fiw.ComponentId) && AreEqual(cffFiw.FileItemId, cff2Fiw.FileItemId) && AreEqual(cffFiw.RepositoryURL, cff2Fiw.RepositoryURL);
            }
            return false;
        }
        /// <summary>
        /// Null-safe string comparison: two nulls match, and a null never matches a non-null value.
        /// </summary>
        private static bool AreEqual(string str1, string str2)
        {
            if (str1 == null && str2 == null) { return true; }
            return str1 != null && str1.Equals(str2);
        }
    }
}
