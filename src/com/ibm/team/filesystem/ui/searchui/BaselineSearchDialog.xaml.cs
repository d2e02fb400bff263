/*
 * Runs a modal WPF dialog that collects baseline search criteria: repository, component, creator,
 * created-after and created-before dates, a name prefix, custom attribute values and a result
 * limit. The repository combo drives everything else; each change of repository resets the
 * component and creator combos and recomputes validation through HandleRepositoryChange. The
 * search button is enabled only when two flags are both true: compValidator, set once a real
 * component is chosen, and maxValValidator, set when the max-results text parses to a positive
 * integer. On search the dialog builds a ParmsBaselineSearchCriteria, exposes it with the chosen
 * repository through public properties, and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;


namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for BaselineSearchDialog.xaml
    /// </summary>
    public partial class BaselineSearchDialog : Window , INotifyPropertyChanged
    {
        #region data members

        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        /// <summary>
        /// Epoch reference for GetTimeStampFromDate; dates are converted to milliseconds elapsed
        /// since this moment.
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// Starts false, so a search cannot run until a real component has been picked or browsed
        /// for.
        /// </summary>
        private bool compValidator;
        /// <summary>
        /// Starts true and is recomputed by checkMaxResult from the max-results text whenever that
        /// text or the repository changes.
        /// </summary>
        private bool maxValValidator = true;
        private int maxResults;
        private bool namePatternIgnoreCase;
        private RepositoryInfo savedRepoSelection;
        /// <summary>
        /// Entries whose DisplayName equals this value are removed from the repository list once a
        /// newly created connection is inserted.
        /// </summary>
        private readonly String BLANK = "";
        // Delegate Property Changed for Data binding
        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Explicit interface event that forwards subscriptions to the protected event, so bindings
        /// can listen while only this class raises it through OnPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        // Custom Attirbute List
        public WorkerThreadObservableCollection<CustomAttributeData> CustomAttributesListSource
            = new WorkerThreadObservableCollection<CustomAttributeData>();

        private readonly ObservableCollection<ComponentData> componentData = new ObservableCollection<ComponentData>();
        private readonly ObservableCollection<UserData> creatorUserData = new ObservableCollection<UserData>();
        private readonly ObservableCollection<RepositoryInfo> repositoryData = new ObservableCollection<RepositoryInfo>();

        #endregion

        #region event handlers

        /// <summary>
        /// Converts any change to CustomAttributesListSource into a property-change notification
        /// named CustomAttributesList.
        /// </summary>
        protected void CustomAttributesListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("CustomAttributesList");
        }

        #endregion

        #region properties

        public ITeamRepository SearchRepository { get; private set; }
        public ParmsBaselineSearchCriteria SearchCriteria { get; private set; }
        /// <summary>
        /// Raises a change notification on set because maxResultsTextBox binds to this dialog as
        /// its DataContext.
        /// </summary>
        public int MaxResults
        {
            get { return maxResults; }
            set
            {
                maxResults = value;
                OnPropertyChanged("MaxResults");
            }
        }
        public string ModifiesItem { get; set; }

        public bool NamePatternIgnoreCase
        {
            get { return namePatternIgnoreCase; }
            set
            {
                namePatternIgnoreCase = value;
                OnPropertyChanged("NamePatternIgnoreCase");
            }
        }
        #endregion

        #region methods

        // NotifyPropertyChange interface method
        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Order matters here: the combos get their collections before FillRepositoryInfo selects a
        /// repository, and the max-results value is loaded before UpdateControls evaluates the
        /// form.
        /// </summary>
        public BaselineSearchDialog(DependencyObject parent)
        {
            InitializeComponent();

            // Makes the window owned by the window that contains parent, so the dialog stays tied
            // to its caller.
            WPFUtil.ParentToWin32Window(parent, this);

            SearchRepository = null;
            SearchCriteria = null;
            searchButton.IsEnabled = true;

            componentCombo.DataContext = componentData;
            creatorCombo.DataContext = creatorUserData;
            repoCombo.DataContext = repositoryData;
            FillRepositoryInfo();
            // Selecting a repository inside FillRepositoryInfo can already run
            // HandleRepositoryChange and add the creator entries; this check keeps them from being
            // added a second time.
            if (creatorUserData.Count == 0)
            {
                AddUserSelections();
            }

            maxResultsTextBox.DataContext = this;
            MaxResults = SearchPersistedData.Instance.BaselineSearchMaxResults;
            // The error text is formatted with Int32.MaxValue, the largest value int.TryParse in
            // checkMaxResult can accept.
            integerValidtionRule.ErrorMessage = String.Format(FilesystemUIResources.MaxResultsErrorMsg, Int32.MaxValue);
            InitializeComponentCombo();

            // attach data and delegate for custom attributes list
            customAttributesPane.SetData(CustomAttributesListSource);
            // Subscribed after SetData so the pane receives the collection before any change
            // notifications start flowing.
            CustomAttributesListSource.CollectionChanged += CustomAttributesListChanged;

            UpdateControls();
        }

        /// <summary>
        /// Resets the dependent fields first and validation afterward, so the flags describe the
        /// freshly reset form rather than leftovers from the previous repository.
        /// </summary>
        private void HandleRepositoryChange()
        {
            // default all fields to reload on handling repository change
            InitializeComponentCombo();
            creatorUserData.Clear();
            AddUserSelections();
            creatorCombo.SelectedIndex = 0;
            // end all fields reload

            // To validate the case where the max result is empty or selecting a new repository in the middle of
            // resetting the component combo. Need this because components for different repository take
            // sometimes to load during which some default controls are selected and wrongfully turns on the
            // validator leaving the form to be validated in the incomplete or the false state which leaves the
            // search button enabled in a few cases
            initializeValidator();
            UpdateControls();
        }

        /// <summary>
        /// Recomputes maxValValidator from the current text and clears compValidator, because the
        /// component combo has just been reset to its placeholder entries.
        /// </summary>
        private void initializeValidator()
        {
            checkMaxResult();
            compValidator = false;
        }

        /// <summary>
        /// Rebuilds the component list as just the two special entries and selects the first,
        /// discarding any component browsed for earlier.
        /// </summary>
        private void InitializeComponentCombo()
        {
            componentData.Clear();
            componentData.Add(ComponentData.SelectAComponentNode);
            componentData.Add(ComponentData.BrowseComponetNode);
            componentCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds one entry per known connection and preselects the first that is logged in; with no
        /// connections a placeholder entry is added instead. An entry built from null is appended
        /// at the end in every case.
        /// </summary>
        private void FillRepositoryInfo()
        {
            // get logged-in repositories....
            ITeamRepository[] connections = repositoryClient.GetTeamRepositories();

            if ((connections != null) && (connections.Length != 0))
            {
                RepositoryInfo connectedRepository = null;

                for (int i = 0; i < connections.Length; i++)
                {
                    RepositoryInfo info = new RepositoryInfo(connections[i]);
                    repositoryData.Add(info);

                    if (connectedRepository == null && info.IsLoggedIn())
                    {
                        connectedRepository = info;
                    }
                }

                // Stays null when no connection is logged in, leaving the combo without a
                // selection.
                repoCombo.SelectedItem = connectedRepository;
            }
            else
            {
                repositoryData.Add(RepositoryInfo.BlankRepo);
            }

            repositoryData.Add(new RepositoryInfo(null));
        }

        /// <summary>
        /// An entry without a repository gets a brand-new connection created for it; an entry that
        /// has one just logs in. UpdateControls then refreshes enablement either way.
        /// </summary>
        private void OnLogin(Object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && !info.IsLoggedIn())
            {
                if (info.GetRepository() == null)
                {
                    ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    info.SetRepository(repository);
                }
                else
                {
                    info.Login(this);
                }
            }
            UpdateControls();
        }

        /// <summary>
        /// Picking an entry that needs a new connection opens the connection flow; any other pick
        /// is remembered in savedRepoSelection so a cancelled connection attempt can fall back to
        /// it.
        /// </summary>
        private void OnRepositorySelect(Object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null)
            {
                if (info.IsNewRepository())
                {
                    ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);

                    if (repository != null)
                    {
                        info = new RepositoryInfo(repository);

                        // The placeholder entry exists only when there were no connections at
                        // startup; once a real connection is added it is removed.
                        if (repositoryData.Any(p => p.DisplayName == BLANK))
                        {
                            repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());
                        }
                        // The new connection is put at the top of the list, ahead of the existing
                        // entries.
                        repositoryData.Insert(0, info);
                        repoCombo.SelectedItem = info;
                        HandleRepositoryChange();
                    }
                    else
                    {
                        // The connection attempt was cancelled, so the previous selection is
                        // restored; setting SelectedItem raises this handler again for that entry.
                        repoCombo.SelectedItem = savedRepoSelection;
                    }
                }
                else
                {
                    savedRepoSelection = info;
                    HandleRepositoryChange();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Component choices only take effect for a logged-in repository; the browse entry opens a
        /// component picker instead of being selected.
        /// </summary>
        private void OnComponentSelect(Object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null && info.IsLoggedIn())
            {
                ComponentData selectedComponent = componentCombo.SelectedItem as ComponentData;

                if (selectedComponent != null && selectedComponent.IsBrowseNode)
                {
                    ComponentList dialog = new ComponentList(this, info, null);
                    dialog.FetchComponents();
                    if (dialog.DialogResult == true)
                    {
                        //After showing the dialog and a component is selected,
                        //remove everything from componentData
                        //Insert default componentData.BrowseComponent
                        //Insert the dialog.SelectedComponent to componentData at 0 index
                        //This will ensure that *Browse... node is always active for selection.
                        componentData.Clear();
                        // After a successful browse the list holds exactly the chosen component at
                        // index 0 and the browse entry after it, so browsing stays available.
                        componentData.Add(ComponentData.BrowseComponetNode);
                        componentData.Insert(0, dialog.SelectedComponent);
                        // Setting the selection raises this handler again; the chosen component is
                        // not the browse entry, so that pass goes to the GetComponentID branch.
                        componentCombo.SelectedItem = dialog.SelectedComponent;
                        compValidator = true;
                    }
                    else
                    {
                        // Restore the previously selected component:
                        componentCombo.SelectedIndex = componentCombo.Items.IndexOf(componentCombo.SelectionBoxItem);
                    }
                }
                else if (GetComponentID() != null)
                {
                    compValidator = true;
                }
                else
                {
                    compValidator = false;
                }
                // compValidator and maxValValidator will be false only at the initialization and following
                // this function will not turn them on correctly because of other widgets. Calls to other widgets
                // will be handled in validateForm
                validateForm();
            }

            e.Handled = true;
        }

        private RepositoryInfo GetRepositoryInfo()
        {
            return (repoCombo.SelectedItem as RepositoryInfo);
        }

        /// <summary>
        /// Search is enabled only when both flags are true; for example, a valid component with a
        /// max-results text of 0 leaves it disabled.
        /// </summary>
        private void validateForm()
        {
            if (compValidator && maxValValidator)
            {
                searchButton.IsEnabled = true;
            }
            else
            {
                searchButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// When logged in, every control is enabled and validateForm then decides the search
        /// button; when not logged in, only login stays available.
        /// </summary>
        private void UpdateControls()
        {
            RepositoryInfo info = GetRepositoryInfo();
            if (info != null && info.IsLoggedIn())
            {
                loginButton.IsEnabled = !info.IsLoggedIn();
                componentCombo.IsEnabled = searchButton.IsEnabled = creatorCombo.IsEnabled = customAttributesPane.IsEnabled = true;

                validateForm();
            }
            else
            {
                loginButton.IsEnabled = true;
                componentCombo.IsEnabled = searchButton.IsEnabled = creatorCombo.IsEnabled = customAttributesPane.IsEnabled = false;
            }
            UpdateNameFilterWidgetEnablement();
        }

        /// <summary>
        /// The ignore-case option is enabled only when the name field holds non-whitespace text,
        /// since GetPrefixName turns anything else into null.
        /// </summary>
        private void UpdateNameFilterWidgetEnablement()
        {
            ignoreCaseCheckBox.IsEnabled = !string.IsNullOrEmpty(GetPrefixName());
        }

        /// <summary>
        /// Appends the three special creator entries; AnyUser comes first, so index 0 means no
        /// creator filter when the list is the default one.
        /// </summary>
        private void AddUserSelections()
        {
            if (creatorUserData!=null)
            {
                creatorUserData.Add(UserData.AnyUser);
                creatorUserData.Add(UserData.CurrentUserNode);
                creatorUserData.Add(UserData.OtherUserNode);
            }
        }

        /// <summary>
        /// Replaces the creator list with the selected contributors followed by the special
        /// entries; a null or empty selection leaves the list unchanged.
        /// </summary>
        private void FillUserList(ICollection<ContributorWorkingCopy> contribList)
        {
            if (creatorUserData == null)
            {
                return;
            }

            if (contribList != null && contribList.Count > 0)
            {
                creatorUserData.Clear();

                foreach (ContributorWorkingCopy contrib in contribList)
                {
                    creatorUserData.Add(new UserData(contrib.ItemId, contrib.Name, contrib.UserId, com.ibm.team.scm.ui.searchdata.OwnerType.CONTRIBUTOR));
                }
                AddUserSelections();
            }
        }

        /// <summary>
        /// Criteria and repository are captured only for a logged-in repository; the max-results
        /// value is also persisted so the next dialog opens with it.
        /// </summary>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RepositoryInfo info = GetRepositoryInfo();

            if (info != null && info.IsLoggedIn())
            {
                SearchCriteria = GetSearchParms();
                SearchRepository = info.GetRepository();
                SearchPersistedData.Instance.BaselineSearchMaxResults = MaxResults;

                this.DialogResult = true;
            }
            else
                this.DialogResult = false;
        }

        /// <summary>
        /// The versionable item type and namespace are fixed to file items in the filesystem
        /// namespace; optional filters are left null when unset.
        /// </summary>
        private ParmsBaselineSearchCriteria GetSearchParms()
        {
            ParmsBaselineSearchCriteria parms = new ParmsBaselineSearchCriteria
            {
                componentItemId = GetComponentID(),
                authorContributorItemId = GetAuthorID(),
                modifiedAfterTimestamp = GetCreatedAfterDate(),
                modifiedBeforeTimestamp = GetCreatedBeforeDate(),
                length = MaxResults,
                name = GetPrefixName(),
                nameIgnoreCase = GetNamePatternIgnoreCase(),
                versionableItemType = "FileItem",
                versionableItemTypeNamespace = "com.ibm.team.filesystem",
                customAttributes = GetCustomAttributes()
            };

            return parms;
        }

        private bool GetNamePatternIgnoreCase()
        {
            // IsChecked is nullable for three-state check boxes; an indeterminate state counts as
            // false.
            if (!ignoreCaseCheckBox.IsChecked.HasValue)
            {
                return false;
            }
            return ignoreCaseCheckBox.IsChecked.Value;
        }

        /// <summary>
        /// Produces one filter per custom attribute row, in list order, keeping the row name and
        /// its line-ending-adjusted value; for example "a\r\nb" becomes "a\nb".
        /// </summary>
        private ScmCustomAttributeFilter[] GetCustomAttributes()
        {
            ScmCustomAttributeFilter[] attributes = new ScmCustomAttributeFilter[CustomAttributesListSource.Count];
            Int32 i = 0;

            foreach (CustomAttributeData data in CustomAttributesListSource)
            {
                ScmCustomAttributeFilter attr = new ScmCustomAttributeFilter();
                attr.Name = data.Name;
                string value = data.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    // Aparently, the server _may_ convert \r\n to \n when saving the
                    // custom attribute. When searching (from the client) we use \r\n,
                    // and so when this data was added via Eclipse, the search does 
                    // not find it.
                    //
                    // So here we convert all \r\n to just \n before doing the search.
                    //
                    value = value.Replace("\r\n", "\n");
                }
                attr.StringValue = value;
                attributes[i] = attr;
                i++;
            }
            return attributes;
        }

        /// <summary>
        /// Trims the text so that a field holding only spaces becomes null and adds no name filter.
        /// </summary>
        private string GetPrefixName()
        {
            String name = nameBeginsWith.Text.Trim();

            return string.IsNullOrEmpty(name) ? null : name;
        }

        /// <summary>
        /// Special entries, such as placeholder or browse nodes, yield null, which GetSearchParms
        /// sends as no component and OnComponentSelect treats as an invalid choice.
        /// </summary>
        private String GetComponentID()
        {
            ComponentData component = componentCombo.SelectedItem as ComponentData;
            if (component != null && !component.IsSpecial)
            {
                return component.ItemID;
            }
            return null;
        }

        /// <summary>
        /// The Any entry yields null so no creator filter is applied; the current-user entry is
        /// resolved through the selected repository; any other entry supplies its own ItemID.
        /// </summary>
        private String GetAuthorID()
        {
            UserData user = creatorCombo.SelectedItem as UserData;
            if (user != null && user.IsSpecial && user.IsAnyUser)
            {
                return null;
            }
            else if (user != null && user.IsSpecial && user.IsCurrentUser)
            {
                return GetRepositoryInfo().GetCurrentUserItemId();
            }
            else if (user != null)
            {
                return user.ItemID;
            }
            return null;
        }

        /// <summary>
        /// Both date bounds are truncated to midnight of the chosen day and sent as null when the
        /// date picker is unchecked.
        /// </summary>
        private long? GetCreatedAfterDate()
        {
            if (createdAfterDate.Checked)
            {
                return GetTimeStampFromDate(ChangeToBeginningOfDay(createdAfterDate.Value).ToUniversalTime());
            }
            return null;
        }

        private long? GetCreatedBeforeDate()
        {
            if (createdBeforeDate.Checked)
            {
                return GetTimeStampFromDate(ChangeToBeginningOfDay(createdBeforeDate.Value).ToUniversalTime());
            }
            return null;
        }


        /// <summary>
        /// For example, 1970-01-02 00:00 UTC yields 86,400,000 milliseconds.
        /// </summary>
        private long GetTimeStampFromDate(DateTime date)
        {
            return (long)date.Subtract(date1970).TotalMilliseconds;
        }

        /// <summary>
        /// The new value has an unspecified kind, so the following ToUniversalTime treats the
        /// midnight as local time and shifts it by the local offset.
        /// </summary>
        private static DateTime ChangeToBeginningOfDay(DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day);
        }

        /// <summary>
        /// Choosing the other-user entry opens the contributor picker; afterwards index 0 is
        /// selected, which is the first picked contributor or, if the picker was cancelled, the
        /// existing first entry.
        /// </summary>
        private void CreatorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData userData = creatorCombo.SelectedItem as UserData;
            RepositoryInfo repositoryInfo = GetRepositoryInfo();

            if ((userData != null) && userData.IsOtherUser && (repositoryInfo != null) && repositoryInfo.IsLoggedIn())
            {
                FillUserList(GetContributors(repositoryInfo.GetRepository()));
                creatorCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns null when the picker is cancelled, and FillUserList then leaves the creator list
        /// as it was.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repository, false,
                FilesystemUIResources.SelectUser_Title, FilesystemUIResources.SelectUserForSearch, 
                FilesystemUIResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult == true)
            {
                return dialog.GetSelectedContributors();
            }

            return null;
        }

        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            //If Max Results is set to blank -> Search Set to Disabled
            checkMaxResult();
            validateForm();
        }

        /// <summary>
        /// Empty, non-numeric, zero, negative and out-of-range text all fail; for example "50"
        /// passes while "0" and "abc" do not.
        /// </summary>
        private void checkMaxResult()
        {
            int maxResults;
            if (int.TryParse(maxResultsTextBox.Text, out maxResults) && maxResults > 0)
            {
                maxValValidator = true;
            }
            else
            {
                maxValValidator = false;
            }
        }
        /// <summary>
        /// Keeps the ignore-case check box enablement in step with the name text as it is typed.
        /// </summary>
        private void NamePatternTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateNameFilterWidgetEnablement();
        }
        #endregion
    }
}
