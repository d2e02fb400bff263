/*
 * Two values naming the item-entry and review-entry kinds of compare editor input.
 */
namespace com.ibm.team.filesystem.changesummary.handler {
    internal enum CompareEditorInputType {
        ChangeSummaryItemEntry,
        ChangeSummaryReviewEntry
    };
}
