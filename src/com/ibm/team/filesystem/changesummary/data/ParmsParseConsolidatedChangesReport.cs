/*
 * Pairs the view model with the result of parsing the consolidated changes report; that result
 * starts null and has an internal setter.
 */
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;

namespace com.ibm.team.filesystem.changesummary.data {
    public class ParmsParseConsolidatedChangesReport {
        public ChangeSummaryViewModel Model { get; private set; }
        public ConsolidatedChangeSetsParseResult ConsolidatedChangesParseResult { get; internal set; }

        public ParmsParseConsolidatedChangesReport(ChangeSummaryViewModel model) {
            Model = model;
            ConsolidatedChangesParseResult = null;
        }
    }
}
