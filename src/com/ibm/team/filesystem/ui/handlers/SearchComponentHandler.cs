using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.vs.@internal.service.dto;
using Microsoft.VisualStudio.Shell;


namespace com.ibm.team.filesystem.ui.handlers
{

	/// <summary>
	/// Searches for components and shows the results.
	/// </summary> 
	public class SearchComponentHandler : AbstractSearchHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="searchViewProvider">the search view provider</param>
        public SearchComponentHandler(IJazzScmSearchProvider searchViewProvider)
            : base(searchViewProvider)
        {
        }

        /// <summary>
        /// Determines when the command for opening the search view can be executed.
        /// </summary>
        /// <param name="sender">the sender of this event.</param>
        /// <param name="e">the arguments of this event.</param>
        ///
        public override void CmdCanExecute(object sender, EventArgs e)
        {
            // Only an OleMenuCommand sender is updated; any other sender leaves the command state
            // as it was.
            OleMenuCommand cmd = sender as OleMenuCommand;
            if (cmd != null)
            {
                // The command always stays visible and is only enabled or disabled, so the menu
                // entry does not come and go as repositories are added.
                cmd.Visible = true;
                // Enabled only when the search provider reports an active SCM and at least one
                // team repository is known.
                cmd.Enabled = IsScmActive() && ShouldExecute();
            }
        }
        private bool IsScmActive()
        {
            // The cast yields null when the provider is not an IJazzScmSearchProvider, and the
            // command is then disabled.
            IJazzScmSearchProvider isp = this.searchViewProvider as IJazzScmSearchProvider;
            return isp != null && isp.IsJazzScmActive();
        }

        private static bool ShouldExecute()
        {
            // A null array and an empty array both count as having no repositories.
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return (repos != null) && repos.Length > 0;
        }

        /// <summary>
        /// Executes the component search command
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the argument</param>
        /// 
        public override void CmdExecute(object sender, EventArgs args)
        {
            // The repository check is repeated here because the state may have changed since
            // CmdCanExecute last ran.
            if (ShouldExecute())
            {
                var searchDialog = new ComponentSearchDialog(null);
                // ShowModalDialog returns a nullable bool, so a null or false result (cancel or
                // close) shows no results.
                bool? isOk = searchDialog.ShowModalDialog();
                if (isOk == true)
                {
                    DisplayResults(searchDialog.SearchRepository,
                            searchDialog.OwnedUser, searchDialog.OwnedUserType,
                            searchDialog.PrefixToSearch, searchDialog.IgnoreCase);
                }
            }
        }

        /// <summary>
        /// Displays the results in the search view.
        /// </summary>
        /// <param name="repository">the repository to search</param>
        /// <param name="ownedUser">the owner of the components</param>
        /// <param name="ownerType">the type of the owner</param>
        /// <param name="prefix">the name prefix to search for</param>
        /// <param name="ignoreCase">whether the case of the prefix is ignored</param>
        private void DisplayResults(ITeamRepository repository, string ownedUser,
            OwnerType ownerType, string prefix, bool ignoreCase)
        {
            // The associated search view
            SearchView searchView = this.SearchView;

            // Display the results in the associated search view.
            if (searchView != null)
            {
                // Creates a new ComponentResultListView
                ComponentResultListView resultListView = new ComponentResultListView(searchView);

                // Sets the result list view 
                searchView.SetActivePage(resultListView);

                // Displays the results of the search.
                searchView.ShowResults(new ComponentSearchData(ComponentResultListView.ID,
                     repository, ownedUser, ownerType, prefix, ignoreCase));
            }
        }

        /// <summary>
        /// Maps contributor item ids to names. A later contributor with the same ItemId overwrites
        /// the earlier name, and a null list throws.
        /// </summary>
        private Hashtable CreateUserMap(List<ContributorDTO> userList)
        {
            Hashtable finalUserList = new Hashtable();
            foreach (ContributorDTO contributor in userList)
            {
                finalUserList[contributor.ItemId] = contributor.Name;
            }
            return finalUserList;
        }

    }
}
