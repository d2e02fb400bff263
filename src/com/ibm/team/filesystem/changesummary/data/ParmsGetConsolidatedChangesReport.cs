/*
 * Carries the view model and repository for fetching a consolidated changes report. The report
 * starts null, and only code in the same assembly can set it.
 */
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.data {
    public class ParmsGetConsolidatedChangesReport {
        public ChangeSummaryViewModel Model { get; private set; }
        public ITeamRepository Repository { get; private set; }
        public ScmConsolidatedChangesReport ConsolidatedChangesReport { get; internal set; }

        public ParmsGetConsolidatedChangesReport(ChangeSummaryViewModel model, ITeamRepository repository) {
            Model = model;
            Repository = repository;
            ConsolidatedChangesReport = null;
        }
    }
}
