/*
 * Menu command handler for searching snapshots. It is enabled only while Jazz SCM is active and a
 * team repository is connected, and on execute it shows the search dialog modally and sends the
 * chosen criteria to a snapshot result page in the search view.
 */
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.handlers {
    public class SearchSnapshotsHandler : AbstractSearchHandler {
        public SearchSnapshotsHandler(IJazzScmSearchProvider searchViewProvider)
            : base(searchViewProvider) {
        }

        /// <summary>
        /// Always visible; the enabled state combines the provider check with the repository check.
        /// </summary>
        public override void CmdCanExecute(Object sender, EventArgs e) {
            OleMenuCommand command = sender as OleMenuCommand;
            if (command != null) {
                command.Visible = true;
                command.Enabled = IsScmActive() && ShouldExecute();
            }
        }

        private bool IsScmActive() {
            IJazzScmSearchProvider provider = (searchViewProvider as IJazzScmSearchProvider);
            // A null or mismatched provider yields false, so the command stays disabled.
            return (provider != null && provider.IsJazzScmActive());
        }

        public override void CmdExecute(Object sender, EventArgs args) {
            if (ShouldExecute()) {
                SnapshotSearchDialog dialog = new SnapshotSearchDialog(null);
                // Only an explicit true from the dialog proceeds; false or null cancels quietly.
                if (WPFUtil.ShowModalDialog(dialog) == true) {
                    DisplayResults(dialog.SearchRepository, dialog.SearchCriteria);
                }
            }
        }

        private void DisplayResults(ITeamRepository repo, AbstractSearchCriteria criteria) {
            SearchView view = SearchView;
            if (view != null) {
                SnapshotResultListView page = new SnapshotResultListView(view);
                view.SetActivePage(page);
                // Results are keyed by the repository URI instead of the repository object, so
                // repo must not be null here.
                view.ShowResults(new SnapshotSearchData(SnapshotResultListView.ID, repo.ConnectionInfo.RepositoryURI, criteria));
            }
        }

        /// <summary>
        /// True only when at least one team repository is known; a null array counts as none.
        /// </summary>
        private static Boolean ShouldExecute() {
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            return (repos != null && repos.Length != 0);
        }
    }
}
