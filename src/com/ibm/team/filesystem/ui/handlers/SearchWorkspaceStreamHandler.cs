using System;
using System.ComponentModel.Design;
using System.Windows;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.handlers
{

    /// <summary>
    /// Searches for workspaces and streams and shows the results.
    /// </summary> 
    public class SearchWorkspaceStreamHandler : AbstractSearchHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="searchViewProvider">the search view provider</param>
        public SearchWorkspaceStreamHandler(IJazzScmSearchProvider searchViewProvider)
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
        /// Executes the workspace and stream search command
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the argument</param>
        /// 
        public override void CmdExecute(object sender, EventArgs args)
        {
            // The repository check is repeated because repositories may have been removed after
            // the command was enabled.
            if (ShouldExecute())
            {
                var searchDialog = new WorkspaceStreamSearchDialog(null);
                // Only an explicit true result runs the search; null and false both mean the
                // dialog was dismissed.
                bool? isOk = searchDialog.ShowModalDialog();
                if (isOk == true)
                {
                    DisplayResults(searchDialog.Repository, searchDialog.SearchCriteria, searchDialog.MaxResults);
                }
            }
        }

        /// <summary>
        /// Displays the results in the search view.
        /// </summary>
        /// <param name="repository">the repository to search</param>
        /// <param name="criteria">the search criteria</param>
        /// <param name="maxResults">the maximum number of results</param>
        private void DisplayResults(ITeamRepository repository, WorkspaceSearchCriteria criteria, int maxResults)
        {
            // The associated search view
            SearchView searchView = this.SearchView;

            // Display the results in the associated search view.
            if (searchView != null)
            {
                // The page is made active before ShowResults so the results go to the workspace
                // and stream list.
                WorkspaceStreamResultListView resultListView = new WorkspaceStreamResultListView(searchView);
                string id = WorkspaceStreamResultListView.ID;

                // Sets the result list view 
                searchView.SetActivePage(resultListView);

                // Displays the results of the search.
                searchView.ShowResults(new SearchCriteriaSearchInput(id, repository, criteria, maxResults));
            }
        }
    }
}
