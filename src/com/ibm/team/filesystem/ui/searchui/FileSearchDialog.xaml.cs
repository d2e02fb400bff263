/*
 * Runs a modal WPF dialog that gathers file search criteria (repository, workspace or stream
 * location, component, name pattern, case sensitivity and a result limit) and, when Search is
 * accepted, exposes them through SearchCriteria and SearchRepository. The repository combo drives
 * the rest: changing the repository resets the location and component combos to their starting
 * entries and resets validation. Choosing a browse entry in either combo opens a picker dialog.
 * The chosen workspace's component flows are then checked against the selected component. Four
 * boolean flags record whether the name, location, component and limit inputs are acceptable, and
 * validateForm enables Search only when all four hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.validationrules;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.service.rest;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for FileSearchDialog.xaml
    /// </summary>
    public partial class FileSearchDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Last ordinary repository entry the user picked; it is restored when connecting to a new
        /// repository is abandoned, so the combo does not stay on the special new-repository entry.
        /// </summary>
        private RepositoryInfo savedRepoSelection;
        /// <summary>
        /// Set only by OnNamePatternChanged and false at start, so Search stays disabled until a
        /// usable name pattern has been typed.
        /// </summary>
        private bool nameValidator;
        /// <summary>
        /// Becomes true only after a workspace or stream is chosen through the picker dialog, and
        /// is cleared on every repository change by initializeValidator.
        /// </summary>
        private bool locationValidator;
        /// <summary>
        /// Workspace whose current component flows CheckComponentAndWorkspace scans; it is filled
        /// from the picker, from the workspace registry, or by a blocking fetch.
        /// </summary>
        private com.ibm.team.scm.Workspace selectedLocation;
        private int maxResults = 0;
        private string patternMatches = null;
        readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        /// <summary>
        /// The limit and component flags start true, so only the name and location flags hold
        /// Search back at first.
        /// </summary>
        private bool maxValValidator = true;
        private bool compValidator = true;
        /// <summary>
        /// These collections are the DataContext of the three combos, so inserts, removals and
        /// clears show in the lists straight away.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<LocationData> locationData = new System.Collections.ObjectModel.ObservableCollection<LocationData>() { };
        private readonly System.Collections.ObjectModel.ObservableCollection<RepositoryInfo> repositoryData = new System.Collections.ObjectModel.ObservableCollection<RepositoryInfo>() { };
        private readonly System.Collections.ObjectModel.ObservableCollection<ComponentData> componentData = new System.Collections.ObjectModel.ObservableCollection<ComponentData>() { };
        /// <summary>
        /// Entry put back at the top each time InitializeLocationCombo runs, and removed once a
        /// real location has been picked.
        /// </summary>
        private LocationData selectALocation = LocationData.SelectALocationNode;
        /// <summary>
        /// Display name that marks the blank repository entry, matched when a new connection
        /// replaces it.
        /// </summary>
        readonly string BLANK = "";

        /// <summary>
        /// The explicit interface event forwards subscriptions here, so bindings on MaxResults and
        /// PatternMatches receive the notifications raised below.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stays null unless OnSearch accepts the dialog, so callers should read it only after a
        /// true DialogResult.
        /// </summary>
        public ParmsFileSearchCriteria SearchCriteria { get; private set; }

        /// <summary>
        /// The maximum number of results the search may return.
        /// </summary>
        public int MaxResults
        {
            get { return maxResults; }
            set { 
                // Raising the notification lets the bound limit text box show the persisted value
                // assigned in the constructor.
                maxResults = value; OnPropertyChanged("MaxResults");
            }
        }

        /// <summary>
        /// The file name pattern entered into the name text box.
        /// </summary>
        public string PatternMatches
        {
            get { return patternMatches; }
            set { patternMatches = value; OnPropertyChanged("PatternMatches"); }
        }

        /// <summary>
        /// The repository in which the search is to be performed.
        /// </summary>
        public ITeamRepository SearchRepository  { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        public FileSearchDialog(DependencyObject parent)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            // Cleared so that a cancelled dialog leaves nothing for the caller to read.
            this.SearchCriteria = null;
            this.SearchRepository = null;
            searchButton.IsEnabled = true;

            this.repoCombo.DataContext = this.repositoryData;
            this.locationCombo.DataContext = this.locationData;
            this.componentCombo.DataContext = this.componentData;


            // The repositories are listed first; the location and component combos then start on
            // their first entry at index 0.
            FillRepositoryInfo();
            InitializeLocationCombo();
            InitializeComponentCombo();

            maxResultsTextBox.DataContext = this;
            // Starts from the limit saved by the last accepted search.
            MaxResults = SearchPersistedData.Instance.FileSearchMaxResults;

            this.nameBeginsWithText.DataContext = this;

            // The message reports the same upper bound of 2048 that checkMaxResult enforces.
            this.fileSearchIntegerValidationRule.ErrorMessage = string.Format(FilesystemUIResources.MaxResultsErrorMsg, 2048);
            this.namePatternValidationRule.ErrorMessage = FilesystemUIResources.FileNamePatternInvalid;
            Error_StackPanel.Visibility = Visibility.Collapsed;

            // Sets the final enabled state. With no logged-in repository selected, the combos and
            // Search are disabled. Otherwise validateForm decides, and because nameValidator is
            // still false, Search ends up disabled.
            UpdateControls();
        }

        #region Handle events

        /// <summary>
        /// Rebuilds the dependent combos so that no location or component from the previous
        /// repository survives. The flags are reset before UpdateControls recomputes the Search
        /// button.
        /// </summary>
        private void HandleRepositoryChange()
        {
            InitializeLocationCombo();
            InitializeComponentCombo();
            initializeValidator();
            UpdateControls();
        }

        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo newRepositoryInfo = GetRepositoryInfo();
            if (newRepositoryInfo != null)
            {
                // The special new-repository entry starts a connection instead of becoming the
                // search repository.
                if (newRepositoryInfo.IsNewRepository())
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repo != null)
                    {
                        newRepositoryInfo = new RepositoryInfo(repo);
                        // Once a real connection exists, the blank entry that filled an otherwise
                        // empty list is dropped.
                        if (repositoryData.Any(p => p.DisplayName == this.BLANK))
                        {
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == this.BLANK).Single());
                        }
                        repositoryData.Insert(0, newRepositoryInfo);
                        // Selecting the new entry raises this handler again, which takes the else
                        // branch, records the entry and rebuilds the dependent combos.
                        repoCombo.SelectedItem = newRepositoryInfo;
                    }
                    else
                    {
                        // The connection was abandoned or failed, so the previous choice is
                        // reselected rather than leaving the special entry selected.
                        repoCombo.SelectedItem = savedRepoSelection;
                    }
                }
                else
                {
                    savedRepoSelection = newRepositoryInfo;
                    HandleRepositoryChange();
                }
            }
            e.Handled = true;
        }

        private void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            // Acts only on a selected repository that is not logged in. Without a repository
            // object it opens a new connection and attaches it; otherwise it logs the existing one
            // in. UpdateControls then enables the combos if login succeeded.
            if (repoInfo != null && !repoInfo.IsLoggedIn())
            {
                if (repoInfo.GetRepository() == null)
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    repoInfo.SetRepository(repo);
                }
                else repoInfo.Login(this);
            }
            UpdateControls();
        }

        private RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }
        /// <summary>
        /// Figures out what repositories we know about and lines them up
        /// </summary>
        private void FillRepositoryInfo()
        {
            ITeamRepository[] repositories = repositoryClient.GetTeamRepositories();
            if (repositories != null && repositories.Length > 0)
            {
                RepositoryInfo selectedRepositoryInfo = null;
                for (int i = 0; i < repositories.Length; i++)
                {                    
                    RepositoryInfo repositoryInfo = new RepositoryInfo(repositories[i]);
                    repositoryData.Add(repositoryInfo);
                    // take the first one that was logged in and call that the selected repo
                    // unfortunately, you can't bind to Selected using Checked state
                    if (selectedRepositoryInfo == null && repositoryInfo.IsLoggedIn())
                    {
                        selectedRepositoryInfo = repositoryInfo;
                    }
                }
                // If no repository is logged in, this stays null and the combo shows no selection,
                // which UpdateControls treats as not logged in.
                repoCombo.SelectedItem = selectedRepositoryInfo;
            }
            else
            {
                // With no known repositories, a blank entry precedes the new-repository entry;
                // OnRepositorySelect later removes it by its empty display name.
                repositoryData.Add(RepositoryInfo.BlankRepo);                
            }
            // this is the special login to new repository object
            repositoryData.Add(new RepositoryInfo(null));
        }
        /// <summary>
        /// Handles the two kinds of location entry: the workspace/stream browse entry opens a
        /// picker, and a listed workspace or stream loads its workspace data. Either way, the
        /// component is rechecked afterwards.
        /// </summary>
        private void locationComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                LocationData locationData = locationCombo.SelectedItem as LocationData;
                if (locationData != null && locationData.IsWorkspaceStreamNode)
                {
                    var workspaceStreamPickerDataContext = new WorkspaceStreamPickerDataContext(GetRepositoryInfo().GetRepository());
                    WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this, workspaceStreamPickerDataContext);
                    WPFUtil.ShowModalDialog(dialog);

                    if (dialog.DialogResult == true && dialog.SelectedWorkspace != null)
                    {
                        com.ibm.team.scm.common.BasicWorkspaceDetails selectedWorkspaceRef = dialog.SelectedWorkspace;
                        ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedWorkspaceRef.repositoryUrl);
                        this.selectedLocation = ScmClient.DefaultInstance.GetWorkspace(repo, selectedWorkspaceRef.ItemId, null).Workspace;

                        LocationData newLocationData = new LocationData(selectedWorkspaceRef.ItemId, selectedWorkspaceRef.Name, selectedWorkspaceRef.Stream);
                        // The handler is detached so that setting SelectedItem from code does not
                        // re-enter this method and open the picker a second time.
                        locationCombo.SelectionChanged -= this.locationComboSelectionChanged;
                        // A workspace already in the list is reselected instead of inserted twice;
                        // entries are matched by item id.
                        if (this.locationData.Any(p => p.ItemID.Equals(selectedWorkspaceRef.ItemId)))
                        {
                            locationCombo.SelectedItem = getExistingLocationfromList(selectedWorkspaceRef.ItemId);
                        }
                        else
                        {
                            this.locationData.Insert(0, newLocationData);
                            locationCombo.SelectedItem = newLocationData;
                        }

                        locationCombo.SelectionChanged += this.locationComboSelectionChanged;

                        // After the first real pick, the "select a location" entry is no longer
                        // offered.
                        if (this.locationData.Any(p => p.IsSelectALocationNode))
                        {
                            this.locationData.Remove(this.locationData.Where(i => i.IsSelectALocationNode).Single());
                        }

                        locationValidator = true;
                    }
                    else
                    {
                        // The picker was cancelled, so the item still shown in the selection box
                        // is reselected and the browse entry does not remain chosen.
                        locationCombo.SelectedIndex = locationCombo.Items.IndexOf(locationCombo.SelectionBoxItem);
                    }
                }
                else if (locationData != null && locationData.IsWorkspaceStream)
                {
                    // For a listed workspace, the data of the locally registered working copy is
                    // used when the registry has one; otherwise the workspace is fetched from the
                    // repository.
                    var registry = WorkspaceRegistry.DefaultInstance;
                    ITeamRepository repo = repoInfo.GetRepository();
                    WorkspaceWorkingCopy workspaceWorkingCopy = registry.GetWorkspace(repo.ConnectionInfo.RepositoryURI, locationData.ItemID);
                    if (workspaceWorkingCopy != null)
                    {
                        selectedLocation = workspaceWorkingCopy.DTO;
                    }
                    else
                    {
                        changeSelectedLocation(repo, locationData.ItemID);
                    }
                }
                // Revalidates the current component against the new location.
                CheckComponentAndWorkspace();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Fetches the workspace on a blocking OperationRunner that shows progress in the status
        /// bar. monitor.Done sits in finally so progress ends even if the fetch throws. On
        /// cancellation or error, selectedLocation keeps its previous value, and errors go to
        /// ExceptionHandler.
        /// </summary>
        private void changeSelectedLocation(ITeamRepository repository, string workspaceItemId)
        {
            //Progress viewer
            var viewer = new VsStatusbarProgressViewer(this.Dispatcher, FilesystemUIResources.FETCHING_WORKSPACES_STREAM);
            var runner = new OperationRunner<object, com.ibm.team.scm.Workspace>(viewer) { IsBlocking = true };

            runner.Run((o, monitor) =>
            {
                try
                {
                    return ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, monitor).Workspace;
                }
                finally
                {
                    monitor.Done();
                }
            }, workspaceItemId, (o, workspaceDTO, isCancelled, error) =>
            {
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.HandleException(FilesystemUIResources.FETCHING_WORKSPACES_STREAM, FilesystemUIResources.ErrorFetchingWorkspaceStreams, error);
                    return;
                }
                selectedLocation = workspaceDTO;
                return;
            });
        }

        /// <summary>
        /// Runs on repository change: re-evaluates the limit text, requires a fresh location pick,
        /// and clears any component mismatch because the component combo has just been rebuilt.
        /// </summary>
        private void initializeValidator()
        {
            checkMaxResult();
            locationValidator = false;
            compValidator = true;
        }

        #endregion

        #region supporting methods

        /// <summary>
        /// The browse entry sits at index 1 and index 0 is selected, so no real component is chosen
        /// until the user picks one.
        /// </summary>
        private void InitializeComponentCombo()
        {            
            componentData.Clear();
            componentData.Add(ComponentData.SelectAComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            componentCombo.SelectedIndex = 0;            
        }

        private void InitializeLocationCombo()
        {
            locationData.Clear();
            this.locationData.Add(this.selectALocation);
            locationData.Add(LocationData.WorkspaceStreamLocationNode);
            locationCombo.SelectedIndex = 0;            
        }

        /// <summary>
        /// form should not be valid until all validations are met
        /// </summary>
        private void validateForm()
        {
            // For example, a valid name, a picked location, a matching component and a limit of 50
            // enable Search; any single false flag disables it.
            if (this.nameValidator && this.locationValidator && this.compValidator && maxValValidator)
            {
                searchButton.IsEnabled = true;
                return;
            }
            searchButton.IsEnabled = false;
        }

        private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                ComponentData selected = componentCombo.SelectedItem as ComponentData;
                // The browse entry opens ComponentList, scoped to the selected workspace's id when
                // there is one. On acceptance the combo is rebuilt and the chosen component is
                // inserted first and selected, which raises this handler again for that real
                // component.
                if (selected != null && selected.IsBrowseNode)
                {
                    ComponentList listComponents = new ComponentList(this, repoInfo, GetLocationIDIfWorkspaceStream());
                    listComponents.FetchComponents();
                    if (listComponents.DialogResult == true)
                    {
                        InitializeComponentCombo();
                        componentData.Insert(0, listComponents.SelectedComponent);
                        componentCombo.SelectedItem = listComponents.SelectedComponent;
                    }
                    else
                    {
                        // Cancelled, so the item still shown in the selection box is reselected.
                        componentCombo.SelectedIndex = componentCombo.Items.IndexOf(componentCombo.SelectionBoxItem);
                    }
                }
                else
                {
                    // A non-browse choice clears any earlier mismatch; CheckComponentAndWorkspace
                    // sets it false again if the location lacks the component.
                    compValidator = true;
                }
                CheckComponentAndWorkspace();
            }
            e.Handled = true;
        }

        private string GetLocationIDIfWorkspaceStream()
        {
            LocationData locationData = locationCombo.SelectedItem as LocationData;

            // Returns an id only for a real workspace or stream entry; null lets ComponentList
            // list components without a location.
            if (locationData == null || locationData.IsSpecial || !locationData.IsWorkspaceStream)
            {
                return null;
            }
            return locationData.ItemID;
        }

        private void CheckComponentAndWorkspace()
        {
            Error_StackPanel.Visibility = Visibility.Collapsed;
            this.errorText.Content = String.Empty;

            // The check runs only when both ids and selectedLocation are present; otherwise
            // compValidator keeps its value. Example: if component C is selected and the workspace
            // flows hold only A and B, the error shows, compValidator becomes false and Search is
            // disabled.
            if (GetComponentID() != null && GetLocationID() != null && selectedLocation != null)
            {
                String compId = GetComponentID();
                foreach (com.ibm.team.scm.ComponentFlow flow in selectedLocation.CurrentComponentFlows)
                {
                    com.ibm.team.scm.Component comp = (com.ibm.team.scm.Component)flow.Component;
                    if (comp.ItemId.Equals(compId))
                    {
                        compValidator = true;
                        validateForm();
                        return;
                    }
                }
                Error_StackPanel.Visibility = Visibility.Visible;
                this.errorText.Content = FilesystemUIResources.LocationDoesNotContainComponent;
                compValidator = false;
            }
            validateForm();
        }

        /// <summary>
        /// Get the component ID of the component currently selected
        /// in the component combo box.
        /// </summary>
        /// <returns>
        /// the item id of the selected component or null if
        /// a special component was selected or no component
        /// was selected.
        /// </returns>
        private string GetComponentID()
        {
            ComponentData selected = componentCombo.SelectedItem as ComponentData;
            if (selected == null || selected.IsSpecial)
            {
                return null;
            }
            return selected.ItemID;
        }

        /// <summary>
        /// Get the Workspace ID of the component currently selected
        /// in the Workspace combo box.
        /// </summary>
        /// <returns>
        /// the item id of the selected Workspace or null if
        /// a special Workspace was selected or no Workspace
        /// was selected.
        /// </returns>
        private string GetLocationID()
        {
            LocationData selected = locationCombo.SelectedItem as LocationData;
            if (selected == null || selected.IsSpecial)
            {
                return null;
            }
            return selected.ItemID;
        }

        /// <summary>
        /// Returns null when no entry has the id; the caller uses it only after Any has confirmed a
        /// match.
        /// </summary>
        private LocationData getExistingLocationfromList(string itemId)
        {
            foreach (LocationData ld in locationData)
            {
                if (ld.ItemID.Equals(itemId))
                {
                    return ld;
                }
            }
            return null;
        }

        /// <summary>
        /// Figure out an appropriate name filter. This could be null or empty which should be interpreted
        /// as don't care if its present.
        /// </summary>
        /// <returns>The string to use as a name filter or null.</returns>
        private string GetPrefixName()
        {
            // Trimming makes whitespace-only input count as no filter, so "  " yields null.
            string prefixText = this.nameBeginsWithText.Text.Trim();
            if (!String.IsNullOrEmpty(prefixText))
            {
                return prefixText;
            }
            return null;
        }

        /// <summary>
        /// Search button pressed - gather all the data fro this form, save it and make it
        /// available to the caller.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            // Accepts only with a logged-in repository; setting DialogResult closes the dialog
            // either way.
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                this.SearchCriteria = GetSearchParms();
                this.SearchRepository = repoInfo.GetRepository();
                // The limit is saved only on acceptance, so cancelling keeps the earlier saved
                // value.
                SearchPersistedData.Instance.FileSearchMaxResults = MaxResults;
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }
        }

        private ParmsFileSearchCriteria GetSearchParms()
        {
            // Null component, location or name values are passed as they are; the fixed strings
            // limit the search to file items in a workspace context.
            var criteria = new ParmsFileSearchCriteria()
            {
                componentItemId = GetComponentID(),
                locationItemId = GetLocationID(),
                length = MaxResults,
                contextType = "Workspace",
                name = GetPrefixName(),
                isNameCaseSensitive = this.caseSensitive.IsChecked == true,
                versionableItemType = "FileItem",
                versionableItemTypeNamespace = "com.ibm.team.scm",
            };
            return criteria;
        }

        private void UpdateControls()
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                // Inside this branch the repository is logged in, so the login button ends up
                // disabled.
                loginButton.IsEnabled = !repoInfo.IsLoggedIn();
                locationCombo.IsEnabled = componentCombo.IsEnabled = true;
                validateForm();
            }
            else
            {
                loginButton.IsEnabled = true;
                // Without a logged-in repository, nothing can be chosen or searched, and logging
                // in is the only action left.
                locationCombo.IsEnabled = componentCombo.IsEnabled = searchButton.IsEnabled = false;
            }
        }

        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            checkMaxResult();
            validateForm();
        }

        private void checkMaxResult()
        {
            int num;
            // Reads the text box directly and accepts whole numbers from 1 to 2048: "50" passes,
            // while "0", "2049", "abc" and "" fail.
            if (int.TryParse(maxResultsTextBox.Text, out num) && num > 0 && num <= 2048)
            {
                maxValValidator = true;
            }
            else
            {
                maxValValidator = false;
            }
        }

        private void OnNamePatternChanged(object sender, TextChangedEventArgs e)
        {
            this.nameValidator = false;
            Regex regularExpressionObject = new Regex("^((\\\\?)(\\\\*)([\\\\?\\\\*]*))+$");
            String patternString = GetPrefixName();
            this.nameValidator = false;
            // A pattern is accepted when it is non-empty after trimming and is not made up only of
            // backslash, question mark and asterisk characters. For example, "*.cs" is valid,
            // while "**" and "?*" are not. An empty box leaves nameValidator false.
            if (patternString != null && patternString.Length > 0 && !regularExpressionObject.IsMatch(patternString))
            {
                this.nameValidator = true;
            }
            // Search is re-enabled or disabled on every keystroke.
            validateForm();
        }
        #endregion
    }
}
