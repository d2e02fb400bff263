/*
 * Runs a snapshot search for a search view and holds its results in an observable collection that
 * the view can bind to. Each instance keeps search criteria, a repository URL, a cap on results
 * and, in one case, the workspace the search started from. Compute sets up progress and calls
 * GetSnapshots. GetSnapshots resolves the repository, sends the criteria strings to the SCM client
 * and replaces the collection's contents with one SnapshotViewObject per snapshot returned. Two
 * constructors take ready-made criteria. The other two build case-insensitive
 * SnapshotSearchCriteria from a prefix and a workspace owner.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using com.ibm.team.foundation.common.util;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.process.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.searchdata
{
    public class SnapshotSearchData : ISearchInput
    {
        /// <summary>
        /// Typed as the abstract criteria, so any criteria that produce GetCriteriaString can drive
        /// the search.
        /// </summary>
        private readonly AbstractSearchCriteria searchCriteria;
        private readonly string viewId;
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        /// <summary>
        /// Only the first two constructors assign this. The other two leave it at 0, and that 0 is
        /// passed as is to GetSnapshots.
        /// </summary>
        private readonly int maxResults;
        private readonly String repositoryURL;
        /// <summary>
        /// Only the last constructor sets this. Otherwise it stays null and GetWorkspaceName
        /// returns an empty string.
        /// </summary>
        private readonly WorkspaceWrapper workspaceWrapper;



        public SnapshotSearchData(String viewId, String repositoryURL, AbstractSearchCriteria searchCriteria)
            : this(viewId, repositoryURL, searchCriteria, ScmClient.DefaultInstance.SearchOptions.EntriesToShow)
        { }

        public SnapshotSearchData(String viewId, String repositoryURL, AbstractSearchCriteria searchCriteria, int maxResults)
        {
            this.searchCriteria = searchCriteria;
            this.viewId = viewId;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
            this.maxResults = maxResults;
            this.repositoryURL = repositoryURL;
        }


        /// <summary>
        /// Create a snapshot search, filtered by the owning workspace if one is given
        /// </summary>
        /// <param name="id"  >View ID</param>
        /// <param name="repositoryURL">Repository URL</param>
        /// <param name="workspaceID">ID of the workspace in which to search</param>
        /// <param name="workspaceName">Name of workspace to search in</param>
        /// <param name="prefix">Prefix to search for</param>
        /// <param name="parentIsStream">True iff workspaceID is a stream</param>
        public SnapshotSearchData(String id, String repositoryURL, String workspaceID, String workspaceName, String prefix, bool parentIsStream)
        {
            this.viewId = id;
            OwnerFilter owner = null;
            // An owner filter is added only when the workspace id is non-empty and the name is
            // non-null. Otherwise the search is not limited to an owner.
            if (workspaceID != null && workspaceID.Length > 0 && workspaceName != null)
            {
                owner = new OwnerFilter(workspaceID, workspaceName, null, OwnerType.WORKSPACE);
            }
            // The prefix is always matched without regard to case.
            this.searchCriteria = new SnapshotSearchCriteria(prefix, true, owner);
            this.repositoryURL = repositoryURL;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
        }


        /// <summary>
        /// Search snapshots in the context of a given workspace
        /// </summary>
        /// <param name="id">View ID</param>
        /// <param name="prefix">Prefix to search for</param>
        /// <param name="workspaceWrapper">Existing workspace in which to search</param>
        public SnapshotSearchData(String id, String prefix, WorkspaceWrapper workspaceWrapper)
        {
            this.viewId = id;
            // The wrapper supplies the owner id, the owner name and the repository URL, so it must
            // not be null.
            OwnerFilter owner = new OwnerFilter(workspaceWrapper.ItemId, workspaceWrapper.Name, null, OwnerType.WORKSPACE);
            this.searchCriteria = new SnapshotSearchCriteria(prefix, true, owner);
            this.repositoryURL = workspaceWrapper.RepositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
        }

        #region data comp

        public String Description
        {
            get
            {
                return this.viewId;
            }
        }

        /// <summary>
        /// The view can hold this collection, because GetSnapshots fills the same instance again
        /// and never replaces it.
        /// </summary>
        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get
            {
                return this.resultCollection;
            }
        }

        /// <summary>
        /// Progress is counted in 60 units: 10 are reported at once and 50 go to GetSnapshots.
        /// Cancellation is checked again only after the fetch has finished.
        /// </summary>
        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, resources.SCMUILibraryResources.FetchingSnapshots, 60);
            monitor.Worked(10);
            GetSnapshots(new SubProgressMonitor(monitor, 50));
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        /// <summary>
        /// Returns an empty string rather than null when no workspace wrapper was given or it has
        /// no name.
        /// </summary>
        public String GetWorkspaceName()
        {
            if (workspaceWrapper != null)
            {
                return workspaceWrapper.Name ?? String.Empty;
            }
            return String.Empty;
        }


        private void GetSnapshots(IProgressMonitor monitor)
        {
            // All 100 of this method's units go to the client query.
            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.SCMUILibraryResources.FetchingSnapshots, 100);
            try
            {
                // The repository is looked up from the stored URL each time the search runs.
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.repositoryURL);
                List<ScmSnapshot> snapshots = ScmClient.DefaultInstance.GetSnapshots(this.searchCriteria.GetCriteriaString(), this.maxResults, repo, new SubProgressMonitor(monitor, 100));
                // A null result leaves the earlier entries in place. Any non-null list, even an
                // empty one, clears them first.
                if (null != snapshots)
                {
                    this.resultCollection.Clear();
                    foreach (ScmSnapshot dto in snapshots)
                    {
                        // Each result gets its own wrapper built from the snapshot's owner,
                        // including whether that owner is a stream. The wrapper from the
                        // constructor is not used here.
                        WorkspaceWrapper wrapper = new WorkspaceWrapper(this.repositoryURL, dto.Owner.ItemId, dto.Owner.Name, null, null, dto.Owner.Stream);
                        SnapshotViewObject model = new SnapshotViewObject(dto, wrapper, this.repositoryURL)
                        {
                            Name = dto.Name,
                            Description = dto.Comment,
                            DateCreated = DateUtils.GetTotalMilliseconds(dto.CreationDate),
                            Owner = dto.Owner
                        };
                        this.resultCollection.Add(model);
                    }
                }

                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                // Done runs even when the query or the cancel check throws.
                monitor.Done();
            }
        }
        #endregion
    }
}
