/*
 * Implements a WPF control that searches a chosen repository for workspaces and streams, lists the
 * results, and reports selection changes to its host through three events. InitPicker must be
 * called before use, because it stores the data context that most handlers read, and it may start
 * a first search. Typing restarts a 700 ms DispatcherTimer, and only the timer's tick launches a
 * search; repository, radio and login changes go through the same PerformSearch path.
 * PerformSearch cancels the previous OperationRunner and starts a new one. Its worker fills the
 * shared SearchStreamWorkspace, and the completion callback then drops excluded items, repopulates
 * the data context and fires the select or unselect event. A shared placeholder item marks the
 * separator row and is never reported as a real selection, and the flow-direction radios mirror
 * the stored flow settings of the selected item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
  public partial class WorkspaceStreamPicker : UserControl
  {
        #region Event Management
        /// <summary>
        /// WorkspaceStreamPicker.WorkspaceStreamDoubleClicked Event.
        /// The client application should add their functionality to this event.
        /// </summary>
        public event EventHandler WorkspaceStreamDoubleClicked;

        /// <summary>
        /// WorkspaceStreamPicker.WorkspaceStreamSelected Event.
        /// The client application should add their functionality to this event.
        /// </summary>
        public event EventHandler WorkspaceStreamSelected;

        /// <summary>
        /// WorkspaceStreamPicker.WorkspaceStreamUnselected Event.
        /// The client application should add their functionality to this event.
        /// </summary>
        public event EventHandler WorkspaceStreamUnselected;

        /// <summary>
        /// Returns whether the current context is replace and checkbox is selected
        /// </summary>
        public bool IsHierarchicalReplace
        {
            // False before InitPicker sets data, outside a replace context, or when the hierarchy
            // checkbox is cleared; replaceWithHierarchy is kept in step by InitPicker and
            // OnPreferenceChanged.
            get { return data != null && data.IsReplaceContext && replaceWithHierarchy; }
        }
        #endregion

        /// <summary>
        /// Defaults to BOTH, matching the Incoming/Outgoing radio that InitPicker checks;
        /// isIncomingFlow and isOutgoingFlow answer from this field alone.
        /// </summary>
        private FlowDirectionType currentFlowDirectionSelection = FlowDirectionType.BOTH;

        /// <summary>
        /// One shared timer debounces typing: each text change restarts it, and its tick runs the
        /// search.
        /// </summary>
        private DispatcherTimer delayTimer;
        /// <summary>
        /// The search type used for the last search; RecomputeResults compares against it to skip a
        /// search when the radio choice has not changed.
        /// </summary>
        private SelectionType currentRadioSelection;
        /// <summary>
        /// Created in InitPicker from the search input. The worker writes into it and the
        /// completion callback reads its SearchResult, so both depend on this one instance.
        /// </summary>
        private SearchStreamWorkspace searchStreamWorkspace;
        private WorkspaceStreamPickerDataContext data;
        /// <summary>
        /// The runner of the latest search, kept so CancelSearch can stop it before a new one
        /// starts.
        /// </summary>
        private OperationRunner<ParmsSearchCriteria, object> runner;
        private bool replaceWithHierarchy;

        //This is the dummy workspace which stores the information whether or not the component
        //selected is repository matches or team-less matches
        private WorkspaceStreamItem DummyWorkspace = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
        /// <summary>
        /// The item for which the flow radios were last set. OnWorkspaceStreamDoubleClicked
        /// compares against it to avoid recomputing them, and unselecting resets it to the
        /// placeholder.
        /// </summary>
        private WorkspaceStreamItem currentSelectedItem = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;

        public WorkspaceStreamPicker()
        {
            // Add a delay so that the search for a string does not start till the user has provided
            // 700 milliseconds for more input
            delayTimer = new DispatcherTimer();
            // Example: three characters typed 200 ms apart restart the timer twice, so exactly one
            // search fires 700 ms after the last keystroke.
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);

            this.InitializeComponent();
            TextBox_SearchString.Focus();
            // Stays disabled until PerformSearch finds the repository missing or not logged in.
            this.LoginButton.IsEnabled = false;
            this.FlowDirectionGrid.Visibility = System.Windows.Visibility.Hidden;
            this.checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceComponentHierarchyMessage;

            // These radios are wired in code; each handler unchecks the other two and records the
            // matching direction.
            this.Radio_Incoming.Checked += new RoutedEventHandler(this.Radio_Incoming_Checked);
            this.Radio_Outgoing.Checked += new RoutedEventHandler(this.Radio_Outgoing_Checked);
            this.Radio_IncomingOutgoing.Checked += new RoutedEventHandler(this.Radio_IncomingOutgoing_Checked);
        }

        /// <summary>
        /// Must run before the control is used. It resets the selection and flow state, applies the
        /// context's visibility options, fills the repository combo, and searches at once when the
        /// input names a repository.
        /// </summary>
        public void InitPicker(WorkspaceStreamPickerDataContext dataContext)
        {
            TextBox_SearchString.Focus();
            this.DataContext = dataContext;
            this.data = dataContext;

            // Checking this radio can fire its Checked handler, which also sets BOTH; the explicit
            // assignment two lines down keeps the state right if the radio was already checked.
            this.Radio_IncomingOutgoing.IsChecked = true;
            currentSelectedItem = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
            currentFlowDirectionSelection = FlowDirectionType.BOTH;
            if (!data.showFlowDirection)
            {
                FlowDirectionGrid.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                FlowDirectionGrid.Visibility = System.Windows.Visibility.Visible;
            }

            // When the input is limited to one kind, the stream/workspace filter is hidden, since
            // there is nothing to choose.
            if (data.SearchInput.StreamsOnly || data.SearchInput.WorkspacesOnly) 
            {
                FilterGrid.Visibility = System.Windows.Visibility.Hidden;
            }

            if (data.SearchInput.StreamsOnly)
            {
                this.TextBlock_SearchInput.Text = SCMUILibraryResources.Streams_Search_Input;
            }
            else if (data.SearchInput.WorkspacesOnly)
            {
                this.TextBlock_SearchInput.Text = SCMUILibraryResources.Workspaces_Search_Input;
            }

            // Work around until the UI gets cleaned up later for now, we know we
            // are only sending a single value for both the search parms and internal
            if (data.SearchInput.SelectionType == SelectionType.WORKSPACE)
            {
                Radio_Workspace.IsChecked = true;
                this.currentRadioSelection = SelectionType.WORKSPACE;
            }

            string repositoryUrl = null;
            searchStreamWorkspace = new SearchStreamWorkspace(data.SearchInput);
            string searchCriteriaString = null;
            // A search string already held in the context seeds the first search; otherwise
            // PerformSearch turns null into an empty string.
            if(data.SearchCriteria != null)
            {
                searchCriteriaString = data.SearchCriteria.SearchString;
            }
                
            if (data.SearchInput.Repository != null)
            {
                repositoryUrl = data.SearchInput.Repository.ConnectionInfo.RepositoryURI;
                // The combo is filled before searching, so its selection matches the repository
                // being searched.
                this.InitRepositoryCombo(repositoryUrl);
                PerformSearch(searchCriteriaString, data.SearchInput.Repository, currentRadioSelection);
            }
            else
            {
                this.InitRepositoryCombo(null);
            }

            // Set the selection mode on the SearchResult controls
            if (dataContext.AllowMultipleSelection == true)
            {
                this.ListBox_SearchResult.SelectionMode = SelectionMode.Extended;
            }
            else
            {
                this.ListBox_SearchResult.SelectionMode = SelectionMode.Single;
            }

            // With no repository URL the hierarchy option counts as enabled, so the checkbox then
            // depends only on the replace context.
            bool isComponentHierarchyEnabled = repositoryUrl == null || ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(repositoryUrl);

            // hide preferences checkbox (and so hierarchical replace) if not in replace context or if webui modification preferences is unchecked
            if (dataContext.IsReplaceContext && isComponentHierarchyEnabled)
            {
                checkbox_replaceHierarchy.Visibility = System.Windows.Visibility.Visible;
                // The checkbox starts from the stored preference. The field copies it because
                // IsHierarchicalReplace reads the field, not the control.
                checkbox_replaceHierarchy.IsChecked = com.ibm.team.scm.common.preferences.ScmPreferences.Instance.ReplaceBaselineWithHierarchy;
                replaceWithHierarchy = checkbox_replaceHierarchy.IsChecked == true;
            }
            else
            {
                checkbox_replaceHierarchy.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Initializes the repositories combo box
        /// </summary>
        /// <param name="url">Preselect the combo box with the value if not null</param>
        private void InitRepositoryCombo(String url)
        {
            // Clearing first lets this run again after a new connection is made without leaving
            // duplicate entries.
            this.SearchRepository.Items.Clear();
            // Each connected repository URI becomes one entry; if url matches one exactly, that
            // entry is preselected.
            ITeamRepository[] connected = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            if (connected != null)
            {
                foreach (ITeamRepository repository in connected)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = repository.ConnectionInfo.RepositoryURI;
                    SearchRepository.Items.Add(item);
                    if (url != null && url == item.Content as string)
                    {
                       SearchRepository.SelectedItem = item;
                    }
                }
            }

            // Falls back to the first repository when url is null or matched nothing; with no
            // repositories, nothing is selected here.
            if (SearchRepository.SelectedItem == null && SearchRepository.Items.Count > 0)
            {
                SearchRepository.SelectedItem = SearchRepository.Items[0];
            }

            // The new-connection entry is appended after the fallback selection is made, so the
            // fallback never picks it.
            ComboBoxItem newConnection = new ComboBoxItem();
            newConnection.Content = SCMUILibraryResources.NEW_DROPDOWN;
            this.SearchRepository.Items.Add(newConnection);

            // Hiding affects only the display; the combo still supplies the repository for every
            // search.
            if (!data.showRepositoryPicker)
            {
                RepositoryList.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Kills any running jobs and starts a new job. A delay is introduced so that we do not have a new job for
        /// every key stroke.
        /// </summary>
        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            // Stop followed by Start restarts the full interval, so a search waits until the user
            // pauses for the whole delay.
            if (delayTimer.IsEnabled == false)
            {
                delayTimer.Start();
            }
            else
            {
                delayTimer.Stop();
                delayTimer.Start(); 
            }
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-clicks on the placeholder separator row raise no event; the check is by
            // reference against the shared placeholder.
            if(data.SelectedWorkspace == DummyWorkspace)
                return;
            OnWorkspaceStreamDoubleClicked(sender, e);
        }

        /// <summary>
        /// Initiates the Search when delay expires
        /// </summary>
        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopping makes each tick fire once; the next keystroke starts the timer again. Any
            // running search is cancelled even when no repository is selected.
            delayTimer.Stop();
            CancelSearch();

            if (SearchRepository.SelectedItem == null)
                return;

            // The combo item text is the repository URI, so it is used to look the repository up.
            string repositoryUrl = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            ITeamRepository selectedRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
            PerformSearch(TextBox_SearchString.Text, selectedRepository, currentRadioSelection);
        }

        /// <summary>
        /// Cancel the search if one is running
        /// </summary>
        public void CancelSearch()
        {
            if (runner != null)
            {
                // Any exception from Cancel is swallowed, so the caller still goes on to start the
                // next search.
                try
                {
                    runner.Cancel();
                }
                catch { }
            }
        }

        /// <summary>
        /// Recomputes SearchResult workspace and streams Results after radio selection change
        /// </summary>
        public void RecomputeResults(object sender, RoutedEventArgs e)
        {
            SelectionType oldRadioSelection = currentRadioSelection;
            // The radio state is read before the repository check, so the field updates even when
            // no search follows.
            GetCurrentRadioSelection();

            if (SearchRepository.SelectedItem == null)
                return;

            // Example: clicking Stream when STREAM is already recorded returns here without
            // searching again.
            if (oldRadioSelection == currentRadioSelection)
                return;

            string repositoryUrl = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            ITeamRepository selectedRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
            PerformSearch(TextBox_SearchString.Text, selectedRepository, currentRadioSelection);
        }

        //handler to call when a new object is selected
        private void OnSelectWorkspace(object sender, RoutedEventArgs e)
        {
            // Send appropriate events
            SendSelectUnselectEvents(sender, e);
        }

        /// <summary>
        /// Gets the WorkspaceStreamDTO of the selected Workspace/Stream. This is used to obtain
        /// the DataContext after the user selects a workspace 
        /// </summary>
        /// <returns>The WorkspaceStreamDTO of the selected workspace/stream.</returns>
        public BasicWorkspaceDetails GetSelectedWorkspaceStream() 
        {
            // Reads the selection from the data context, not the list box, and returns null before
            // InitPicker or when nothing is selected.
            if((this.data != null) && (this.data.SelectedWorkspace != null))
                return this.data.SelectedWorkspace.Workspace;

            return null;
        }

        public List<BasicWorkspaceDetails> GetSelectedWorkspacesAndStreams()
        {
            List<BasicWorkspaceDetails> selectedWorkspacesAndStreams = new List<BasicWorkspaceDetails>();

            // Rebuilds data.SelectedWorkspaces from the list box on each call, so the context and
            // the returned list hold the same items in SelectedItems order.
            if (this.data.SelectedWorkspaces != null)
            {
                this.data.SelectedWorkspaces.Clear();
            }

            this.data.SelectedWorkspaces = new List<WorkspaceStreamItem>();

            // Returns null, not an empty list, when nothing is selected, though SelectedWorkspaces
            // is still left as an empty list.
            if (this.ListBox_SearchResult.HasItems && this.ListBox_SearchResult.SelectedItems.Count > 0)
            {
                for (int i = 0; i < ListBox_SearchResult.SelectedItems.Count; i++)
                {
                    // Every selected entry is cast to WorkspaceStreamItem, the placeholder
                    // included if it is selected.
                    WorkspaceStreamItem current = (WorkspaceStreamItem)ListBox_SearchResult.SelectedItems[i];
                    this.data.SelectedWorkspaces.Add(current);
                    selectedWorkspacesAndStreams.Add(current.Workspace);
                }
                return selectedWorkspacesAndStreams;
            }
            else
            {
                return null;
            }
        }

        public bool isIncomingFlow()
        {
            // BOTH counts as incoming, so with the default selection both isIncomingFlow and
            // isOutgoingFlow return true.
            if (currentFlowDirectionSelection == FlowDirectionType.INCOMING 
                || currentFlowDirectionSelection == FlowDirectionType.BOTH)
            {
                return true;
            }
            return false;
        }

        public bool isOutgoingFlow()
        {
            if (currentFlowDirectionSelection == FlowDirectionType.OUTGOING 
                 || currentFlowDirectionSelection == FlowDirectionType.BOTH)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the selectRadio variable that stores the current radio button selection
        /// </summary>
        private void GetCurrentRadioSelection()
        {
            // Stream takes precedence if checked; when neither Stream nor Workspace is checked,
            // the choice is COMMON.
            if (Radio_Stream.IsChecked == true) this.currentRadioSelection = SelectionType.STREAM;
            else if (Radio_Workspace.IsChecked == true) this.currentRadioSelection = SelectionType.WORKSPACE;
            else this.currentRadioSelection = SelectionType.COMMON;
        }

        /// <summary>
        /// Sends selection and unselection events to the client.
        /// </summary>
        private void SendSelectUnselectEvents(object sender, EventArgs e)
        {
            // A selection counts as real only if the list has items, something is selected, and
            // the placeholder is not among the selected items. Example: in extended mode,
            // selecting two streams plus the separator raises unselect.
            if (this.ListBox_SearchResult.HasItems == false || 
                this.ListBox_SearchResult.SelectedIndex == -1 || ListBox_SearchResult.SelectedItems.Contains(DummyWorkspace))
            {
                OnWorkspaceStreamUnselected(sender, e);
            }
            else
            {
                OnWorkspaceStreamSelected(sender, e);
            }
        }

        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so comparing with true maps an indeterminate state to false.
            // The value is saved to the preferences at once.
            this.replaceWithHierarchy = checkbox_replaceHierarchy.IsChecked == true;
            ScmPreferences.Instance.ReplaceBaselineWithHierarchy = replaceWithHierarchy;
        }

        /// <summary>
        /// Performs a search for a workspace or streams.
        /// This methods creates an IProgressViewer, an OperationRunner and invokes it.
        /// </summary>
        /// <param name="searchCriteria">The string to search for in the repository.</param>
        /// <param name="repository">The repository where the workspaces are stored</param>
        /// <param name="type">Indicates if we search workspaces, streams or both.</param>
        private void PerformSearch(string searchCriteria, ITeamRepository repository, SelectionType type)
        {
            // The context's search input records the type and repository before the login check,
            // so it is updated even when no search runs.
            this.data.SearchInput.SelectionType = type;
            this.data.SearchInput.Repository = repository;
            // A search runs only for a repository that is logged in or in its first login phase;
            // otherwise the results are cleared and the login button is enabled.
            if (repository == null ||
                 (repository.State != TeamRepositoryState.STATE_LOGGED_IN && repository.State != TeamRepositoryState.STATE_LOGIN_PHASE_1))
            {
                this.LoginButton.IsEnabled = true;
                this.data.ItemsToDisplay.Clear();
            }
            else
            {
                this.LoginButton.IsEnabled = false;
                if (searchCriteria == null)
                    searchCriteria = String.Empty;

                if (data != null)
                {
                    // The object passed to Run is this same data.SearchCriteria, so the worker's
                    // monitor assignment lands on the context's criteria.
                    data.SearchCriteria = new ParmsSearchCriteria(searchCriteria, type, repository, null);
                    CancelSearch();
                    // Progress is shown inside the control, in Block_Progress.
                    EmbeddedProgressViewer pViewer = new EmbeddedProgressViewer(Block_Progress, true);
                    // Any earlier runner is cancelled above before the new one replaces it.
                    this.runner = new OperationRunner<ParmsSearchCriteria, object>(pViewer);
                    // Non-blocking, so the control stays usable while the worker runs.
                    this.runner.IsBlocking = false;

                    // WorkerRunSearch does the search; WorkerCompletedSearch receives its result,
                    // cancellation flag or error.
                    this.runner.Run(WorkerRunSearch, data.SearchCriteria, WorkerCompletedSearch);
                }
            }
        }

        private object WorkerRunSearch(ParmsSearchCriteria input, IProgressMonitor monitor)
        {
            try
            {
                // Declares a 100-unit task; the finally block calls Done on every path, exceptions
                // included.
                monitor.BeginWork(SCMUILibraryResources.SearchingProgressMsg, 100);
                input.Monitor = monitor;
                // Nothing is returned; the results stay in searchStreamWorkspace.SearchResult for
                // the completion callback.
                this.searchStreamWorkspace.Search.Execute(input);

                // A cancel noticed after the search finishes is raised as
                // OperationCanceledException instead of returning normally.
                if (monitor.Canceled == true)
                {
                    throw new OperationCanceledException();
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void WorkerCompletedSearch(ParmsSearchCriteria input, object result,
            bool isCancelled, Exception error)
        {
            // A cancelled run leaves the list and the selection events untouched.
            if (isCancelled == true)
                return;

            if (error != null)
            {
                // Errors are shown to the user, and the list is left as it was.
                ExceptionHandler.Handle(CommonMessages.ERROR_TITLE,
                    SCMUILibraryResources.GenericErrorSearchingStreams, error);
                return;
            }

            try
            {
                List<WorkspaceStreamItem> searchResult = this.searchStreamWorkspace.SearchResult;

                //remove excluded items
                List<WorkspaceStreamItem> sorted_list = new List<WorkspaceStreamItem>();
                sorted_list.AddRange(searchResult);

                if (this.data.TobeExcludedItemIds != null && this.data.TobeExcludedItemIds.Count > 0)
                {
                    foreach (WorkspaceStreamItem item in searchResult)
                    {
                        // Example: with excluded IDs {A} and results A, B, C, the list passed on
                        // is B, C in their original order.
                        if (this.data.TobeExcludedItemIds.Contains(item.Workspace.ItemId))
                            sorted_list.Remove(item);
                    }
                }
                this.data.PopulateItems(sorted_list);

                // Repopulating can change what is selected, so the current selection state is
                // reported to the host afterwards.
                this.SendSelectUnselectEvents(this, new EventArgs());
            }
            catch (Exception e)
            {
                // Failures while applying results are only traced as warnings, not shown to the
                // user.
                RTCTrace.Msg(TraceLevel.Warning, "WorkspaceStreamPicker::WorkerCompletedSearch: error " + e);
            }
        }

        /// <summary>
        /// Only enables or disables the three radios; their checked state and the recorded
        /// direction stay as they are.
        /// </summary>
        private void EnableFlowDirection(bool enable)
        {
            Radio_Incoming.IsEnabled = enable;
            Radio_Outgoing.IsEnabled = enable;
            Radio_IncomingOutgoing.IsEnabled = enable;
        }

        private void SetFlowDirection()
        {
            // Recorded before the visibility check, so double-click comparisons stay current even
            // when the flow section is hidden.
            currentSelectedItem = data.SelectedWorkspace;
            if (!data.showFlowDirection)
            {
                return;
            }
            else
            {
                EnableFlowDirection(true);
            }

            // Looks for the flow entry whose workspace ID equals the selected item's ID; the first
            // match sets the radios and returns.
            if (data.flowTargets != null && data.flowTargets.Count != 0)
            {
                foreach (WorkspaceFlowEntryDTO target in data.flowTargets)
                {
                    if (target.WorkspaceItemId.Equals(data.SelectedWorkspace.Workspace.ItemId))
                    {
                        bool incomingFlow = target.CurrentIncomingFlow;
                        bool outgoingFlow = target.CurrentOutgoingFlow;

                        // if current state is not saved, the display must correspond to initial state
                        if (!incomingFlow && !outgoingFlow)
                        {
                            incomingFlow = target.IncomingFlow;
                            outgoingFlow = target.OutgoingFlow;
                        }

                        // Example: current incoming true and outgoing false selects Incoming. If
                        // all four flags are false, no branch runs and the radios keep their
                        // previous state before returning.
                        if (incomingFlow && outgoingFlow)
                        {
                            Radio_Incoming.IsChecked = false;
                            Radio_Outgoing.IsChecked = false;
                            Radio_IncomingOutgoing.IsChecked = true;
                            currentFlowDirectionSelection = FlowDirectionType.BOTH;
                        }

                        else if (incomingFlow)
                        {
                            Radio_Outgoing.IsChecked = false;
                            Radio_IncomingOutgoing.IsChecked = false;
                            Radio_Incoming.IsChecked = true;
                            currentFlowDirectionSelection = FlowDirectionType.INCOMING;
                        }

                        else if (outgoingFlow)
                        {
                            Radio_Incoming.IsChecked = false;
                            Radio_IncomingOutgoing.IsChecked = false;
                            Radio_Outgoing.IsChecked = true;
                            currentFlowDirectionSelection = FlowDirectionType.OUTGOING;
                        }
                        return;
                    }
                }
            }

            // With no matching entry, or no flow targets at all, the radios reset to both
            // directions.
            Radio_Incoming.IsChecked = false;
            Radio_Outgoing.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.BOTH;
        }

        private void OnWorkspaceStreamSelected(object sender, EventArgs e)
        {
            // The radios are updated before the host's handler runs, so the host sees the
            // direction for the new item.
            SetFlowDirection();
            if (this.WorkspaceStreamSelected != null)
            {
                WorkspaceStreamSelected(sender, e);
            }
        }

        private void OnWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            // Unselecting disables the radios and clears the remembered item, so the next
            // selection recomputes the flow.
            EnableFlowDirection(false);
            currentSelectedItem = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
            if (this.WorkspaceStreamUnselected != null)
            {
                WorkspaceStreamUnselected(sender, e);
            }
        }

        private void OnWorkspaceStreamDoubleClicked(object sender, EventArgs e)
        {
            // Skips recomputing when the selection event already handled this item; running
            // SetFlowDirection again would replace a direction the user had picked with the stored
            // one.
            if (data.SelectedWorkspace != currentSelectedItem)
            {
                SetFlowDirection();
            }
            if (this.WorkspaceStreamDoubleClicked != null)
            {
                WorkspaceStreamDoubleClicked(sender, e);
            }
        }

        /// <summary>
        /// The method is called when the repository selection changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SearchRepository.SelectedItem == null)
                return;
            
            string repositoryUrl = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            ITeamRepository repository;
            // check if new Repository is selected
            if (repositoryUrl.Equals(SCMUILibraryResources.NEW_DROPDOWN))
            {
                repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this.Parent);
                // On a logged-in connection the new repository is preselected. Otherwise the
                // previously selected URI from RemovedItems is restored, or the first entry when
                // there was none.
                if(repository != null && repository.ConnectionInfo.RepositoryURI != null && repository.State == TeamRepositoryState.STATE_LOGGED_IN)
                    InitRepositoryCombo(repository.ConnectionInfo.RepositoryURI);
                else
                    InitRepositoryCombo(e.RemovedItems.Count > 0 ? (e.RemovedItems[0] as ComboBoxItem).Content as string : null);
            }
            else
            {
                // Any other entry searches the chosen repository with the current text and radio
                // type.
                repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                PerformSearch(TextBox_SearchString.Text, repository, currentRadioSelection);
            }
        }

        /// <summary>
        /// The method is called when login button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            if (SearchRepository.SelectedItem == null)
                return;

            string repositoryUrl = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            // Login progress is reported through the host's status viewer.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
                this, SCMUILibraryResources.LOGGING_IN);
            ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(
                this, repositoryUrl, progressViewer);

            // Only a successful login disables the button; this method does not run a search
            // itself.
            if (repository != null && repository.State == TeamRepositoryState.STATE_LOGGED_IN)
            {
                this.LoginButton.IsEnabled = false;
                TextBox_SearchString.Focus();
            }
        }

        /// <summary>
        /// Records INCOMING after unchecking the other two flow radios.
        /// </summary>
        private void Radio_Incoming_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Outgoing.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = false;
            Radio_Incoming.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.INCOMING;
        }

        /// <summary>
        /// Records OUTGOING after unchecking the other two flow radios.
        /// </summary>
        private void Radio_Outgoing_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Incoming.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = false;
            Radio_Outgoing.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.OUTGOING;
        }

        /// <summary>
        /// Records BOTH after unchecking the single-direction radios.
        /// </summary>
        private void Radio_IncomingOutgoing_Checked(object sender, RoutedEventArgs e)
        {
            Radio_Incoming.IsChecked = false;
            Radio_Outgoing.IsChecked = false;
            Radio_IncomingOutgoing.IsChecked = true;
            currentFlowDirectionSelection = FlowDirectionType.BOTH;
        }
    }

    /// <summary>
    /// Defines Constants used by the WorkspaceStreamPicker Class.
    /// </summary>
    public class WorkspaceStreamPickerConstants
    {
        /// <summary>
        /// WorkspaceStreamPickerImageConverter joins this relative path with the icon names below.
        /// </summary>
        public const string RELATIVEPATH = @"..\..\images\";
        public const string STREAM_ICON = "stream_obj.gif";
        public const string WORKSPACE_ICON = "workspace_obj.gif";
        public const string SEPARATOR_ICON = "Jazz_16.gif";

        private static WorkspaceStreamItem dummyWorkspace; 
        /// <summary>
        /// Created once on first use and then shared, so every reference check against
        /// DUMMY_WORKSPACE in the picker and the converters compares against the same object.
        /// </summary>
        public static WorkspaceStreamItem DUMMY_WORKSPACE {
            get
            {
                if (dummyWorkspace == null)
                {
                    BasicWorkspaceDetails wsDetails = new BasicWorkspaceDetails();
                    // Carries only a name, the separator caption; all other details keep their
                    // defaults.
                    wsDetails.setWorkspaceName(SCMUILibraryResources.RepositoryMatchesSeparator);
                    dummyWorkspace = new WorkspaceStreamItem(wsDetails);
                }
                return dummyWorkspace;
            }
        }
    }

    /// <summary>
    /// Provides icons for workspaces and streams.
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class WorkspaceStreamPickerImageConverter : IValueConverter
    {
        /// <summary>
        /// Taken from the shared placeholder, so a reference comparison finds the separator row.
        /// </summary>
        private WorkspaceStreamItem DummyWorkspace = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
        /// <summary>
        /// Each icon is loaded once per converter instance and reused for every row.
        /// </summary>
        private BitmapImage streamIcon = new BitmapImage(new Uri(WorkspaceStreamPickerConstants.RELATIVEPATH + WorkspaceStreamPickerConstants.STREAM_ICON, UriKind.Relative));
        private BitmapImage workspaceIcon = new BitmapImage(new Uri(WorkspaceStreamPickerConstants.RELATIVEPATH + WorkspaceStreamPickerConstants.WORKSPACE_ICON, UriKind.Relative));
        private BitmapImage separatorIcon = new BitmapImage(new Uri(WorkspaceStreamPickerConstants.RELATIVEPATH + WorkspaceStreamPickerConstants.SEPARATOR_ICON, UriKind.Relative));

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and separator rows get no icon; for any other row, Workspace.Stream chooses
            // between the stream icon and the workspace icon.
            if(value == null)
                return null;
            if(((WorkspaceStreamItem)value) == DummyWorkspace)
                return null;
            if(((WorkspaceStreamItem)value).Workspace.Stream == true)
                return streamIcon;
            
            return workspaceIcon;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion works one way only.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Provides font color for workspaces and streams.
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class WorkspaceStreamPickerFontColorConverter : IValueConverter
    {
        private WorkspaceStreamItem DummyWorkspace = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
        private Brush BlackBrush = new SolidColorBrush(Colors.Black);
        private Brush GrayBrush = new SolidColorBrush(Colors.Gray);

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The separator row is gray and every other row is black; a null value is not equal to
            // the placeholder, so it gets black.
            if(((WorkspaceStreamItem)value) == DummyWorkspace)
                return GrayBrush;
            return BlackBrush;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
