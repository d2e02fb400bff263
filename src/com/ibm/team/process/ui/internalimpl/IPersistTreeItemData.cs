namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Marks a Team Artifacts node whose children are kept on collapse (not recomputed on the next
    /// expand), though its type would otherwise have them recalculated.
    /// </summary>
    public interface IPersistTreeItemData
    {
    }
}
