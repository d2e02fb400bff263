/*
 * Runs lock searches and turns the results into one LockViewObject row per locked versionable.
 * Either constructor builds a list of repository URL and criteria pairs. Compute resolves each URL
 * to a repository and posts its criteria to that repository's rich client REST service. AddRows
 * then flattens the workspace, component and contributor levels of each answer. Rows from all
 * searches are gathered first and only then swapped into SearchEntries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// A lock search: the server's lock query with the dialog's criteria in one repository, or
    /// the locks in each of the given streams (stream id to repository URL, e.g. the flow targets
    /// of the Pending Changes view); one row per locked item.
    /// </summary>
    public class LocksSearchData : ISearchInput
    {
        private readonly string viewId;
        /// <summary>
        /// Pairs are keyed by repository URL. A list is used rather than a dictionary because
        /// several streams of one repository each need their own entry.
        /// </summary>
        private readonly List<KeyValuePair<string, ParmsLockSearchCriteria>> searches = new List<KeyValuePair<string, ParmsLockSearchCriteria>>();
        private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();

        public LocksSearchData(string viewId, ParmsLockSearchCriteria criteria, ITeamRepository repository)
        {
            this.viewId = viewId;
            searches.Add(new KeyValuePair<string, ParmsLockSearchCriteria>(repository.ConnectionInfo.RepositoryURI, criteria));
        }

        public LocksSearchData(string viewId, IDictionary<string, string> streamRepoMap)
        {
            this.viewId = viewId;
            // A null map gives no searches, and Compute then just clears the results.
            if (streamRepoMap != null)
            {
                foreach (KeyValuePair<string, string> stream in streamRepoMap)
                {
                    ParmsLockSearchCriteria criteria = new ParmsLockSearchCriteria();
                    // Each stream gets its own criteria with only its id set, so each stream is
                    // queried separately.
                    criteria.streamItemIds = new[] { stream.Key };
                    searches.Add(new KeyValuePair<string, ParmsLockSearchCriteria>(stream.Value, criteria));
                }
            }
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
            // One unit per search, plus one settled by Done; for example, three streams give four
            // units.
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUIResources.FindLocksTitle, searches.Count + 1);
            try
            {
                List<LockViewObject> rows = new List<LockViewObject>();
                foreach (KeyValuePair<string, ParmsLockSearchCriteria> search in searches)
                {
                    // The repository is looked up by URL for every search, so each stream of the
                    // same repository costs one query.
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(search.Key);
                    IScmRichClientRestService service = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                    ScmWorkspaceLocksResult result = service.postFindLocks(search.Value, new SubProgressMonitor(monitor, 1));
                    AddRows(search.Key, result, rows);
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                // The old rows are cleared only after every search has finished. If a query
                // throws, the exception leaves before Clear and the previous results stay.
                resultCollection.Clear();
                rows.ForEach(resultCollection.Add);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>One row per versionable a contributor holds locked, in a component of a stream.</summary>
        public static void AddRows(string repositoryURL, ScmWorkspaceLocksResult result, List<LockViewObject> rows)
        {
            // Each level of the answer may be null or hold nulls. Such parts are skipped, and the
            // rest is still read.
            if (result == null || result.WorkspaceLocksList == null)
            {
                return;
            }
            foreach (ScmWorkspaceLocks workspaceLocks in result.WorkspaceLocksList)
            {
                if (workspaceLocks == null || workspaceLocks.ComponentLocks == null)
                {
                    continue;
                }
                // A missing workspace or component leaves its id null in the rows rather than
                // dropping them.
                string streamId = workspaceLocks.Workspace == null ? null : workspaceLocks.Workspace.ItemId;
                foreach (ScmComponentLocks componentLocks in workspaceLocks.ComponentLocks)
                {
                    if (componentLocks == null || componentLocks.ContributorLocks == null)
                    {
                        continue;
                    }
                    string componentId = componentLocks.Component == null ? null : componentLocks.Component.ItemId;
                    foreach (ScmContributorLocks contributorLocks in componentLocks.ContributorLocks)
                    {
                        if (contributorLocks == null || contributorLocks.Versionables == null)
                        {
                            continue;
                        }
                        string contributorId = contributorLocks.Contributor == null ? null : contributorLocks.Contributor.ItemId;
                        foreach (IVersionableHandle versionable in contributorLocks.Versionables)
                        {
                            if (versionable != null)
                            {
                                // The row's DTO is the whole contributor group. A contributor
                                // holding three versionables in one component therefore yields
                                // three rows that share the same DTO. The versionable's ItemId
                                // fills two arguments of the LockWrapper.
                                rows.Add(new LockViewObject(contributorLocks, new LockWrapper(repositoryURL, versionable.ItemId, versionable.ItemId, componentId, streamId, contributorId)));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>A locked item row of the lock search results: the lock and who holds it.</summary>
    public class LockViewObject : ISearchResultObject
    {
        /// <summary>
        /// Name and RepositoryURL read through lockWrapper each time they are asked for.
        /// </summary>
        public LockViewObject(Value dto, LockWrapper lockWrapper)
        {
            DTO = dto;
            Lock = lockWrapper;
        }

        public string ObjectType
        {
            // A fixed type tag, the same for every lock row.
            get { return "Lock"; }
        }

        public Value DTO { get; private set; }

        public string RepositoryURL
        {
            get { return Lock.RepositoryURL; }
        }

        public string FontStyle
        {
            // Every lock row uses the normal font style.
            get { return "Normal"; }
        }

        public LockWrapper Lock { get; private set; }

        public string Name
        {
            get { return Lock.Name; }
        }
    }
}
