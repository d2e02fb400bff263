/*
 * Command handler that opens the workspace and stream search dialog with the owner already filled
 * in. The constructor used decides the behavior: a team area wrapper binds the stream search
 * command and searches streams, while a contributor wrapper binds the workspace search command and
 * searches workspaces. A confirmed dialog sends its criteria and maximum result count to a result
 * page in the search view, and failures are reported through ExceptionHandler.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using System;
using System.Windows;

namespace com.ibm.team.filesystem.ui.handlers {
    internal class SearchWorkspaceStreamInContextHandler : CommandHandler {
        /// <summary>
        /// Stored as the common Wrapper type; PerformExecute inspects its runtime type to choose
        /// which search to run.
        /// </summary>
        private readonly Wrapper wrapper;
        private readonly ISearchViewProvider searchViewProvider;

        /// <summary>
        /// Team area owner: binds the stream search command.
        /// </summary>
        public SearchWorkspaceStreamInContextHandler(TeamAreaWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, SearchCommands.SearchStreams) {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Contributor owner: binds the workspace search command.
        /// </summary>
        public SearchWorkspaceStreamInContextHandler(ContributorWrapper wrapper, ISearchViewProvider searchViewProvider)
            : base(null, SearchCommands.SearchWorkspaceStreams) {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        public override String ActionTitle {
            get {
                return FilesystemUIResources.SearchStreams;
            }
        }

        protected override String ErrorMessage {
            get {
                return FilesystemUIResources.ErrorFetchingStreams;
            }
        }

        /// <summary>
        /// A wrapper of neither type, or a null one, makes execution do nothing.
        /// </summary>
        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args) {
            if (wrapper is TeamAreaWrapper) {
                SearchStreams(wrapper as TeamAreaWrapper);
            } else if (wrapper is ContributorWrapper) {
                SearchWorkspaces(wrapper as ContributorWrapper);
            }
        }

        public void SearchStreams(TeamAreaWrapper teamAreaWrapper) {
            try {
                // The repository is looked up from the stored wrapper's URL, not from the
                // parameter; the two are the same object when called from PerformExecute.
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                WorkspaceStreamSearchDialog dialog = new WorkspaceStreamSearchDialog(null);
                // The two flags are set the opposite way from SearchWorkspaces, and the owner
                // filter is built from the team area.
                dialog.SetInitialInput(repository, new OwnerFilter(teamAreaWrapper), true, false);
                if (WPFUtil.ShowModalDialog(dialog) == true) {
                    DisplayResults(dialog.Repository, dialog.SearchCriteria, dialog.MaxResults);
                }
            } catch (Exception e) {
                // Any failure, including repository lookup or dialog errors, is shown with the
                // stream search caption instead of being rethrown.
                ExceptionHandler.Handle(ParentControl, FilesystemUIResources.SearchStreams, e.Message, e);
            }
        }

        public void SearchWorkspaces(ContributorWrapper contributorWrapper) {
            try {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                WorkspaceStreamSearchDialog dialog = new WorkspaceStreamSearchDialog(null);
                // The owner filter is built from the contributor, and the flags are the reverse of
                // the stream search.
                dialog.SetInitialInput(repository, new OwnerFilter(contributorWrapper), false, true);
                if (WPFUtil.ShowModalDialog(dialog) == true) {
                    DisplayResults(dialog.Repository, dialog.SearchCriteria, dialog.MaxResults);
                }
            } catch (Exception e) {
                // The same handling as SearchStreams, but with the workspace and stream caption.
                ExceptionHandler.Handle(ParentControl, FilesystemUIResources.SearchWorkspaceStreamCaption, e.Message, e);
            }
        }

        /// <summary>
        /// Does nothing when the provider has no search view; the page is activated before the
        /// results are pushed.
        /// </summary>
        private void DisplayResults(ITeamRepository repository, WorkspaceSearchCriteria criteria, int maxResults) {
            SearchView view = searchViewProvider.GetSearchView();
            if (view != null) {
                WorkspaceStreamResultListView page = new WorkspaceStreamResultListView(view);
                String viewId = WorkspaceStreamResultListView.ID;
                view.SetActivePage(page);
                view.ShowResults(new SearchCriteriaSearchInput(viewId, repository, criteria, maxResults));
            }
        }

        /// <summary>
        /// Enabled whenever a wrapper was supplied, whatever its type.
        /// </summary>
        protected override Boolean EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
            return (wrapper != null);
        }
    }
}
