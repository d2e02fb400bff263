/*
 * Drives a wizard page where the user picks a repository, an owner filter and a search pattern,
 * then selects one component from the results. The constructor fills the repository and owner
 * combos. The search button starts a non-blocking OperationRunner. Its work method
 * FillInComponents fetches every component in the repository, keeps those matching the pattern,
 * and stores the owner details in processAreaOwners and userOwners. SearchCompleted then turns the
 * components into list items and keeps them in unfilteredComponents. FilterExistingComponents
 * narrows that list to the owner in selectedOwner, so changing the owner after a search reuses the
 * stored results instead of searching again.
 */
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.process.ui.dialogs.processareapicker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizard_Page2_1.xaml
    /// </summary>

    public partial class SelectionWizard_Page2_1 : RTCPage
    {
        /// <summary>
        /// Details of project and team areas that own components from the latest search.
        /// FillInComponents replaces this list on each search, and SearchCompleted and
        /// FilterExistingComponents read it to name owners.
        /// </summary>
        List<ComponentOwnerWorkingCopy> processAreaOwners = new List<ComponentOwnerWorkingCopy>();
        /// <summary>
        /// Details of the non-process-area owners of the latest search results. This list is filled
        /// and read like processAreaOwners, and is consulted only when no process-area owner
        /// matches.
        /// </summary>
        List<ComponentOwnerWorkingCopy> userOwners = new List<ComponentOwnerWorkingCopy>();
        /// <summary>
        /// Matching components from the latest completed search, before any owner filter.
        /// FilterExistingComponents rebuilds the visible list from this.
        /// </summary>
        List<ScmComponent> unfilteredComponents = new List<ScmComponent>();

        /// <summary>
        /// Wizard state shared through the controller. It is the page's DataContext, so changes to
        /// Owners and ComponentSearchResultsForBaseline appear in the bound controls.
        /// </summary>
        SelectionWizardData data;
        /// <summary>
        /// Owner from the most recent owner-combo selection. While it is null,
        /// FilterExistingComponents leaves the results unfiltered.
        /// </summary>
        OwnerData selectedOwner = null;
        /// <summary>
        /// Most recently started search. It is kept so CancelSearch can stop it when the search
        /// text changes.
        /// </summary>
        OperationRunner<ComponentSearchCriteria, List<ScmComponent>> runner;

        /// <summary>
        /// Takes the wizard data from the controller before anything else, because DataContext,
        /// InitRepositoryCombo and InitOwnersCombo all read or write it.
        /// </summary>
        public SelectionWizard_Page2_1(SelectionWizardController controller)
        {
            this.Controller = controller;
            data = Controller.WizardData as SelectionWizardData;

            InitializeComponent();

            // we can't do this in selectionwizardcontroller, because we need to have the parent set correctly.
            LoginButton.IsEnabled = false;

            DataContext = data;
            ButtonPanel.SetNavigationHandler(this);

            // Sorting the view by Name keeps results alphabetical whatever order SearchCompleted
            // or FilterExistingComponents adds them in.
            SortDescription sd = new SortDescription("Name", ListSortDirection.Ascending);
            ListBox_Components.Items.SortDescriptions.Add(sd);

            // Clears results left in the shared wizard data, so the page opens with an empty list.
            data.ComponentSearchResultsForBaseline.Clear();
            InitRepositoryCombo(data.Repository.ConnectionInfo.RepositoryURI);

            InitOwnersCombo();
        }

        /// <summary>
        /// Rebuilds the repository combo with one entry per known repository URI and selects the
        /// entry equal to url. The NEW_DROPDOWN entry goes last, and the search target is set from
        /// the selection.
        /// </summary>
        void InitRepositoryCombo(string url)
        {
            SearchRepository.Items.Clear();

            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            if (repos != null)
            {
                foreach (ITeamRepository repo in repos)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = repo.ConnectionInfo.RepositoryURI;
                    SearchRepository.Items.Add(item);
                    if (url.Equals(item.Content as string))
                    {
                        SearchRepository.SelectedItem = item;
                    }
                }
            }

            // single selection
            if (SearchRepository.SelectedItem == null)
            {
                // When no URI equals url, the first repository is selected. Because NEW_DROPDOWN
                // is added after this, the fallback is a real repository whenever one exists.
                SearchRepository.SelectedItem = SearchRepository.Items[0];
            }

            ComboBoxItem item2 = new ComboBoxItem();
            item2.Content = SCMUILibraryResources.NEW_DROPDOWN;
            SearchRepository.Items.Add(item2);

            // The search target follows the repository selected in the combo.
            data.RepositoryForSelectedComponent = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository((SearchRepository.SelectedItem as ComboBoxItem).Content as string);
        }

        /// <summary>
        /// Clearing the combo during a rebuild leaves it with no selection, which is why a null
        /// selection returns early.
        /// </summary>
        void OnRepositorySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SearchRepository.SelectedItem == null)
            {
                return;
            }

            string selected = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            // Choosing the NEW_DROPDOWN entry starts creating a connection instead of switching
            // repositories.
            if (selected != null && selected.Equals(SCMUILibraryResources.NEW_DROPDOWN))
            {
                // A repository that is created and logged in becomes the selection. Otherwise the
                // combo is rebuilt around the entry that was selected before, taken from
                // e.RemovedItems[0], so the placeholder entry never stays selected.
                ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(Parent);
                if (repo != null && repo.ConnectionInfo.RepositoryURI != null && repo.State == TeamRepositoryState.LOGGED_IN)
                {
                    InitRepositoryCombo(repo.ConnectionInfo.RepositoryURI);
                }
                else
                {
                    InitRepositoryCombo((e.RemovedItems[0] as ComboBoxItem).Content as string);
                }
            }
            else
            {
                data.RepositoryForSelectedComponent = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selected);
                // Login is offered only for a known repository that is not logged in and reports
                // no error.
                if(data.RepositoryForSelectedComponent != null && data.RepositoryForSelectedComponent.State != TeamRepositoryState.LOGGED_IN && data.RepositoryForSelectedComponent.ErrorState == TeamRepositoryErrorState.NO_ERROR) 
                {
                    LoginButton.IsEnabled = true; 
                }
            }
        }

        /// <summary>
        /// Validates the connection behind a status viewer. The owner combo stays disabled unless
        /// the login succeeds, so owner pickers cannot open against a repository that is not logged
        /// in.
        /// </summary>
        void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            if (SearchRepository.SelectedItem == null)
            {
                return;
            }

            string uri = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, SCMUILibraryResources.LOGGING_IN);
            ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(this, uri, viewer); // returns null if fails
            Component_Owners.IsEnabled = false;

            // if the user successfully logged in, we don't want them to login again
            if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
            {
                LoginButton.IsEnabled = false;
                TextBox_SearchString.Focus();
                Component_Owners.IsEnabled = true;
            }
        }

        /// <summary>
        /// The "other user" and "team or project area" entries open pickers, but only while the
        /// target repository is logged in. A picker that is confirmed replaces the owner list and
        /// sets index 0, which raises this handler again for the concrete owner chosen.
        /// </summary>
        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox_ComponentOwnerItem selected = Component_Owners.SelectedItem as ComboBox_ComponentOwnerItem;

            if (selected != null)
            {
                // This local shadows the data field, which is why the wizard data is reached
                // through this.data below.
                OwnerData data = selected.Handle;

                if (data != null && this.data.RepositoryForSelectedComponent != null && this.data.RepositoryForSelectedComponent.State == TeamRepositoryState.LOGGED_IN)
                {
                    if (data.IsOtherUser)
                    {
                        FillUserList(GetContributors(this.data.RepositoryForSelectedComponent));
                    }
                    else if (data.IsTeamPaArea)
                    {
                        GetTeamProjectArea(this.data.RepositoryForSelectedComponent);
                    }
                }

                // Reads the selection again because a picker may have replaced the list and moved
                // the selection to index 0.
                ComboBox_ComponentOwnerItem owner = Component_Owners.SelectedItem as ComboBox_ComponentOwnerItem;
                if (owner != null)
                {
                    selectedOwner = owner.Handle;
                }
                FilterExistingComponents();
            }
        }

        /// <summary>
        /// Resets the owner combo to just the four fixed entries.
        /// </summary>
        void InitOwnersCombo()
        {
            data.Owners.Clear();
            AddUserSelections();
        }

        /// <summary>
        /// The fixed entries are always appended after any concrete owners, so a picker's result
        /// sits at index 0.
        /// </summary>
        private void AddUserSelections()
        {
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.AnyUser));
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.CurrentUserNode));
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.OtherUserNode));
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.OtherTeamPaArea));
        }

        /// <summary>
        /// Method that returns the UUID of the currently logged in user.
        /// Assumes the user is successfully logged in.
        /// </summary>
        public string GetCurrentUserItemId()
        {
            // Returns null when the client has no logged-in contributor for the target repository.
            // FilterExistingComponents then skips filtering.
            Contributor currUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(data.RepositoryForSelectedComponent);
            if (currUser != null)
            {
                return currUser.ItemId;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetCurrentUserItemId, returning the contributor's display name, or null
        /// when nobody is logged in.
        /// </summary>
        public string GetCurrentUserName()
        {
            Contributor currUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(data.RepositoryForSelectedComponent);
            if (currUser != null)
            {
                return currUser.Name;
            }
            return null;
        }

        /// <summary>
        /// Shows the contributor picker modally. It returns the chosen contributors only when the
        /// dialog result is true, and null on cancel, which FillUserList treats like an empty
        /// choice.
        /// </summary>
        List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this,
                repository,
                false,
                SCMUILibraryResources.SelectUsers,
                SCMUILibraryResources.SelectUsersForSearch,
                "");
            WPFUtil.ShowModalDialog(dialog);
            bool? result = dialog.DialogResult;

            if (result.HasValue && result.Value == true)
            {
                return dialog.GetSelectedContributors();
            }
            return null;
        }

        /// <summary>
        /// Shows the process area picker modally. On OK the owner list becomes the chosen project
        /// area and/or team area, then the fixed entries. For example, picking project P and team T
        /// gives [P, T, any, current, other user, other area], and index 0 selects P. On cancel the
        /// list is unchanged, and index 0 is still selected.
        /// </summary>
        void GetTeamProjectArea(ITeamRepository repository)
        {
            ProcessAreaPickerDialog dialog = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(dialog);
            bool? result = dialog.DialogResult;

            if (result.HasValue && result.Value == true)
            {
                data.Owners.Clear();
                if (dialog.SelectedProjectArea != null)
                {
                    data.Owners.Add(new ComboBox_ComponentOwnerItem(new OwnerData(dialog.SelectedProjectArea.DTO.ItemId,
                                                                                    dialog.SelectedProjectArea.DTO.Name,
                                                                                    dialog.SelectedProjectArea.DTO.ItemId,
                                                                                    OwnerType.PROJECT_AREA)));
                }
                if (dialog.SelectedTeamArea != null)
                {
                    data.Owners.Add(new ComboBox_ComponentOwnerItem(new OwnerData(dialog.SelectedTeamArea.ItemId,
                                                                                    dialog.SelectedTeamArea.Name,
                                                                                    dialog.SelectedTeamArea.ItemId,
                                                                                    OwnerType.TEAM_AREA)));
                }
                AddUserSelections();
            }
            Component_Owners.SelectedIndex = 0;
        }

        /// <summary>
        /// Each contributor becomes a CONTRIBUTOR owner entry that carries its user id, ahead of
        /// the fixed entries. A null or empty list leaves the owners unchanged, but index 0 is
        /// selected either way.
        /// </summary>
        void FillUserList(List<ContributorWorkingCopy> contribList)
        {
            if (contribList != null && contribList.Count > 0)
            {
                data.Owners.Clear();
                foreach (ContributorWorkingCopy user in contribList)
                {
                    data.Owners.Add(new ComboBox_ComponentOwnerItem(new OwnerData(user.ItemId, user.Name, user.UserId, OwnerType.CONTRIBUTOR)));
                }
                AddUserSelections();
            }
            Component_Owners.SelectedIndex = 0;
        }

        /// <summary>
        /// Next is enabled exactly while a component is selected, and that item is stored in wizard
        /// data as the chosen component.
        /// </summary>
        private void OnSelectComponent(object sender, SelectionChangedEventArgs e)
        {
            data.SelectedComponentForBaseline = ListBox_Components.SelectedItem as ListBox_ComponentWithOwnerItem;
            if (data.SelectedComponentForBaseline != null)
            {
                ButtonPanel.EnableNextButton = true;
            }
            else
            {
                ButtonPanel.EnableNextButton = false;
            }
        }

        /// <summary>
        /// Search is enabled for any non-empty text. Whitespace-only text passes here and is
        /// trimmed to empty in PerformSearch.
        /// </summary>
        private void OnSearchCriteriaChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(TextBox_SearchString.Text))
            {
                Button_Search.IsEnabled = true;
            }
            else
            {
                Button_Search.IsEnabled = false;
            }
            // Any edit cancels a search that is still running, so results from older text do not
            // arrive after the change.
            CancelSearch();
        }

        /// <summary>
        /// Exceptions from Cancel are only traced at Info level, so a failed cancel does not
        /// interrupt typing.
        /// </summary>
        public void CancelSearch()
        {
            if (runner != null)
            {
                try
                {
                    runner.Cancel();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Error canceling component search " + e);
                }
            }
        }

        private void OnSearchComponentsClicked(object sender, RoutedEventArgs e)
        {
            PerformSearch();
        }

        /// <summary>
        /// Results are cleared before the login check, so searching without a logged-in repository
        /// leaves an empty list. The runner is non-blocking and reports progress in Block_Progress.
        /// FillInComponents does the work and SearchCompleted receives its result.
        /// </summary>
        private void PerformSearch()
        {
            string searchCriteria = TextBox_SearchString.Text.Trim();

            data.ComponentSearchResultsForBaseline.Clear();

            if (data.Repository == null || (data.Repository.State != TeamRepositoryState.LOGGED_IN
                        && data.Repository.State != TeamRepositoryState.STATE_LOGGED_IN))
            {
                return;
            }

            searchCriteria = searchCriteria ?? string.Empty;
            if (data != null)
            {
                data.SearchCriteria = new ComponentSearchCriteria(searchCriteria, data.Repository);

                EmbeddedProgressViewer embeddedviewer = new EmbeddedProgressViewer(Block_Progress, true, null);

                runner = new OperationRunner<ComponentSearchCriteria, List<ScmComponent>>(embeddedviewer);
                runner.IsBlocking = false;
                runner.Run(FillInComponents, data.SearchCriteria, SearchCompleted);
            }
        }

        /// <summary>
        /// Reserves 100 units of progress and reports 10, 20, 20, 20, then 10 in the finally block.
        /// A cancel request is checked at three points and ends the work with
        /// OperationCanceledException. Besides its return value, this method replaces
        /// processAreaOwners and userOwners, which SearchCompleted reads afterwards.
        /// </summary>
        List<ScmComponent> FillInComponents(ComponentSearchCriteria input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);

            try
            {
                monitor.Worked(10);
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                // Fetches every component in the target repository; the name filter runs on the
                // client.
                List<ScmComponent> allComponents = ScmClient.DefaultInstance.GetAllComponentsInRepository(data.RepositoryForSelectedComponent, new SubProgressMonitor(monitor, 20));

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                List<ScmComponent> componentsToShow = GetComponentsICareAbout(allComponents);

                List<ProcessAreaWorkingCopy> paHandles = new List<ProcessAreaWorkingCopy>();
                List<String> userIds = new List<string>();

                // Splits the owners into process areas, which are project or team areas, and all
                // other owners, treated as user ids. A linear scan drops duplicates, so each owner
                // is looked up once. For example, components A and B owned by area P and C owned
                // by user U give paHandles [P] and userIds [U].
                foreach (ScmComponent c in componentsToShow)
                {
                    ScmHandle ownerHandle = c.Owner;
                    if (ownerHandle.ItemType.Equals(ProcessAreaWorkingCopy.PROJECT_AREA) || ownerHandle.ItemType.Equals(ProcessAreaWorkingCopy.TEAM_AREA))
                    {
                        bool alreadyInList = false;
                        //"glance through the list to make sure we are only putting the pa in there once"
                        foreach (ProcessAreaWorkingCopy tmp in paHandles)
                        {
                            if (tmp.ItemId.Equals(c.Owner.ItemId))
                            {
                                alreadyInList = true;
                            }
                        }
                        if (!alreadyInList)
                        {
                            string itemType = c.Owner.ItemType;
                            // Keeps the owner's item type, so project areas and team areas stay
                            // distinguishable in the details lookup.
                            ProcessAreaWorkingCopy projArea = new ProcessAreaWorkingCopy(c.Owner.ItemId, data.Repository, itemType);
                            paHandles.Add(projArea);
                        }
                    }
                    else
                    {
                        bool alreadyInList = false;
                        foreach (String tmp in userIds)
                        {
                            if (tmp.Equals(c.Owner.ItemId))
                            {
                                alreadyInList = true;
                            }
                        }
                        if (!alreadyInList)
                        {
                            userIds.Add(c.Owner.ItemId);
                        }
                    }
                }
                // Both detail lookups run after the loop, so owner names cost two server calls per
                // search rather than one per component.
                processAreaOwners = ScmClient.DefaultInstance.GetProcessAreaDetailsForComponentOwners(data.RepositoryForSelectedComponent, paHandles, new SubProgressMonitor(monitor, 20));
                userOwners = ScmClient.DefaultInstance.GetUserDetailsForComponentOwners(data.RepositoryForSelectedComponent, userIds, new SubProgressMonitor(monitor, 20));

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                return componentsToShow;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Filters the components with the pattern from data.SearchCriteria, not the runner input.
        /// A trailing "*" is added when missing, so the typed text acts as a prefix. For example,
        /// "ui" becomes "ui*", "*ui" becomes "*ui*", and an empty string becomes "*".
        /// </summary>
        List<ScmComponent> GetComponentsICareAbout(List<ScmComponent> allComponents)
        {
            List<ScmComponent> componentsICareAbout = new List<ScmComponent>();

            string searchCriteria = data.SearchCriteria.SearchString;
            if (!searchCriteria.EndsWith("*"))
            {
                searchCriteria = searchCriteria + "*";
            }

            foreach (ScmComponent c in allComponents)
            {
                if (Wildcard.IsMatch(c.Name, searchCriteria))
                {
                    componentsICareAbout.Add(c);
                }
            }

            return componentsICareAbout;
        }


        /// <summary>
        /// A cancelled or failed search disables Next and leaves the list empty, as PerformSearch
        /// cleared it. Errors are shown to the user, while exceptions raised while building the
        /// list are only traced.
        /// </summary>
        private void SearchCompleted(ComponentSearchCriteria input,
                                   List<ScmComponent> components,
                                   bool isCancelled,
                                   Exception error)
        {
            if (isCancelled)
            {
                ButtonPanel.EnableNextButton = false;
                return;
            }
            if (error != null)
            {
                ButtonPanel.EnableNextButton = false;
                ExceptionHandler.Handle(Controller.Parent,
                    SCMUILibraryResources.ADD_COMPONENT_TITLE,
                    SCMUILibraryResources.FETCHING_COMPONENTS_ERROR,
                    error);
                return;
            }
            try
            {
                // Reset so unfilteredComponents holds exactly the latest search, which
                // FilterExistingComponents rebuilds from.
                unfilteredComponents.Clear();

                foreach (ScmComponent c in components)
                {
                    bool foundOwner = false;
                    // Owner lookup checks process-area owners first and falls back to user owners
                    // only when none matched. A component with no match is listed without an
                    // owner.
                    ListBox_ComponentWithOwnerItem item = new ListBox_ComponentWithOwnerItem(c.ItemId, c.Name);
                    foreach (ComponentOwnerWorkingCopy owner in processAreaOwners)
                    {
                        if (c.Owner.ItemId.Equals(owner.OwnerId))
                        {
                            item.Owner = owner.OwnerName;
                            item.OwnerId = owner.OwnerId;
                            foundOwner = true;
                        }
                    }

                    if (!foundOwner)
                    {
                        foreach (ComponentOwnerWorkingCopy owner in userOwners)
                        {
                            if (c.Owner.ItemId.Equals(owner.OwnerId))
                            {
                                item.Owner = owner.OwnerName;
                                item.OwnerId = owner.OwnerId;
                            }
                        }
                    }

                    // The full result list is shown first. FilterExistingComponents replaces it
                    // only when a concrete owner, the current user or "any" is selected.
                    data.ComponentSearchResultsForBaseline.Add(item);

                    //"Fill in an array for internal use"
                    unfilteredComponents.Add(c);
                }

                FilterExistingComponents();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_1::WorkerCompleted error " + e);
            }
        }

        /// <summary>
        /// Narrows the results to the owner selected in the combo. Nothing changes for a null owner
        /// or either picker placeholder. "Current user" uses the logged-in contributor's id and
        /// gives up if there is none. "Any" shows every component with its owner name. Otherwise
        /// only components whose owner id equals the selected id are kept.
        /// </summary>
        private void FilterExistingComponents()
        {
            if (selectedOwner == null)
            {
                return;
            }

            string ownerId = null;

            // Placeholder entries are recognised by display name rather than by identity.
            if (selectedOwner.DisplayName.Equals(OwnerData.OtherTeamPaArea.DisplayName) || selectedOwner.DisplayName.Equals(OwnerData.OtherUserNode.DisplayName))
            {
                return;
            }
            if (selectedOwner.DisplayName.Equals(OwnerData.CurrentUserNode.DisplayName))
            {
                ownerId = GetCurrentUserItemId();
                if (ownerId == null)
                {
                    return;
                }
            }
            else
            {
                ownerId = selectedOwner.ItemID;
            }

            bool searchAll = false;
            if (selectedOwner.DisplayName.Equals(OwnerData.AnyUser.DisplayName))
            {
                searchAll = true;
            }

            // When the selected owner owns none of the latest results, owner stays null and the
            // list ends empty. For example, selecting user U when every result is owned by area P
            // leaves nothing shown.
            ComponentOwnerWorkingCopy owner = null;
            if (!searchAll)
            {
                bool foundOwner = false;
                foreach (ComponentOwnerWorkingCopy tempTuple in processAreaOwners)
                {
                    if (ownerId.Equals(tempTuple.OwnerId))
                    {
                        owner = tempTuple;
                        foundOwner = true;
                    }
                }
                if (!foundOwner)
                {
                    foreach (ComponentOwnerWorkingCopy tempTuple in userOwners)
                    {
                        if (ownerId.Equals(tempTuple.OwnerId))
                        {
                            owner = tempTuple;
                        }
                    }
                }
            }

            // The list is cleared only after the owner is resolved, so the early returns above
            // keep the current list.
            data.ComponentSearchResultsForBaseline.Clear();
            if (owner != null)
            {
                foreach (ScmComponent c in unfilteredComponents)
                {
                    if (c.Owner.ItemId.Equals(ownerId))
                    {
                        ListBox_ComponentWithOwnerItem item = new ListBox_ComponentWithOwnerItem(c.ItemId, c.Name);
                        item.Owner = owner.OwnerName;
                        item.OwnerId = owner.OwnerId;
                        data.ComponentSearchResultsForBaseline.Add(item);
                    }
                }
            }
            else if (searchAll)
            {
                // Uses the same owner precedence as SearchCompleted, so "any" reproduces the
                // unfiltered list.
                foreach (ScmComponent c in unfilteredComponents)
                {
                    bool foundOwner = false;
                    ListBox_ComponentWithOwnerItem item = new ListBox_ComponentWithOwnerItem(c.ItemId, c.Name);
                    foreach (ComponentOwnerWorkingCopy tuple in processAreaOwners)
                    {
                        if (c.Owner.ItemId.Equals(tuple.OwnerId))
                        {
                            item.Owner = tuple.OwnerName;
                            item.OwnerId = tuple.OwnerId;
                            foundOwner = true;
                        }
                    }

                    if (!foundOwner)
                    {
                        foreach (ComponentOwnerWorkingCopy tuple in userOwners)
                        {
                            if (c.Owner.ItemId.Equals(tuple.OwnerId))
                            {
                                item.Owner = tuple.OwnerName;
                                item.OwnerId = tuple.OwnerId;
                            }
                        }
                    }

                    data.ComponentSearchResultsForBaseline.Add(item);

                }
            }
        }



    }

    /// <summary>
    /// Pairs the search text with a repository. It is the runner's input and is also stored in
    /// data.SearchCriteria, where GetComponentsICareAbout reads the text.
    /// </summary>
    public class ComponentSearchCriteria
    {
        public ComponentSearchCriteria(string searchCriteria, ITeamRepository repository)
        {
            Repository = repository;
            SearchString = searchCriteria;
        }

        public string SearchString { get; set; }

        public ITeamRepository Repository { get; set; }
    }
}
