/*
 * Runs a paged workspace query against one repository and turns the distinct matches into rows of
 * the observable collection that SearchEntries exposes. Compute does all the work. It gathers
 * every page into a local list first and touches the shared collection only after the loop ends,
 * so a cancelled or failed query leaves the earlier rows in place. Description just echoes the
 * view id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.scm.ui.searchdata
{
    /// <summary>
    /// A workspace/stream search of one repository by search criteria: the server's item query
    /// for workspaces, paged by the last item's time until maxResults (the search options' number
    /// of entries when not given) or no new item; each match becomes a workspace or stream row.
    /// </summary>
    public class SearchCriteriaSearchInput : ISearchInput
    {
        private readonly string viewId;
        private readonly ITeamRepository repository;
        private readonly AbstractSearchCriteria criteria;
        private readonly int maxResults;
        /// <summary>
        /// The same instance is returned for the object's whole life, so bound observers see each
        /// Compute's clear and refill.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();

        public SearchCriteriaSearchInput(string viewId, ITeamRepository repository, AbstractSearchCriteria criteria)
            : this(viewId, repository, criteria, ScmClient.DefaultInstance.SearchOptions.EntriesToShow)
        {
        }

        public SearchCriteriaSearchInput(string viewId, ITeamRepository repository, AbstractSearchCriteria criteria, int maxResults)
        {
            this.viewId = viewId;
            this.repository = repository;
            this.criteria = criteria;
            this.maxResults = maxResults;
        }

        public string Description
        {
            get { return viewId; }
        }

        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get { return resultCollection; }
        }

        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUIResources.FETCHING_WORKSPACES_STREAM, 100);
            try
            {
                // Matches are kept distinct by ItemId, so an item returned on two pages counts
                // once toward the cap and toward the progress check.
                List<ScmWorkspace> found = new List<ScmWorkspace>();
                ParmsRunQuery parms = new ParmsRunQuery();
                parms.resultType = "com.ibm.team.scm.Workspace";
                parms.criteria = criteria.GetCriteriaString();
                parms.maxResultSize = maxResults;
                ScmItemQueryResult page;
                int before;
                do
                {
                    page = ScmClient.DefaultInstance.RunQuery(repository, parms, new SubProgressMonitor(monitor, 20));
                    // The loop ends on the first page that adds no new workspace, even if NextPage
                    // is set.
                    before = found.Count;
                    if (page.Items != null)
                    {
                        foreach (object item in page.Items)
                        {
                            ScmWorkspace workspace = item as ScmWorkspace;
                            if (workspace != null && !found.Exists(w => w.ItemId == workspace.ItemId))
                            {
                                found.Add(workspace);
                            }
                        }
                    }
                    // A cap of zero or less means no cap. The whole page is added before this
                    // check, so with a cap of 50 and pages of 30, the loop breaks with 60.
                    if (maxResults > 0 && found.Count >= maxResults)
                    {
                        break;
                    }
                    if (page.NextPage != null && page.NextPage.LastTimestamp != null)
                    {
                        // When NextPage carries no timestamp, the same query repeats, adds nothing
                        // new, and the loop ends.
                        parms.pageTimestamp = DateUtils.GetTotalMilliseconds(page.NextPage.LastTimestamp);
                    }
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                while (page.NextPage != null && found.Count > before);

                // Clearing first makes a repeated Compute replace the rows rather than append to
                // them.
                resultCollection.Clear();
                string repositoryURL = repository.ConnectionInfo.RepositoryURI;
                foreach (ScmWorkspace workspace in found)
                {
                    resultCollection.Add(new WorksapceStreamViewObject(workspace, repositoryURL, workspace.Stream));
                }
            }
            finally
            {
                // Done runs even when CheckCancel or the query throws.
                monitor.Done();
            }
        }
    }
}
