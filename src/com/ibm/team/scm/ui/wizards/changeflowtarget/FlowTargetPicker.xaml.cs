/*
 * Provides a search-as-you-type picker of streams and workspaces, plus the converters and
 * parameter objects it and the wizard use. Typing restarts a 700 ms timer, while radio changes
 * search at once. Either way the previous runner is cancelled and a new background search runs
 * through ChangeFlowTargetViewModel, whose results are copied into the bound ItemsToDisplay
 * collection. InitPicker must be called first, because it creates that view model and binds the
 * list. A placeholder DUMMY_WORKSPACE entry may appear in the results: selecting it disables
 * saving, double-clicking it does nothing, and the converters gray it out and give it no icon.
 */
using com.ibm.team.foundation.ui.wizards;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using FilesystemClient = com.ibm.team.filesystem.client.FilesystemClient;
using WorkspaceDetailsDTO = com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO;
using com.ibm.team.scm.client;
using com.ibm.team.process.ui.authentication;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public partial class FlowTargetPicker : UserControl
    {
        /// <summary>
        /// Raised when a real result is double-clicked, just before the wizard is closed as
        /// Finished.
        /// </summary>
        public event EventHandler PerformOkAction;
        /// <summary>
        /// Raised by ToggleSaveButton and OnSelectWorkspace so the hosting page can enable or
        /// disable its save control.
        /// </summary>
        public event EventHandler EnableSave;
        public event EventHandler DisableSave;
        private ScmClient scmclient = ScmClient.DefaultInstance;
        /// <summary>
        /// Set by InitPicker or the Data setter; used to close the wizard and as the parent of the
        /// login dialog.
        /// </summary>
        private FlowTargetPickerData data;
        /// <summary>
        /// Last real result chosen in the list; the placeholder entry is never stored here.
        /// </summary>
        private WorkspaceViewModel selectedWorkspace = null;

        /// <summary>
        /// The collection of dataitems that are *actually* returned on a search
        /// In our case, its just the Streams and the Workspaces
        /// </summary>
        private ObservableCollection<WorkspaceViewModel> _ItemsToDisplay = new ObservableCollection<WorkspaceViewModel>();
        /// <summary>
        /// Serves as the list's DataContext. Each search clears and refills this same collection
        /// instance, so the binding sees every change.
        /// </summary>
        public ObservableCollection<WorkspaceViewModel> ItemsToDisplay
        {
            get { return _ItemsToDisplay ?? (new ObservableCollection<WorkspaceViewModel>()); }
        }

        public FlowTargetPickerData Data { set { this.data = value; } }

        /// <summary>
        /// Placeholder entry, compared with == against list items.
        /// </summary>
        private WorkspaceViewModel DummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
        /// <summary>
        /// Debounces typing: each change restarts it, and its tick starts the search.
        /// </summary>
        private DispatcherTimer delayTimer = null;
        /// <summary>
        /// Radio choice used for searches; it is refreshed by GetCurrentRadioSelection only when
        /// RecomputeResults runs.
        /// </summary>
        private SelectionType currentRadioSelection;

        /// <summary>
        /// Created by InitPicker; runs the searches and holds SearchResult. It is null until then.
        /// </summary>
        private ChangeFlowTargetViewModel cftViewModel;
        public ChangeFlowTargetViewModel Model
        {
            get
            {
                return this.cftViewModel ;
            }
        }
        /// <summary>
        /// Runner of the latest search, kept so that a newer search can cancel it first.
        /// </summary>
        private OperationRunner<ParmsChangeFlowTarget, object> runner = null;

        public FlowTargetPicker()
        {
            this.delayTimer = new DispatcherTimer();
            // For example, typing "abc" quickly starts one search 700 ms after the last key rather
            // than three searches.
            this.delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            this.delayTimer.Tick += delayTimer_Tick;

            InitializeComponent();
            this.TextBox_SearchString.Focus();
        }

        private void OnClickDefaultButton(object sender, RoutedEventArgs e)
        {
 
        }

        /// <summary>
        /// Stopping and then starting resets the countdown, so the search waits for 700 ms with no
        /// edits.
        /// </summary>
        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            if (!this.delayTimer.IsEnabled)
            {
                this.delayTimer.Start();
            }
            else
            {
                this.delayTimer.Stop();
                this.delayTimer.Start();
            }
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ListBoxItem listboxItem = sender as ListBoxItem;
            WorkspaceViewModel model = ((WorkspaceViewModel)listboxItem.Content);
            if (model == DummyWorkspace) { return; }
            // The host's OK action runs before the wizard is closed as Finished.
            this.PerformOkAction(sender, e);
            this.data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, this.data));
        }

        /// <summary>
        /// OnTextChange has delayed 700 ms while there were no changes in the user text.
        /// Now the text is inputed = start the search
        /// </summary>
        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopped so that the tick fires once per pause in typing.
            delayTimer.Stop();
            if (this.runner != null)   
            { 
                try
                {
                    // A failure to cancel is only logged; the new search starts regardless.
                    this.runner.Cancel();
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "FlowTargetPicker::delayTimer_Tick: the previous search may still be running " + ex);
                }
            }
            PerformSearch(TextBox_SearchString.Text, currentRadioSelection);
        }

        /// <summary>
        /// Re-reads the radio buttons and searches at once, skipping the typing delay.
        /// </summary>
        public void RecomputeResults(object sender, RoutedEventArgs e)
        {
            GetCurrentRadioSelection();
            if (this.runner != null)
            {
                try
                {
                    this.runner.Cancel();
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "FlowTargetPicker::RecomputeResults: the previous search may still be running " + ex);
                }
            }
            PerformSearch(TextBox_SearchString.Text, currentRadioSelection);
        }

        private void OnSelectWorkspace(object sender, RoutedEventArgs e)
        {
            // Save is first toggled from the list state; the placeholder then overrides it to
            // disabled.
            this.ToggleSaveButton(sender, e);
            if (ListBox_SearchResult.HasItems)
            {
                WorkspaceViewModel model = (sender as ListBox).SelectedItem as WorkspaceViewModel;
                if (model == DummyWorkspace) { this.DisableSave(sender, e);  return; }
                this.selectedWorkspace = model;
            }
        }

        public WorkspaceViewModel GetSelection()
        {
            return this.selectedWorkspace;
        }

        /// <summary>
        /// RadioButton changed state
        /// So do not delay the search anymore.. do it right away
        /// </summary>
        private void GetCurrentRadioSelection()
        {
            // Stream wins if checked, then Workspace; with neither checked, the search is COMMON.
            if (Radio_Stream.IsChecked == true)
            {
                currentRadioSelection = SelectionType.STREAM;
            }
            else if (Radio_Workspace.IsChecked == true)
            {
                currentRadioSelection = SelectionType.WORKSPACE;
            }
            else
            {
                currentRadioSelection = SelectionType.COMMON;
            }
        }

        /// <summary>
        /// Enable or disable SaveButton depending on the SearchResults. No results = no save allowed
        /// </summary>
        private void ToggleSaveButton(object sender, EventArgs e)
        {
            // Saving needs a non-empty list and a selected row; SelectedIndex is -1 when no row is
            // selected.
            if (!this.ListBox_SearchResult.HasItems || this.ListBox_SearchResult.SelectedIndex == -1)
            {
                DisableSave(sender, e);
            }
            else
            {
                EnableSave(sender, e);
            }
        }

        #region Starts here - rework of the querying - entire query goes in background!

        private void PerformSearch(string searchCriteria, SelectionType type)
        {
            // A null search text becomes empty, as when InitPicker starts the first search. The
            // monitor is left null here and filled in by WorkerRunSearch.
            searchCriteria = searchCriteria == null ? string.Empty : searchCriteria;
            ParmsChangeFlowTarget parameters = new ParmsChangeFlowTarget(searchCriteria, type, null);

            EmbeddedProgressViewer progress = new EmbeddedProgressViewer(this.Block_Progress, true);
            this.runner = new OperationRunner<ParmsChangeFlowTarget, object>(progress);
            runner.IsBlocking = false;
            // The runner is stored before Run so that a later tick or radio change can cancel this
            // search.
            runner.Run(WorkerRunSearch, parameters, WorkerCompletedSearch);
        }

        /// <summary>
        /// Passes the runner's monitor to the view model's Search command through the parameters
        /// object, then turns a cancel into OperationCanceledException, with Done always running.
        /// Results stay in cftViewModel.SearchResult rather than in the return value.
        /// </summary>
        private object WorkerRunSearch(ParmsChangeFlowTarget input, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(SCMUILibraryResources.SearchingProgressMsg, 100);

                input.Monitor = monitor;
                this.cftViewModel.Search.Execute(input);
                // if user canceled, handle now
                if (monitor.Canceled)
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

        private void WorkerCompletedSearch(ParmsChangeFlowTarget input, object result, bool isCancelled, Exception error)
        {
            // A cancelled search, such as one superseded by newer input, leaves the list
            // unchanged.
            if (isCancelled) { return; }

            if (error != null)
            {
                // For an authentication failure, the repository is marked as logging in with an
                // auth error state and a login dialog is shown. After a successful login, the same
                // search text and selection are retried. A failed login, like any other error,
                // closes the wizard as Canceled.
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository repo = ((AuthenticationRequiredException)error).Repository;
                    // set the error state to authentication required
                    repo.State = TeamRepositoryState.LOGGING_IN;
                    repo.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH;
                    CommonLoginUtils.Login(data.Parent, repo);
                    if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        // Success! Retry the operation
                        this.PerformSearch(input.SearchCriteria, input.RadioSelectionType);
                        return;
                    }
                }
                else
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.ChangeFlowTarget, SCMUILibraryResources.GenericErrorSearchingStreams, error);
                }
                data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
                return;
            }

            this._ItemsToDisplay.Clear();
            foreach (WorkspaceViewModel searchResult in this.cftViewModel.SearchResult)
            {
                this._ItemsToDisplay.Add(searchResult);
            }
            // Save state is recomputed for the new list.
            ToggleSaveButton(this, new EventArgs());
        }

        #endregion
        /// <summary>
        /// Does nothing for null data. Otherwise it stores the data, creates the view model, starts
        /// a search with empty text under the current radio selection, and binds the list to
        /// ItemsToDisplay.
        /// </summary>
        public void InitPicker(FlowTargetPickerData data)
        {
            this.TextBox_SearchString.Focus();
            // issue# 22458 Set repository as I can't set the data context on constructor
            if (data != null)
            {
                this.data = data;
                cftViewModel = new ChangeFlowTargetViewModel(data);
                PerformSearch(null, currentRadioSelection);
                this.ListBox_SearchResult.DataContext = this.ItemsToDisplay;
            }
        }
    }

    /// <summary>
    /// Image converters
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class ImageConverter : IValueConverter
    {
        private WorkspaceViewModel DummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
        private BitmapImage streamIcon = new BitmapImage(new Uri(@"..\..\images\stream_obj.gif", UriKind.Relative));
        private BitmapImage workspaceIcon = new BitmapImage(new Uri(@"..\..\images\workspace_obj.gif", UriKind.Relative));
        private BitmapImage separatorIcon = new BitmapImage(new Uri(@"..\..\images\Jazz_16.gif", UriKind.Relative));

        /// <summary>
        /// Returns no icon for null or the placeholder, the stream icon when Workspace.Stream is
        /// set, and the workspace icon otherwise.
        /// </summary>
        public object Convert(Object value, Type targetType,
                                Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) { return null; }
            if ((WorkspaceViewModel)value == DummyWorkspace) { return null; }
            return ((WorkspaceViewModel)value).Workspace.Stream ? streamIcon : workspaceIcon;
        }

        /// <summary>
        /// Conversion is one-way; converting back throws NotSupportedException.
        /// </summary>
        public object ConvertBack(Object value, Type targetType,
                                Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    
    /// <summary>
    /// Font color converter
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class FontColorConverter : IValueConverter
    {
        private WorkspaceViewModel DummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
        private Brush BlackBrush = new SolidColorBrush(Colors.Black);
        private Brush GrayBrush = new SolidColorBrush(Colors.LightGray);

        /// <summary>
        /// Grays the placeholder entry and draws every other item in black.
        /// </summary>
        public object Convert(Object value, Type targetType,
                                Object parameter, System.Globalization.CultureInfo culture)
        {
            if ((WorkspaceViewModel)value == DummyWorkspace) { return GrayBrush; }
            return BlackBrush;
        }

        public object ConvertBack(Object value, Type targetType,
                                Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Search request: the text, the radio selection, and a monitor that is set inside
    /// WorkerRunSearch. A retry after login reuses the text and selection.
    /// </summary>
    public class ParmsChangeFlowTarget
    {
        public ParmsChangeFlowTarget(string searchCriteria, SelectionType type, IProgressMonitor monitor)
        {
            this.SearchCriteria = searchCriteria;
            this.RadioSelectionType = type;
            this.Monitor = monitor;
        }

        public string  SearchCriteria  { get;  set; }
        public SelectionType RadioSelectionType { get;  set; }
        public IProgressMonitor Monitor { get;  set; }
    }

    /// <summary>
    /// Save request built by the wizard's WorkerRunSave. Selection is null when the flow stays with
    /// the source repository workspace, and Monitor carries half of the save's progress units.
    /// </summary>
    internal class ParmsSaveFlowTarget
    {
        public ParmsSaveFlowTarget(BasicWorkspaceDetails selection, bool isIncoming, bool isOutgoing, bool isSetAsDefault, IProgressMonitor monitor)
        {
            this.Selection = selection;
            this.IsIncoming = isIncoming;
            this.IsOutgoing = isOutgoing;
            this.IsSetAsDefault = isSetAsDefault;
            this.Monitor = monitor;
        }
        public BasicWorkspaceDetails Selection;
        public bool IsIncoming;
        public bool IsOutgoing;
        public bool IsSetAsDefault;
        public IProgressMonitor Monitor;
    }
}
