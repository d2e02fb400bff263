/*
 * Backs the snapshot search criteria panel by creating one SnapshotSearchCriteriaData and setting
 * it as the DataContext. Its repository list, owner list and custom attribute list go to the
 * repository combo, the owner combo and the attributes pane. Selection handlers push user choices
 * into that data object. The data object's PropertyChanged events come back through
 * HandleDataPropertyChange, which resets the owner list when the repository changes and recomputes
 * control enablement. SetInitialInput loads a saved criteria object into the data, and
 * GetSearchCriteria reads criteria back out only when the selected repository is logged in.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.searchui
{
    public partial class SnapshotSearchCriteriaUserControl : UserControl, INotifyPropertyChanged
    {
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();

        /// <summary>
        /// The single data object created in the constructor; it is both the control's DataContext
        /// and the item source for the combos, so selection state is kept here and not in the
        /// controls.
        /// </summary>
        private readonly SnapshotSearchCriteriaData dataContext;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nothing is raised when no listener is attached.
        /// </summary>
        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Resolves the live repository from the selected RepositoryInfo, and returns null while no
        /// repository is selected.
        /// </summary>
        public ITeamRepository Repository
        {
            get
            {
                RepositoryInfo repository = dataContext.SelectedRepository;
                if (repository == null)
                {
                    return null;
                }
                return repository.GetRepository();
            }
        }

        public SnapshotSearchCriteriaData Data
        {
            get
            {
                return dataContext;
            }
        }

        public SnapshotSearchCriteriaUserControl()
        {
            // InitializeComponent must run first so that the named XAML elements such as repoCombo
            // and ownedByCombo exist before they are configured below.
            InitializeComponent();
            dataContext = new SnapshotSearchCriteriaData();
            this.DataContext = dataContext;

            // initialize repository
            repoCombo.DataContext = dataContext.RepositoryData;
            // A negative index means there is no repository to preselect, and the combo's
            // selection is then left as it is.
            int selectedRepositoryIndex = dataContext.GetSelectedRepositoryIndex();
            if (selectedRepositoryIndex >= 0)
            {
                repoCombo.SelectedIndex = selectedRepositoryIndex;
            }

            // owner
            ownedByCombo.DataContext = dataContext.OwnedLocationData;
            // Assigned without a range check; in WPF an index of -1 leaves the combo with no
            // selection.
            ownedByCombo.SelectedIndex = dataContext.GetSelectedOwnerIndex();

            // initialize custom attributes
            this.customAttributesPane.SetData(dataContext.CustomAttributesListSource);

            // update data
            dataContext.PropertyChanged += this.HandleDataPropertyChange;
            // The handler is attached before this first call, so later data changes keep
            // enablement in step with the state computed here.
            UpdateControls();
        }

        void HandleDataPropertyChange(Object sender, PropertyChangedEventArgs args)
        {
            // Owners belong to a repository, so a repository change rebuilds the owner list
            // through ResetOwnerData and selects the index it returns. Events from any other
            // sender only refresh enablement.
            if (sender == this.dataContext && args.PropertyName.Equals("SelectedRepository"))
            {
                this.ownedByCombo.SelectedIndex = this.dataContext.ResetOwnerData();                
            }

            // update UI
            UpdateControls();
        }

        /// <summary>
        /// Selects the given repository if it is already listed, otherwise adds it and selects it.
        /// It then copies the name pattern, owner and attribute filters from the saved criteria
        /// into the data object.
        /// </summary>
        public void SetInitialInput(ITeamRepository repository, AbstractSearchCriteria searchCriteria)
        {
            int index = dataContext.SelectRepository(repository);
            if (index >= 0)
            {
                repoCombo.SelectedIndex = index;
            }
            else
            {
                repoCombo.SelectedIndex = dataContext.AddAndSelectRepository(repository);
            }

            // This is a direct cast, so any criteria type other than SnapshotSearchCriteria throws
            // InvalidCastException here.
            SnapshotSearchCriteria sc = (SnapshotSearchCriteria)searchCriteria;
            dataContext.NamePattern = sc.NamePattern;
            dataContext.NamePatternIgnoreCase = sc.NamePatternIgnoreCase;

            // owner
            OwnerFilter owner = sc.Owner;
            if (owner != null)
            {
                // The last argument is true only for stream owners; the entry is inserted into the
                // owner list and its index is selected.
                LocationData data = new LocationData(owner.ItemId, owner.Name, owner.Type.Equals(searchdata.OwnerType.STREAM));
                ownedByCombo.SelectedIndex = this.dataContext.InsertAndSelectLocationData(data);
            }

            // custom attributes
            if (sc.Filters != null)
            {
                // Rows are replaced only when Filters is non-null, so a null array keeps the
                // current rows while an empty array clears them.
                this.dataContext.CustomAttributesListSource.Clear();
                foreach (ScmCustomAttributeFilter filter in sc.Filters)
                {
                    CustomAttributeData customAttributeData = new CustomAttributeData(filter);
                    this.dataContext.CustomAttributesListSource.Add(customAttributeData);
                }
            }
        }
        #region Repository Chooser

        /// <summary>
        /// Choosing the new-repository placeholder opens a connection prompt instead of selecting
        /// the placeholder; the combo is then pointed back at whatever SelectedRepository is after
        /// the prompt.
        /// </summary>
        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repositoryInfo = repoCombo.SelectedItem as RepositoryInfo;
            if (repositoryInfo != null)
            {
                if (repositoryInfo.IsNewRepository())
                {
                    ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repository != null)
                    {
                        repoCombo.SelectedIndex = dataContext.AddAndSelectRepository(repository);

                        // update selected item for the repo combo to match the new index,
                        // else it is still "_new Team Repository Location_" and we will not
                        // get a notification
                        repoCombo.SelectedItem = dataContext.SelectedRepository;
                        return;
                    }
                    else
                    {
                        // must set the selected item explicitly, else it is tunred to "other location" 
                        // when no repo is selected.
                        repoCombo.SelectedItem = dataContext.SelectedRepository;
                        return;
                    }
                }
                // Only real entries reach this line, because both placeholder paths return above,
                // so the placeholder is never stored as the selection.
                dataContext.SelectedRepository = repositoryInfo;
            }
        }

        private void OnLogin(object sender, RoutedEventArgs e)
        {
            // Login is delegated to the data object, which is passed this control.
            dataContext.LoginToSelectedRespository(this);
        }

        #endregion
        // ------------------------------------------------------------------------------------------------

       #region controls enablement

        private void UpdateControls()
        {
            RepositoryInfo repositoryInfo = dataContext.SelectedRepository;
            // loggedIn is false whenever no repository is selected.
            bool loggedIn = repositoryInfo != null && repositoryInfo.IsLoggedIn();
            if (repositoryInfo != null)
            {
                // The login button is offered only for a real repository that is not yet logged
                // in, never for the new or blank placeholder entries; the owner and attribute
                // inputs need a logged-in repository.
                loginButton.IsEnabled = !loggedIn && !repositoryInfo.IsNewRepository()
                                      && !repositoryInfo.IsBlankRepository();
                ownedByCombo.IsEnabled = loggedIn;
                customAttributesPane.IsEnabled = loggedIn;
            }
            else
            {
                loginButton.IsEnabled = false;
                ownedByCombo.IsEnabled = false;
                customAttributesPane.IsEnabled = false;
            }

            UpdateNameFilterWidgetEnablement();
        }

        private void UpdateNameFilterWidgetEnablement()
        {
            // Ignore-case only matters when there is a pattern, so the checkbox is disabled for
            // null, empty or whitespace-only text.
            ignoreCaseCheckBox.IsEnabled = !String.IsNullOrWhiteSpace(dataContext.NamePattern);
        }


#endregion enablement

        /// <summary>
        /// Handles three cases. The picker node opens a modal workspace/stream picker, but only
        /// when logged in. The any-location node selects the any entry. Any other choice is added
        /// and selected through the data object.
        /// </summary>
        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LocationData locationData = ownedByCombo.SelectedItem as LocationData;
            LocationData selectedOwner = dataContext.SelectedOwner; // current owner

            // determine the repository we are in
            RepositoryInfo info = repoCombo.SelectedItem as RepositoryInfo;

            // suspend this handler while the selection is changed below
            ownedByCombo.SelectionChanged -= OwnedByComboSelectionChanged;

            // we chose to search other streams/workspaces
            if (locationData != null && locationData.IsWorkspaceStreamNode && info != null && info.IsLoggedIn())
            {
                // The picker browses the repository of the entry currently selected in the
                // repository combo.
                WorkspaceStreamPickerDataContext datacontext = new WorkspaceStreamPickerDataContext(info.GetRepository());
                WorkspaceStreamPickerDialog picker = new WorkspaceStreamPickerDialog(this, datacontext);
                
                WPFUtil.ShowModalDialog(picker);
                // DialogResult is a nullable bool, so both false and null count as cancel; a
                // confirmed dialog with no workspace chosen is also treated as cancel.
                if (picker.DialogResult == true && picker.SelectedWorkspace != null)
                {
                    // set new selection
                    ownedByCombo.SelectedItem = dataContext.SelectOtherOwner(picker.SelectedWorkspace, info);

                    // enablements may have changed
                    UpdateControls();
                }  
                else
                {
                    // user clicked cancel, restore previous selection
                    ownedByCombo.SelectedItem = selectedOwner;
                }
            }
            // user selected "Any Streams and Workspaces"
            else if (locationData != null && locationData.IsAnyLocationNode)
            {
                ownedByCombo.SelectedIndex = dataContext.SelectAnyLocation();
            }
            // user has selected a stream or a workspace from the list
            else
            {
                // This branch is also reached for the picker node when not logged in and for a
                // null selection; the combo is then resynced to the SelectedOwner held by the data
                // object.
                dataContext.AddAndSelect(locationData);
                ownedByCombo.SelectedItem = dataContext.SelectedOwner;
            }

            // restore the event handler
            ownedByCombo.SelectionChanged += OwnedByComboSelectionChanged;
        }

        #region Search Criteria

        // returns a copy of the current criteria
        public SnapshotSearchCriteria GetSearchCriteria()
        {
            // Returns null unless a repository is selected and logged in; the as-cast also yields
            // null if the data object returns a different criteria type.
            RepositoryInfo info = dataContext.SelectedRepository;
            if (info == null || !info.IsLoggedIn())
            {
                return null;
            }
            return dataContext.GetSearchCriteria() as SnapshotSearchCriteria;
        }
        
        #endregion

        #region setters and getters

        /// <summary>
        /// Reads and writes the repository combo's enablement directly and leaves
        /// userControlIsEnabled unchanged.
        /// </summary>
        public Boolean RepositoryComboIsEnabled
        {
            get
            {
                return repoCombo.IsEnabled;
            }
            set
            {
                repoCombo.IsEnabled = value;
            }
        }

        public bool UserControlIsEnabled
        {
            get
            {
                return userControlIsEnabled;
            }
            set
            {
                // An unchanged value returns early, so setting the same value again does not
                // override the enablement that UpdateControls has applied.
                if (value == userControlIsEnabled)
                {
                    return;
                }

                // Only these four inputs are toggled; loginButton and customAttributesPane keep
                // the enablement that UpdateControls gave them.
                repoCombo.IsEnabled = value;
                ownedByCombo.IsEnabled = value;
                namePatternTextBox.IsEnabled = value;
                ignoreCaseCheckBox.IsEnabled = value;
                userControlIsEnabled = value;
                
            }
        }
        #endregion
        /// <summary>
        /// Starts as true, so setting UserControlIsEnabled to true before it has ever been set to
        /// false does nothing.
        /// </summary>
        private bool userControlIsEnabled = true;
    }
}
