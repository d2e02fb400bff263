/*
 * A modal dialog that gathers the settings for a component search: the repository, a name prefix,
 * an ignore-case flag and an optional owner. The repository combo lists the known repositories
 * followed by a trailing placeholder entry; choosing that placeholder opens the new-connection
 * dialog. Each repository change resets the owner combo to its four fixed choices. Choosing "other
 * user" or the team area entry opens a contributor picker or a process area picker, which replaces
 * the list with the picked entries followed by the fixed choices. The owner and search controls
 * are enabled only while the selected repository is logged in. OnSearch copies the inputs into the
 * public properties and sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.vs.@internal.service;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.filesystem.ui.searchui {
    /// <summary>
    /// Interaction logic for ComponentSearchDialog.xaml
    /// </summary>
    public partial class ComponentSearchDialog : Window {

        /// <summary>
        /// Supplies the known repositories that fill the repository combo.
        /// </summary>
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        /// <summary>
        /// Display name used to find the blank entry, which is removed once a new repository is
        /// connected.
        /// </summary>
        private readonly String BLANK = "";
        private ObservableCollection<UserData> ownedUserData;
        /// <summary>
        /// Set only by SetOwnedUserInfo during OnSearch. Null means any owner, which the getters
        /// report as a null ID and OwnerType.UNKNOWN.
        /// </summary>
        private UserData ownedUser;
        /// <summary>
        /// The last real repository selection, restored when the new-connection dialog returns no
        /// repository.
        /// </summary>
        private RepositoryInfo savedRepoSelection;

        public ITeamRepository SearchRepository { get; private set; }
        public String OwnedUser { 
            get {
                if (ownedUser == null){
                    return null;
                }
                return ownedUser.ItemID;
            }
        }
        public OwnerType OwnedUserType { 
            get {
                if (ownedUser == null){
                    return OwnerType.UNKNOWN;
                }
                return ownedUser.Type;
            }
        }
        public String PrefixToSearch { get; private set;}
        public bool IgnoreCase { get; private set;}
        private readonly ObservableCollection<RepositoryInfo> repositoryData;
        
        /// <summary>
        /// Search starts disabled; UpdateControls enables it only if the repository selected by
        /// FillRepositoryInfo is already logged in.
        /// </summary>
        public ComponentSearchDialog(DependencyObject parent) {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.searchButton.IsEnabled = false;
            this.SearchRepository = null;
            this.ownedUser = null;
            this.ownedUserData = new ObservableCollection<UserData>();
            this.ownedByCombo.DataContext = ownedUserData;            
            AddUserSelections();
            this.ownedByCombo.SelectedIndex = 0;
            this.repositoryData = new ObservableCollection<RepositoryInfo>();
            this.repoCombo.DataContext = repositoryData;
            FillRepositoryInfo();
            UpdateControls();
        }

        /// <summary>
        /// Drops any users or areas picked earlier and restores the fixed owner choices, with the
        /// first one selected.
        /// </summary>
        private void HandleRepositoryChange() {
            this.ownedUserData.Clear();
            AddUserSelections();
            this.ownedByCombo.SelectedIndex = 0;
        }

        private void OnRepositorySelect(Object sender, SelectionChangedEventArgs e) {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null) {
            	// IsNewRepository identifies the trailing placeholder entry that
            	// FillRepositoryInfo adds.
            	if (info.IsNewRepository()) {
                    ITeamRepository newRepo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (newRepo != null) {
                        // add this new guy into the list
                        info = new RepositoryInfo(newRepo);
                        if (repositoryData.Any(p => p.DisplayName == BLANK)) {
                            // remove the blank placeholder repo item
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());
	                    }
                        // put the new guy at the front of the list
                        repositoryData.Insert(0, info);
                        repoCombo.SelectedItem = info;
                        HandleRepositoryChange();
                    }
                    else {
                    	// no new login was performed.  rollback to our previous selection
                    	repoCombo.SelectedItem = savedRepoSelection;
                    }
                } else {
                    // remember what we selected before
                    savedRepoSelection = info;
                    HandleRepositoryChange();
                }
                UpdateControls();
            }
        }

        private void OnLogin(Object sender, RoutedEventArgs e) {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && !info.IsLoggedIn()) {
                // An entry without a connection gets one created through the connection dialog;
                // otherwise the existing repository logs in.
                if (info.GetRepository() == null) {
                    ITeamRepository newRepo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    info.SetRepository(newRepo);
                }
                else {
                    info.Login(this);
                }
            }
            // Refreshes the enabled state whether or not the login succeeded.
            UpdateControls();
        }
        
        private void OnSearch(Object sender, RoutedEventArgs e) {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn()) {
                this.DialogResult = true;
                this.SearchRepository = info.GetRepository();
                this.PrefixToSearch = componentTextBox.Text.Trim();
                // IsChecked is a bool?, so an indeterminate (null) state counts as false.
                this.IgnoreCase = ignoreCaseCheckBox.IsChecked == true ? true : false;
                // The owner is resolved after SearchRepository is set, using the repository still
                // selected in the combo.
                SetOwnedUserInfo();
            } else {
                // This is an unknown state but SearchRepository == null and DialogResult = false will cause us to bomb out
                this.DialogResult = false;
            }
        }
        
        private RepositoryInfo GetRepositoryInfo() {
            return this.repoCombo.SelectedItem as RepositoryInfo;
        }

        /// <summary>
        /// With two known repositories, the list holds those two with the first selected, then the
        /// placeholder. With none, it holds BlankRepo then the placeholder, and nothing is
        /// selected.
        /// </summary>
        private void FillRepositoryInfo() {
            ITeamRepository[] repositories = repositoryClient.GetTeamRepositories();
            if (repositories != null && repositories.Length > 0) {
            // fill in all known repositories
                for (int i = 0; i < repositories.Length; i++) {
                    this.repositoryData.Add(new RepositoryInfo(repositories[i]));
                }
                this.repoCombo.SelectedIndex = 0;
            // add in a blank repo item
            } else {
                this.repositoryData.Add(RepositoryInfo.BlankRepo);
            }
            // add in a blank repo item to trigger the repo chooser dlg
            this.repositoryData.Add(new RepositoryInfo(null));
        }

        private void SetOwnedUserInfo() {
            UserData selection = this.ownedByCombo.SelectedItem as UserData;
            // owner selection is not present OR
            // owner selection is "any"
            if (selection == null || selection.IsAnyUser) {
                this.ownedUser = null;
                return;
            }
            
            // need this so we can insert the context user selection nodes in every combobox
            if (selection.IsCurrentUser) {
                // The "current user" choice is turned into a concrete contributor entry built from
                // the selected repository's current-user item ID, name and user ID.
                this.ownedUser = new UserData(this.GetRepositoryInfo().GetCurrentUserItemId(), this.GetRepositoryInfo().GetCurrentUserName(), this.GetRepositoryInfo().GetCurrentUserId(), OwnerType.CONTRIBUTOR);
            } else {
                this.ownedUser = selection;
            }
        }
        
        private void UpdateControls() {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null) {
                // Login is offered only for a real repository that is not yet logged in; the owner
                // combo and the search button both follow the login state.
                this.loginButton.IsEnabled = !info.IsLoggedIn() && !info.IsNewRepository();
                this.ownedByCombo.IsEnabled = this.searchButton.IsEnabled = info.IsLoggedIn();
            } else {
                this.loginButton.IsEnabled = false;
                this.searchButton.IsEnabled = false;
                this.ownedByCombo.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// This order fixes the list positions: when these four choices make up the whole list, Any
        /// user sits at index 0, which every reset selects.
        /// </summary>
        private void AddUserSelections() {
            this.ownedUserData.Add(UserData.AnyUser);
            this.ownedUserData.Add(UserData.CurrentUserNode);
            this.ownedUserData.Add(UserData.OtherUserNode);        
            this.ownedUserData.Add(UserData.OtherTeamPaArea);
        }
        
        /// <summary>
        /// Picked contributors are placed ahead of the fixed choices. For example, picking one
        /// contributor gives five entries with that contributor at index 0. A null or empty result
        /// keeps the current list.
        /// </summary>
        private void FillUserList(List<ContributorWorkingCopy> contribList) {
            if (contribList != null && contribList.Count > 0) {
                this.ownedUserData.Clear();
                foreach (ContributorWorkingCopy contrib in contribList) {
                    this.ownedUserData.Add(new UserData(contrib.ItemId, contrib.Name, contrib.UserId, OwnerType.CONTRIBUTOR));            
                }
                AddUserSelections();
            }
            // Resetting to index 0 also moves the selection off "other user" whether or not a
            // contributor was picked.
            this.ownedByCombo.SelectedIndex = 0;
        }        
        
        private void OwnedByComboSelectionChanged(Object sender, SelectionChangedEventArgs e) {
            UserData selection = this.ownedByCombo.SelectedItem as UserData;
            RepositoryInfo info = GetRepositoryInfo();
            // The pickers open only when the selected repository is logged in.
            if (selection != null && info != null && info.IsLoggedIn()) {
                if (selection.IsOtherUser) {
                    FillUserList(GetContributors(info.GetRepository()));
                } else if (selection.IsTeamPaArea) {
                    GetTeamProjectArea(info.GetRepository());
                }
            }
        }
        
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository) {
            ContributorSelectionDialog getContribsDlg = new ContributorSelectionDialog(this, repository, /*isMultiSelect*/false, FilesystemUIResources.SelectUser_Title, FilesystemUIResources.SelectUserForSearch, FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(getContribsDlg);
            if (getContribsDlg.DialogResult == true) {
                return getContribsDlg.GetSelectedContributors();
            }    
            return null;
        }

        private void GetTeamProjectArea(ITeamRepository repository) {
            ProcessAreaPickerDialog processAreaPickerDialog = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(processAreaPickerDialog);
            if (processAreaPickerDialog.DialogResult == true) {
                this.ownedUserData.Clear();
                // add the team process area's name
                if (processAreaPickerDialog.SelectedProjectArea != null) {
                    // The area's item ID fills both identifier arguments of UserData.
                    this.ownedUserData.Add(new UserData(processAreaPickerDialog.SelectedProjectArea.DTO.ItemId, processAreaPickerDialog.SelectedProjectArea.DTO.Name, processAreaPickerDialog.SelectedProjectArea.DTO.ItemId, OwnerType.PROJECT_AREA));
                }
                // add the team area's name
                if (processAreaPickerDialog.SelectedTeamArea != null) {
                    this.ownedUserData.Add(new UserData(processAreaPickerDialog.SelectedTeamArea.ItemId, processAreaPickerDialog.SelectedTeamArea.Name, processAreaPickerDialog.SelectedTeamArea.ItemId, OwnerType.TEAM_AREA));
                }                
                AddUserSelections();
            }    
            // If the picker was accepted, index 0 is the project area when one was picked,
            // otherwise the team area, otherwise Any user. If the picker was cancelled, the list
            // is unchanged and its first entry is selected.
            this.ownedByCombo.SelectedIndex = 0;
        }
    }
}
