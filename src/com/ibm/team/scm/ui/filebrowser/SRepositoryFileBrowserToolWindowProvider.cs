namespace com.ibm.team.scm.ui.filebrowser
{
    /// <summary>
    /// Service type under which the source control package offers itself as IRepositoryFileBrowserToolWindowProvider.
    /// </summary>
    public interface SRepositoryFileBrowserToolWindowProvider
    {
    }
}
