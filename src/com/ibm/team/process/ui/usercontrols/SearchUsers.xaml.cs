/*
 * Lets a user pick repository contributors, first by filtering a local cache of earlier picks as
 * they type and then by querying the server on request. Each keystroke restarts a 700 ms timer.
 * When the timer fires, any running server search is cancelled and the cached list is filtered.
 * Enter, the search button and the archived-users checkbox go through SearchForUsers, which runs
 * RetrieveUsers in the background through an OperationRunner and hands the outcome to ShowUsers on
 * completion. In multi-selection mode, the select and deselect buttons move items between the
 * matching list and a selected list; the Get methods return the choice and add each returned
 * contributor to the cache, so later cache filtering finds it.
 */
namespace com.ibm.team.process.ui.usercontrols
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using System.Windows.Documents;
	using System.Windows.Input;
	using com.ibm.team.repository.common;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.process.common;
	using com.ibm.team.process.common.wrapper;
	using com.ibm.team.process.ui.utils;
	using com.ibm.team.process.ui.resources;
	using com.ibm.team.process.client.internalimpl;
	using com.ibm.team.RTC.NET.diagnostic;


	public partial class SearchUsers : UserControl
	{
		/// <summary>
		/// Owner passed to the exception handler when a server search fails.
		/// </summary>
		private readonly DependencyObject parent;
		/// <summary>
		/// Debounce timer: the cache is filtered only once typing pauses.
		/// </summary>
		private readonly DispatcherTimer delayTimer = new DispatcherTimer();
		private readonly com.ibm.team.repository.common.ITeamRepository repository;
		/// <summary>
		/// Replaced by each scheduled search; CancelSearch can reach only the most recent
		/// operation.
		/// </summary>
		OperationRunner<UserSearchParameters, List<ContributorWorkingCopy>> runner;
		private readonly string errorDialogTitle;
		/// <summary>
		/// Created only in multi-selection mode and null otherwise, which is why every reader
		/// checks it for null.
		/// </summary>
		private readonly ObservableCollection<ContributorWorkingCopy> selectedContributorList;
		private readonly bool multiSelection;

		// Class used to hold parameters for the search operation that gets the users from the repository.
		// Needed because OperationRunner.OperationRunner<TInput, TResult>.Run only allows one input parameter.
		private class UserSearchParameters
		{
			public string Text { get; set; }
			public bool HideArchivedUsers { get; set; }

			// Default constructor
			public UserSearchParameters()
				: this(String.Empty)
			{ }

			public UserSearchParameters(string text)
				: this(text, false)
			{ }

			public UserSearchParameters(string text, bool hideArchivedUsers)
			{
				this.Text = text;
				this.HideArchivedUsers = hideArchivedUsers;
			}
		}

		public SearchUsers(DependencyObject parent, ITeamRepository repository, bool multiSelection, string errorDialogTitle)
		{
			// With this interval, keystrokes at 0, 300 and 500 ms produce a single tick at about
			// 1200 ms.
			delayTimer.Interval = TimeSpan.FromMilliseconds(700);
			delayTimer.Tick += new EventHandler(delayTimer_Tick);

			InitializeComponent();
			if (multiSelection)
			{
				// The selected-users row takes a 0.4 star share of the grid only when it is shown.
				this.selectedUsersRow.Height = new GridLength(0.4, GridUnitType.Star);
				this.selectedUsersGrid.Visibility = Visibility.Visible;
				this.selectedContributorList = new ObservableCollection<ContributorWorkingCopy>();
				this.selectedUsersListBox.DataContext = this.selectedContributorList;
				// Both buttons stay off until their list has a selection; the SelectionChanged
				// handlers turn them on.
				this.selectButton.IsEnabled = this.deselectButton.IsEnabled = false;
			}
			else
			{
				// In single mode the row collapses to the height of its content, and the selected
				// list is never created.
				this.selectedUsersRow.Height = GridLength.Auto;
			}
			this.parent = parent;
			this.repository = repository;
			this.errorDialogTitle = errorDialogTitle;
			this.multiSelection = multiSelection;
			// Extended mode lets several rows be moved at once; single mode limits the result to
			// one contributor.
			this.matchingUsersListBox.SelectionMode = multiSelection ? SelectionMode.Extended : SelectionMode.Single;
			this.searchUsersLabel.Content = ProcessUIResources.SearchUsers_SEARCH_TEXT_LABEL;
			this.matchingUsersLabel.Content = ProcessUIResources.SearchUsers_USERS_FROM_HISTORY;
			this.searchUsersButton.Content = ProcessUIResources.SearchUsersBntText;
			// Enabled by the TextChanged handler once the search box has text.
			this.searchUsersButton.IsEnabled = false;
			this.progressBar.Visibility = System.Windows.Visibility.Hidden;
			this.selectedUserDetailsBorder.Visibility = System.Windows.Visibility.Hidden;
			// The list opens with every cached contributor for this repository.
			InitializeContributors();
		}

		private void delayTimer_Tick(object sender, EventArgs e)
		{
			// Stopping makes each tick one-shot, so it fires again only after the next text
			// change.
			delayTimer.Stop();
			// Cancels a running server search; its completion then returns early, so stale server
			// results cannot replace the cache filter shown next.
			CancelSearch();

			PerformSearchInCachedUsers(searchUsersText.Text);
		}

		private void PerformSearchInCachedUsers(string searchCriteria)
		{
			searchCriteria = searchCriteria ?? string.Empty;
			ObservableCollection<ContributorWorkingCopy> filteredResult;
			// Empty text shows the whole cache; the label was already reset by the TextChanged
			// handler.
			if (string.IsNullOrEmpty(searchCriteria))
			{
				filteredResult = GetCachedContributors();
				matchingUsersListBox.DataContext = filteredResult;
			}
			else
			{
				filteredResult = GetFilteredCachedContributors(searchCriteria);
				matchingUsersListBox.DataContext = filteredResult;

				// For example, three matches show the found-label formatted with 3; none shows the
				// plain history label.
				if (filteredResult.Count != 0)
				{
					matchingUsersLabel.Content = string.Format(ProcessUIResources.SearchUsers_MATCHING_FROM_HISTORY_FOUND_LABEL, filteredResult.Count);
				}
				else
				{
					matchingUsersLabel.Content = ProcessUIResources.SearchUsers_MATCHING_FROM_HISTORY_LABEL;
				}
			}
		}

		protected void InitializeContributors()
		{
			matchingUsersListBox.DataContext = GetCachedContributors();
		}

		private ObservableCollection<ContributorWorkingCopy> GetCachedContributors()
		{
			ObservableCollection<ContributorWorkingCopy> contributors = new ObservableCollection<ContributorWorkingCopy>();
			ContributorCache cache = ContributorCache.DefaultInstance;
			string uri;
			ContributorWrapper[] cachedContributors;
			uri = this.repository.ConnectionInfo.RepositoryURI;
			cachedContributors = cache.GetContributors(uri);
			// A null array means nothing is cached for this repository URI, and an empty
			// collection is returned.
			if (cachedContributors != null)
			{
				foreach (ContributorWrapper wrapper in cachedContributors)
				{
					ContributorWorkingCopy contributor = new ContributorWorkingCopy(wrapper.ItemId, this.repository);
					contributor.UserId = wrapper.UserId;
					contributor.Name = wrapper.UserName;
					contributor.EmailAddress = wrapper.EmailAdress;
					contributors.Add(contributor);
				}
			}
			return contributors;
		}

		private ObservableCollection<ContributorWorkingCopy> GetFilteredCachedContributors(string filter)
		{
			ObservableCollection<ContributorWorkingCopy> contributors = new ObservableCollection<ContributorWorkingCopy>();
			ContributorCache cache = ContributorCache.DefaultInstance;
			string uri;
			ContributorWrapper[] cachedContributors;
			uri = this.repository.ConnectionInfo.RepositoryURI;
			cachedContributors = cache.GetContributors(uri);
			if (cachedContributors != null)
			{
				// any name and marker character matching
				if (!filter.StartsWith(" "))
				{
					foreach (ContributorWrapper wrapper in cachedContributors)
					{
						if (wrapper.UserName.ToLower().Contains(filter.ToLower()) || filter.Trim().Equals("*"))
						{
							ContributorWorkingCopy contributor = new ContributorWorkingCopy(wrapper.ItemId, this.repository);
							contributor.UserId = wrapper.UserId;
							contributor.Name = wrapper.UserName;
							contributor.EmailAddress = wrapper.EmailAdress;
							contributors.Add(contributor);
						}
					}
				}
				else // last name only
				{
					// A leading space selects last-name mode: " smi" becomes "smi" and is tested
					// only against the last space-separated word.
					filter = filter.Trim();
					foreach (ContributorWrapper wrapper in cachedContributors)
					{
						String[] names = wrapper.UserName.Split(' ');
						// Single-word names are skipped in last-name mode, even when the filter is
						// "*".
						if (names != null && names.Length > 1)
						{
							if (names[names.Length - 1].ToLower().Contains(filter.ToLower()) || filter.Equals("*"))
							{
								ContributorWorkingCopy contributor = new ContributorWorkingCopy(wrapper.ItemId, this.repository);
								contributor.UserId = wrapper.UserId;
								contributor.Name = wrapper.UserName;
								contributor.EmailAddress = wrapper.EmailAdress;
								contributors.Add(contributor);
							}
						}
					}
				}
			}
			return contributors;
		}

		private void OnSearchUsersText_KeyUp(object sender, KeyEventArgs e)
		{
			// Change focus down to the matching users listbox if the user pressed down arrow.
			if (e.Key.Equals(Key.Down))
			{
				matchingUsersListBox.Focus();
				return;
			}

			// If ENTER is pressed and no item is highlighted, search for the contributor name.  
			if (e.Key.Equals(Key.Return) && !HasElementsSelected())
			{
				e.Handled = true;
				SearchForUsers();
			}
		}

		private void OnSearchUsersText_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The button is usable only while there is text to send to the server.
			searchUsersButton.IsEnabled = !string.IsNullOrEmpty(searchUsersText.Text);
			if (string.IsNullOrEmpty(searchUsersText.Text))
			{
				matchingUsersLabel.Content = ProcessUIResources.SearchUsers_USERS_FROM_HISTORY;
			}
			// Stop then Start restarts the interval, so the tick comes 700 ms after the last
			// keystroke, not the first.
			if (!delayTimer.IsEnabled)
			{
				delayTimer.Start();
			}
			else
			{
				delayTimer.Stop();
				delayTimer.Start();
			}
		}

		private void OnShowArchivedUsers_Click(object sender, RoutedEventArgs e)
		{
			// Toggling the checkbox reruns the server search with the new archive flag, provided
			// text is present.
			SearchForUsers();
		}

		private void OnMatchingUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.selectButton.IsEnabled = this.matchingUsersListBox.SelectedItems.Count > 0;
			// Details are shown only for exactly one selected row; zero or several rows hide the
			// panel.
			if (this.matchingUsersListBox.SelectedItems.Count == 1)
			{
				ContributorWorkingCopy wc = this.matchingUsersListBox.SelectedItem as ContributorWorkingCopy;
				this.selectedUserDetailsBorder.Visibility = System.Windows.Visibility.Visible;
				this.selectedUserDetails.Text = String.Format(ProcessUIResources.SeacrhUsers_USER_DETAILS_FORMAT, wc.EmailAddress, wc.UserId);
			}
			else
			{
				this.selectedUserDetailsBorder.Visibility = System.Windows.Visibility.Hidden;
				this.selectedUserDetails.Text = string.Empty;
			}
		}

		private void OnSelectedUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.deselectButton.IsEnabled = this.selectedUsersListBox.SelectedItems.Count > 0;
		}

		public void SearchForUsers()
		{
			// Stopping the timer prevents a pending tick from cancelling the server search started
			// next.
			delayTimer.Stop();
			if (!String.IsNullOrEmpty(this.searchUsersText.Text))
				this.ScheduleSearch();
		}

		private void ScheduleSearch()
		{
			// The button stays disabled after the search until the text changes again; ShowUsers
			// does not re-enable it.
			this.searchUsersButton.IsEnabled = false;
			// Only one server search runs at a time; a new request cancels the previous one.
			this.CancelSearch();
			bool hideArchivedUsers = true;
			// IsChecked is a nullable bool, so Equals(true) treats an indeterminate checkbox as
			// unchecked, which hides archived users.
			if (this.showArchivedUsers.IsChecked.Equals(true))
			{
				// The tooltip describes what the next click will do, the opposite of the current
				// state.
				this.showArchivedUsers.ToolTip = ProcessUIResources.HIDE_ARCHIVED_USERS;
				hideArchivedUsers = false;
			}
			else
			{
				this.showArchivedUsers.ToolTip = ProcessUIResources.SHOW_ARCHIVED_USERS;
			}
			UserSearchParameters searchParms = new UserSearchParameters(this.searchUsersText.Text, hideArchivedUsers);
			// Each search gets a fresh runner bound to the progress bar; the field keeps it for
			// CancelSearch.
			this.runner = new OperationRunner<UserSearchParameters, List<ContributorWorkingCopy>>(this.progressBar);
			this.progressBar.Visibility = System.Windows.Visibility.Visible;
			this.runner.Run(new OperationRunner<UserSearchParameters, List<ContributorWorkingCopy>>.RunWithProgress(this.RetrieveUsers),
				                                                                               searchParms,
				                                                                               new OperationRunner<UserSearchParameters, List<ContributorWorkingCopy>>.RunCompleted(this.ShowUsers));
		}

		/// <summary>
		/// Shows the server's matches (the runner's completion, on the UI thread); a failed search
		/// is reported in a dialog, a cancelled one leaves the list as it was.
		/// </summary>
		private void ShowUsers(UserSearchParameters searchParms, List<ContributorWorkingCopy> result, bool isCanceled, Exception exception)
		{
			// The progress bar is hidden in every outcome: cancelled, failed or successful.
			this.progressBar.Visibility = System.Windows.Visibility.Hidden;
			if (isCanceled)
			{
				return;
			}
			if (exception != null)
			{
				com.ibm.team.foundation.ui.ExceptionHandler.Handle(this.parent, this.errorDialogTitle, ProcessUIResources.SearchUsers_ERROR_SEARCHING_USERS, exception);
				return;
			}
			// A null result is shown as an empty list with the no-matches label.
			ObservableCollection<ContributorWorkingCopy> users = new ObservableCollection<ContributorWorkingCopy>(result ?? new List<ContributorWorkingCopy>());
			matchingUsersListBox.DataContext = users;
			if (users.Count != 0)
			{
				matchingUsersLabel.Content = string.Format(ProcessUIResources.SearchUsers_MATCHING_USERS_FOUND_LABEL, users.Count);
			}
			else
			{
				matchingUsersLabel.Content = ProcessUIResources.SearchUsers_MATCHING_USERS_LABEL;
			}
		}

		private void CancelSearch()
		{
			// Before the first search there is no runner, so nothing is cancelled.
			if (this.runner != null)
				try
				{
					if (this.runner.CanCancel)
						this.runner.Cancel();
				}
				catch (Exception ex)
				{
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Cancelling user search operation");
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.Message);
				}
		}

		private List<ContributorWorkingCopy> RetrieveUsers(UserSearchParameters searchParms, IProgressMonitor monitor)
		{
			// Ten work units in all: five are reported at once and four are handed to the server
			// query through a sub-monitor.
			monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.SearchUsers_RETRIEVING_USERS, 10);

			try
			{
				monitor.Worked(5);
				// Matches the search text against names and passes the archive flag from the
				// parameters.
				List<ContributorWorkingCopy> contributors = ProcessClient.DefaultInstance.GetContributors(searchParms.Text,
																						ContributorSearchField.NAME,
																						false,
																						false,
																						searchParms.HideArchivedUsers,
																						null,
																						this.repository,
																						new SubProgressMonitor(monitor, 4));
				return contributors;

			}
			finally {
				// In a finally block, so the monitor is completed even when the server query
				// throws.
				ProgressMonitorUtil.Done(monitor);
			}

		}

		public bool IsSelectedContributorListEmpty()
		{
			// Also true in single-selection mode, where the list is null.
			if (this.selectedContributorList != null && this.selectedContributorList.Count > 0)
			{
				return false;
			}
			return true;
		}

		public bool HasElementsSelected()
		{
			if (multiSelection)
			{
				// Contributors already moved to the selected list count as a selection, even if
				// nothing in the matching list is highlighted.
				if (selectedContributorList != null && selectedContributorList.Count > 0)
				{
					return true;
				}
				return matchingUsersListBox.HasItems && (matchingUsersListBox.SelectedItems.Count > 0);
			}
			else
			{
				if (!(matchingUsersListBox.HasItems))
				{
					return false;
				}
				return matchingUsersListBox.SelectedItems.Count > 0;
			}
		}

		public List<ContributorWorkingCopy> GetSelectedContributors()
		{
			List<ContributorWorkingCopy> contributors = new List<ContributorWorkingCopy>();
			// The selected list wins; the matching list's highlighted rows are used only when the
			// selected list is empty, which is always the case in single mode.
			if (selectedContributorList != null && selectedContributorList.Count > 0)
			{
				string uri = this.repository.ConnectionInfo.RepositoryURI;
				foreach (ContributorWorkingCopy contributor in selectedContributorList)
				{
					// Caching each returned contributor under the repository URI makes it appear
					// in later cache listings and filters.
					ContributorCache.DefaultInstance.AddContributor(uri, new ContributorWrapper(uri, contributor.Name, contributor.UserId, contributor.ItemId, contributor.EmailAddress));
					contributors.Add(contributor);
				}
			}
			else
				if (matchingUsersListBox.SelectedItems != null && matchingUsersListBox.SelectedItems.Count > 0)
				{
					string uri = this.repository.ConnectionInfo.RepositoryURI;
					foreach (ContributorWorkingCopy contributor in matchingUsersListBox.SelectedItems)
					{
						ContributorCache.DefaultInstance.AddContributor(uri, new ContributorWrapper(uri, contributor.Name, contributor.UserId, contributor.ItemId, contributor.EmailAddress));
						contributors.Add(contributor);
					}
				}

			return contributors;
		}

		public ContributorWorkingCopy GetSelectedContributor()
		{
			// Reads SelectedItem, which in extended mode is the first selected row; returns null
			// when nothing is selected.
			ContributorWorkingCopy contributor = matchingUsersListBox.SelectedItem as ContributorWorkingCopy;
			if (contributor != null)
			{
				string uri = this.repository.ConnectionInfo.RepositoryURI;
				ContributorCache.DefaultInstance.AddContributor(uri, new ContributorWrapper(uri, contributor.Name, contributor.UserId, contributor.ItemId, contributor.EmailAddress));
			}
			return contributor;
		}

		public void SetInitialFocus()
		{
			this.searchUsersText.Focus();
		}

		private void searchUsers_Click(object sender, RoutedEventArgs e)
		{
			SearchForUsers();
		}

		private void selectButton_Click(object sender, RoutedEventArgs e)
		{
			updateSelectedContributorList();
		}

		private void deselectButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.selectedUsersListBox.SelectedItems.Count > 0)
			{
				List<ContributorWorkingCopy> selectedContList = new List<ContributorWorkingCopy>();
				foreach (Object obj in selectedUsersListBox.SelectedItems)
				{
					selectedContList.Add(obj as ContributorWorkingCopy);
				}

				// The bound collection is whatever was shown last (cache listing, cache filter or
				// server result); deselected items are appended to it.
				ObservableCollection<ContributorWorkingCopy> observableCont = matchingUsersListBox.DataContext as ObservableCollection<ContributorWorkingCopy>; ;

				foreach (ContributorWorkingCopy removedCont in selectedContList)
				{
					this.selectedContributorList.Remove(removedCont);
					observableCont.Add(removedCont);
				}
				// Clearing the selection also disables the deselect button through its
				// SelectionChanged handler.
				this.selectedUsersListBox.SelectedItems.Clear();
			}
		}

		public void updateSelectedContributorList()
		{
			if (this.matchingUsersListBox.SelectedItems.Count > 0)
			{
				// Selected items are copied first because removing them from the bound collection
				// changes SelectedItems during the loop.
				List<ContributorWorkingCopy> selectedContList = new List<ContributorWorkingCopy>();
				foreach (Object obj in matchingUsersListBox.SelectedItems)
				{
					selectedContList.Add(obj as ContributorWorkingCopy);
				}

				ObservableCollection<ContributorWorkingCopy> observableCont = matchingUsersListBox.DataContext as ObservableCollection<ContributorWorkingCopy>; ;

				foreach (ContributorWorkingCopy addedCont in selectedContList)
				{
					// Contains prevents duplicates when the same contributor is selected again
					// from a new search; it is still removed from the matching list.
					if (!selectedContributorList.Contains(addedCont))
					{
						this.selectedContributorList.Add(addedCont);
					}
					observableCont.Remove(addedCont);
				}
				// Clearing the selection disables the select button through the SelectionChanged
				// handler.
				this.matchingUsersListBox.SelectedItems.Clear();
			}
		}
	}
}
