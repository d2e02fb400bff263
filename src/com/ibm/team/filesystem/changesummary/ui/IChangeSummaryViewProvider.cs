/*
 * Contract for an object that supplies the change summary view and its tool window.
 */
using com.ibm.team.filesystem.changesummary.view;

namespace com.ibm.team.filesystem.changesummary.ui {
    public interface IChangeSummaryViewProvider {
        ChangeSummaryView GetChangeSummaryView();
        ChangeSummaryViewToolWindow GetChangeSummaryToolWindow();
    }
}
