/*
 * Displays change-set search results in a list view and keeps the rows current when change sets
 * are refreshed elsewhere. LoadResults binds a fresh empty ObservableCollection as the list's
 * DataContext. For matching input it runs the search's Compute through an operation runner, and
 * WorkerCompleted copies the resulting entries into that collection. A ChangeSetsRefreshed event
 * is narrowed to IDs already listed for the same repository, refetched through a second runner,
 * and the returned DTOs are written onto the matching view objects in place. Double-click or
 * Return raise a search-result event, while context menus and drag payloads are built from the
 * selected rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.events;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.searchui
{
	/// <summary>
	/// Interaction logic for ChangeSetResultListView.xaml
	/// </summary>
	public partial class ChangeSetResultListView : SearchResultUserControl
	{
		/// <summary>
		/// Compared with input.Description in LoadResults and used as the progress dialog's name.
		/// </summary>
		public static String ID = "ChangeSet";

		readonly SearchView searchView;
		DragableListViewManager dragListManager;

		public ChangeSetResultListView(SearchView searchView)
		{
			InitializeComponent();
			this.searchView = searchView;
			dateModifiedColumn.Header = FilesystemUIResources.LastModified;
			// The mediator is a shared default instance, so Dispose must remove this handler or
			// refresh events would keep reaching a discarded control.
			ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += HandleChangeSetsRefreshEvent;
			changesetListView.KeyDown += OnKeyDown;
			// The drag manager calls GetChangetDragObjects to turn the selected rows into the drag
			// payload.
			dragListManager = new DragableListViewManager(changesetListView, GetChangetDragObjects);
		}

		/// <summary>
		/// This method is expected to run under the UI thread.
		/// </summary>
		public override void LoadResults(ISearchInput input)
		{
			searchView.Cursor = Cursors.Wait;
			// Each load replaces the collection, dropping earlier rows; WorkerCompleted and the
			// refresh path both find the rows again through DataContext.
			changesetListView.DataContext = new ObservableCollection<ChangesetViewObject>();
			if (input.Description.Equals(ID))
				FetchAndLoadResults(input);
		}

		public override void Dispose()
		{
			// With DataContext null, HandleChangeSetsRefreshEvent ignores any later refresh
			// events.
			changesetListView.DataContext = null;
			dragListManager.Dispose();
			dragListManager = null;
			ScmEventMediator.DefaultInstance.ChangeSetsRefreshed -= HandleChangeSetsRefreshEvent;
			base.Dispose();
		}

		private void FetchAndLoadResults(ISearchInput input)
		{
			searchView.ClearRefreshTimeStamp();
			searchView.SetLabelContent(FilesystemUIResources.SearchChangeSetsCaption);
			// The runner passes the input to WorkerRun and reports the outcome to WorkerCompleted,
			// with a progress dialog parented to the search view.
			OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(new ProgressMonitorDialog(searchView, ID));
			runner.Run(WorkerRun, input, WorkerCompleted);
		}

		private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
		{
			// Compute fills input.SearchEntries, which WorkerCompleted reads; the runner's result
			// value is not used, so null is returned.
			arg.Compute(monitor);
			return null;
		}

		private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
		{
			try
			{
				// Both cancellation and error return the view to its initial page, and the finally
				// block clears the wait cursor set in LoadResults on every path.
				if (isCancelled)
				{
					searchView.SetInitialPage();
					return;
				}
				if (error != null)
				{
					ExceptionHandler.Handle(FilesystemUIResources.ChangeSets, FilesystemUIResources.ProblemComputingChangeSets, error);
					searchView.SetInitialPage();
					return;
				}
				searchView.UpdateRefreshTimeStamp(CurrentTime);
				ObservableCollection<ChangesetViewObject> list = changesetListView.DataContext as ObservableCollection<ChangesetViewObject>;
				// CheckAccess is true only on the thread that owns the list view; on any other
				// thread the results are not copied.
				if (list != null && changesetListView.CheckAccess())
				{
					list.Clear();
					if (input.SearchEntries.Count > 0)
					{
						foreach (ISearchResultObject o in input.SearchEntries)
						{
							// An entry that is not a ChangesetViewObject is added as null.
							list.Add(o as ChangesetViewObject);
						}
						// Preselects the first row after a non-empty result.
						changesetListView.SetValue(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, 0);
					}
					else
					{
						searchView.SetInitialPage(FilesystemUIResources.NoChangeSets);
					}
				}
			}
			finally
			{
				searchView.Cursor = null;
			}
		}

		private void RefreshCollection(ChangeSetOperationEventArgs changeSets)
		{
			// Unlike the initial search, a refresh reports progress on the status bar instead of
			// in a dialog.
			OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]> runner = new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>(new VsStatusbarProgressViewer(searchView, FilesystemUIResources.UpdatingSameOccurrences));
			runner.Run(RunUpdate, changeSets, UpdateComplete);
		}

		private ChangeSetSyncDTO[] RunUpdate(ChangeSetOperationEventArgs argument, IProgressMonitor monitor)
		{
			// The fetch is given a sub-monitor covering 80 units of the runner's monitor.
			return ChangeSetSearchData.GetChangeSets(argument.RepositoryURL, argument.ChangeSetIdList, argument.ContextType, argument.ContextItemId, new SubProgressMonitor(monitor, 80));
		}

		private void UpdateComplete(ChangeSetOperationEventArgs argument, ChangeSetSyncDTO[] result, bool isCanceled, Exception error)
		{
			// The caption is restored whatever the outcome, including cancel and error.
			searchView.SetLabelContent(FilesystemUIResources.SearchChangeSetsCaption);

			if (isCanceled)
				return;
			if (error != null)
			{
				ExceptionHandler.Handle(FilesystemUIResources.ChangeSets, FilesystemUIResources.ProblemComputingChangeSets, error);
				return;
			}

			if (result != null && result.Length > 0)
			{
				ObservableCollection<ChangesetViewObject> listObserveres = changesetListView.DataContext as ObservableCollection<ChangesetViewObject>;
				if (listObserveres != null && changesetListView.CheckAccess())
				{
					// The index is keyed by ChangeSetID, so if two rows share ID "A", only the
					// later row receives the refreshed DTO.
					Hashtable hashTable = new Hashtable();
					foreach (ChangesetViewObject obj in listObserveres)
					{
						hashTable[obj.ChangeSetID] = obj;
					}
					foreach (ChangeSetSyncDTO elem in result)
					{
						// DTOs whose ID is not in the current list are ignored.
						if (hashTable.ContainsKey(elem.ChangeSetItemId))
							UpdateViewObject(elem, hashTable[elem.ChangeSetItemId] as ChangesetViewObject);
					}
				}
			}
		}

		///<summary>
		/// Contributes the menu items for the selected rows when the context menu opens
		///</summary>
		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			FrameworkElement src = sender as FrameworkElement;
			if (src == null) return;
			ContextMenu menu = src.ContextMenu;
			Selection selectedWrapper;
			Selection csWrapper;
			GetWrappers(out selectedWrapper, out csWrapper);
			ContributedMenuItem[] csMenuItems = ContextMenuHelper.GetContextMenuItemContributions(csWrapper);
			ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, csMenuItems, menu);
		}

		private void OnDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (!(sender is FrameworkElement))
				return;
			DependencyObject dep = e.OriginalSource as DependencyObject;
			// Walks up the visual tree from the clicked element; a click with no ListViewItem
			// ancestor, such as on a header or empty space, raises nothing.
			while (dep != null && !(dep is ListViewItem))
			{
				dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
			}
			if (dep == null)
				return;
			RaiseEvent(sender);
		}

		private bool GetChangetDragObjects(IList selectedItems, out List<RTCDragObject> dragObjects)
		{
			dragObjects = new List<RTCDragObject>();
			foreach (ChangesetViewObject elemObj in selectedItems.OfType<ChangesetViewObject>())
			{
				if (elemObj != null)
				{
					ChangesetViewObject tempObject = elemObj;
					dragObjects.Add(new ChangeSetDragObject(tempObject.ChangeSetID, tempObject.RepositoryURL, tempObject.Comment));
				}
			}
			// False when no selected item is a ChangesetViewObject, so there is nothing to drag.
			return dragObjects.Count > 0;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is FrameworkElement))
				return;
			// Only the Return key opens the selection, matching double-click.
			if (e.Key != Key.Return)
				return;
			RaiseEvent(sender);
		}

		private void RaiseEvent(object sender)
		{
			if (changesetListView.SelectedItems.Count <= 0)
				return;
			List<ISearchResultObject> list = new List<ISearchResultObject>();
			foreach (object obj in changesetListView.SelectedItems)
			{
				if (obj is ISearchResultObject)
					list.Add(obj as ISearchResultObject);
			}
			if (list.Count > 0)
			{
				// The first selected result's repository URL is sent for the whole list, even when
				// the selection spans repositories.
				SearchResultsEventMediator.DefaultInstance.RaiseDoubleClickedEvent(sender, list[0].RepositoryURL, list);
			}
		}

		private void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs refreshedChangeSets)
		{
			if (changesetListView.DataContext != null)
			{
				// Only IDs already shown are refetched, so refreshes for change sets outside this
				// result list cost no server call.
				List<String> refreshListIdList = GetChangeSetsToRefresh(refreshedChangeSets);
				if (refreshListIdList.Count > 0)
				{
					RefreshCollection(new ChangeSetOperationEventArgs(refreshedChangeSets.RepositoryURL, refreshListIdList));
				}
			}
		}

		private List<String> GetChangeSetsToRefresh(ChangeSetOperationEventArgs refreshedChangeSets)
		{
			List<String> refreshList = new List<String>();

			//go through the search list and find which ones to refresh
			ObservableCollection<ChangesetViewObject> list = changesetListView.DataContext as ObservableCollection<ChangesetViewObject>;
			if (list != null && list.Count > 0)
			{
				Hashtable hashTable = new Hashtable();
				//Populate hashtable
				//last one found is kept, earlier ones are overwritten
				foreach (ChangesetViewObject elem in list)
				{
					hashTable[elem.ChangeSetID] = elem;
				}
				//look in new list and find those objects in hashtable, mark them as to be refreshed
				foreach (String changesetId in refreshedChangeSets.ChangeSetIdList)
				{
					if (hashTable.ContainsKey(changesetId))
					{
						ChangesetViewObject viewObj = hashTable[changesetId] as ChangesetViewObject;
						// Both the ID and the repository URL must match; a change set with the
						// same ID from another repository is not refreshed. Because of the
						// overwrite above, the URL check uses the last row with that ID.
						if (viewObj != null && viewObj.RepositoryURL.Equals(refreshedChangeSets.RepositoryURL))
						{
							refreshList.Add(changesetId);
						}
					}
				}
			}
			return refreshList;
		}

		private static void UpdateViewObject(ChangeSetSyncDTO elem, ChangesetViewObject viewObject)
		{
			if (elem != null && viewObject != null)
			{
				// Fields are updated in place on the existing row object instead of replacing it
				// in the collection, so selection is kept.
				viewObject.DTO = elem;
				viewObject.Comment = ChangeSetSearchData.GetChangeSetComment(elem);
				viewObject.SetIcon(ChangeSetSearchData.GetIconType(elem));
				viewObject.PlannedForName = ChangeSetSearchData.GetPlannedForName(elem);
				viewObject.PlannedForNameImage = ChangeSetSearchData.GetPlannedForNameImage(elem);
				viewObject.PlannedForNameImageToolTip = ChangeSetSearchData.GetPlannedForNameImageTooltip(elem);
			}
		}

		/// <summary>
		/// Populate and get the wrappers for the selected item
		/// </summary>
		/// <param name="selectedWrapper"></param>
		/// <param name="csWrapper"></param>
		private void GetWrappers(out Selection selectedWrapper, out Selection csWrapper)
		{
			// Both outputs stay null when nothing is selected; OnContextMenuOpening passes them to
			// the menu helpers unchanged.
			selectedWrapper = null;
			csWrapper = null;
			if (changesetListView.SelectedItems.Count <= 0)
				return;
			List<ChangeSetWrapper> csList = new List<ChangeSetWrapper>(changesetListView.SelectedItems.Count);
			List<ChangesetViewObject> objList = new List<ChangesetViewObject>(changesetListView.SelectedItems.Count);
			foreach (object obj in changesetListView.SelectedItems)
			{
				var curObj = obj as ChangesetViewObject;
				if (curObj != null)
				{
					objList.Add(curObj);
					// A row without a ChangeSetSyncDTO goes into objList but not csList, so the
					// two selections can differ in length.
					ChangeSetSyncDTO dto = curObj.DTO as ChangeSetSyncDTO;
					if (dto != null)
					{
						List<WorkItemDataInChangeset> wiDataList = new List<WorkItemDataInChangeset>();
						// Each linked work item's label, number and item ID are copied so the
						// wrapper carries them without a further lookup.
						if (dto.WorkItems != null && dto.WorkItems.Length > 0)
						{
							foreach (WorkItemSyncDTO wiDto in dto.WorkItems)
							{
								WorkItemDataInChangeset wiData = new WorkItemDataInChangeset();
								wiData.Summary = wiDto.Label;
								wiData.Id = wiDto.Id;
								wiData.WorkItemItemId = wiDto.WorkItemItemId;
								wiDataList.Add(wiData);
							}
						}
						// Every wrapper is created in the WORKSPACE context using the row's
						// workspace ID.
						csList.Add(new ChangeSetWrapper(curObj.RepositoryURL, curObj.WorkspaceItemId, dto.ComponentItemId, dto.ComponentName,
								dto.ChangeSetItemId, dto.ChangeSetComment, dto.AuthorContributorItemId, dto.AuthorContributorName,
								dto.LastChangeFormattedDate, null, WrapperContext.WORKSPACE, wiDataList));
					}
				}
			}
			// selectedWrapper holds the raw rows, which receive the menu items, while csWrapper
			// holds the change-set wrappers used to look up contributions.
			selectedWrapper = Selection.Create(this, objList);
			csWrapper = Selection.Create(this, csList);
		}
	}
}
