/*
 * Lists the baselines of one component, either across the whole repository with an optional name
 * prefix filter, or limited to a chosen workspace or stream. A caller starts it through one of the
 * public FetchBaselines overloads, which set the shared searchData and the context fields. The
 * private fetch then disables the inputs and runs WorkerRun through an OperationRunner, and
 * WorkerCompleted fills the list bound to the ListView and re-enables the inputs. Typing in the
 * name box restarts a 700 ms timer, so only a pause in typing starts a new search. The mode
 * handlers and the context dialog reuse searchData, so they assume a public fetch has already run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.resources;
using System.Windows.Threading;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.usercontrols.baselinepicker
{
    /// <summary>
    /// Interaction logic for BaselinePicker.xaml
    /// </summary>
    public partial class BaselinePicker : UserControl
    {
        /// <summary>
        /// currentContext picks the hint text for the current fetch. The stored* fields keep the
        /// last workspace or stream given, so switching back to context mode can restore it.
        /// </summary>
        private enum ContextType { Workspace, Stream, Repository };
        private string storedContextId;
        private string storedContextName;
        private ContextType storedContextType;
        private ContextType currentContext;

        /// <summary>
        /// Debounce timer for the name box. Each keystroke restarts it, and its Tick starts the
        /// search.
        /// </summary>
        private DispatcherTimer delayTimer;
        /// <summary>
        /// A new runner is created for every fetch. The timer keeps this one so it can cancel a
        /// search that is still running before it starts another.
        /// </summary>
        private OperationRunner<SearchData, GetBaselinesDTO> runner = null;
        private DependencyObject parentControl = null;
        /// <summary>
        /// Bound as the ListView's DataContext. It is readonly, so results are cleared and re-added
        /// rather than the collection being replaced.
        /// </summary>
        private readonly ObservableCollection<BaselineListDialogData> baselineList;
        /// <summary>
        /// Null until a public FetchBaselines runs. The timer tick, the filter-mode handlers and
        /// OnContextSelection all dereference it.
        /// </summary>
        private SearchData searchData = null;

        public BaselineListDialogData SelectedBaseline { get; private set; }
        /// <summary>
        /// Reads the live ListView selection. SelectedBaseline instead keeps the last item set by
        /// the selection or double-click handlers.
        /// </summary>
        public bool HasValidSelection { get { return ListView_Baselines.SelectedItem != null; } }

        public delegate void SelectionChangedAction();
        public SelectionChangedAction SelectionChangedActionHandler { get; set; }

        public delegate void DoubleClickAction();
        public DoubleClickAction DoubleClickActionHandler { get; set; }

        /// <summary>
        /// Parameters for one fetch. A null WorkspaceID means a repository-wide search, and
        /// WorkerRun and AddBaselineInfo both branch on that.
        /// </summary>
        private class SearchData
        {
            public string RepositoryURL { get; set; }
            public string ComponentID { get; set; }
            public string WorkspaceID { get; set; }
            public string WorkspaceName { get; set; }
            public string NameFilter { get; set; }
        }

        public BaselinePicker()
        {
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);

            InitializeComponent();

            baselineList = new ObservableCollection<BaselineListDialogData>();
            ListView_Baselines.DataContext = baselineList;
            // The single placeholder item has a null baseline and exists only so the list shows
            // its label. The first successful result clears it.
            BaselineListDialogData stringData= new BaselineListDialogData(null);
            baselineList.Add(stringData);        // At the beginning it will have this place holder data, so that lable will be displayed 
            SelectedBaseline = null;
            // Both inputs stay disabled until a fetch completes. WorkerCompleted then enables the
            // one that matches the filter mode.
            nameBeginsWith.IsEnabled = false;
            contextSelectionButton.IsEnabled = false;
            ProgressBar.Visibility = Visibility.Hidden;
        }
        private void delayTimer_Tick(object sender, EventArgs e)
        {
             // Stopping first makes the timer fire once per pause instead of repeating every 700
             // ms.
             delayTimer.Stop();
             // Acts only when the text differs from the last filter searched. For example, after a
             // search for "ab", typing "c" and deleting it before the delay ends starts nothing. A
             // failure to cancel is only traced, and the new search still starts.
             if (runner != null && nameBeginsWith.Text != null && nameBeginsWith.Text != searchData.NameFilter)
            {
                try
                {
                    runner.Cancel();
                }catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format(SCMUILibraryResources.ProblemCancellingSearch,"BaselinePicker::delayTimer_Tick", ex));
                }
            }
             if ( nameBeginsWith.Text != null && nameBeginsWith.Text != searchData.NameFilter)
             {
                // A typed filter always searches the whole repository, so the workspace scope is
                // dropped. The stored context is kept for context mode.
                searchData.WorkspaceID = null;
                searchData.WorkspaceName = null;
                currentContext = ContextType.Repository;
                searchData.NameFilter = nameBeginsWith.Text;
                FetchBaselines(searchData);
            }
        }
        /// <summary>
        /// Restarting on every change delays the search. Keystrokes 300 ms apart keep postponing it
        /// until 700 ms pass with no typing.
        /// </summary>
        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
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

        public void Initialize(DependencyObject parent, String operationHeadline)
        {
            parentControl = parent;
            SelectLabel.Content = operationHeadline;
        }
        /// <summary>
        /// Widens the second column to fit each text block, measured at unbounded size. The column
        /// only grows, and a NaN width (auto) is replaced by the measured width. The presenter's
        /// margin is set to zero.
        /// </summary>
        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            GridView gridView = ListView_Baselines.View as GridView;
            if (gridView != null && gridView.Columns.Count >= 2)
            {
                TextBlock textBlock = (TextBlock)sender;
                textBlock.Measure(new Size(double.MaxValue, double.MaxValue));
                double desiredWidth = textBlock.DesiredSize.Width;
                GridViewColumnCollection columns = gridView.Columns;
                if (desiredWidth > columns[1].Width || Double.IsNaN(columns[1].Width))
                {
                    columns[1].Width = desiredWidth;
                }
                ContentPresenter parent = VisualTreeHelper.GetParent(textBlock) as ContentPresenter;
                if (parent != null)
                {
                    parent.Margin = new Thickness(0);
                }
            }
        }
        /// <summary>
        /// Starts name-filter mode over the whole repository. It clears any stored context, so a
        /// later switch to context mode falls back to the repository.
        /// </summary>
        public void FetchBaselines(String repositoryURL, String componentID, String nameFilter)
        {
            searchData = new SearchData
            {
                ComponentID = componentID,
                RepositoryURL = repositoryURL,
                WorkspaceID = null,
                WorkspaceName = null
            };
            nameFilterButton.IsChecked = true;
            handleUIOnFilterModeChange(true);
            resetContext(null, null, false);
            // A null filter is treated as empty. With an empty filter, or one equal to the text
            // already in the box, the fetch starts at once, because setting the text box to the
            // same text raises no TextChanged. Any other filter is left to the TextChanged timer,
            // which fetches once the delay expires.
            nameFilter = nameFilter == null ? "" : nameFilter;
            if (nameFilter.Length == 0 || nameFilter == nameBeginsWith.Text)
            {
                searchData.NameFilter = nameFilter;
                FetchBaselines(searchData);
            }
            nameBeginsWith.Text = nameFilter;
        }

        /// <summary>
        /// Starts a search limited to the given workspace or stream. NameFilter stays null, so no
        /// name filter is sent.
        /// </summary>
        public void FetchBaselines(String repositoryURL, String componentID, String workspaceID, String workspaceName, bool isStreamContext)
        {
            searchData = new SearchData
            {
                ComponentID = componentID,
                RepositoryURL = repositoryURL,
                WorkspaceID = workspaceID,
                WorkspaceName = workspaceName
            };
            resetContext(workspaceID, workspaceName, isStreamContext);
            FetchBaselines(searchData);
        }

        /// <summary>
        /// A context counts only when both id and name are non-empty; otherwise the control shows
        /// the no-context label. Both the stored and the current context type are updated, and the
        /// id and name are stored as given, even when empty.
        /// </summary>
        public void resetContext(String workspaceID, String workspaceName, bool isStreamContext)
        {
            if (String.IsNullOrEmpty(workspaceName) || String.IsNullOrEmpty(workspaceID))
            {
                contextImage.Source = null;
                contextName.Text = SCMUILibraryResources.NoContext;
                storedContextType = currentContext = ContextType.Repository;
            }
            else
            {
                if (isStreamContext)
                {
                    contextImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("..\\..\\images\\stream_obj.gif", UriKind.Relative));
                    storedContextType = currentContext = ContextType.Stream;
                }
                else
                {
                    contextImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("..\\..\\images\\workspace_obj.gif", UriKind.Relative));
                    storedContextType = currentContext = ContextType.Workspace;
                }
                contextName.Text = workspaceName;
            }
            storedContextId = workspaceID;
            storedContextName = workspaceName;
        }

        /// <summary>
        /// Shared by every search path. It blocks input while the runner works, shows the progress
        /// bar and sets the hint text from currentContext. The hint mentions the name filter only
        /// in repository mode with the name button checked and text present.
        /// </summary>
        private void FetchBaselines(SearchData data)
        {
            runner = new OperationRunner<SearchData, GetBaselinesDTO>(ProgressBar);
            ListView_Baselines.IsEnabled = false;
            nameBeginsWith.IsEnabled = false;
            contextSelectionButton.IsEnabled = false;
            ProgressBar.Visibility = Visibility.Visible;

            if (currentContext == ContextType.Repository)
            {
                // IsChecked is a nullable bool, and the indeterminate state counts as unchecked.
                bool filterByName = nameFilterButton.IsChecked != null ? (bool)nameFilterButton.IsChecked : false;
                String nameFilter = nameBeginsWith.Text;
                if (filterByName && !String.IsNullOrEmpty(nameFilter))
                {
                    operationHintLabel.Text = String.Format(SCMUILibraryResources.ShowingAllBaselines_MatchingNameFilter, nameFilter);
                }
                else
                {
                    operationHintLabel.Text = SCMUILibraryResources.ShowingAllBaselines;
                }
            }
            else if (currentContext == ContextType.Stream)
            {
                operationHintLabel.Text = String.Format(SCMUILibraryResources.ShowingStreamBaselines, data.WorkspaceName);
            }
            else
            {
                operationHintLabel.Text = String.Format(SCMUILibraryResources.ShowingWorksapceBaselines, data.WorkspaceName);
            }

            this.runner.Run(WorkerRun, searchData, WorkerCompleted);
        }

        /// <summary>
        /// Runs on the runner, not on the UI thread. Progress is split as 1 unit at the start, 2
        /// after the parameters are built, 5 for the sub-monitor on the server call and 1 in
        /// finally. Done runs even when the call throws.
        /// </summary>
        private GetBaselinesDTO WorkerRun(SearchData data, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingBaselines, 10);
            monitor.Worked(1);
            try
            {
                ParmsGetBaselines parms = new ParmsGetBaselines();
                parms.repositoryUrl = data.RepositoryURL;
                parms.componentItemId = data.ComponentID;   
                parms.workspaceItemId = data.WorkspaceID;           // data.WorkspaceID should be empty in Repository search case or else UI will be incorrect
                parms.baselineNameFilter = data.NameFilter;
                if (parms.workspaceItemId != null)
                {
                    // The 500 cap is set only for workspace or stream searches. Repository
                    // searches leave max unset.
                    parms.max = 500; // We assume there won't be more than 500 baselines per workspace
                }
                monitor.Worked(2);
                // Checks cancellation before the network call, so a search cancelled by the timer
                // can stop without querying the server.
                ProgressMonitorUtil.CheckCancel(monitor);
                return FilesystemClient.DefaultInstance.GetBaselines(parms, new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs with the runner's outcome. A cancelled or failed search returns early and leaves
        /// the previous list in place, while finally still restores the inputs and hides the
        /// progress bar.
        /// </summary>
        private void WorkerCompleted(SearchData input, GetBaselinesDTO result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.FetchingBaselinesTitle, SCMUILibraryResources.ProblemFetchingBaselines, error);
                    return;
                }
                // Results are applied only when this call is on the list's dispatcher thread;
                // otherwise they are dropped.
                if (result != null && ListView_Baselines.CheckAccess())
                {
                    AddBaselineInfo(input, result);
                }
            }
            finally
            {
                ListView_Baselines.IsEnabled = true;
                bool filterByName = nameFilterButton.IsChecked != null ? (bool)nameFilterButton.IsChecked : false;
                // Exactly one input is enabled and focused, matching the filter mode, so the user
                // can continue typing or choose a context.
                if (filterByName)
                {
                    nameBeginsWith.IsEnabled = true;
                    contextSelectionButton.IsEnabled = false;
                    nameBeginsWith.Focus();
                }
                else
                {
                    nameBeginsWith.IsEnabled = false;
                    contextSelectionButton.IsEnabled = true;
                    contextSelectionButton.Focus();
                }
                ProgressBar.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Replaces the list contents, which also removes the placeholder. The search's WorkspaceID
        /// decides which part of the result is used: repository baselines, or the history entries
        /// of a workspace.
        /// </summary>
        private void AddBaselineInfo(SearchData input, GetBaselinesDTO result)
        {
            if (input != null && result!=null)
            {
                baselineList.Clear();
                if (input.WorkspaceID == null && result.BaselinesInRepository != null)
                {
                    foreach (BaselineDTO baseline in result.BaselinesInRepository)
                    {
                        baselineList.Add(new BaselineListDialogData(baseline));
                    }
                }
                else if (input.WorkspaceID != null && result.BaselineHistoryEntriesInWorkspace != null)
                {
                    // History can list a baseline more than once. Only its first occurrence is
                    // kept, so entries A, B, A give A, B.
                    HashSet<String> itemIds = new HashSet<String>();
                    foreach (BaselineHistoryEntryDTO baselineHE in result.BaselineHistoryEntriesInWorkspace)
                    {
                        if (!itemIds.Contains(baselineHE.Baseline.ItemId))
                        {
                            baselineList.Add(new BaselineListDialogData(baselineHE.Baseline));
                            itemIds.Add(baselineHE.Baseline.ItemId);
                        }
                    }
                }
            }
        }

        private void ListView_Baselines_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedBaseline is set even if no item is selected. The handler runs only when the
            // click lands on a TextBlock, such as an item's text, and not on empty space.
            e.Handled = true;
            this.SelectedBaseline = ListView_Baselines.SelectedItem as BaselineListDialogData;
            if (e.OriginalSource is TextBlock && this.DoubleClickActionHandler != null)
            {
                this.DoubleClickActionHandler();
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Non-baseline selections leave SelectedBaseline unchanged, but the handler is still
            // notified.
            if (ListView_Baselines.SelectedItem is BaselineListDialogData)
            {
                this.SelectedBaseline = ListView_Baselines.SelectedItem as BaselineListDialogData;
            }
            if (SelectionChangedActionHandler != null)
            {
                SelectionChangedActionHandler();
            }
        }

        /// <summary>
        /// Context mode always clears the name filter before fetching.
        /// </summary>
        private void OnFilterByContextSelected(object sender, RoutedEventArgs e)
        {
            handleUIOnFilterModeChange(false);
            String nameFilter = "";
            fetchBaselinesOnFilterModeChange(nameFilter, false);
        }

        private void OnFilterByNameSelected(object sender, RoutedEventArgs e)
        {
            handleUIOnFilterModeChange(true);
            fetchBaselinesOnFilterModeChange(nameBeginsWith.Text, true);
        }

        /// <summary>
        /// Name mode always searches the repository. Context mode restores the stored workspace or
        /// stream only when both its id and name exist, and otherwise falls back to repository
        /// mode.
        /// </summary>
        private void fetchBaselinesOnFilterModeChange(String nameFilter, bool filterByName)
        {
            searchData.NameFilter = nameFilter;
            if (filterByName)
            {
                searchData.WorkspaceID = null;
                searchData.WorkspaceName = null;
                currentContext = ContextType.Repository;
            }
            else if (!String.IsNullOrEmpty(storedContextName) && !String.IsNullOrEmpty(storedContextId))
            {
                searchData.WorkspaceID = storedContextId;
                searchData.WorkspaceName = storedContextName;
                currentContext = storedContextType;
            }
            else
            {
                currentContext = ContextType.Repository;
            }
            FetchBaselines(searchData);
        }

        private void handleUIOnFilterModeChange(bool filterByName)
        {
            nameBeginsWith.IsEnabled = filterByName;
            contextGrid.IsEnabled = !filterByName;
        }

        /// <summary>
        /// Asks the user for a workspace or stream in the repository that searchData names. If the
        /// repository client cannot be found, it traces and does nothing.
        /// </summary>
        private void OnContextSelection(object sender, RoutedEventArgs e)
        {
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(searchData.RepositoryURL);
            if (repo == null)
            {
                RTCTrace.Msg(TraceLevel.Warning,"Cound not get ITeamRepository instance for "+searchData.RepositoryURL);
                return;
            }
            WorkspaceStreamPickerDataContext ctx = new WorkspaceStreamPickerDataContext(repo);
            WorkspaceStreamPickerDialog dlg = new WorkspaceStreamPickerDialog(parentControl, ctx);
            WPFUtil.ShowModalDialogOverridableByChildren(dlg);

            // Applies the choice only when the dialog returns true with a workspace selected. The
            // Stream flag picks the icon and hint, and the current NameFilter is kept for the new
            // search.
            if (dlg.DialogResult == true && dlg.SelectedWorkspace != null)
            {
                BasicWorkspaceDetails details = dlg.SelectedWorkspace;

                searchData.WorkspaceID = details.ItemId;
                searchData.WorkspaceName = details.Name;

                resetContext(details.ItemId, details.Name, details.Stream);

                FetchBaselines(searchData);
            }
        }
    }
}
