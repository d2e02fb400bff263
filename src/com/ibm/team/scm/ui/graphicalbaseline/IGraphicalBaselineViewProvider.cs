/*
 * Opens a graphical baseline view for an input and reports whether one is already open for it.
 */
namespace com.ibm.team.scm.ui.graphicalbaseline
{
    public interface IGraphicalBaselineViewProvider
    {
        void OpenGraphicalBaselineView(GraphicalBaselineInput input);

        bool IsGraphicalBaselineViewOpen(GraphicalBaselineInput input);
    }
}
