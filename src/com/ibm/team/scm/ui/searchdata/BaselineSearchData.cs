/*
 * Runs a baseline search for a search view in two server round trips and keeps the matches in an
 * observable collection that the view reads. Compute opens a progress scope and hands most of it
 * to GetBaselines. GetBaselines first asks ScmClient for the baselines matching the criteria
 * string, capped at maxResults, and then passes their item ids to FilesystemClient to fetch full
 * BaselineDTOs. CreateBaselineViewObject turns each DTO into a BaselineViewObject. The same
 * collection instance is cleared and refilled in place rather than replaced.
 */
using com.ibm.team.scm.common.searchdata;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.util;

using com.ibm.team.scm.client;
using com.ibm.team.scm.service;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.resources;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.repository.dtos;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.ui.searchdata {
    /// <summary>
    /// ISearchInput that stores the options that came from a BaselineSearchCriteria and provides the
    /// BaselineSearchSource json rest api with the needed information to query the server.
    /// </summary>
    public class BaselineSearchData : ISearchInput {

        /// <summary>
        /// Turned into a query string through GetCriteriaString only when GetBaselines runs, so the
        /// criteria object is read at compute time, not at construction.
        /// </summary>
        private readonly AbstractSearchCriteria searchCriteria;
        private readonly string viewId;
        /// <summary>
        /// Created once in the constructor and never replaced. SearchEntries hands out this same
        /// instance, so results must change through Clear and Add for observers to be notified.
        /// </summary>
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly int maxResults; //maximum number of results to return from server
        private readonly string repositoryURL;

        /// <summary>
        /// Uses the client's configured EntriesToShow as the result cap when the caller gives none.
        /// </summary>
        public BaselineSearchData(string viewId, string repositoryURL, AbstractSearchCriteria searchCriteria) :
            this(viewId, repositoryURL, searchCriteria, ScmClient.DefaultInstance.SearchOptions.EntriesToShow) { }

        /// <summary>
        /// The criteria of the baseline search dialog, as the criteria of the baseline query; its
        /// length caps the results.
        /// </summary>
        public BaselineSearchData(string viewId, com.ibm.team.scm.service.rest.ParmsBaselineSearchCriteria parms, ITeamRepository repository) :
            this(viewId, repository.ConnectionInfo.RepositoryURI, new BaselineSearchCriteria {
                NamePattern = parms.name,
                NamePatternIgnoreCase = parms.nameIgnoreCase,
                Component = parms.componentItemId != null ? new ComponentAndBaselineFilter(parms.componentItemId, string.Empty) : null,
                Creator = parms.authorContributorItemId != null ? new com.ibm.team.process.common.ContributorWorkingCopy(parms.authorContributorItemId, repository) : null,
                ModifiedAfterFilter = parms.modifiedAfterTimestamp,
                ModifiedBeforeFilter = parms.modifiedBeforeTimestamp,
                Filters = parms.customAttributes ?? new ScmCustomAttributeFilter[0],
            }, parms.length ?? ScmClient.DefaultInstance.SearchOptions.EntriesToShow) { }

        /// <summary>
        /// Every other constructor ends here. No argument is checked, so a null criteria only fails
        /// when GetBaselines calls GetCriteriaString on it.
        /// </summary>
        public BaselineSearchData(string viewId, string repositoryURL, AbstractSearchCriteria searchCriteria, int maxResults) {
            this.searchCriteria = searchCriteria;
            this.viewId = viewId;
            this.repositoryURL = repositoryURL;
            resultCollection = new ObservableCollection<ISearchResultObject>();
            this.maxResults = maxResults;
        }

        public string Description {
            get { return viewId; }
        }

        public ObservableCollection<ISearchResultObject> SearchEntries {
            get { return resultCollection; }
        }

        /// <summary>
        /// Allocates 60 progress units. 10 are marked done at once and the other 50 go to
        /// GetBaselines, so progress moves a sixth of the way before any server call.
        /// </summary>
        public void Compute(IProgressMonitor topMonitor) {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, SCMUILibraryResources.FetchingBaselines, 60);
            monitor.Worked(10);
            GetBaselines(new SubProgressMonitor(monitor, 50));
            // Cancellation is checked only after the results are already in place.
            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();
        }

        private void GetBaselines(IProgressMonitor monitor) {
            // Splits this sub-scope into 100 units: 50 for the id query and 50 for the DTO fetch.
            // When the first query finds nothing, only the first half is reported, and Done in the
            // finally block closes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchingSnapshots, 100);
            try {
                // Resolves the repository from the stored URL on every call, so this object holds
                // only the URL and not a connection.
                ITeamRepository teamRepository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);

                //Step 1: Get Baseline ItemIDs with ScmClient
                List<ScmBaseline> scmBaselineList = ScmClient.DefaultInstance.GetBaselines(searchCriteria.GetCriteriaString(), maxResults, teamRepository, new SubProgressMonitor(monitor, 50));

                // Stays null when the first query finds nothing; the previous results are then
                // cleared below.
                GetBaselinesDTO result = null;

                //Step 2: Get Baseline DTO with FilesystemClient
                ParmsGetBaselines parmsGetBaselines = new ParmsGetBaselines();
                // The DTO request is made only when the id query returned at least one baseline. A
                // null or empty list skips the second server call.
                if (scmBaselineList != null && scmBaselineList.Count > 0) {
                    parmsGetBaselines.repositoryUrl = teamRepository.ConnectionInfo.RepositoryURI;
                    parmsGetBaselines.baselineItemIds = GetBaselineItemIdsHelper(scmBaselineList).ToArray();
                    result = FilesystemClient.DefaultInstance.GetBaselines(parmsGetBaselines, new SubProgressMonitor(monitor, 50));
                } else {
                    resultCollection.Clear();
                }

                // Previous entries are cleared here only once a usable DTO list has come back. If
                // the DTO call returns null or no list, the collection keeps what it had.
                if (result != null && result.BaselinesInRepository != null) {
                    resultCollection.Clear();
                    foreach (BaselineDTO baselineDTO in result.BaselinesInRepository) {
                        BaselineViewObject baselineViewObject = CreateBaselineViewObject(baselineDTO);
                        resultCollection.Add(baselineViewObject);
                    }
                }
                
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally {
                // Runs even if a server call throws, so the progress scope opened above is always
                // closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Copies the ItemId of each baseline in list order. The result has as many entries as the
        /// input, duplicates included.
        /// </summary>
        private List<String> GetBaselineItemIdsHelper(List<ScmBaseline> scmBaselineList) {
            List<String> baselineItemIdList = new List<string>();
            foreach (ScmBaseline scmBaseline in scmBaselineList) {
                baselineItemIdList.Add(scmBaseline.ItemId);
            }
            return baselineItemIdList;
        }

        /// <summary>
        /// Builds the row for one DTO. It makes a ComponentWrapper for the baseline's component,
        /// copies the display fields from the DTO, and fills a Baseline model object from the same
        /// DTO fields.
        /// </summary>
        private BaselineViewObject CreateBaselineViewObject(BaselineDTO baselineDTO) {
            ComponentWrapper componentWrapper = new ComponentWrapper(repositoryURL, baselineDTO.ComponentItemId, baselineDTO.ComponentName, null, baselineDTO);
            BaselineViewObject baselineViewObject = new BaselineViewObject(baselineDTO, componentWrapper, repositoryURL);
            baselineViewObject.BaselineId = baselineDTO.Id;
            baselineViewObject.BaselineName = baselineDTO.Name;

            baselineViewObject.itemId = baselineDTO.ItemId;

            baselineViewObject.Component = baselineDTO.ComponentName;
            baselineViewObject.Description = baselineDTO.Comment;
            baselineViewObject.Creator = baselineDTO.CreatorContributorName;
            baselineViewObject.DateModified = baselineDTO.ModifiedDate;
            baselineViewObject.AddedBy = baselineDTO.ModifierContributorName;
            baselineViewObject.DateAdded = baselineDTO.CreationDate;

            // The model object carries only the fields copied here. The creator has just a name,
            // the creation date is stored as its ToString text, and the normalized name is the
            // plain Name.
            baselineViewObject.baselineItem = new Baseline() {
                Name = baselineDTO.Name,
                Comment = baselineDTO.Comment,
                Id = baselineDTO.Id,
                Creator = new com.ibm.team.repository.Contributor()
                {
                    Name = baselineDTO.CreatorContributorName
                },
                CreationDate = baselineDTO.CreationDate.ToString(),
                NormalizedName = baselineDTO.Name
            };

            return baselineViewObject;
        }
    }
}
