/*
 * A modal WPF dialog that collects the criteria for a file-lock search and, when Search succeeds,
 * exposes them to the caller as SearchCriteria together with SearchRepository. Four observable
 * collections back the repository, location, component and owner combos. Choosing a repository
 * resets the other three. Each selection handler opens a picker dialog when a special browse entry
 * is chosen, inserts the pick at the top, then calls UpdateControls. UpdateControls sets which
 * controls are enabled from the login state and the max-results text, and
 * CheckComponentAndWorksapce disables Search when the chosen location lacks the chosen component.
 * The max-results value is loaded from SearchPersistedData and written back on Search.
 */
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.searchdata;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.validationrules;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.dialogs;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for LocksSearchDialog.xaml
    /// </summary>
    public partial class LocksSearchDialog : Window, System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Obtained once when the dialog is built; FillRepositoryInfo uses it to list the known
        /// repositories.
        /// </summary>
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        private int maxResults;

        public ITeamRepository SearchRepository { get; private set; }

        /// <summary>
        /// Last ordinary repository entry the user selected. OnRepositorySelect restores it when
        /// creating a new connection is cancelled; it starts null, so a cancel before any such
        /// selection sets the combo's selection to null.
        /// </summary>
        private RepositoryInfo savedRepoSelection = null;

        /// <summary>
        /// Compared with each entry's DisplayName in OnRepositorySelect to find the placeholder
        /// entry and remove it before a newly created connection is inserted.
        /// </summary>
        private readonly String BLANK = "";

        /// <summary>
        /// Workspace or stream fetched for the current location. It is kept so
        /// CheckComponentAndWorksapce only asks the server again when the location's item ID
        /// changes.
        /// </summary>
        private Workspace selectedLocation;

        private readonly ObservableCollection<LocationData> locationData;
        private readonly ObservableCollection<ComponentData> componentData;
        private readonly ObservableCollection<UserData> ownedByUserData;
        private readonly ObservableCollection<RepositoryInfo> repositoryData;

        #region events
        /// <summary>
        /// Raised through the explicit INotifyPropertyChanged implementation below, so bindings
        /// such as the max-results text box see changes to MaxResults.
        /// </summary>
        protected event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied first, so the null check and the call use the same handler
            // list even if a subscriber is removed in between.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region accessors
        /// <summary>
        /// Bound to maxResultsTextBox, whose DataContext is this dialog; the change notification
        /// lets the box show the persisted value assigned in the constructor.
        /// </summary>
        public int MaxResults
        {
            get { return maxResults; }
            set
            {
                maxResults = value;
                this.OnPropertyChanged("MaxResults");
            }
        }

        /// <summary>
        /// Item ID of the file picked with Browse, or null for no file filter. ClearModifiesItem
        /// resets it whenever the repository, component or location changes, because the file was
        /// picked under the old ones.
        /// </summary>
        public string ModifiesItem { get; set; }

        /// <summary>
        /// Built by GetSearchParms and set only when Search is pressed while logged in; otherwise
        /// it stays null.
        /// </summary>
        public ParmsLockSearchCriteria SearchCriteria { get; private set; }
        #endregion


        /// <summary>
        /// The four collections are created and bound before FillRepositoryInfo. Selecting the
        /// first repository there runs OnRepositorySelect, which clears and refills these
        /// collections.
        /// </summary>
        public LocksSearchDialog(DependencyObject parent)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            this.SearchRepository = null;

            // Kept off until the UpdateControls call at the end of the constructor decides from
            // the login state and the max-results text.
            this.searchButton.IsEnabled = false;

            componentData = new ObservableCollection<ComponentData>();
            this.componentCombo.DataContext = componentData;

            this.locationData = new ObservableCollection<LocationData>();
            this.locationCombo.DataContext = locationData;

            this.ownedByUserData = new ObservableCollection<UserData>();
            this.ownedByCombo.DataContext = ownedByUserData;

            this.repositoryData = new ObservableCollection<RepositoryInfo>();
            this.repoCombo.DataContext = repositoryData;

            this.FillRepositoryInfo();

            // Owner choices are added here only if the list is still empty, because no
            // OnRepositorySelect runs when no repository is selected.
            if (ownedByUserData.Count == 0)
            {
                AddUserSelections(this.ownedByCombo.DataContext as ObservableCollection<UserData>);
            }
            // Index 0 is the any-user entry, which AddUserSelections always adds first.
            ownedByCombo.SelectedIndex = 0;

            maxResultsLabel.Content = FilesystemUIResources.MaxResults;
            maxResultsTextBox.DataContext = this;
            // Loads the value saved by the last successful search; OnSearch stores it again.
            MaxResults = SearchPersistedData.Instance.LocksSearchMaxResults;
            // The rule rejects values that are not positive, and the message names Int32.MaxValue
            // as the upper bound.
            integerValidtionRule.ErrorMessage = string.Format(FilesystemUIResources.MaxResultsErrorMsg, Int32.MaxValue);
            integerValidtionRule.CheckForPositiveNumber = true;

            // If OnRepositorySelect has already run, this only rebuilds the same two special
            // entries and selects the any entry again.
            InitializeComponentCombo();

            this.browseModifiesFileButton.Content = FilesystemUIResources.Browse;
            this.clearModifiesFileButton.Content = FilesystemUIResources.ClearButton;

            UpdateControls();
        }
 
        #region event handlers
        /// <summary>
        /// Components, streams, owners and files all belong to one repository, so every dependent
        /// selection is reset. Rebuilding the owner list also drops contributors that were picked
        /// for the previous repository.
        /// </summary>
        private void HandleRepositoryChange()
        {
            ownedByUserData.Clear();
            AddUserSelections(this.ownedByCombo.DataContext as ObservableCollection<UserData>);
            ownedByCombo.SelectedIndex = 0;
            InitializeComponentCombo();
            InitializeLocationCombo();
            ClearModifiesItem();
        }

        /// <summary>
        /// Leaves only the any and browse entries and selects any (index 0). OnComponentSelect also
        /// calls it before inserting a picked component, so at most one picked component sits above
        /// the special entries.
        /// </summary>
        private void InitializeComponentCombo()
        {
            componentData.Clear();
            componentData.Add(ComponentData.AnyComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            
            componentCombo.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Streams are listed only for a logged-in repository; otherwise the combo holds just the
        /// any and stream-browse entries.
        /// </summary>
        private void InitializeLocationCombo()
        {
            locationData.Clear();
            locationData.Add(LocationData.AnyLocationNode);
            locationData.Add(LocationData.StreamLocationNode);

            var repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                LoadStreams(repoInfo.GetRepository(), locationData);
            }
            locationCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the streams already cached by the workspace registry rather than asking the
        /// server. It keeps those whose Repository is the same object as repo, because == on an
        /// interface type compares references.
        /// </summary>
        private static void LoadStreams(ITeamRepository repo, ICollection<LocationData> collection)
        {
            if (repo != null)
            {
                List<StreamWorkingCopy> streamwc = WorkspaceRegistry.DefaultInstance.GetCachedStreams();
                foreach (StreamWorkingCopy wc in streamwc)
                {
                    if (wc.Repository == repo)
                    {
                        collection.Add(new LocationData(wc.DTO.ItemId, wc.DisplayName, true));
                    }
                }
            }
        }

        /// <summary>
        /// With no repositories, a placeholder entry is added and nothing is selected; otherwise
        /// there is one entry per repository and the first is selected. Either way an entry with a
        /// null repository is appended last, and selecting it starts a new connection. For example,
        /// two repositories give [A, B, new] with A selected.
        /// </summary>
        private void FillRepositoryInfo()
        {
            ITeamRepository[] teamRepos = this.repositoryClient.GetTeamRepositories();
            if (teamRepos == null || teamRepos.Length == 0)
            {
                this.repositoryData.Add(RepositoryInfo.BlankRepo);
            }
            else
            {
                for (int i = 0; i < teamRepos.Length; i++)
                {
                    this.repositoryData.Add(new RepositoryInfo(teamRepos[i]));
                }
                this.repoCombo.SelectedIndex = 0;
            }
            this.repositoryData.Add(new RepositoryInfo(null));//for adding a new repository
        }

        /// <summary>
        /// For an entry without a repository, logging in means creating a connection, and the
        /// result is stored in that same entry; otherwise the existing repository logs in.
        /// UpdateControls then enables the controls that need a login.
        /// </summary>
        private void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && !repoInfo.IsLoggedIn())
            {
                if (repoInfo.GetRepository() == null)
                {
                    ITeamRepository retVal = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    repoInfo.SetRepository(retVal);
                }
                else
                {
                    repoInfo.Login(this);
                }
            }
            UpdateControls();
        }

        /// <summary>
        /// Selecting the trailing new entry starts a connection. On success a fresh entry is
        /// inserted at index 0 and selected, the placeholder is removed if present, and the new
        /// entry stays at the end for later use. On cancel the combo goes back to
        /// savedRepoSelection. An ordinary selection is remembered and resets the dependent combos.
        /// </summary>
        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null)
            {
                if (repoInfo.IsNewRepository())
                {
                    ITeamRepository retVal = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (retVal != null)
                    {
                        repoInfo = new RepositoryInfo(retVal);
                        // Any is checked first, because Single throws when no entry matches, and
                        // also when more than one does.
                        if (repositoryData.Any(p => p.DisplayName == BLANK))
                        {
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == (BLANK)).Single());
                        }
                        repositoryData.Insert(0, repoInfo);
                        this.repoCombo.SelectedItem = repoInfo;
                        HandleRepositoryChange();
                    }
                    else
                    {
                        this.repoCombo.SelectedItem = savedRepoSelection;
                    }
                } else
                {
                    savedRepoSelection = repoInfo;
                    HandleRepositoryChange();
                }

                UpdateControls();
            }
            // Marking the routed SelectionChanged event handled stops it from bubbling to ancestor
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// Choosing the browse entry opens the component list. That list is limited to the current
        /// location only when the location is a workspace stream, through
        /// GetLocationIDIfWorkspaceStream. A pick replaces any earlier pick at the top of the list
        /// and is selected. A cancel tries to reselect the item still shown in the selection box.
        /// </summary>
        private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                ComponentData componentData = this.componentCombo.SelectedItem as ComponentData;
                if (componentData != null && componentData.IsBrowseNode)
                {
                    ComponentList componentList = new ComponentList(this, repoInfo, GetLocationIDIfWorkspaceStream());
                    componentList.FetchComponents();

                    // DialogResult is a nullable bool, so a null result is treated the same as a
                    // cancel.
                    if (componentList.DialogResult == true)
                    {
                        InitializeComponentCombo();
                        this.componentData.Insert(0, componentList.SelectedComponent);
                        this.componentCombo.SelectedItem = componentList.SelectedComponent;
                    }
                    else
                    {
                        this.componentCombo.SelectedIndex = this.componentCombo.Items.IndexOf(this.componentCombo.SelectionBoxItem);
                    }
                }
                // The file filter is cleared on any component change, because the file was picked
                // under the old component.
                ClearModifiesItem();
                UpdateControls();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Choosing the stream entry opens a stream picker for this repository's URI. The picked
        /// stream's repository is looked up by URL, the workspace is fetched and cached in
        /// selectedLocation, and a location entry is inserted at the top and selected. Earlier
        /// picks are not removed, so repeated picks pile up above the special entries.
        /// </summary>
        private void OnLocationSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                LocationData locationData = this.locationCombo.SelectedItem as LocationData;
                if (locationData != null)
                {
                    if (locationData.IsStreamNode)
                    {
                        var dialog = new StreamPickerDialog(repoInfo.GetRepository().ConnectionInfo.RepositoryURI);
                        WPFUtil.ShowModalDialog(dialog);
                        if (true == dialog.DialogResult && null != dialog.Selection)
                        {
                            BasicWorkspaceDetails bw = dialog.Selection;
                            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(bw.repositoryUrl);
                            selectedLocation = ScmClient.DefaultInstance.GetWorkspace(repo, bw.ItemId, null).Workspace;
                            LocationData streamLocation = new LocationData(selectedLocation.ItemId, selectedLocation.Name, selectedLocation.Stream);
                            this.locationData.Insert(0, streamLocation);
                            this.locationCombo.SelectedItem = streamLocation;
                        }
                        else
                        {
                            this.locationCombo.SelectedIndex = this.locationCombo.Items.IndexOf(this.locationCombo.SelectionBoxItem);
                        }
                    }
                }
                ClearModifiesItem();
                UpdateControls();
            }
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// Returns null when nothing is selected in the repository combo, for example when there
        /// are no repositories at all.
        /// </summary>
        private RepositoryInfo GetRepositoryInfo()
        {
            return this.repoCombo.SelectedItem as RepositoryInfo;
        }

        /// <summary>
        /// Search needs a logged-in repository and max-results text that parses to a positive int.
        /// For example, "50" enables it, while "0" or "abc" disable it; a failed TryParse leaves
        /// maxRes at 0, so the second check also fails. File browsing needs a concrete location.
        /// CheckComponentAndWorksapce may then turn both off.
        /// </summary>
        private void UpdateControls()
        {
            int maxRes;
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null)
            {
                // Login is offered only for an entry that is not logged in and is not the
                // new-connection entry; selecting that entry starts a connection by itself.
                this.loginButton.IsEnabled = !repoInfo.IsLoggedIn() && !repoInfo.IsNewRepository();
                this.locationCombo.IsEnabled = this.componentCombo.IsEnabled = this.searchButton.IsEnabled = repoInfo.IsLoggedIn();
                this.ownedByCombo.IsEnabled = repoInfo.IsLoggedIn();

                this.searchButton.IsEnabled &= int.TryParse(maxResultsTextBox.Text, out maxRes);
                this.searchButton.IsEnabled &= maxRes > 0;
                this.browseModifiesFileButton.IsEnabled = GetLocationID() != null;

                CheckComponentAndWorksapce();
            }
            else
            {
                this.loginButton.IsEnabled = false;
                this.locationCombo.IsEnabled = this.componentCombo.IsEnabled = this.searchButton.IsEnabled = false;
                this.browseModifiesFileButton.IsEnabled = false;
                this.ownedByCombo.IsEnabled = false;
            }            
        }

        /// <summary>
        /// The error text is cleared first, so a stale message disappears. The check runs only when
        /// both a concrete component and a concrete location are chosen. It fetches the workspace
        /// from the server only if the cached one has a different item ID, then searches its
        /// current component flows for the component. When no flow matches, it shows the error and
        /// disables Search and file browsing.
        /// </summary>
        private void CheckComponentAndWorksapce()
        {
            this.errorText.Content = String.Empty;
            string locationID = GetLocationID();
            if (GetComponentID() != null && locationID != null)
            {
                if (this.selectedLocation == null || !locationID.Equals(this.selectedLocation.ItemId))
                {
                    this.selectedLocation = ScmClient.DefaultInstance.GetWorkspace(GetRepositoryInfo().GetRepository(), locationID, null).Workspace;
                }
                string componentID = GetComponentID();
                foreach (ComponentFlow cf in this.selectedLocation.CurrentComponentFlows)
                {
                    if (cf.Component.ItemId.Equals(componentID))
                    {
                        return;
                    }
                }                  
                this.errorText.Content = FilesystemUIResources.LocationDoesNotContainComponent;
                this.searchButton.IsEnabled = this.browseModifiesFileButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Always adds the three special entries in the order any, current user, other user; the
        /// rest of the dialog relies on any being first. A null list is ignored.
        /// </summary>
        private void AddUserSelections(ICollection<UserData> userList)
        {
            if (userList != null)
            {
                userList.Add(UserData.AnyUser);
                userList.Add(UserData.CurrentUserNode);
                userList.Add(UserData.OtherUserNode);
            }
        }

        /// <summary>
        /// Replaces the whole list with the picked contributors followed by the three special
        /// entries. Two picked contributors give [first, second, any, current, other]. A null or
        /// empty pick, as on cancel, leaves the list unchanged.
        /// </summary>
        private void FillUserList(ObservableCollection<UserData> comboData, ICollection<ContributorWorkingCopy> contribList)
        {
            if (comboData == null)
            {
                return;
            }
            if (contribList != null && contribList.Count > 0)
            {
                comboData.Clear();

                foreach (ContributorWorkingCopy item in contribList)
                {
                    comboData.Add(new UserData(item.ItemId, item.Name, item.UserId, OwnerType.CONTRIBUTOR));
                }
                AddUserSelections(comboData);
            }
        }

        /// <summary>
        /// Returns null for either special entry, which GetSearchParms passes on as the component
        /// filter.
        /// </summary>
        private String GetComponentID()
        {
            ComponentData componentData = this.componentCombo.SelectedItem as ComponentData;
            if (componentData == null || componentData.IsSpecial)
            {
                return null;
            }
            return componentData.ItemID;
        }

        private String GetLocationID()
        {
            LocationData locationData = this.locationCombo.SelectedItem as LocationData;
            if (locationData == null || locationData.IsSpecial)
            {
                return null;
            }
            return locationData.ItemID;
        }


        /// <summary>
        /// Like GetLocationID, but it also returns null when the location is not a workspace
        /// stream.
        /// </summary>
        private String GetLocationIDIfWorkspaceStream()
        {
            LocationData locationData = this.locationCombo.SelectedItem as LocationData;
            if (locationData == null || locationData.IsSpecial || !locationData.IsWorkspaceStream)
            {
                return null;
            }
            return locationData.ItemID;
        }

        /// <summary>
        /// The any entry maps to null, and the current-user entry maps to the logged-in user's item
        /// ID from the repository. Every other entry yields its own ItemID.
        /// </summary>
        private String GetAuthorID()
        {
            UserData ownedBy = this.ownedByCombo.SelectedItem as UserData;
            if (ownedBy == null || (ownedBy.IsSpecial && ownedBy.IsAnyUser))
            {
                return null;
            }
            else if ((ownedBy.IsSpecial && ownedBy.IsCurrentUser))
            {
                return GetRepositoryInfo().GetCurrentUserItemId();
            }
            return ownedBy.ItemID;
        }

        /// <summary>
        /// Choosing the other-user entry opens the contributor picker, then selects index 0. After
        /// a pick, that is the first picked contributor; after a cancel, it is whatever already
        /// stood first.
        /// </summary>
        private void CreatorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData userData = this.ownedByCombo.SelectedItem as UserData;
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (userData != null && userData.IsOtherUser && repoInfo != null && repoInfo.IsLoggedIn())
            {
                FillUserList(this.ownedByCombo.DataContext as ObservableCollection<UserData>, GetContributors(repoInfo.GetRepository()));
                this.ownedByCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or closed without a result.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repository, false, FilesystemUIResources.SelectUser_Title, FilesystemUIResources.SelectUserForSearch, FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult == true)
            {
                return dialog.GetSelectedContributors();
            }
            return null;
        }

        /// <summary>
        /// Rechecks Search on every edit, so invalid text disables the button right away.
        /// </summary>
        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// The file picker is limited to the chosen location and to the component, which may be
        /// null for any. The file name is shown in the text box and its item ID becomes the filter.
        /// A cancel, or no selection, keeps the previous file.
        /// </summary>
        private void BrowseModifiesFileButton_Click(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                if (GetLocationID() != null)
                {
                    RepositoryFileSelectionDialog dialog = new RepositoryFileSelectionDialog(this, repoInfo.GetRepository(), GetLocationID(), GetComponentID(), null);
                    WPFUtil.ShowModalDialog(dialog);
                    if (dialog.DialogResult == true)
                    {
                        if (dialog.SelectedResource != null)
                        {
                            modifiesFileTextBox.Text = dialog.SelectedResource.Name;
                            ModifiesItem = dialog.SelectedResource.ItemId;
                        }
                    }
                }
            }
        }

        private void ClearModifiesFileButton_Click(object sender, RoutedEventArgs e)
        {
            ClearModifiesItem();
        }

        private void ClearModifiesItem()
        {
            modifiesFileTextBox.Text = string.Empty;
            ModifiesItem = null;
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog and returns the result to the caller. The
        /// max-results value is saved only when the search goes ahead.
        /// </summary>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo repoInfo = GetRepositoryInfo();
            if (repoInfo != null && repoInfo.IsLoggedIn())
            {
                SearchCriteria = GetSearchParms();
                SearchRepository = repoInfo.GetRepository();
                SearchPersistedData.Instance.LocksSearchMaxResults = MaxResults;
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Each filter is wrapped in a one-element array even when it is null, so an any selection
        /// sends an array holding a single null rather than an empty array. For example, any
        /// component, stream S, the current user, no file and 50 results give componentItemIds
        /// [null], streamItemIds [S's ID], the current user's ID, versionableItemId [null] and
        /// length 50.
        /// </summary>
        private ParmsLockSearchCriteria GetSearchParms()
        {
            ParmsLockSearchCriteria parms = new ParmsLockSearchCriteria();
            parms.componentItemIds = new string[] { GetComponentID() };
            parms.length = MaxResults;
            parms.lockedByContributorId = GetAuthorID();
            parms.streamItemIds = new string[] { GetLocationID() };
            parms.versionableItemId = new string[] { ModifiesItem };
            parms.versionableItemType = new string[] { "FileItem" };
            parms.versionableItemTypeNamespace = new string[] { "com.ibm.team.filesystem" };
            return parms;
        }
    }
}
