namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Marks the owner of the port editor windows (the source control package sets itself as
    /// FilesystemClientUIEnvironment.PortEditorViewProvider); nothing calls through it yet.
    /// </summary>
    public interface IPortEditorViewProvider
    {
    }
}
