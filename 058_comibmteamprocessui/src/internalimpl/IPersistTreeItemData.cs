namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Marks a contributed Team Artifacts node that keeps its children when it is collapsed: the
    /// tree does not drop and recompute them as it does for other recalculable nodes.
    /// </summary>
    public interface IPersistTreeItemData
    {
    }
}
