/*
 * Two values naming the view's initial page and its result page.
 */
namespace com.ibm.team.filesystem.changesummary.view {
    enum ChangeSummaryPage {
        InitialPage,
        ResultPage
    };
}
