/*
 * Menu command handler for searching change sets. The command is always visible and is enabled
 * only while Jazz SCM is active and at least one team repository is connected. Running it repeats
 * the repository check, shows the search dialog modally, and on confirmation opens a change set
 * result page in the search view.
 */
using System;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.handlers {
    public class SearchChangesetsHandler : AbstractSearchHandler {

        public SearchChangesetsHandler(IJazzScmSearchProvider searchViewProvider)
            : base(searchViewProvider) {
        }

        /// <summary>
        /// Senders that are not OleMenuCommand are ignored, which leaves their state untouched.
        /// </summary>
        public override void CmdCanExecute(Object sender, EventArgs e) {
            OleMenuCommand command = sender as OleMenuCommand;
            if (command != null) {
                command.Visible = true;
                command.Enabled = IsScmActive() && ShouldExecute();
            }
        }
        
        private bool IsScmActive() {
            // A missing provider, or one of another type, makes the command disabled rather than
            // failing.
            IJazzScmSearchProvider provider = (searchViewProvider as IJazzScmSearchProvider);
            return (provider != null && provider.IsJazzScmActive());
        }

        private static Boolean ShouldExecute() {
            // Queried on every status update and again on execute, so disconnecting all
            // repositories disables the command.
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return (repos != null && repos.Length != 0);
        }

        public override void CmdExecute(Object sender, EventArgs args) {
            if (ShouldExecute()) {
                ChangeSetSearchDialog dialog = new ChangeSetSearchDialog(null);
                // ShowModalDialog returns a nullable result; only true counts, while false and
                // null both mean the dialog was dismissed.
                if (WPFUtil.ShowModalDialog(dialog) == true) {
                    DisplayResults(dialog.SearchRepository, dialog.SearchCriteria);
                }
            }
        }

        /// <summary>
        /// Does nothing when no search view is available; otherwise the result page is activated
        /// before the results are shown.
        /// </summary>
        private void DisplayResults(ITeamRepository repository, ParmsChangeSetSearchCriteria searchCriteria) {
            SearchView view = SearchView;
            if (view != null) {
                ChangeSetResultListView page = new ChangeSetResultListView(view);
                view.SetActivePage(page);
                view.ShowResults(new ChangeSetSearchData(ChangeSetResultListView.ID, searchCriteria, repository));
            }
        }
    }
}
