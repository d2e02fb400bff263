using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rich.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.scm.ui.historyview.view
{
	/// <summary>
	/// Interaction logic for HistoryViewListViewPage.xaml
	/// </summary>
	public partial class HistoryViewListViewPage : UserControl
	{
		private readonly HistoryView historyView;
		public string currentUser;
		private OperationRunner<IHistoryInput, object> runner;
		private OperationRunner<String, ChangeSetHistoryResult> computeChangeSetHistoryRunner;

		public bool IsChangeSetHistoryShown { get; set; }
		private String ITEM_NOT_FOUND = "com.ibm.team.repository.common.ItemNotFoundException";

		public HistoryViewListViewPage(HistoryView historyView)
		{
			this.historyView = historyView;
			InitializeComponent();

			ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());

			CheckVersionIdPreference();

			SetCommandBindings();
			// Registered with handledEventsToo so column-resize drags still arrive after the
			// header has marked them handled; the merges column content depends on its width, so
			// its rows are re-rendered as the column is dragged.
			historyListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
			changeSetHistoryView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
			ScmEventMediator.DefaultInstance.VersionIdPreferencesChanged += OnVersionIdPreferencesChanged;
			ScmEventMediator.DefaultInstance.BaselineUpdated += OnBaselineUpdated;

			// The manager is not kept in a field; it stays alive through the handlers it attaches
			// to the list view.
			new DragableListViewManager(historyListView, GetDragObjects);
		}

		private bool GetDragObjects(IList selectedItems, out List<RTCDragObject> dragObjects)
		{
			dragObjects = new List<RTCDragObject>();

			// OfType drops anything that is not a HistoryViewItem, so the null test below never
			// fails; only baselines and change sets become drag objects, other wrappers are
			// skipped.
			foreach (HistoryViewItem item in selectedItems.OfType<HistoryViewItem>())
			{
				if (item != null)
				{
					Wrapper wrapper = item.Wrapper;

					if (wrapper is BaselineWrapper)
					{
						BaselineWrapper baseline = wrapper as BaselineWrapper;

						// A baseline without an id is dragged with id 0.
						dragObjects.Add(new BaselineDragObject(baseline.BaselineItemId, baseline.RepositoryURL, baseline.Name, baseline.BaselineId ?? 0, baseline));
					}
					else if (wrapper is ChangeSetWrapper)
					{
						ChangeSetWrapper change = wrapper as ChangeSetWrapper;
						
						dragObjects.Add(new ChangeSetDragObject(change.ChangeSetId, change.RepositoryURL, change.ChangeSetComment));
					}
				}
			}

			// Returning false tells the drag manager there is nothing to drag, so no drag starts
			// for a selection with no baseline or change set.
			return (dragObjects.Count > 0);
		}

		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// The thumb's templated parent is only a GridViewColumnHeader for column resize grips;
			// any other thumb gives null and is ignored.
			var header = (e.OriginalSource as Thumb).TemplatedParent as GridViewColumnHeader;
			if (header != null)
			{
				if (header.Column == this.mergesColumn)
				{
					// Refresh regenerates every row so the merges cells are drawn for the new
					// width; other columns are left alone to avoid the cost.
					historyListView.Items.Refresh();
				}
				if (header.Column == this.checkinMergesColumn)
				{
					changeSetHistoryView.Items.Refresh();
				}
			}
		}

		private void historyListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// this check is needed to make sure the double click was on an item and not somewhere else
			if (EventUtil.getSourceListViewItem<ListViewItem>(e) == null)
			{
				return;
			}

			OpenSelectedItem();
		}

		private void historyListView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				OpenSelectedItem();
			}
		}

		private void OnItemSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (IsChangeSetHistoryShown)
			{
				UpdateChangeSetView();
			}
		}

		/// <summary>
		/// Two null inputs count as the same; a null current input against a non-null one does not,
		/// while the reverse is left to IsEqual.
		/// </summary>
		public bool IsSameInput(IHistoryInput input)
		{
			IHistoryInput currentInput = historyView.GetCurrentInput();
			if (currentInput == null && input == null)
			{
				// both null
				return true;
			}
			else if (currentInput != null)
			{
				return currentInput.IsEqual(input);
			}

			return false;
		}

		private void OpenSelectedItem()
		{
			// Only do something if we're only showing the file's change set history
			
			if (!historyView.CanShowChangeSetHistory())
			{
				return;
			}

			ChangeSetWrapper changeSetWrapper = historyView.GetSingleSelectedItem() as ChangeSetWrapper;
	
			// Whether or not we do a compare other than for the file in change set history is determined by whether there's a compare command handler

			ChangeSetsFromFile changeSetInput = historyView.GetCurrentInput() as ChangeSetsFromFile;
			// Only a single change set selected in the history of a file (not a folder) opens a
			// compare; every other selection does nothing.
			if (changeSetInput != null && !changeSetInput.IsFolder && changeSetWrapper != null)
			{
				FileItemWrapper itemWrapper = (FileItemWrapper)changeSetInput.Wrapper;
				CommandHandler compareCommandHandler = ChangeSetsFromFile.GetCompareCommandHandler(historyView, itemWrapper, changeSetWrapper);
	
				CommandBinding compareCommandBinding = compareCommandHandler.Binding;

				// The compare binding is attached only for the duration of the call so the command
				// can be routed through the history view, and it is removed even when the compare
				// throws, so bindings never pile up across double clicks.
				historyView.CommandBindings.Add(compareCommandBinding);
				try
				{
					compareCommandBinding.Command.Execute(null);
				}
				finally
				{
					historyView.CommandBindings.Remove(compareCommandBinding);
				}
			}
		}

		private void SetCommandBindings()
		{
		}

		/// <summary>
		/// The lists get fresh empty collections before the load starts so the previous input's
		/// rows never show next to the new results; the version column is rechecked because whether
		/// it shows depends on the new input being a file.
		/// </summary>
		public void LoadResults(IHistoryInput input, bool showEmbeddedProgress)
		{
			historyView.Cursor = Cursors.Wait;
			historyView.SetActiveViewPage("com.ibm.team.scm.ui.historyview.inprogress");
			historyView.ClearRefreshTimeStamp();
			historyView.SetLabelContent(string.Empty);
			historyListView.DataContext = new ObservableCollection<HistoryViewItem>();
			changeSetHistoryView.DataContext = new ObservableCollection<IntermediateChangeSetStateViewItem>();
			CheckVersionIdPreference();
			RunLoadHistoryOperation(input, showEmbeddedProgress);
		}

		#region OperationRunner methods to get version list for the pending change sets view
		private void RunLoadHistoryOperation(IHistoryInput input, bool showEmbeddedProgress)
		{
			IProgressViewer progressViewer;
			if (!showEmbeddedProgress)
			{
				progressViewer = new ProgressMonitorDialog(historyView, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title);
			}
			else
			{
				progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this.Dispatcher, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title);
			}
			
			// Only one history load runs at a time: a new request cancels the one still running,
			// so a slow earlier input cannot overwrite a newer one.
			if(runner != null)
			{
				runner.Cancel();
			}
			
			// Progress goes to the chosen viewer, the history view's own viewer and the status
			// line at once.
			runner = new OperationRunner<IHistoryInput, object>(progressViewer);
			runner.AddProgressViewer(historyView.GetProgressViewer());
			runner.AddProgressViewer(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(historyView.Dispatcher, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title));
			runner.Run(WorkerRun, input, WorkerCompleted);
		}

		/// <summary>
		/// Runs off the UI thread; the input fills its own entries and the result carries nothing,
		/// so WorkerCompleted reads the data from the input.
		/// </summary>
		private object WorkerRun(IHistoryInput arg, IProgressMonitor monitor)
		{
			// The actual worker run
			arg.ComputeHistoryEntries(monitor);
			return null;
		}

		/// <summary>
		/// Back on the UI thread: the input's entries go into the list, the list page is shown
		/// with the count, the refresh time and the back list are updated, and listeners hear
		/// that the entries are in. A cancelled or failed load goes back to the initial page.
		/// </summary>
		private void WorkerCompleted(IHistoryInput input, object result, bool isCanceled, Exception error)
		{
			historyView.Cursor = null;
			if (isCanceled)
			{
				historyView.SetActiveViewPage(HistoryViewPageRegistry.INITIAL_PAGE);
				return;
			}
			if (error != null)
			{
				historyView.SetActiveViewPage(HistoryViewPageRegistry.INITIAL_PAGE);
				ExceptionHandler.HandleException(historyView, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title, error.Message, error);
				return;
			}
			historyListView.DataContext = input.HistoryEntries ?? new ObservableCollection<HistoryViewItem>();
			CheckVersionIdPreference();
			historyView.SetActiveViewPage(HistoryViewPageRegistry.LIST_VIEW_PAGE);
			historyView.SetLabelContent(input.HistoryEntries != null ? input.HistoryEntries.Count : 0, input.Description);
			historyView.UpdateRefreshTimeStamp(DateTime.Now);
			historyView.UpdateToolbarBackList();
			historyView.RaiseEntriesPopulated();
		}

		/// <summary>
		/// Version id columns only ever appear for a file's history; folder or non-file inputs hide
		/// them whatever the preferences say. Missing options also mean hidden.
		/// </summary>
		private void CheckVersionIdPreference(out bool showVersionIdInHistory, out bool showVersionIdInIntermediateHistory)
		{
			IVersionIdentifierOptions defaultOptions = ScmClient.DefaultInstance.VersionIdentifierOptions;

			showVersionIdInHistory = IsFileHistory() && defaultOptions != null && defaultOptions.ShowVersionInHistory;
			showVersionIdInIntermediateHistory = IsFileHistory() && defaultOptions != null && defaultOptions.ShowVersionInIntermediateHistory;

			ShowColumn(historyGridView, HistoryVersionIdColumn, showVersionIdInHistory); // new history view
			ShowColumn(changeSetHistoryGridView, ChangeSetHistoryVersionId, showVersionIdInIntermediateHistory); // new change set history view
		}

		private void CheckVersionIdPreference()
		{
			bool showVersionIdInHistory;
			bool showVersionIdInIntermediateHistory;
 
			CheckVersionIdPreference(out showVersionIdInHistory, out showVersionIdInIntermediateHistory);
		}

		private bool IsFileHistory()
		{
			if (historyView != null)
			{
				// get the original history input
				IHistoryInput input = historyView.GetCurrentInput();

				if (input != null && input is ChangeSetsFromFile && !((ChangeSetsFromFile)input).IsFolder)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Columns are added or removed rather than collapsed; a column shown again is appended at
		/// the end of the grid.
		/// </summary>
		private void ShowColumn(GridView gridView, GridViewColumn column, bool show)
		{
			if (show && !gridView.Columns.Contains(column))
			{
				gridView.Columns.Add(column);
			}
			else if (!show && gridView.Columns.Contains(column))
			{
				gridView.Columns.Remove(column);
			}
		}

		/// <summary>
		/// Returns null for no selection and for more than one selected row.
		/// </summary>
		public Wrapper GetSingleSelectedItem()
		{
			if (historyListView.SelectedItems.Count != 1)
			{
				return null;
			}

			return ((HistoryViewItem)historyListView.SelectedItems[0]).Wrapper;
		}

		public void BringFirstSelectionIntoView()
		{
			Object selectedItem = historyListView.SelectedItem;
			if (selectedItem != null)
			{
				historyListView.ScrollIntoView(selectedItem);
			}
		}

		public void ClearAllSelection()
		{
			historyListView.UnselectAll();
		}

		public List<Wrapper> GetSelectedItems()
		{
			IList selectedItems = historyListView.SelectedItems;
			List<Wrapper> wrappers = new List<Wrapper>(selectedItems.Count);
			foreach (HistoryViewItem item in selectedItems)
			{
				wrappers.Add(item.Wrapper);
			}

			return wrappers;
		}

		public List<HistoryViewItem> GetAllItems()
		{
			ItemCollection allItems = historyListView.Items;
			List<HistoryViewItem> items = new List<HistoryViewItem>(allItems.Count);
			foreach (HistoryViewItem item in allItems)
			{
				items.Add(item);
			}

			return items;
		}

		/// <summary>
		/// Items not in the bound collection are ignored; nothing happens if the list is not bound
		/// to an ObservableCollection.
		/// </summary>
		public void DiscardItems(List<HistoryViewItem> items)
		{
			ObservableCollection<HistoryViewItem> boundItems = historyListView.DataContext as ObservableCollection<HistoryViewItem>;
			if (boundItems != null)
			{
				foreach (HistoryViewItem item in items)
				{
					if (boundItems.Contains(item))
					{
						boundItems.Remove(item);
					}
				}
			}
		}

		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			FrameworkElement element = sender as FrameworkElement;
			if (element == null)
			{
				return;
			}

			ContextMenu contextMenu = element.ContextMenu;

			ContributedMenuItem[] contextMenuContributions = null;

			List<Wrapper> wrappers = GetSelectedItems();
			Selection selection = Selection.Create(historyView, wrappers);

			IHistoryInput input = historyView.GetCurrentInput();
			if(input != null)
			{
				contextMenuContributions = input.GetContextMenuItems(historyView, selection);
			}
			ContextMenuHelper.ContributeItemsToContextMenu(selection, contextMenuContributions, contextMenu);
			if (contextMenu.HasItems)
			{
				contextMenu.IsEnabled = true;
				contextMenu.IsOpen = true;
			}
			// Marked handled in every case so the default menu never opens on its own; the menu is
			// opened here only when contributions gave it items.
			e.Handled = true;
		}

		/// <summary>
		/// Passing null leaves the current selection untouched.
		/// </summary>
		public void SelectSingleRow(HistoryViewItem toSelect)
		{
			if (toSelect != null)
			{
				List<HistoryViewItem> allItems = GetAllItems();

				foreach (HistoryViewItem item in allItems)
				{
					if (item.IsSelected)
					{
						item.IsSelected = false;
					}
				}

				toSelect.IsSelected = true;
			}
		}

		#endregion

		#region Methods handling the Changeset Detail

		/// <summary>
		/// Invoked when the "Show Intermediate Change Sets" and "Hide Intermediate Change Sets" commands run
		/// </summary>
		/// <param name="show">True to show intermediate changesets, false to hide</param>
		public void ShowChangeSetHistory(bool show)
		{
			// The row span is changed so the history list shares its space with the change set
			// view only while that view is shown; with span 2 the history list covers it.
			if (show)
			{
				UpdateChangeSetView();
				IsChangeSetHistoryShown = true;
				Grid.SetRowSpan(historyListView, 1);
			}
			else
			{
				Grid.SetRowSpan(historyListView, 2);
				IsChangeSetHistoryShown = false;
			}
		}

		public void RefreshChangeSetHistoryView()
		{
			UpdateChangeSetView();
		}

		private void UpdateChangeSetView()
		{
			// A single baseline leaves the intermediate view as it was; only no selection or a
			// multiple selection clears it.
			Wrapper selectedItem = GetSingleSelectedItem();
			if (selectedItem != null)
			{
				if (selectedItem is ChangeSetWrapper)
				{
					LoadChangeSetHistory(((ChangeSetWrapper)selectedItem).ChangeSetId);
				}
			}
			else
			{
				ClearChangeSetHistoryView();
			}
		}

		private void ClearChangeSetHistoryView()
		{
			ObservableCollection<IntermediateChangeSetStateViewItem> intermediateChangeSetStateViewItems = changeSetHistoryView.DataContext as ObservableCollection<IntermediateChangeSetStateViewItem>;
			if (intermediateChangeSetStateViewItems != null)
			{
				intermediateChangeSetStateViewItems.Clear();
			}
		}

		private void changeSetListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		}

		private void changeSetListView_KeyDown(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Load the change set history for the specified change set
		/// </summary>
		/// <param name="changeSetId"></param>
		private void LoadChangeSetHistory(string changeSetId)
		{
			IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this.Dispatcher, ScmUIHistoryViewResources.ChangeSetHistoryProgressMessage);
			// As with the history load, a new request cancels the running one so a stale change
			// set cannot fill the view.
			if (computeChangeSetHistoryRunner != null)
			{
				computeChangeSetHistoryRunner.Cancel();
			}

			computeChangeSetHistoryRunner = new OperationRunner<string, ChangeSetHistoryResult>(progressViewer);
			computeChangeSetHistoryRunner.Run((changeSet, monitor) => {
					// The lambda reads changeSetId from the enclosing call rather than its
					// changeSet argument; both carry the same value here.
					ScmIntermediateHistory history = historyView.ChangeSetHistoryProvider.ComputeChangesetHistory(changeSetId, monitor);
					ContentStatusDTO[] contentStatus = historyView.ChangeSetHistoryProvider.GetContentStatus(history, monitor);
					return new ChangeSetHistoryResult(history, contentStatus);
				},
			                             changeSetId, ComputeChangeSetHistoryCompleted);
		}

		/// <summary>
		/// Fills the change set history panel with the computed states; a cancelled or failed
		/// computation leaves it empty.
		/// </summary>
		private void ComputeChangeSetHistoryCompleted(string changeSetId, ChangeSetHistoryResult result, bool isCanceled, Exception error)
		{
			ClearChangeSetHistoryView();
			if (isCanceled)
			{
				return;
			}
			if (error != null)
			{
				ExceptionHandler.HandleException(historyView, ScmUIHistoryViewResources.ChangeSetHistoryProgressMessage, error.Message, error);
				return;
			}
			if (result == null || result.IntermediateHistory == null)
			{
				return;
			}
			ObservableCollection<IntermediateChangeSetStateViewItem> items = changeSetHistoryView.DataContext as ObservableCollection<IntermediateChangeSetStateViewItem>;
			if (items == null)
			{
				items = new ObservableCollection<IntermediateChangeSetStateViewItem>();
				changeSetHistoryView.DataContext = items;
			}
			foreach (IntermediateChangeSetStateViewItem item in historyView.ChangeSetHistoryProvider.GetIntermediateChangeSetEntries(result.IntermediateHistory, result.ContentStatus))
			{
				items.Add(item);
			}
		}

		private void OnChangeSetHistoryContextMenu(object sender, ContextMenuEventArgs e)
		{
			FrameworkElement element = sender as FrameworkElement;
			// Null entries are kept for selected objects that are not intermediate state items, so
			// the selection count matches the list's.
			if (element == null || changeSetHistoryView.SelectedItems == null)
			{
				return;
			}

			ContextMenu contextMenu = element.ContextMenu;
			
			List<IntermediateChangeSetStateViewItem> intermediateChangeSetStateViewItems = new List<IntermediateChangeSetStateViewItem>(changeSetHistoryView.SelectedItems.Count);
			foreach (object item in changeSetHistoryView.SelectedItems)
			{
				intermediateChangeSetStateViewItems.Add(item as IntermediateChangeSetStateViewItem);
			}
			
			Selection selection = Selection.Create(changeSetHistoryView, intermediateChangeSetStateViewItems);
			
			if (historyView.ChangeSetHistoryProvider != null)
			{
				ContributedMenuItem[] contributedMenuItems = historyView.ChangeSetHistoryProvider.GetContextMenuItems(historyView, selection);
				ContextMenuHelper.ContributeItemsToContextMenu(selection, contributedMenuItems, contextMenu);
			}
			if (contextMenu.HasItems)
			{
				contextMenu.IsEnabled = true;
				contextMenu.IsOpen = true;
			}
			e.Handled = true;
		}
		#endregion

		private void OnVersionIdPreferencesChanged(object sender, EventArgs args)
		{
			bool showVersionIdInHistory, showVersionIdInIntermediateHistory;
			CheckVersionIdPreference(out showVersionIdInHistory, out showVersionIdInIntermediateHistory);

			// Reloading is the only way to get the history view to refresh the file names.
			if (showVersionIdInHistory && historyView != null && historyView.GetCurrentInput() != null)
			{
				historyView.ShowHistory(historyView.GetCurrentInput());
			}
			if (showVersionIdInIntermediateHistory && historyView != null)
			{
				historyView.RefreshChangeSetHistory();
			}
		}
		
		private void OnBaselineUpdated(object sender, BaselineUpdateArgs e)
		{
			// Only baseline result lists hold baseline rows that can be renamed; other inputs are
			// ignored.
			if (historyView.GetCurrentInput() is BaselineResultInput)
			{
				// find the baseline in the history entries
				foreach (HistoryViewItem item in historyView.GetAllItems())
				{
					Wrapper wrapper = item.Wrapper;
					if (wrapper is BaselineWrapper)
					{
						BaselineWrapper baseline = wrapper as BaselineWrapper;
						if (e.BaselineDTO.ItemId.Equals(baseline.BaselineItemId))
						{
							// Name and description are updated independently; a null value means
							// that field did not change.
							if (e.NewName != null)
							{
								item.Comment = BaselineResultInput.GetComment(baseline.BaselineId, e.NewName);
							}
							if (e.NewDescription != null)
							{
								item.Description = LabelUtil.RemoveControlCharacters(e.NewDescription);
							}
						}
					}
				}
			}
		}

		// Workaround for Bug 236881: [PATCH] Click-through on paragraph not recognized
		//
		// When deactivating (performing a diff or checkin or whatever) right after clicking on a
		// non-focused history item, the focus is not correctly transferred to the history list.
		// This doesn't affect clicking the mouse on the history after the deactivation because we
		// receive an appropriate mouse down event. It does mean, however, that pressing Page Up and
		// Page Down will scroll the history / change set views instead of the broken-out view (Bug
		// 236856) and selected history entry in the broken-out view is incorrect (an earlier item
		// looks as if it is selected) until you select an entry with the mouse or Page Up / Page
		// Down.
		//
		// Force the history list view to have focus when somewhere in the history view parent grid
		// is clicked to work around the lack of focus.
		private void FocusListView(object sender, MouseEventArgs e)
		{
			// Every element in the history view is a child of the parent grid, however there are
			// some cases where the listview is not yet constructed, parentGrid is essentially the
			// only element guaranteed to be not null.
			if (historyListView == null)
			{
				return;
			}
			try
			{
				// SelectedIndex is -1 when nothing is selected, in which case the list view itself
				// gets focus below.
				int focusedIndex = historyListView.SelectedIndex;

				// There may be no items selected (i.e. focusedIndex == -1) and most of the time no
				// items are selected as the mouse clicks down, so defer to
				// historyListView.Focus() (equivalent to (thisInstance as IInputElement).Focus() in
				// the else clause below).
				if (focusedIndex >= 0)
				{
					// The container may not exist yet when the row is virtualized or not
					// generated; a null container falls back to focusing the list.
					ListBoxItem focusedElement = historyListView.ItemContainerGenerator.ContainerFromIndex(focusedIndex) as ListBoxItem;
					if (focusedElement != null)
					{
						focusedElement.Focus();
						return;
					}
				}
			}
			catch (Exception exception)
			{
				// A failure while finding the row is only traced, since focus still falls back to
				// the list view.
				RTCTrace.Msg(TraceLevel.Warning, exception.Message);
			}

			// If we somehow map something into a way that we can't then we defer to this method to
			// do the best it can.
			historyListView.Focus();
		}

		private class ChangeSetHistoryResult
		{
			public ScmIntermediateHistory IntermediateHistory { get; private set; }

			public ContentStatusDTO[] ContentStatus { get; private set; }

			public ChangeSetHistoryResult(ScmIntermediateHistory intermediateHistory, ContentStatusDTO[] contentStatusDtos)
			{
				IntermediateHistory = intermediateHistory;
				ContentStatus = contentStatusDtos;
			}
		}
	}
}
