/*
 * Lets the user search a repository's components by name pattern, optionally narrowed to one owner
 * chosen in a combo box. Typing restarts a 700 ms timer whose tick starts a search, and changing
 * the owner starts one at once; both cancel the previous search through the static runner first. A
 * search fetches components in a background operation and picks the client query by the owner type
 * stored in ComponentPickerData. The completion callback copies the results into that object's
 * display list, which the result list box is bound to. InitPicker must run first, since it creates
 * that data object.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf; // WPFUtil
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common; // ITeamRepository
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.common; // ContributorWorkingCopy
using com.ibm.team.process.ui.dialogs; // ContributorSelectionDialog
using com.ibm.team.process.ui.dialogs.processareapicker; // ProcessAreaPickerDialog
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ComponentPicker.xaml
    /// </summary>
    public partial class ComponentPicker : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Debounce timer: each keystroke restarts it, so a search starts only after typing pauses
        /// for its interval.
        /// </summary>
        private DispatcherTimer delayTimer;
        private ComponentPickerData data;
        
        /// <summary>
        /// Static, so it is shared by every picker instance; PerformSearch replaces it and
        /// CancelSearch cancels whichever search was started last.
        /// </summary>
        private static OperationRunner<ComponentPickerData, List<ComponentData>> runner;

        /** characters used when parsing search patterns */
        private const char ESCAPE_CHAR = '\\';
        private const string UNDERSCORE = "_";
        private const string ASTERISK = "*";
        private const string QUESTIONMARK = "?";

        public event System.EventHandler ComponentDoubleClicked;

        public event System.EventHandler ComponentSelectionChanged;

        public ComponentPicker()
        {
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            this.InitializeComponent();
        }

        // Set up the Data needed
        public void InitPicker(RepositoryInfo repository)
        {
            this.TextBox_SearchString.Focus();

            data = new ComponentPickerData(repository);

            ownedByCombo.DataContext = data.ownedUserData;
            AddUserSelections();
            ownedByCombo.SelectedIndex = 0;


            this.ListBox_SearchResult.DataContext = data;
        }

        // called when text changed to start the timer
        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            // Stopping and restarting resets the interval, so the tick fires 700 ms after the
            // latest change rather than after the first.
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

        /// <summary>
        /// The two special entries open a picker dialog that replaces the list's leading entries
        /// before the owner is read. Afterwards the owner fields are refreshed and a new search
        /// starts with the current text; PerformSearch does nothing if the box is empty.
        /// </summary>
        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserData changed = ownedByCombo.SelectedItem as UserData;

            if (changed != null && data.Repo != null && data.Repo.IsLoggedIn())
            {
                if (changed.IsOtherUser)
                {


                    FillUserList(GetContributors(data.Repo.GetRepository()));
                }
                else if (changed.IsTeamPaArea)
                {
                    GetTeamProjectArea(data.Repo.GetRepository());
                }
            }

            this.SetOwnedUserInfo();
            CancelSearch();
            PerformSearch(this.TextBox_SearchString.Text, data, Block_Progress);
        }

        // Call on Mouse Double Click in the ListBox
        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            this.ComponentDoubleClicked(sender, e);

        }

        // mouse selection changed
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            this.ComponentSelectionChanged(sender, e);
        }

        #region --- OwnedUser Processing

        /// <summary>
        /// Returns the chosen contributors only when the dialog closes with a true result;
        /// otherwise returns null, which FillUserList treats as no change.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            ContributorSelectionDialog dlg = new ContributorSelectionDialog(this, repository, true, SCMUILibraryResources.SelectUsers_Title, SCMUILibraryResources.SelectUsersForSearch, "");
            WPFUtil.ShowModalDialog(dlg);
            bool? dialogResult = dlg.DialogResult;
            if (null != dialogResult && dialogResult == true)
            {
                return dlg.GetSelectedContributors();
            }
            return null;
        }

        /// <summary>
        /// On OK the list is rebuilt as the chosen project area, then the chosen team area, each
        /// only if picked, followed by the four standard entries. Index 0 then selects the project
        /// area, else the team area, else the any-user entry if neither was picked. On cancel the
        /// list is kept and index 0 is reselected.
        /// </summary>
        private void GetTeamProjectArea(ITeamRepository repository)
        {
            ProcessAreaPickerDialog dlg = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(dlg);
            bool? dialogResult = dlg.DialogResult;
            if (null != dialogResult && dialogResult == true)
            {
                data.ownedUserData.Clear();
                if (dlg.SelectedProjectArea != null)
                {
                    data.ownedUserData.Add(new UserData(dlg.SelectedProjectArea.DTO.ItemId, dlg.SelectedProjectArea.DTO.Name, dlg.SelectedProjectArea.DTO.ItemId, OwnerType.PROJECT_AREA));
                }
                if (dlg.SelectedTeamArea != null)
                {
                    data.ownedUserData.Add(new UserData(dlg.SelectedTeamArea.ItemId, dlg.SelectedTeamArea.Name, dlg.SelectedTeamArea.ItemId, OwnerType.TEAM_AREA));
                }
                this.AddUserSelections();

            }
            ownedByCombo.SelectedIndex = 0;
        }

        // sets the items in the OwnedUser ComboBox with a list of ContributorWorkingCopy
        // typically from the ContributorSelectionDialog 
        private void FillUserList(List<ContributorWorkingCopy> contribList)
        {
            // A null or empty list, as after a cancelled dialog, keeps the current entries; either
            // way index 0 is reselected, which after a fill is the first chosen contributor.
            if (contribList != null && contribList.Count > 0)
            {
                data.ownedUserData.Clear();

                foreach (ContributorWorkingCopy contrib in contribList)
                {
                    data.ownedUserData.Add(new UserData(contrib.ItemId, contrib.Name, contrib.UserId, OwnerType.CONTRIBUTOR));
                }
                this.AddUserSelections();

            }
            ownedByCombo.SelectedIndex = 0;
        }

        // Adds the remaining OwnedUserData selections
        private void AddUserSelections()
        {
            data.ownedUserData.Add(UserData.AnyUser);
            data.ownedUserData.Add(UserData.CurrentUserNode);
            data.ownedUserData.Add(UserData.OtherUserNode);
            data.ownedUserData.Add(UserData.OtherTeamPaArea);
        }

        // Sets the OwnedUser, OwnedUserName, and OwnedUserType
        private void SetOwnedUserInfo()
        {
            UserData changed = this.ownedByCombo.SelectedItem as UserData;
            if (changed == null || changed.IsAnyUser)
            {
                data.OwnedUser = null;
            }
            else if (changed.IsCurrentUser)
            {
                data.OwnedUser = new UserData(data.Repo.GetCurrentUserItemId(), data.Repo.GetCurrentUserName(), data.Repo.GetCurrentUserId(), OwnerType.CONTRIBUTOR);
            }
            else
            {
                data.OwnedUser = changed;
            }
            data.setOwnedUser(data.OwnedUser);
            data.setOwnedUserType(data.OwnedUser);
        }
        #endregion

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            string text = this.TextBox_SearchString.Text;

            // Skips a text that is already the current search prefix, such as after typing and
            // then undoing a character.
            if (text.Equals(data.PrefixToSearch))
            {
                return;
            }

            // end the timer for the delay
            delayTimer.Stop();

            // Stop any running search
            CancelSearch();

            // An empty box clears the results and the stored prefix, so typing the same text again
            // later is not skipped by the check above.
            if (text.Length == 0)
            {
                // clear out the results from the listbox if we have none
                this.data.ClearItems();
                this.data.PrefixToSearch = "";
            }
            else
            {
                // Start the new background query
                PerformSearch(this.TextBox_SearchString.Text, this.data, this.Block_Progress);
            }

        }




        /// <summary>
        /// async method to perform search for components
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="searchData"></param>
        /// <param name="progressText"></param>

        private static void PerformSearch(string searchText, ComponentPickerData searchData, TextBlock progressText)
        {
            // An empty text starts nothing and leaves the earlier results and prefix in place.
            if (string.IsNullOrEmpty(searchText))
            {
                return;
            }

            // Recorded before the run starts, so the timer tick can skip a repeat of the same
            // text.
            searchData.PrefixToSearch = searchText;

            EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(progressText, true);
            // A fresh runner for each search replaces the static one, so CancelSearch only reaches
            // the latest search.
            runner = new OperationRunner<ComponentPickerData, List<ComponentData>>(viewer);

            runner.IsBlocking = false;
            runner.Run(GetComponentsInBackground, searchData, GetComponentsComplete);

        }



        /// <summary>
        /// Runs off the UI thread. Out of 100 work units, 25 go to the component query and 25 more
        /// are reported after it. The list stays empty when the repository is not logged in.
        /// Cancellation is checked once more before the result is returned.
        /// </summary>
        private static List<ComponentData> GetComponentsInBackground(ComponentPickerData input, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);

            try
            {

                List<ComponentData> result = new List<ComponentData>();

                if (input.Repo.IsLoggedIn())
                {
                    List<ScmComponent> baselineComponents = GetComponents(input.Repo.GetRepository(), input.OwnedUserName, input.OwnedUserType, input.PrefixToSearch, new SubProgressMonitor(monitor, 25));

                    monitor.Worked(25);

                    if (baselineComponents != null)
                    {
                        for (int i = 0; i < baselineComponents.Count; i++)
                        {
                            ScmComponent component = baselineComponents[i];
                            ComponentData cdata = new ComponentData(component, null);
                            result.Add(cdata);
                        }
                    }
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                return result;

            }
            finally
            {

                monitor.Done();
            }
        }

        /// <summary>
        /// Appends a trailing asterisk unless the pattern already ends in one or in a question
        /// mark, so plain text is searched as a prefix pattern: abc becomes abc*, while ab? and ab*
        /// are passed unchanged.
        /// </summary>
        private static List<ScmComponent> GetComponents(ITeamRepository repository, String ownerId, OwnerType type, string searchText, IProgressMonitor monitor)
        {
            bool appendAsterisk = !searchText.EndsWith(ASTERISK) &&
                                  !searchText.EndsWith(QUESTIONMARK);

            if (appendAsterisk)
            {
                searchText += ASTERISK;
            }

            // The owner type picks the query; UNKNOWN and any other type fall through to a search
            // of every component in the repository.
            switch (type)
            {
                case OwnerType.PROJECT_AREA:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByProjectArea(repository, ownerId, searchText, true, monitor);
                case OwnerType.TEAM_AREA:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByTeamArea(repository, ownerId, searchText, true, monitor);
                case OwnerType.CONTRIBUTOR:
                    return ScmClient.DefaultInstance.GetComponentsOwnedByContributor(repository, ownerId, searchText, true, monitor);
                default:

                    return ScmClient.DefaultInstance.GetAllComponentsInRepository(repository, searchText, true, monitor);

            }
        }

        /// <summary>
        /// Completion callback. A cancelled search leaves the current results untouched, and an
        /// error is reported through the exception handler without changing the list. Otherwise the
        /// results replace the displayed items, and a failure while populating is only traced as a
        /// warning.
        /// </summary>
        private static void GetComponentsComplete(ComponentPickerData input, List<ComponentData> result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                // Show the error
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SCMUILibraryResources.FetchingComponents, SCMUILibraryResources.ProblemFetchingComponents, error);

                return;
            }


            try
            {
                input.PopulateItems(result);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "ComponentPicker::GetComponentsComplete: error " + e);
            }



        }

        /// <summary>
        /// Public and static, so it can be called without a picker instance. It does nothing before
        /// the first search, and exceptions from Cancel are ignored.
        /// </summary>
        public static void CancelSearch()
        {
            if (runner != null)
            {
                try
                {
                    runner.Cancel();
                }
                catch
                {
                    // ignore
                }
            }
        }

    }
}
