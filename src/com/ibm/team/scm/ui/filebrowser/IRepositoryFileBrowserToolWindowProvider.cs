/*
 * Supplies the repository file browser tool window to callers.
 */
namespace com.ibm.team.scm.ui.filebrowser
{
    public interface IRepositoryFileBrowserToolWindowProvider
    {
        RepositoryFileBrowserToolWindow GetToolWindow_FileBrowser();
    }
}
