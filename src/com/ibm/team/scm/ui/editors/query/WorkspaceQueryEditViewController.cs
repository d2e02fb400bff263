/*
 * Specializes the query editor controller for workspace queries. It supplies the criteria tab,
 * forwards startup, enable and disable calls to it, and provides the caption for a new query. For
 * a saved query, InitializeSearchCriteria builds WorkspaceSearchCriteria from the DTO, looks up
 * the first owner filter, and resolves the component filter and its optional baselines against the
 * repository. InitializeTabData then hands the editor data to the tab. CreateCriteriaTab must run
 * before the other tab methods, because they all go through the criteriaTab field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// This controller handles the inital process of running the operation to fetch the details of the selected
    /// workspace query and then creating the main window controls to create and populate the editor window.
    /// The controller also listens to events in the fields and sets the dirty bit of the editor if any changes
    /// are made.  There is one instance of this controller for each view that remains open from when it is opened
    /// until the operation has completed.   Close the view will destroy the controller.
    /// </summary>
    public class WorkspaceQueryEditViewController : QueryItemEditViewController
    {
        /// <summary>
        /// Null until CreateCriteriaTab runs.
        /// </summary>
        private WorkspaceQueryEditCriteriaTab criteriaTab;

        public WorkspaceQueryEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        protected override void InitializeBeforeLoad()
        {
        }

        protected override void InitializeTabData()
        {
            base.InitializeTabData();
            // The base class initializes its tabs first, then the criteria tab gets the same
            // EditorData.
            criteriaTab.InitializeData(this.EditorData);
        }

        protected override UserControl CreateCriteriaTab()
        {
            criteriaTab = new WorkspaceQueryEditCriteriaTab(this);

            return criteriaTab;
        }

        protected override void DisableCriteriaTabAtStartup()
        {
            criteriaTab.DisableControlsAtStartup();
        }

        protected override void EnableEditorTabs()
        {
            criteriaTab.EnableEditorTab();
        }

        protected override void DisableEditorTabs()
        {
            criteriaTab.DisableEditorTab();
        }

        protected override string GetNewQueryName()
        {
            return ScmUILibrary_VSResources.NEW_QUERY_WINDOW_CAPTION;
        }

        /// <summary>
        /// Called with a progress monitor, so the owner and component lookups run as part of the
        /// load.
        /// </summary>
        protected override void InitializeSearchCriteria(QueryItemWorkingCopy workingCopy, IProgressMonitor monitor)
        {
            // This initial value is replaced in both branches below.
            WorkspaceSearchCriteria criteria = new WorkspaceSearchCriteria();
            // A new query, or a DTO whose criteria are of another kind, gets empty criteria.
            if (workingCopy.QueryItemDto == null || !(workingCopy.QueryItemDto.Criteria is ScmWorkspaceQueryCriteria))
            {
                criteria = new WorkspaceSearchCriteria();
            }
            else
            {
                ScmWorkspaceQueryCriteria dto = workingCopy.QueryItemDto.Criteria as ScmWorkspaceQueryCriteria;
                criteria = new WorkspaceSearchCriteria(dto);
                if (dto.OwnerFilters != null && dto.OwnerFilters.Length > 0)
                {
                    // Only the first owner filter is resolved; any further entries are not used.
                    ScmHandle owner = dto.OwnerFilters[0];
                    criteria.Owner = FetchOwnerDetails(workingCopy.Repository, owner, monitor);
                }
                if (dto.ComponentFilter != null)
                {
                    // The component filter is resolved only when the DTO has one; otherwise the
                    // criteria keep their default.
                    criteria.ComponentFilter = FetchComponentFilterDetails(workingCopy.Repository, dto.ComponentFilter, monitor);
                }
            }
            workingCopy.SearchCriteria = criteria;
        }

        private OwnerFilter FetchOwnerDetails(ITeamRepository repository, ScmHandle owner, IProgressMonitor monitor)
        {
            return FetchOwner(repository, owner, monitor).asOwnerFilter();
        }

        private ComponentAndBaselineFilter FetchComponentFilterDetails(ITeamRepository repository, ScmComponentFilter filterDto, IProgressMonitor monitor)
        {

            // Two work units are reserved: one for the component lookup and one for the baseline
            // lookup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.LOAD_QUERY_MESSAGE, 2);
            try
            {
                // get component
                ScmComponent2 compDTO = ScmClient.DefaultInstance.GetComponent2ById(repository, filterDto.ComponentItemId, new SubProgressMonitor(monitor, 1));
                // With no baseline ids the filter covers the component alone with a null baseline
                // list, and the second fetch is skipped.
                if (filterDto.BaselineItemIds == null || filterDto.BaselineItemIds.Length == 0)
                {
                    return new ComponentAndBaselineFilter(compDTO, null);
                }
                // get baselines
                List<String> baselineIds = new List<string>();
                // The baseline ids are copied into a list for the GetBaselines call.
                foreach (string baselineId in filterDto.BaselineItemIds)
                {
                    baselineIds.Add(baselineId);
                }
                GetBaselinesDTO baselines = FilesystemClient.DefaultInstance.GetBaselines(repository, baselineIds, new SubProgressMonitor(monitor, 1));
                return new ComponentAndBaselineFilter(compDTO, baselines.BaselinesInRepository);
            }
            finally
            {
                // Runs on every exit path, including the early return and any exception from
                // either fetch.
                monitor.Done();
            }
        }
    }
}
