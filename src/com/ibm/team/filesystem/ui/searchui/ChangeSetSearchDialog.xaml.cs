/*
 * Builds a modal form for searching change sets: the user picks a repository, component, workspace
 * or stream, creator, suspended-by user, change types, a date range, a name prefix, a single file
 * and a result limit. When the user clicks Search, the chosen values are turned into a
 * ParmsChangeSetSearchCriteria, which the caller reads with the repository from the two public
 * properties once the dialog returns true. Most selection handlers end with ClearModifiesItem and
 * UpdateControls, which recompute which controls are enabled from the login state and the current
 * selections. The selectedLocation field holds the full details of the chosen workspace or stream,
 * fetched as a blocking call, so that CheckComponentAndWorksapce can test whether it contains the
 * chosen component.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.validationrules;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows.Forms;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for ChangeSetSearchDialog.xaml
    /// </summary>
    public partial class ChangeSetSearchDialog : Window, INotifyPropertyChanged
    {
        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The interface event is implemented explicitly and forwards to the protected
        /// PropertyChanged, so bindings can subscribe while derived classes raise it through
        /// OnPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising when no binding has subscribed yet, as happens when
            // MaxResults is first set in the constructor.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ITeamRepository SearchRepository { get; private set; }
        public ParmsChangeSetSearchCriteria SearchCriteria { get; private set; }

        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        private int maxResults;

        /// <summary>
        /// Raising PropertyChanged lets the bound maxResultsTextBox show values set from code, such
        /// as the persisted limit loaded in the constructor.
        /// </summary>
        public int MaxResults { get { return maxResults; } set { maxResults = value; OnPropertyChanged("MaxResults"); } }
        public string ModifiesItem { get; set; }

        private RepositoryInfo savedRepoSelection;
        /// <summary>
        /// Epoch for GetTimeStampFromDate; the search timestamps are milliseconds counted from this
        /// moment.
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// Full details of the chosen workspace or stream, or null; set by OnLocationSelect and
        /// read by CheckComponentAndWorksapce.
        /// </summary>
        private Workspace selectedLocation = null;

        /// <summary>
        /// Compared against RepositoryInfo.DisplayName to find the placeholder entry that
        /// FillRepositoryInfo adds when no repositories exist.
        /// </summary>
        private readonly string BLANK = "";

        /// <summary>
        /// Each collection is the DataContext of one combo box; being observable, adds and removes
        /// show up in the combo at once.
        /// </summary>
        private readonly ObservableCollection<LocationData> locationData;
        private readonly ObservableCollection<ComponentData> componentData;
        private readonly ObservableCollection<UserData> creatorUserData;
        private readonly ObservableCollection<UserData> suspendedUserData;
        private readonly ObservableCollection<RepositoryInfo> repositoryData;


        /// <summary> Construct a change set search dialog. </summary>
        /// <param name="parent">A parent so the dialog can be consistently shown.</param>
        public ChangeSetSearchDialog(DependencyObject parent)
        {
            InitializeComponent();

            createdAfterCheckLabel.Content = FilesystemUIResources.CreatedAfter;
            createdBeforeCheckLabel.Content = FilesystemUIResources.CreatedBefore;

            WPFUtil.ParentToWin32Window(parent, this);

            SearchRepository = null;
            SearchCriteria = null;

            this.searchButton.IsEnabled = false;

            componentData = new ObservableCollection<ComponentData>();
            componentCombo.DataContext = componentData;

            locationData = new ObservableCollection<LocationData>();
            locationCombo.DataContext = locationData;

            creatorUserData = new ObservableCollection<UserData>();
            creatorCombo.DataContext = creatorUserData;

            suspendedUserData = new ObservableCollection<UserData>();
            suspendCombo.DataContext = suspendedUserData;

            repositoryData = new ObservableCollection<RepositoryInfo>();
            repoCombo.DataContext = repositoryData;

            // Filled before the user lists and combos so that the later steps see whatever
            // repository this selects.
            FillRepositoryInfo();

            // Change-type boxes start disabled; OnClickSearchByType enables them only while
            // searchByType is checked.
            ToggleSearchByButtons(false);

            // Guards against adding the three special user entries twice if the lists were already
            // filled by the time this runs.
            if (creatorUserData.Count == 0)
            {
                AddUserSelections(suspendCombo.DataContext as ObservableCollection<UserData>);
                AddUserSelections(creatorCombo.DataContext as ObservableCollection<UserData>);
            }
            // Index 0 is UserData.AnyUser, since AddUserSelections adds it first, so both filters
            // start unrestricted.
            this.suspendCombo.SelectedIndex = this.creatorCombo.SelectedIndex = 0;

            maxResultsLabel.Content = FilesystemUIResources.MaxResults;
            // DataContext must be set before MaxResults so the binding picks up the persisted
            // value raised by the setter.
            maxResultsTextBox.DataContext = this;
            MaxResults = SearchPersistedData.Instance.ChangeSetSearchMaxResults;

            // The error text is formatted with Int32.MaxValue, the largest value the rule can
            // accept; CheckForPositiveNumber also rejects zero and negatives.
            integerValidtionRule.ErrorMessage = string.Format(FilesystemUIResources.MaxResultsErrorMsg, Int32.MaxValue);
            integerValidtionRule.CheckForPositiveNumber = true;

            InitializeComponentCombo();

            createdAfterDate.DropDownAlign = LeftRightAlignment.Right;
            createdBeforeDate.DropDownAlign = LeftRightAlignment.Right;

            modifiesLabel.Content = FilesystemUIResources.SpecificFile;
            browseModifiesButton.Content = FilesystemUIResources.Browse;
            clearModifiesButton.Content = FilesystemUIResources.ClearButton;

            UpdateControls();
        }

        /// <summary>
        /// Everything below the repository depends on it, so components, locations and user lists
        /// are rebuilt from their special entries and any chosen file is dropped before the enabled
        /// state is recomputed.
        /// </summary>
        private void HandleRepositoryChange()
        {
            InitializeComponentCombo();
            InitializeLocationCombo();

            // Clearing first drops contributors picked for the old repository; the three special
            // entries are then re-added and Any user selected.
            creatorUserData.Clear();
            suspendedUserData.Clear();

            AddUserSelections(suspendCombo.DataContext as ObservableCollection<UserData>);
            AddUserSelections(creatorCombo.DataContext as ObservableCollection<UserData>);
            suspendCombo.SelectedIndex = creatorCombo.SelectedIndex = 0;

            ClearModifiesItem();

            UpdateControls();
        }

        private void InitializeComponentCombo()
        {
            // Leaves only the two special entries, Any component at index 0 and the browse entry,
            // and selects Any.
            componentData.Clear();
            componentData.Add(ComponentData.AnyComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            componentCombo.SelectedIndex = 0;
        }

		/// <summary>
		/// Rebuilds the location list as Any location, the workspace/stream picker entry, then the
		/// cached workspaces and streams when the selected repository is logged in.
		/// </summary>
		private void InitializeLocationCombo() 
		{
			locationData.Clear();

			locationData.Add(LocationData.AnyLocationNode);
			locationData.Add(LocationData.WorkspaceStreamLocationNode);

			RepositoryInfo info = GetRepositoryInfo();
			if (info != null && info.IsLoggedIn())
			{
				LoadWorkspacesAndStreams(info.GetRepository(), locationData);
			}

			locationCombo.SelectedIndex = 0;
		}


		/// <summary>
		/// Only workspaces and streams already cached in the registry are listed, so nothing is
		/// fetched from the server here.
		/// </summary>
		private static void LoadWorkspacesAndStreams(ITeamRepository repo, ICollection<LocationData> collection)
		{
			if (repo != null)
			{
				WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
				foreach (WorkspaceWorkingCopy wc in registry.GetCachedWorkspacesForCurrentContributor(repo))
				{
					// The third argument is false for workspaces and true for streams.
					collection.Add(new LocationData(wc.DTO.ItemId, wc.DTO.Name, false));
				}
				foreach (StreamWorkingCopy stream in registry.GetCachedStreams())
				{
					// Streams are cached for every repository, so only those whose Repository is
					// this same repository object are kept.
					if (stream.Repository == repo)
					{
						collection.Add(new LocationData(stream.DTO.ItemId, stream.DisplayName, true));
					}
				}
			}
		}

		/// <summary>
		/// Wraps each known repository in a RepositoryInfo and selects the first one that is logged
		/// in; if none is, loginInfo stays null and no repository is selected.
		/// </summary>
		private void FillRepositoryInfo()
        {
			ITeamRepository[] repositories = repositoryClient.GetTeamRepositories();
            if (repositories != null && repositories.Length > 0)
            {
                RepositoryInfo loginInfo = null;
                for (int i=0; i<repositories.Length; i++)
                {
                    RepositoryInfo repo = new RepositoryInfo(repositories[i]);
                    repositoryData.Add(repo);
                    if ((null == loginInfo) && repo.IsLoggedIn())
                    {
                        loginInfo = repo;
                    }
                }
                repoCombo.SelectedItem = loginInfo;
            }
            else
            {
                // With no repositories a placeholder is added; OnRepositorySelect removes it by
                // its empty display name once a new connection is made.
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }

            // A final entry built from a null repository always sits after the real ones; OnLogin
            // handles an entry with no repository by creating a new connection.
            repositoryData.Add(new RepositoryInfo(null));
        }

        /// <summary>
        /// Logs in to the selected repository, or creates a new connection when the entry has no
        /// repository yet; nothing happens if it is already logged in.
        /// </summary>
        void OnLogin(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null && !info.IsLoggedIn())
            {
                if (null == info.GetRepository()) // New Repository Connection
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    info.SetRepository(repo);
                }
                else
                {
                    info.Login(this);
                }
            }

            UpdateControls();
        }

        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the new-connection entry opens the connection dialog; choosing any other
            // entry is remembered so a cancelled connection can return to it.
            RepositoryInfo repoInfo = GetRepositoryInfo();

            if (repoInfo != null)
            {
                if (repoInfo.IsNewRepository())
                {
                    ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repo != null)
                    {
                        // The new connection gets its own entry at the top of the list, leaving
                        // the new-connection entry in place for later use.
                        repoInfo = new RepositoryInfo(repo);

                        // Any() is checked first because Single() throws when no placeholder is
                        // present.
                        if (repositoryData.Any(p => p.DisplayName == BLANK))
                        {
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());
                        }

                        repositoryData.Insert(0, repoInfo);
                        repoCombo.SelectedItem = repoInfo;
                        HandleRepositoryChange();
                    }
                    else
                    {
                        // restore selection
                        repoCombo.SelectedItem = savedRepoSelection;
                    }
                }
                else
                {
                    // Remembered only for ordinary selections, so savedRepoSelection never holds
                    // the new-connection entry.
                    savedRepoSelection = repoInfo;
                    HandleRepositoryChange();
                }
            }

            // Marking the routed event handled stops it from reaching handlers further along the
            // route.
            e.Handled = true;
        }

        /// <summary>
        /// Only acts while logged in; the browse entry opens a component list, limited to the
        /// chosen workspace or stream when one is selected.
        /// </summary>
        private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repositoryInfo = GetRepositoryInfo();
            if (repositoryInfo != null && repositoryInfo.IsLoggedIn())
            {
                ComponentData data = componentCombo.SelectedItem as ComponentData;
                if (data != null)
                {
                    if (data.IsBrowseNode)
                    {
                        ComponentList dlg = new ComponentList(this, repositoryInfo, GetLocationIDIfWorkspaceStream());
                        // The browse result is read from DialogResult right after FetchComponents
                        // returns; true means a component was chosen.
                        dlg.FetchComponents();
                        if (true == dlg.DialogResult)
                        {
                            // The list is reset so it holds only the newly chosen component at
                            // index 0 ahead of Any and the browse entry.
                            this.InitializeComponentCombo();
                            this.componentData.Insert(0, dlg.SelectedComponent);
                            this.componentCombo.SelectedItem = dlg.SelectedComponent;
                        }
                        else
                        {
                            // On cancel the combo reselects the item its selection box shows, so
                            // the browse entry does not stay selected.
                            this.componentCombo.SelectedIndex = this.componentCombo.Items.IndexOf(this.componentCombo.SelectionBoxItem);
                        }
                    }
                }

                // A file picked earlier may not belong to the new component, so it is dropped.
                ClearModifiesItem();

                UpdateControls();
            }
            
            e.Handled = true;
        }

        /// <summary>
        /// Picking the picker entry opens a workspace/stream dialog; picking a listed workspace or
        /// stream loads its full details into selectedLocation so the component check can use them.
        /// </summary>
        private void OnLocationSelect(object sender, SelectionChangedEventArgs e)
		{
			RepositoryInfo repositoryInfo = GetRepositoryInfo();
			if (repositoryInfo != null && repositoryInfo.IsLoggedIn())
			{
				LocationData data = locationCombo.SelectedItem as LocationData;
                if (data != null)
				{
                    if (data.IsWorkspaceStreamNode) 
                    {
                        WorkspaceStreamPickerDataContext wc = new WorkspaceStreamPickerDataContext(repositoryInfo.GetRepository());
                        WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this, wc);
                        
                        WPFUtil.ShowModalDialog(dialog);

                        if (true == dialog.DialogResult && dialog.SelectedWorkspace != null)
                        {
                            BasicWorkspaceDetails bw = dialog.SelectedWorkspace;
                            // The repository is looked up from the picked workspace's URL rather
                            // than taken from the selected RepositoryInfo.
                            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(bw.repositoryUrl);
                            changeSelectedLocation(repo, bw.ItemId);
                            // changeSelectedLocation leaves selectedLocation unchanged on cancel
                            // or error, so a null here means no details were loaded and the combo
                            // goes back to its previous item.
                            if (selectedLocation == null)
                            {
                                this.locationCombo.SelectedIndex = this.locationCombo.Items.IndexOf(this.locationCombo.SelectionBoxItem);
                            }
                            else
                            {
                                // A new entry is built from the fetched details and inserted at
                                // the top so it can be selected.
                                LocationData wsStreamData = new LocationData(selectedLocation.ItemId, selectedLocation.Name, selectedLocation.Stream);
                                locationData.Insert(0, wsStreamData);
                                this.locationCombo.SelectedItem = wsStreamData;
                            }
                        }
                        else
                        {
                            this.locationCombo.SelectedIndex = this.locationCombo.Items.IndexOf(this.locationCombo.SelectionBoxItem);
                        }
                    }
                    else if(data.IsWorkspaceStream) 
                    {
                        WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
                        ITeamRepository repo = repositoryInfo.GetRepository();
                        // The registry's working copy is used when present, saving a server call;
                        // otherwise the details are fetched.
                        WorkspaceWorkingCopy wc = registry.GetWorkspace(
                            repo.ConnectionInfo.RepositoryURI, data.ItemID);

                        if (wc != null)
                        {
                            selectedLocation = wc.DTO;
                        }
						else
						{
							changeSelectedLocation(repo, data.ItemID);
						}                        
                    }
                }

				// A file picked earlier may not lie in the new location, and browsing for files
				// needs a location, so it is dropped.
				ClearModifiesItem();

				UpdateControls();
			}
			
			e.Handled = true;
		}

        /// <summary>
        /// Fetches the workspace or stream with the given item id and stores its details in
        /// selectedLocation.
        /// </summary>
        private void changeSelectedLocation(ITeamRepository repository, string workspaceItemId)
        {
            // IsBlocking makes Run wait for the fetch, which OnLocationSelect relies on when it
            // reads selectedLocation right after calling this.
            OperationRunner<object, Workspace> runner = new OperationRunner<object, Workspace>(
                new VsStatusbarProgressViewer(this.Dispatcher, FilesystemUIResources.FETCHING_WORKSPACES_STREAM))
            {
                IsBlocking = true
            };

            runner.Run(
            (o, monitor) =>
            {
                try
                {
                    return ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, monitor).Workspace;
                }
                finally
                {
                    // Done is called in finally so the status bar progress ends even when
                    // GetWorkspace throws.
                    monitor.Done();
                }
            },
            workspaceItemId,
            (o, workspaceDTO, isCancelled, error) =>
            {
                // On cancel or error selectedLocation keeps its old value; errors are reported to
                // the user first.
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    com.ibm.team.foundation.ui.ExceptionHandler.HandleException(FilesystemUIResources.FETCHING_WORKSPACES_STREAM, FilesystemUIResources.ErrorFetchingWorkspaceStreams, error);
                    return;
                }

                selectedLocation = workspaceDTO;
            });
        }

        RepositoryInfo GetRepositoryInfo()
        {
            return repoCombo.SelectedItem as RepositoryInfo;
        }

        /// <summary>
        /// Recomputes every control's enabled state from the selected repository, login state and
        /// current selections; with no repository selected everything is disabled.
        /// </summary>
        void UpdateControls()
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null)
            {
				// Login is offered only for a known repository that is not logged in; the
				// new-connection entry is handled on selection instead.
				loginButton.IsEnabled = !info.IsLoggedIn() && !info.IsNewRepository();
				creatorCombo.IsEnabled = suspendCombo.IsEnabled = componentCombo.IsEnabled = searchButton.IsEnabled = info.IsLoggedIn();

                int maxResults;
                // Search needs the text to parse and be above zero; for example "abc" fails to
                // parse and "0" parses but fails the second test.
                searchButton.IsEnabled &= Int32.TryParse(maxResultsTextBox.Text, out maxResults);
                searchButton.IsEnabled &= maxResults > 0;

                // Browsing for a file needs a concrete location, because the file dialog is given
                // its item id.
                browseModifiesButton.IsEnabled = GetLocationID() != null;

                if (!info.IsLoggedIn())
                {
                    locationCombo.IsEnabled = false;
                }
                else if (GetSuspendedID() == null)
                {
                    locationCombo.IsEnabled = true;
                }
                else
                {
                    locationCombo.IsEnabled = false;
                }
                
                // Runs last so it can turn off search and browse again when the location lacks the
                // chosen component.
                CheckComponentAndWorksapce();

                clearModifiesButton.IsEnabled = !string.IsNullOrEmpty(modifiesTextBox.Text) ? true : false;
            }
            else
            {
                loginButton.IsEnabled = componentCombo.IsEnabled = locationCombo.IsEnabled = searchButton.IsEnabled = browseModifiesButton.IsEnabled = false;
                creatorCombo.IsEnabled = suspendCombo.IsEnabled = false;
                clearModifiesButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shows the location-disabled message when logged in and the location combo is off, and
        /// drops any chosen file because browsing needs a location.
        /// </summary>
        private void CheckIfLocationIsDisabled()
        {
            errorIcon.Visibility = Visibility.Hidden;
            errorText.Content = string.Empty;

            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                if (!locationCombo.IsEnabled)
                {
                    errorIcon.Visibility = Visibility.Visible;
                    errorText.Content = FilesystemUIResources.LocationFieldDisabled;
                    browseModifiesButton.IsEnabled = false;
                    ClearModifiesItem();
                }
            }
        }
		
		/// <summary>
		/// Check if selected component is contained in the selected workspace.
		/// If not, show user a message.
		/// </summary>
        private void CheckComponentAndWorksapce()
        {
            errorIcon.Visibility = Visibility.Hidden;
            errorText.Content = string.Empty;

            // The check runs only when a real component and location are chosen and their details
            // were loaded; otherwise no message is shown.
            if (GetComponentID() != null && GetLocationID() != null && selectedLocation != null)
            {
                string selectedComponentId = GetComponentID();
                // Returns as soon as any component flow of the location names the chosen
                // component, leaving the message hidden.
                foreach (var cflow in selectedLocation.CurrentComponentFlows)
                {
                    if (cflow.Component.ItemId.Equals(selectedComponentId))
                    {
                        return;
                    }
                }

                errorIcon.Visibility = Visibility.Visible;
                errorText.Content = FilesystemUIResources.LocationDoesNotContainComponent;
                searchButton.IsEnabled = browseModifiesButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Adds the three special entries in a fixed order: Any user first, then the current user,
        /// then the entry that opens the contributor picker.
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
        /// Replaces the list with the chosen contributors followed by the special entries; for two
        /// contributors it becomes c1, c2, Any, Current, Other.
        /// </summary>
        private void FillUserList(ObservableCollection<UserData> comboData, ICollection<ContributorWorkingCopy> contribList)
        {
            // Since this is bound to a data control, we need an observable collection
            if (comboData == null)
            {
                return;
            }

            // A cancelled picker returns null and an empty pick has no items; in both cases the
            // list is left as it was.
            if (contribList != null && contribList.Count > 0)
            {
                comboData.Clear();

                foreach (ContributorWorkingCopy contrib in contribList)
                {
                    comboData.Add(new UserData(contrib.ItemId, contrib.Name, contrib.UserId, OwnerType.CONTRIBUTOR));
                }

                AddUserSelections(comboData);
            }
        }

        /// <summary>
        /// Sets DialogResult, which closes the dialog; only on a logged-in search are
        /// SearchCriteria and SearchRepository filled and the limit saved for next time.
        /// </summary>
        private void OnSearch(object sender, System.Windows.RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null && info.IsLoggedIn())
            {
                SearchCriteria = GetSearchParms();
                SearchRepository = info.GetRepository();

                SearchPersistedData.Instance.ChangeSetSearchMaxResults = MaxResults;
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Unset filters come back from the getters as null, so only the chosen ones restrict the
        /// search.
        /// </summary>
        private ParmsChangeSetSearchCriteria GetSearchParms()
        {
            ParmsChangeSetSearchCriteria criteria = new ParmsChangeSetSearchCriteria
            {
                componentItemId = GetComponentID(),                 // component selection
                authorContributorItemId = GetAuthorID(),            // creator name selection
                changeType = GetChangeType(),                       // Search by type
                suspendedByContributorItemId = GetSuspendedID(),    // suspended by selection
                contextHandleItemId = GetLocationID(),              // Location selection
                contextType = GetLocationIDType(),                  // For location selection
                modifiedAfterTimestamp = GetCreatedAfterDate(),     // created after selection
                modifiedBeforeTimestamp = GetCreatedBeforeDate(),   // created before selection
                length = MaxResults,                                // max results editing
                name = GetPrefixName(),                             // comment prefix editing
                versionableItemType = "FileItem",                   // For modifiesItemId 
                versionableItemTypeNamespace = "com.ibm.team.filesystem", // For modifiesItemId
                versionableItemId = ModifiesItem                    // directory selection
            };

            // Zero means no type filter, either because search by type is off or because no type
            // box is checked, so it is sent as null.
            if (criteria.changeType == 0)
            {
                criteria.changeType = default(int?);
            }

            return criteria;
        }

        /// <summary>
        /// Special entries such as Any component and the browse entry give null, meaning no
        /// component filter.
        /// </summary>
        private string GetComponentID()
        {
            ComponentData data = componentCombo.SelectedItem as ComponentData;
            if ((data == null) || data.IsSpecial)
                return null;
            return data.ItemID;
        }

        private string GetLocationID()
        {
            LocationData data = locationCombo.SelectedItem as LocationData;
			if ((data == null) || data.IsSpecial)
            {
                return null;
            }
            return data.ItemID;
        }

		/// <summary>
		/// Gives the item id only for a real workspace or stream entry, so the component list is
		/// limited only then.
		/// </summary>
		private string GetLocationIDIfWorkspaceStream() {
			LocationData data = locationCombo.SelectedItem as LocationData;
			if ((data == null) || data.IsSpecial || !data.IsWorkspaceStream)
			{
				return null;
			}
			return data.ItemID;
		}

        private string GetLocationIDType()
        {
            LocationData data = locationCombo.SelectedItem as LocationData;
            if ((data == null) || data.IsSpecial)
            {
                return null;
            }
            // IdType describes what kind of item the location id names and is sent as contextType.
            return data.IdType;
        }

        /// <summary>
        /// Any user gives null, which leaves the creator unfiltered; the current user entry is
        /// resolved through the repository; other entries give their own item id.
        /// </summary>
        private string GetAuthorID()
        {
            UserData data = creatorCombo.SelectedItem as UserData;
            if ((data == null) || (data.IsSpecial && data.IsAnyUser))
                return null;
            if (data.IsSpecial && data.IsCurrentUser)
                return GetRepositoryInfo().GetCurrentUserItemId();
            return data.ItemID;
        }

        private string GetSuspendedID()
        {
            UserData data = suspendCombo.SelectedItem as UserData;
            if ((data == null) || (data.IsSpecial && data.IsAnyUser))
                return null;
            if (data.IsSpecial && data.IsCurrentUser)
                return GetRepositoryInfo().GetCurrentUserItemId();
            return data.ItemID;
        }

        /// <summary>
        /// Returns the combined type flags only while searchByType is checked; otherwise zero.
        /// </summary>
        private int GetChangeType()
        {
            if (true == searchByType.IsChecked)
                return GetSearchType();
            return 0;
        }

        private string GetPrefixName()
        {
            // Whitespace is trimmed, so a prefix of only spaces gives null and no name filter.
            string name = nameBeginsWith.Text.Trim();
            return String.IsNullOrEmpty(name) ? null : name;
        }

        /// <summary>
        /// Each checked box ORs its flag into the result; for example Add and Delete checked give
        /// ADD | DELETE.
        /// </summary>
        private int GetSearchType()
        {
            int type = 0;
            if (true == byAddType.IsChecked)
                type = type | (int)ChangeType.ADD;
            if (true == byDeleteType.IsChecked)
                type = type | (int)ChangeType.DELETE;
            if (true == byRenameType.IsChecked)
                type = type | (int)ChangeType.RENAME;
            if (true == byMoveType.IsChecked)
                type = type | (int)ChangeType.MOVE;
            if (true == byModifyType.IsChecked)
                type = type | (int)ChangeType.MODIFIED;
            return type;
        }

        private void OnClickSearchByType(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (true == searchByType.IsChecked)
                ToggleSearchByButtons(true);
            else
                ToggleSearchByButtons(false);
        }

        private void ToggleSearchByButtons(bool flag)
        {
            byAddType.IsEnabled = flag;
            byDeleteType.IsEnabled = flag;
            byModifyType.IsEnabled = flag;
            byMoveType.IsEnabled = flag;
            byRenameType.IsEnabled = flag;
        }

        /// <summary>
        /// When checked, the day is truncated to midnight local time, converted to UTC, then
        /// counted in milliseconds; unchecked gives null.
        /// </summary>
        private Nullable<long> GetCreatedAfterDate()
        {
            if (createdAfterDate.Checked)
            {
                return GetTimeStampFromDate(ChangeToBeginningOfDay(createdAfterDate.Value).ToUniversalTime());
            }
            else
            {
                return default(Nullable<long>);
            }
        }

        private Nullable<long> GetCreatedBeforeDate()
        {
            if (createdBeforeDate.Checked)
            {
                return GetTimeStampFromDate(ChangeToBeginningOfDay(createdBeforeDate.Value).ToUniversalTime());
            }
            else
            {
                return default(Nullable<long>);
            }
        }

        /// <summary>
        /// Counts milliseconds from date1970; for example one day after it is 86,400,000.
        /// </summary>
        private long GetTimeStampFromDate(DateTime date)
        {
            return (long)(date.Subtract(date1970).TotalMilliseconds);
        }

        /// <summary>
        /// The result has no time and an unspecified kind, which ToUniversalTime treats as local;
        /// for example 14:30 on a day becomes 00:00 on that day.
        /// </summary>
        private static DateTime ChangeToBeginningOfDay(DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day);
        }

        private void SuspendComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData data = suspendCombo.SelectedItem as UserData;
            RepositoryInfo info = GetRepositoryInfo();

            // Choosing Other user opens the contributor picker; the list is refilled and index 0
            // selected, which is the first chosen contributor, or Any user if the picker was
            // cancelled.
            if ((data != null) && (data.IsOtherUser))
            {
                if ((info != null) && info.IsLoggedIn())
                {
                    FillUserList(suspendCombo.DataContext as ObservableCollection<UserData>, GetContributors(info.GetRepository()));
                    this.suspendCombo.SelectedIndex = 0;
                }
            }

            // A concrete suspended-by user turns the location combo off; Any user turns it back
            // on.
            if (GetSuspendedID() == null)
            {
                locationCombo.IsEnabled = true;
            }
            else
            {
                locationCombo.IsEnabled = false;
            }
            
            // Runs after the location combo is enabled or disabled, so the message and the cleared
            // file match the new state.
            CheckIfLocationIsDisabled();
        }

        private void CreatorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData data = creatorCombo.SelectedItem as UserData;
            RepositoryInfo info = GetRepositoryInfo();

            if ((data != null) && (data.IsOtherUser))
            {
                if ((info != null) && info.IsLoggedIn())
                {
                    // Same flow as the suspended combo: the chosen contributors replace the list
                    // and index 0 is selected.
                    FillUserList(creatorCombo.DataContext as ObservableCollection<UserData>, GetContributors(info.GetRepository()));
                    this.creatorCombo.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Shows the contributor picker as a modal dialog and returns the chosen contributors, or
        /// null when it is cancelled.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dlg = new ContributorSelectionDialog(this, repository, false, FilesystemUIResources.SelectUser_Title, 
                                                                            FilesystemUIResources.SelectUserForSearch, FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(dlg);
            if (true == dlg.DialogResult)
            {
                return dlg.GetSelectedContributors();
            }

            // Cancelled
            return null;
        }

        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Search depends on the typed limit, so every text change recomputes it.
            UpdateControls();
        }

        /// <summary>
        /// Picks a file within the chosen location and, if one is chosen, component; the name is
        /// shown and its item id kept for the search criteria.
        /// </summary>
        private void BrowseModifiesButton_Click(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if ((info != null) && info.IsLoggedIn() && (GetLocationID() != null))
            {
                RepositoryFileSelectionDialog dialog = new RepositoryFileSelectionDialog(this, info.GetRepository(), GetLocationID(), GetComponentID(), null);

                WPFUtil.ShowModalDialog(dialog);

                // The old file is kept if the dialog is cancelled or returns no resource.
                if ((true == dialog.DialogResult) && (dialog.SelectedResource != null))
                {
                    modifiesTextBox.Text = dialog.SelectedResource.Name;
                    this.ModifiesItem = dialog.SelectedResource.ItemId;
                }

                clearModifiesButton.IsEnabled = !String.IsNullOrEmpty(modifiesTextBox.Text) ? true : false;
            }
        }

        private void ClearModifiesButton_Click(object sender, RoutedEventArgs e)
        {
            ClearModifiesItem();
        }

        /// <summary>
        /// Resets the shown name and the item id together so the search never sends a file the text
        /// box does not show.
        /// </summary>
        private void ClearModifiesItem()
        {
            modifiesTextBox.Text = String.Empty;
            this.ModifiesItem = null;
            clearModifiesButton.IsEnabled = false;
        }
    }
}
