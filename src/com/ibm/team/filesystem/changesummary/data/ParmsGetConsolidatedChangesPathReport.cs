/*
 * Carries the inputs for fetching consolidated change path reports: the view model, the repository
 * and a context given by type id, id and name. ConsolidatedChangesPathReports is the result slot.
 * It is null until code in the same assembly fills it, since its setter is internal.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;


namespace com.ibm.team.filesystem.changesummary.data {
    public class ParmsGetConsolidatedChangesPathReport {
        public ChangeSummaryViewModel Model { get; private set; }
        public ITeamRepository Repository { get; private set; }
        public string ContextTypeId { get; private set; }
        public string ContextId { get; private set; }
        public string ContextName { get; private set; }
        public List<ScmConsolidatedChangeSetsPathReport> ConsolidatedChangesPathReports { get; internal set; }

        public ParmsGetConsolidatedChangesPathReport(ChangeSummaryViewModel model, ITeamRepository repository, string contextTypeId, string contextId, string contextName) {
            Model = model;
            Repository = repository;
            ContextTypeId = contextTypeId;
            ContextId = contextId;
            ContextName = contextName;
            ConsolidatedChangesPathReports = null;
        }
    }
}
