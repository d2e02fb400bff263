namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Service type under which the source control package offers itself as IChangeSetExplorerViewProvider.
    /// </summary>
    public interface SChangeSetExplorerViewProvider
    {
    }
}
