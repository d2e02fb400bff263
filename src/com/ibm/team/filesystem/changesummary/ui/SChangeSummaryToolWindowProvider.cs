namespace com.ibm.team.filesystem.changesummary.ui
{
    /// <summary>
    /// Service type under which the source control package offers itself as IChangeSummaryViewProvider.
    /// </summary>
    public interface SChangeSummaryToolWindowProvider
    {
    }
}
