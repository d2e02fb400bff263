/*
 * Shows SCM query results in the search view. RunQuery gets the view from the provider and chooses
 * a result page by the runtime type of the criteria. It makes that page active and then passes it
 * the matching search input. The wrapper from the two-argument constructor is only stored.
 */
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.searchdata;
using System;

namespace com.ibm.team.scm.ui.handlers
{
    public class ScmQueryRunner : IScmQueryRunner
    {

        private readonly ISearchViewProvider searchViewProvider;

        /// <summary>
        /// Null when the one-argument constructor was used.
        /// </summary>
        private readonly ScmQueryItemWrapper wrapper;

        public ScmQueryRunner(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        public ScmQueryRunner(ISearchViewProvider searchViewProvider, ScmQueryItemWrapper wrapper)
        {
            this.searchViewProvider = searchViewProvider;
            this.wrapper = wrapper;
        }

        #region IScmQueryRunner

        public void RunQuery(ITeamRepository repository, AbstractSearchCriteria searchCriteria)
        {
            // Without a search view, or with criteria of none of the three types, RunQuery returns
            // having shown nothing.
            SearchView searchView = searchViewProvider.GetSearchView();
            if (searchView != null)
            {
                // Each branch sets the page active before calling ShowResults, so the results go
                // to the page just chosen.
                if (searchCriteria is WorkspaceSearchCriteria)
                {
                    WorkspaceStreamResultListView view = new WorkspaceStreamResultListView(searchView);
                    String resultViewId = WorkspaceStreamResultListView.ID;
                    searchView.SetActivePage(view);
                    // Workspace results take the repository object itself. The snapshot and
                    // baseline branches pass only its RepositoryURI string.
                    searchView.ShowResults(new SearchCriteriaSearchInput(resultViewId, repository, searchCriteria));
                }
                else if (searchCriteria is SnapshotSearchCriteria)
                {
                    // The `as` cast cannot be null here because the `is` test above has already
                    // passed.
                    SnapshotSearchCriteria critieria = searchCriteria as SnapshotSearchCriteria;
                    SnapshotResultListView view = new SnapshotResultListView(searchView);
                    String resultViewId = SnapshotResultListView.ID;
                    searchView.SetActivePage(view);
                    searchView.ShowResults(new SnapshotSearchData(resultViewId, repository.ConnectionInfo.RepositoryURI, critieria));
                }
                else if (searchCriteria is BaselineSearchCriteria)
                {
                    BaselineSearchCriteria critieria = searchCriteria as BaselineSearchCriteria;
                    BaselineResultListView view = new BaselineResultListView(searchView);
                    String resultViewId = BaselineResultListView.ID;
                    searchView.SetActivePage(view);
                    searchView.ShowResults(new BaselineSearchData(resultViewId, repository.ConnectionInfo.RepositoryURI, critieria));
                }
            }
        }

        #endregion
    }
}
