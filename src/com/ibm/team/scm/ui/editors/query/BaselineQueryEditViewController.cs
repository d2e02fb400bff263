/*
 * Drives the baseline query editor by filling the hooks that the QueryItemEditViewController base
 * class calls. CreateCriteriaTab builds the single criteria tab, and the other hooks forward to
 * it, so they depend on that tab existing first. When a query is loaded, InitializeSearchCriteria
 * turns the stored query criteria into a BaselineSearchCriteria. It also fetches the full
 * component and creator objects from the repository, because the stored criteria hold only their
 * item ids. A new query, or one whose stored criteria are not baseline criteria, starts with empty
 * criteria.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.searchdata;
using System.Collections.Concurrent;
using com.ibm.team.repository.client;
using com.ibm.team.vs.@internal.service;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.scm.common.rest;
using com.ibm.team.repository.service;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.scm.ui.editors.query {
    public class BaselineQueryEditViewController : QueryItemEditViewController {
        /// <summary>
        /// Assigned in CreateCriteriaTab; each later override dereferences it.
        /// </summary>
        private BaselineQueryEditCriteriaTab criteriaTab;

        public BaselineQueryEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact) :
            base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        /// <summary>
        /// No preparation is needed before the query loads.
        /// </summary>
        protected override void InitializeBeforeLoad() {
        }

        protected override void InitializeTabData()
        {
            // The base class runs first, and then the tab takes EditorData as its DataContext and
            // starts listening for edits.
            base.InitializeTabData();

            criteriaTab.InitializeData(EditorData);
        }

        protected override System.Windows.Controls.UserControl CreateCriteriaTab()
        {
            this.criteriaTab = new BaselineQueryEditCriteriaTab(this);
            return this.criteriaTab;
        }

        protected override void DisableCriteriaTabAtStartup() {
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
            // Window caption used for a query that has not been saved yet.
            return ScmUILibrary_VSResources.NEW_BASELINE_QUERY_WINDOW_CAPTION;
        }

        protected override void InitializeSearchCriteria(QueryItemWorkingCopy workingCopy, IProgressMonitor monitor) {
            // This first instance is replaced in both branches below.
            BaselineSearchCriteria searchCriteria = new BaselineSearchCriteria();
            // This branch covers a new query with no DTO, and a DTO whose criteria are not
            // baseline criteria; both start from empty criteria.
            if (workingCopy.QueryItemDto == null || !(workingCopy.QueryItemDto.Criteria is ScmBaselineQueryCriteria))
            {
                // For the new case search criteria will be null and hence a new search criteria needs to 
                // be initialized.
                searchCriteria = new BaselineSearchCriteria();
            }
            else
            {
                // convert the query dto to BaselineSearchCriteria object.
                ScmBaselineQueryCriteria baselineQueryCriteria = workingCopy.QueryItemDto.Criteria as ScmBaselineQueryCriteria;
                // Copies the plain fields from the stored criteria; the component and creator are
                // resolved separately below.
                searchCriteria = new BaselineSearchCriteria(baselineQueryCriteria);

                // fetch the full details of the component filter foreach ID from the query and add it to the filter list.
                if (baselineQueryCriteria.ComponentItemId != null)
                {
                    // Each lookup gets a SubProgressMonitor worth 50 units of the caller's
                    // monitor. If an id is null, that lookup and its share of progress are
                    // skipped.
                    searchCriteria.Component = FetchComponentFilterDetails(workingCopy.Repository, baselineQueryCriteria.ComponentItemId,
                                                                                      new SubProgressMonitor(monitor, 50));
                }
                if (baselineQueryCriteria.CreatorItemId != null) {
                    searchCriteria.Creator = FetchCreator(baselineQueryCriteria.CreatorItemId, workingCopy.Repository,
                                                                                      new SubProgressMonitor(monitor, 50));
                }
            }
            // Assigned last, so the working copy receives the finished criteria in a single
            // assignment.
            workingCopy.SearchCriteria = searchCriteria;
        }

        private ContributorWorkingCopy FetchCreator(string creatorItemId, ITeamRepository repository, IProgressMonitor monitor) {
            // Resolves the stored creator item id into a contributor working copy through the
            // admin client.
            return AdminClient.DefaultInstance.GetContributorByUUID(repository, creatorItemId, monitor);
        }

        private ComponentAndBaselineFilter FetchComponentFilterDetails(ITeamRepository repository, String componentItemId, IProgressMonitor monitor)
        {
            // Begins a task of 2 units on the given monitor. Done in the finally block ends it
            // even when the component lookup throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.LOAD_QUERY_MESSAGE, 2);
            try
            {
                // The baseline part of the filter is null, so the filter names only the component.
                return new ComponentAndBaselineFilter(ScmClient.DefaultInstance.GetComponent2ById(repository, componentItemId,
                                                                                       new SubProgressMonitor(monitor, 1)), null);
            }
            finally
            {
                monitor.Done();
            }
        }

    }
}
