#pragma warning disable 0618

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.view
{
	/// <summary>
	/// Interaction logic for HistoryView.xaml
	/// </summary>
	public partial class HistoryView : UserControl
	{
		private readonly HistoryViewToolBarPage toolBarPage;
		private readonly HistoryViewInitialPage initialPage;
		private readonly HistoryViewInProgressPage inProgressPage;
		private readonly HistoryViewListViewPage listViewPage;
		private readonly HistoryViewOperationsPage operationsPage;
		private UserControl activeViewPage;
		private string activeViewPageId = null;
		private IHistoryInput currentInput = null;
		public ChangeSetHistoryProvider ChangeSetHistoryProvider { get; private set; }

		/// <summary>
		/// Event to capture page change event.
		/// </summary>
		public event System.EventHandler ActivePageChanged;

		/// <summary>
		/// Event when the timeline view has finished populating the entries (used for testing).
		/// </summary>
		public event System.EventHandler EntriesPopulated;

		/// <summary>
		/// Determines if the timeline view's input can be pinned.  In some replication scenarios (aka, dev tools) the
		/// underlying input may replica different instances of input, so the pinning functionality is turned off via
		/// preferences (allowPinning).
		/// </summary>
		public bool AllowPinning {get; private set;}

		/// <summary>
		/// This runs the parameterless constructor first, so operationsPage exists before the
		/// package is assigned.
		/// </summary>
		public HistoryView(IHistoryViewPackage historyViewPackage) : this()
		{
			operationsPage.EXPLORER_HISTORY_VIEW_PACKAGE = historyViewPackage;
		}

		public IntPtr _winHandler = IntPtr.Zero;

		public HistoryView()
		{
			InitializeComponent();
#pragma warning disable
			this.ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
#pragma warning restore
			// This is read once per view. It must be set before the toolbar page is created below,
			// because its pin visibility binding reads it.
			this.AllowPinning = FilesystemClientEnvironment.CurrentScmPreferences.AllowPinningOfHistoryView();

			this.toolBarPage = new HistoryViewToolBarPage(this);
			this.initialPage = new HistoryViewInitialPage(this);
			this.listViewPage = new HistoryViewListViewPage(this);
			this.inProgressPage = new HistoryViewInProgressPage(this);
			this.operationsPage = new HistoryViewOperationsPage(this);

			// Bindings go on historyViewGrid so commands from the toolbar buttons, which target
			// their page inside this grid, bubble up to these handlers.
			AddBindings();

			this.historyViewGrid.Children.Add(this.toolBarPage);
			// Row 0 holds the title label, row 1 the toolbar and row 2 the active page.
			Grid.SetRow(this.toolBarPage, 1);

			//0.670.406 NOTE: WPA does not currently provide an API to call CommandManager.InvalidateRequerySuggested()
			//in its callback method Refresh() because it is out of scope.  So we do it in our own.
			SetActiveViewPage("com.ibm.team.scm.ui.historyview.initial");
			// toolBarPage must already exist here, since the timestamp is written into its text
			// block.
			ClearRefreshTimeStamp();

			// This is subscribed after the first SetActiveViewPage call, so that initial switch
			// triggers no requery. Every later page switch makes WPF re-evaluate CanExecute for
			// the toolbar commands.
			ActivePageChanged += new EventHandler((sender, args) => {CommandManager.InvalidateRequerySuggested();});
			// No reference to the handler is kept here.
			new ChangeSetRefreshHandler(this);
		}

		public IProgressViewer GetProgressViewer()
		{
			// Each call returns a new adapter, all over the same progress page.
			return new HistoryViewInProgressPage.ProgressViewerAdapter(this.inProgressPage);
		}

		/// <summary>
		/// Add HistoryView's command bindings
		/// </summary>
		private void AddBindings()
		{
			this.historyViewGrid.CommandBindings.Add(new RefreshViewHandler(this).Binding);
			this.historyViewGrid.CommandBindings.Add(new BackInHistoryHandler(this).Binding);
			this.historyViewGrid.CommandBindings.Add(new InCurrentFlowTargetHandler(this, true).Binding);
			this.historyViewGrid.CommandBindings.Add(new InCurrentFlowTargetHandler(this, false).Binding);
			this.historyViewGrid.CommandBindings.Add(new InputInComponentHandler(this).Binding);
			this.historyViewGrid.CommandBindings.Add(new AllInRepositoryHandler(this).Binding);
			this.historyViewGrid.CommandBindings.Add(new HistoryGraphHandler((this)).Binding);
		}

		public HistoryViewToolBarPage GetToolBarPage()
		{
			return this.toolBarPage;
		}
		public UserControl GetActiveViewPage()
		{
			return this.activeViewPage;
		}

		/// <summary>
		/// Return the active page ID.
		/// </summary>
		/// <returns></returns>
		public String GetActiveViewPageId()
		{
			return this.activeViewPageId;
		}

		public bool IsResultListActive()
		{
			return this.activeViewPage == this.listViewPage;
		}

		public void SetActiveViewPage(String pageId)
		{
			// Only one page sits in row 2 at a time; the previous one is removed before the new
			// one is added.
			if (this.activeViewPage != null)
				this.historyViewGrid.Children.Remove(this.activeViewPage);
			switch (pageId)
			{
				case "com.ibm.team.scm.ui.historyview.list" :
					this.activeViewPage = this.listViewPage;
					break;
				case "com.ibm.team.scm.ui.historyview.inprogress" :
					this.activeViewPage = this.inProgressPage;
					break;
				case "com.ibm.team.scm.ui.historyview.operations" :
					this.activeViewPage = this.operationsPage;
					break;
				// Any unrecognised id shows the initial page, but activeViewPageId still records
				// the id exactly as passed.
				default:
					this.activeViewPage = this.initialPage;
					break;
			}
			activeViewPageId = pageId;

			this.historyViewGrid.Children.Add(this.activeViewPage);
			Grid.SetRow(this.activeViewPage, 2);//toolBar takes the first row

			// Focusable is forced on so that Focus can succeed when the page is shown.
			activeViewPage.Focusable = true;
			activeViewPage.Focus ();

			if (ActivePageChanged != null)
				ActivePageChanged(this, new System.EventArgs());
		}

		public IHistoryInput GetCurrentInput()
		{
			return this.currentInput;
		}

		/// <summary>
		/// Display the history from the given input
		/// </summary>
		/// <param name="newInput"></param>
		public void ShowHistory(IHistoryInput newInput)
		{
			ShowHistory(newInput, false);
		}

		/// <summary>
		/// Display the history from the given input.
		/// </summary>
		/// <param name="newInput"></param>
		/// <param name="showEmbeddedProgress"></param>
		public void ShowHistory(IHistoryInput newInput, bool showEmbeddedProgress)
		{
			// currentInput is set before the branches so that CanShowChangeSetHistory below tests
			// the new input. A null input returns to the initial page and hides the refresh time.
			this.currentInput = newInput;

			if (newInput == null)
			{
				SetActiveViewPage("com.ibm.team.scm.ui.historyview.initial");
				ClearRefreshTimeStamp();
			}
			else if (newInput is OperationHistoryInput)
			{
				// Operation inputs go to the operations page; every other non-null input goes to
				// the list page.
				operationsPage.LoadResults(newInput, showEmbeddedProgress);
			}
			else
			{
				listViewPage.LoadResults(newInput, showEmbeddedProgress);
			}

			// A single-file input gets a fresh provider. Any other input drops the provider and
			// closes the change set panel, so no stale panel survives an input change.
			if (CanShowChangeSetHistory())
				this.ChangeSetHistoryProvider = new ChangeSetHistoryProvider(currentInput);
			else
			{
				this.ChangeSetHistoryProvider = null;
				ShowChangeSetHistory(false);
			}

			// The toolbar's enabled state and check icon depend on the input just set.
			this.toolBarPage.ToolbarProperties.NotifyInputChanged();
		}

		/// <summary>
		/// Return the most recent input. Note the main toolbar back button also manipulates the input.
		/// </summary>
		/// <returns></returns>
		public IHistoryInput GetLastInput()
		{
			return this.toolBarPage.GetLastInput();
		}

		/// <summary>
		/// Keep history of input.
		/// </summary>
		public void UpdateToolbarBackList()
		{
			// This records whatever input is current at call time, not a passed value.
			this.toolBarPage.AddToBackMenu(GetCurrentInput());
		}
		private void link_Click(object sender, RoutedEventArgs e)
		{
			// Marking every hyperlink click as handled stops it bubbling beyond this view.
			e.Handled = true;
		}

		public event EventHandler<LabelContentArgs> LabelContentSet;

		public void SetTitleVisibility(bool show)
		{
			this.lbl_titleInfo.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
		}

		public void SetTitleInfo(string message)
		{
			SetTitleVisibility(true);
			this.lbl_titleInfo.Content = message;
		}

		public void SetLabelContent(String message)
		{
			// With no subscriber, the message is dropped.
			if(LabelContentSet!=null)
			LabelContentSet (this, new LabelContentArgs(message));
		}
		public void SetLabelContent(int count, String queryName)
		{
			String content = GetFoundDescription(count, queryName);
			SetLabelContent(content);
		}

		/// <summary>
		/// Only a count of exactly 1 uses the singular resource. Zero and every other count use the
		/// n-entries format, e.g. 0 gives the plural text with 0.
		/// </summary>
		private static String GetFoundDescription(int count, String queryName)
		{
			String countDesc;
			if (count == 1)
			{
				countDesc = ScmUIHistoryViewResources.HistoryView_description_one_entry;
			}
			else
			{
				countDesc = String.Format(ScmUIHistoryViewResources.HistoryView_description_n_entries, count);
			}
			return String.Format(ScmUIHistoryViewResources.HistoryView_description, queryName, countDesc);
		}

		/// <summary>
		/// The result-list accessors below return null, or do nothing, unless the list page is the
		/// active page.
		/// </summary>
		public List<HistoryViewItem> GetAllItems()
		{
			if (!IsResultListActive())
                return null;
			return this.listViewPage.GetAllItems();
		}
		public Wrapper GetSingleSelectedItem()
		{
			if (!IsResultListActive())
                return null;
			return this.listViewPage.GetSingleSelectedItem();
		}
		public List<Wrapper> GetSelectedItems()
		{
			if (!IsResultListActive())
                return null;
			return this.listViewPage.GetSelectedItems();
		}
		public void DiscardItems(List<HistoryViewItem> items)
		{
			if (!IsResultListActive())
				return;
			this.listViewPage.DiscardItems(items);
		}
		public void SelectSingleRow(HistoryViewItem item)
		{
			if (!IsResultListActive())
				return;
			this.listViewPage.SelectSingleRow(item);
		}

		/// <summary>
		/// Can the change set history be shown for the given history
		/// </summary>
		/// <returns></returns>
		public bool CanShowChangeSetHistory()
		{
			// Only a ChangeSetsFromFile input that is not a folder qualifies; null or any other
			// input type returns false.
			return currentInput is ChangeSetsFromFile && !((ChangeSetsFromFile)currentInput).IsFolder;
		}

		/// <summary>
		/// Is the change set history shown.
		/// </summary>
		public bool IsChangeSetHistoryShown { get { return listViewPage != null && listViewPage.IsChangeSetHistoryShown; } }

		/// <summary>
		/// Shows or hides the change set history view
		/// </summary>
		/// <param name="show"></param>
		public void ShowChangeSetHistory(bool show)
		{
			listViewPage.ShowChangeSetHistory(show);
		}
		/// <summary>
		/// Refreshes the change set history view
		/// </summary>
		public void RefreshChangeSetHistory()
		{
			listViewPage.RefreshChangeSetHistoryView();
		}

		/// <summary>
		/// Given a change set UUID, find the corresponding index into history result list.
		/// </summary>
		/// <param name="changeSetId"></param>
		/// <returns>the index of the change set id, otherwise -1 if not found.</returns>
		public int GetHistoryIndex(String changeSetId)
		{
			// This is a linear scan where the first match wins. It returns -1 for a null input, a
			// null or empty id, no entries, or no match. Only ChangeSetWrapper entries are
			// compared, using ordinal string Equals.
			int targetIndex = -1;
			if (this.currentInput != null && !string.IsNullOrEmpty(changeSetId))
			{
				System.Collections.ObjectModel.ObservableCollection<HistoryViewItem> results = this.currentInput.HistoryEntries;
				if (results != null)
				{
					for (int i = 0; i < results.Count; ++i)
					{
						if (results [i].Wrapper is ChangeSetWrapper && changeSetId.Equals(((ChangeSetWrapper)results[i].Wrapper).ChangeSetId))
						{
							targetIndex = i;
							break;
						}
					}
				}
			}
			return targetIndex;
		}

		/// <summary>
		/// Given an index, return the associated HistoryViewItem at that index (or null otherwise).
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public HistoryViewItem GetHistoryViewItemAtIndex(int index)
		{
			// Negative and too-large indices both return null, so a -1 from GetHistoryIndex can be
			// passed straight in.
			if (index > -1 && this.currentInput != null)
			{
				System.Collections.ObjectModel.ObservableCollection<HistoryViewItem> results = this.currentInput.HistoryEntries;
				if (results != null && index < results.Count)
				{
					return results[index];
				}
			}
			return null;
		}

		/// <summary>
		/// Used for test. Raise event from the click event of the Update button (but the current
		/// input is not updated just yet).
		/// </summary>
		public void RaiseEntriesPopulated()
		{
			if (EntriesPopulated != null)
				EntriesPopulated(this, new System.EventArgs());
		}

		/// <summary>
		/// Bring the first selected item into view.
		/// </summary>
		public void BringSelectionIntoView()
		{
			if (listViewPage != null)
				listViewPage.BringFirstSelectionIntoView();
		}

		/// <summary>
		/// Force the timeline view to remove all selected items in the grid.
		/// </summary>
		public void ClearSelection()
		{
			if (listViewPage != null)
				listViewPage.ClearAllSelection();
		}

		/// <summary>
        /// Informs whether the history view input is pinned
        /// </summary>
        /// <returns></returns>
		public bool IsPinned {get{return this.toolBarPage.IsPagePinned();}}

		/// <summary>
		/// Does the timeline view have the same inputs as the specified input.
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public bool HasSameInput(IHistoryInput input)
		{
			// The list page does this comparison even while another page is active.
			return this.listViewPage.IsSameInput(input);
		}

		/// <summary>
		/// Updates the view's refresh  time stamp.
		/// </summary>
		public void UpdateRefreshTimeStamp(DateTime time)
		{
			// The refresh message shows only the short time, not the date.
			string formattedTime = DateUtils.FormatTimeToShortTime(time);
			toolBarPage.UpdateLastRefreshMessage(formattedTime);
		}

		/// <summary>
		/// Clears the view's refresh time stamp.
		/// </summary>
		public void ClearRefreshTimeStamp()
		{
			toolBarPage.UpdateLastRefreshMessage(null);
		}

	}
}
