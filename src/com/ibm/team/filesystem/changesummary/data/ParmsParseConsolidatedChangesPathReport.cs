/*
 * Pairs the view model with a success flag for parsing the path report; Result starts false and
 * has an internal setter.
 */
using com.ibm.team.filesystem.changesummary.view;

namespace com.ibm.team.filesystem.changesummary.data {
    public class ParmsParseConsolidatedChangesPathReport {
        public ChangeSummaryViewModel Model { get; private set; }
        public bool Result { get; internal set; }

        public ParmsParseConsolidatedChangesPathReport(ChangeSummaryViewModel model) {
            Model = model;
            Result = false;
        }
    }
}
