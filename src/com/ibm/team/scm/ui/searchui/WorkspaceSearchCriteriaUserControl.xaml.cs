/*
 * Provides the criteria panel for a workspace and stream search. It builds one
 * WorkspaceSearchCriteriaData, binds the repository, owner, component, baseline and
 * custom-attribute widgets to its parts, and reads the finished query back from it. When a marker
 * entry is chosen (new repository, other user, team or project area, or browse for component), the
 * selection handlers open a picker, store the result in the model and reselect the index the model
 * returns. A change of repository resets the owner and component choices. Most changes end in
 * UpdateControls or UpdateBaselineWidgetsEnablement, which enable widgets by login state and by
 * the selected component.
 */
using com.ibm.team.process.ui.dialogs.processareapicker;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.resources;
using System;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.scm.ui.searchui
{
    public partial class WorkspaceSearchCriteriaUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The one model behind the whole control; it is also set as DataContext, so XAML bindings
        /// and this code read and write the same object.
        /// </summary>
        private readonly WorkspaceSearchCriteriaData dataContext;
        private readonly ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
        /// <summary>
        /// Remembers the last value given to UserControlIsEnabled, so the setter only touches
        /// widgets when that value really changes.
        /// </summary>
        private bool userControlIsEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for bindings whose source is this control itself, as with the max
        /// results text box.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int MaxResults
        {
            get { return dataContext.MaxResults; }
            // The change is raised after the value is stored, so bound widgets read the new value.
            set { dataContext.MaxResults = value; FireMaxResultsStateChange(); }
        }

        public ITeamRepository Repository
        {
            // Null when no repository entry is selected; otherwise the live repository behind that
            // entry.
            get { return dataContext.SelectedRepository == null ? null : dataContext.SelectedRepository.GetRepository(); }
        }

        public WorkspaceSearchCriteriaData Data
        {
            get { return dataContext; }
        }

        public WorkspaceSearchCriteriaUserControl()
        {
            InitializeComponent();

            // The model has to exist before any combo gets its DataContext or selected index,
            // since each of them reads one of its parts.
            dataContext = new WorkspaceSearchCriteriaData();
            DataContext = dataContext;

            // data for owner section
            ownedByCombo.DataContext = dataContext.OwnerData;
            // The combo takes its index from the model because its items are the model's
            // OwnerData; the component and repository combos follow the same pattern.
            ownedByCombo.SelectedIndex = dataContext.GetSelectedUserIndex();

            // data for component section
            componentCombo.DataContext = dataContext.ComponentDataList;
            componentCombo.SelectedIndex = dataContext.GetSelectedComponentIndex();

            // data for baseline section
            baselineList.DataContext = dataContext.BaselineList;

            // data for repository
            repoCombo.DataContext = dataContext.RepositoryData;
            // A negative index means no repository could be chosen, and the combo keeps its
            // default selection.
            int index = dataContext.GetSelectedRepositoryIndex();
            if (index >= 0)
            {
                repoCombo.SelectedIndex = index;
            }

            maxResultsLabel.Content = SCMUILibraryResources.MaxResults;
            // The text box binds to this control's MaxResults rather than to the model, which is
            // why the control implements INotifyPropertyChanged.
            maxResultsTextBox.DataContext = this;

            // The error text is formatted with int.MaxValue, and the rule is also told to check
            // that the number is positive.
            integerValidtionRule.ErrorMessage = string.Format(SCMUILibraryResources.MaxResultsErrorMsg,
                                                              int.MaxValue);
            integerValidtionRule.CheckForPositiveNumber = true;

            customAttributesPane.SetData(dataContext.CustomAttributesListSource);

            // After this point, every property change on the model refreshes widget enablement;
            // the UpdateControls call below sets the starting state.
            dataContext.PropertyChanged += HandleDataPropertyChange;

            UpdateControls();
        }

        public void HideMaxResults()
        {
            // Collapsed rather than Hidden, so the label and the box take no layout space.
            maxResultsLabel.Visibility = Visibility.Collapsed;
            maxResultsTextBox.Visibility = Visibility.Collapsed;
        }

        private void HandleDataPropertyChange(object sender, PropertyChangedEventArgs args)
        {
            // if repository changes, update owner and component
            if (sender == dataContext && args.PropertyName.Equals("SelectedRepository"))
            {
                // Each reset rebuilds its list for the new repository and returns the index to
                // select.
                ownedByCombo.SelectedIndex = dataContext.ResetOwnerData();
                componentCombo.SelectedIndex = dataContext.ResetComponentData();
            }
            // Runs for every model property change, not only repository changes, so any model
            // change refreshes the widget states.
            UpdateControls();
        }

        public void SetInitialInput(ITeamRepository repository,
            AbstractSearchCriteria searchCriteria)
        {
            // The repository is selected first; a SelectedRepository change reported later by the
            // model would reset owner and component through HandleDataPropertyChange and wipe the
            // values restored below.
            int index = dataContext.SelectRepository(repository);
            if (index >= 0)
            {
                repoCombo.SelectedIndex = index;
            }
            else
            {
                // can't select the repository - may be a new
                // connection, so add it and select it.
                repoCombo.SelectedIndex = dataContext.AddAndSelectRepository(repository);
            }

            // searchCriteria must be a non-null WorkspaceSearchCriteria: any other type fails at
            // this cast, and null fails once its fields are read.
            WorkspaceSearchCriteria criteria = (WorkspaceSearchCriteria) searchCriteria;

            dataContext.NamePattern = criteria.NamePattern;
            dataContext.NamePatternIgnoreCase = criteria.NamePatternIgnoreCase;

            OwnerFilter owner = criteria.Owner;
            if (owner != null)
            {
                // The owner filter is rebuilt as a UserData, inserted into the owner list, and
                // selected by the index the model returns.
                UserData data = new UserData(owner.ItemId, owner.Name, owner.UserId, owner.Type);
                ownedByCombo.SelectedIndex = dataContext.InsertAndSelectUserData(data);
            }

            ComponentAndBaselineFilter compBaselineFilter = criteria.ComponentFilter;

            if (compBaselineFilter != null)
            {
                ComponentData compData =
                    new ComponentData(compBaselineFilter.ComponentItemId, compBaselineFilter.ComponentName);
                // The returned index goes to the combo, so the combo and the model agree on the
                // component.
                componentCombo.SelectedIndex = dataContext.SetSelectedComponent(compData);

                if (compBaselineFilter.Baselines != null &&
                    compBaselineFilter.Baselines.Length != 0)
                {
                    // Baselines are restored only when a component filter exists, since the
                    // baseline list is disabled without a component.
                    foreach (BaselineData baseData in compBaselineFilter.Baselines)
                    {
                        var _ = baseData.Baseline;
                        dataContext.BaselineList.
                            Add(new BaselineListDialogData(baseData.Baseline));
                    }
                }
            }

            // Each of the three known search types sets exactly one flag; any other type leaves
            // all three false.
            dataContext.IsWorkspacesChecked =
                (criteria.Type ==
                 WorkspaceSearchCriteria.SearchType.WORKSPACE);
            dataContext.IsStreamsChecked =
                (criteria.Type == WorkspaceSearchCriteria.SearchType.STREAM);
            dataContext.IsStreamsAndWorkspacesChecked =
                (criteria.Type == WorkspaceSearchCriteria.SearchType.BOTH);

            // set up criteria.Filters in the data context's bindable source
            if (criteria.Filters != null)
            {
                foreach (var filter in criteria.Filters)
                {
                    // Each filter is wrapped and added to the same list that was given to the
                    // custom attributes pane in the constructor, so it appears there.
                    var customAttributeData = new itemssources.CustomAttributeData(filter);
                    dataContext.CustomAttributesListSource.Add(customAttributeData);
                }
            }

            // Called directly because the restored component and baselines change which baseline
            // buttons apply.
            UpdateBaselineWidgetsEnablement();
        }

        private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a RepositoryInfo, including no selection at all, is ignored.
            RepositoryInfo data = repoCombo.SelectedItem as RepositoryInfo;
            if (data != null)
            {
                // The new-repository entry is a prompt, not a repository: it opens a connection
                // dialog and is never stored as the model's selection.
                if (data.IsNewRepository())
                {
                    // ask the user to login to a repository and
                    // return the selected repository (or null)
                    ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
                    if (repository != null)
                    {
                        repoCombo.SelectedIndex = dataContext.AddAndSelectRepository(repository);
                        repoCombo.SelectedItem = dataContext.SelectedRepository;
                    }
                    else
                    {
                        // On cancel, the combo returns to the model's current repository, so the
                        // prompt entry does not stay selected.
                        repoCombo.SelectedItem = dataContext.SelectedRepository;
                    }
                }
                else
                {
                    dataContext.SelectedRepository = data;
                }
            }
        }

        private void OnLogin(object sender, RoutedEventArgs e)
        {
            dataContext.LoginToSelectedRespository(this);
        }

        private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit refreshes enablement and raises a MaxResults change for anything listening
            // to this control.
            UpdateControls();
            FireMaxResultsStateChange();
        }

        private void UpdateControls()
        {
            RepositoryInfo repositoryInfo = dataContext.SelectedRepository;
            if (repositoryInfo != null)
            {
                // Login is offered only for a real repository that is not yet connected; the
                // new-repository prompt and the blank entry cannot log in.
                loginButton.IsEnabled = !repositoryInfo.IsLoggedIn() && !repositoryInfo.IsNewRepository() &&
                                        !repositoryInfo.IsBlankRepository();

                // The owner, component and custom attribute widgets are enabled only while the
                // selected repository is logged in.
                ownedByCombo.IsEnabled = repositoryInfo.IsLoggedIn();
                componentCombo.IsEnabled = repositoryInfo.IsLoggedIn();
                customAttributesPane.IsEnabled = repositoryInfo.IsLoggedIn();
            }
            else
            {
                loginButton.IsEnabled = false;
                ownedByCombo.IsEnabled = false;
                componentCombo.IsEnabled = false;
                customAttributesPane.IsEnabled = false;
            }

            UpdateBaselineWidgetsEnablement();

            UpdateNameFilterWidgetEnablement();
        }

        private void UpdateNameFilterWidgetEnablement()
        {
            // The pattern is trimmed first, so a pattern of only spaces leaves the ignore-case box
            // disabled; NamePattern must not be null here, since Trim is called on it directly.
            ignoreCaseCheckBox.IsEnabled = !String.IsNullOrEmpty(dataContext.NamePattern.Trim());
        }

        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData selectedUser = ownedByCombo.SelectedItem as UserData;
            RepositoryInfo repositoryInfo = dataContext.SelectedRepository;

            // Owner entries act only while a repository is logged in; otherwise the new selection
            // stays as chosen.
            if (selectedUser != null && repositoryInfo != null && repositoryInfo.IsLoggedIn())
            {
                // The entries are markers checked in order: current user, another user (opens a
                // picker), a team or project area (opens a picker), or any user.
                if (selectedUser.IsCurrentUser)
                {
                    ownedByCombo.SelectedIndex = dataContext.SelectCurrentUser(repositoryInfo);
                }
                else if (selectedUser.IsOtherUser)
                {
                    ContributorWorkingCopy contributor = GetContributor(repositoryInfo.GetRepository());
                    if (contributor == null)
                    {
                        // On cancel, the combo goes back to the model's previous owner, so the
                        // marker entry does not stay selected.
                        ownedByCombo.SelectedIndex = dataContext.GetSelectedUserIndex();
                    }
                    else
                    {
                        ownedByCombo.SelectedIndex = dataContext.SelectOtherUser(contributor);
                    }
                }
                else if (selectedUser.IsTeamPaArea)
                {
                    UserData projectAreaTeamArea = GetTeamProjectArea(repositoryInfo.GetRepository());
                    if (projectAreaTeamArea == null)
                    {
                        ownedByCombo.SelectedIndex = dataContext.GetSelectedUserIndex();
                    }
                    else
                    {
                        ownedByCombo.SelectedIndex = dataContext.AddAndSelect(projectAreaTeamArea);
                    }
                }
                else if (selectedUser.IsAnyUser)
                {
                    // Unlike the other branches, this one does not reassign the combo's index.
                    dataContext.SelectAnyUser();
                }
            }
        }

        /// <summary>
        /// Returns the first selected contributor when the dialog is accepted, and null when it is
        /// cancelled.
        /// </summary>
        private ContributorWorkingCopy GetContributor(ITeamRepository repository)
        {
            ContributorSelectionDialog selectUserDialog = new ContributorSelectionDialog(this,
                repository,
                false,
                SCMUILibraryResources.SelectUser_Title,
                SCMUILibraryResources.SelectUserForSearch,
                SCMUILibraryResources.SpecifyUserName_Title);
            WPFUtil.ShowModalDialog(selectUserDialog);
            if (selectUserDialog.DialogResult == true)
            {
                return selectUserDialog.GetSelectedContributors()[0];
            }
            return null;
        }

        /// <summary>
        /// A project area wins over a team area; the area's item id fills both the id and the user
        /// id of the returned UserData, and an accepted dialog with neither area gives null.
        /// </summary>
        private UserData GetTeamProjectArea(ITeamRepository repository)
        {
            ProcessAreaPickerDialog dlg = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(dlg);
            if (dlg.DialogResult == true)
            {
                if (dlg.SelectedProjectArea != null)
                {
                    return new UserData(dlg.SelectedProjectArea.DTO.ItemId, dlg.SelectedProjectArea.DTO.Name,
                                        dlg.SelectedProjectArea.DTO.ItemId, OwnerType.PROJECT_AREA);
                }
                else if (dlg.SelectedTeamArea != null)
                {
                    return new UserData(dlg.SelectedTeamArea.ItemId, dlg.SelectedTeamArea.Name, dlg.SelectedTeamArea.ItemId,
                                        OwnerType.TEAM_AREA);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null unless a repository is selected and logged in; a model result that is not a
        /// WorkspaceSearchCriteria also comes back as null.
        /// </summary>
        public WorkspaceSearchCriteria GetSearchCriteria()
        {
            RepositoryInfo repositoryInfo = dataContext.SelectedRepository;
            
            if (repositoryInfo == null 
                || !repositoryInfo.IsLoggedIn()
                )
            {
                return null;
            }

            var searchCriteria = dataContext.GetSearchCriteria() as WorkspaceSearchCriteria;
            return searchCriteria;
        }

        /// <summary>
        /// Checks the raw text box contents rather than the bound value; text that fails to parse
        /// gives 0, so empty, non-numeric, zero, negative or out-of-range input all return false.
        /// </summary>
        public bool HasValidMaxResult()
        {
            int numResults;
            Int32.TryParse(maxResultsTextBox.Text, out numResults);
            return numResults > 0 ? true : false;
        }

        private void FireMaxResultsStateChange()
        {
            OnPropertyChanged("MaxResults");
        }

        public bool RepositoryComboIsEnabled
        {
            get { return repoCombo.IsEnabled; }
            set { repoCombo.IsEnabled = value; }
        }

        #region Disabling Controls In User Control
        /// <summary>
        /// Only the repository, owner, component, name and max results widgets are switched here
        /// directly; the baseline widgets are then recomputed from the component.
        /// </summary>
        public bool UserControlIsEnabled
        {
            get { return userControlIsEnabled; }
            set
            {
                if (value != userControlIsEnabled)
                {
                    repoCombo.IsEnabled = value;
                    ownedByCombo.IsEnabled = value;
                    componentCombo.IsEnabled = value;
                    namePatternTextBox.IsEnabled = value;
                    maxResultsTextBox.IsEnabled = value;

                    userControlIsEnabled = value;

                    UpdateBaselineWidgetsEnablement();
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles both the browse entry and ordinary picks; every path that reaches the end clears
        /// the baseline list, because baselines belong to a single component.
        /// </summary>
        private void ComponentComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RepositoryInfo repositoryInfo = dataContext.SelectedRepository;

            if ((repositoryInfo != null) && repositoryInfo.IsLoggedIn())
            {
                ComponentData selectedComponent = componentCombo.SelectedItem as ComponentData;

                if (selectedComponent != null &&  selectedComponent.IsBrowseNode)
                {
                    // Choosing the browse entry opens a component list, and only an accepted
                    // result changes the model.
                    ComponentList componentList = new ComponentList(this, repositoryInfo, null);
                    componentList.FetchComponents();
                    if (componentList.DialogResult == true)
                    {
                        // since component may not be in the list, put it at the end
                        ComponentData compData = componentList.SelectedComponent;
                        componentCombo.SelectedIndex = dataContext.SetSelectedComponent(compData);
                    }
                    else
                    {
                        // dialog was canceled, so retreive the information from the data context
                        componentCombo.SelectedIndex = dataContext.GetSelectedComponentIndex();
                        // Returning here keeps the existing baselines, since the component did not
                        // change.
                        e.Handled = true;
                        return;
                    }
                }
                else if (selectedComponent != null)
                {
                    // see if we have aready seleted this component.  If so, leave alone (& don't touch baseline data)
                    if (selectedComponent == dataContext.SelectedComponent)
                    {
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        componentCombo.SelectedIndex = dataContext.SetSelectedComponent(selectedComponent);
                    }


                }

            }
            // Reached after a real component change, and also whenever no repository is logged in,
            // so the baseline list is emptied in both cases.
            dataContext.BaselineList.Clear();

            UpdateBaselineWidgetsEnablement();

            e.Handled = true;
        }

        private void OnBaselineSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            UpdateBaselineWidgetsEnablement();
        }

        private void OnClickAddBaselineButton(object sender, RoutedEventArgs e)
        {
            // Reads SelectedComponent without a null check; the add button is enabled only when
            // UpdateBaselineWidgetsEnablement found a component that is neither null nor special.
            BaselineListDialogData selectedBaseline = null;

            BaselineListDialog dialog = new BaselineListDialog(null,
                                                               string.Format(
                                                                   SCMUILibraryResources.SelectComponentBaseline,
                                                                   dataContext.SelectedComponent.Name));
            dialog.ShowBaselines(dataContext.SelectedRepository.GetRepository().ConnectionInfo.RepositoryURI,
                                 dataContext.SelectedComponent.ItemID, null, null, false);

            // The assignment inside the condition runs only when the dialog was accepted, and a
            // null choice adds nothing.
            if (dialog.DialogResult == true &&
                (selectedBaseline = dialog.SelectedBaseline) != null)
            {
                // duplicate baselines are not allowed
                foreach (BaselineListDialogData baselineData in dataContext.BaselineList)
                {
                    // Baselines are compared by item id, so a second entry for the same baseline
                    // is dropped without notice.
                    if (baselineData.Baseline.ItemId.Equals(selectedBaseline.Baseline.ItemId))
                    {
                        return;
                    }
                }

                dataContext.BaselineList.Add(selectedBaseline);
                UpdateBaselineWidgetsEnablement();
            }
        }

        private void OnClickRemoveBaselineButton(object sender, RoutedEventArgs e)
        {
            BaselineListDialogData selectedBaseline = GetSelectedBaseline();
            if (selectedBaseline != null)
            {
                dataContext.BaselineList.Remove(selectedBaseline);
                UpdateBaselineWidgetsEnablement();
            }
        }

        private void UpdateBaselineWidgetsEnablement()
        {
            // if selected component is null or special, disable	
            if (dataContext.SelectedComponent == null ||
                dataContext.SelectedComponent.IsSpecial)
            {
                baselineList.IsEnabled = false;
                _Button_AddBaseline.IsEnabled = false;
                _Button_RemoveBaseline.IsEnabled = false;
            }
            else
            {
                baselineList.IsEnabled = true;
                _Button_AddBaseline.IsEnabled = true; // always enabled
                // Remove is enabled only while a row in the list is selected.
                _Button_RemoveBaseline.IsEnabled = GetSelectedBaseline() != null;
            }
        }

        private BaselineListDialogData GetSelectedBaseline()
        {
            return baselineList.SelectedItem as BaselineListDialogData;
        }

        /// <summary>
        /// Widens the second grid column to fit each text block as it loads, and never narrows it;
        /// a NaN (auto) width is also replaced by the measured width.
        /// </summary>
        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            var gridView = baselineList.View as GridView;
            if (gridView != null && gridView.Columns.Count >= 2)
            {
                var textBlock = (TextBlock) sender;
                // Measuring against an unbounded size gives the text's natural width without
                // wrapping.
                textBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                var width = textBlock.DesiredSize.Width;
                GridViewColumnCollection columns = gridView.Columns;
                if (width > columns[1].Width || Double.IsNaN(columns[1].Width))
                {
                    columns[1].Width = width;
                }
                var parent = VisualTreeHelper.GetParent(textBlock) as ContentPresenter;
                if (parent != null)
                {
                    // The presenter's margin is cleared, so the measured width matches the space
                    // the text takes in the cell.
                    parent.Margin = new Thickness(0, 0, 0, 0);
                }
            }
        }
    }
}
