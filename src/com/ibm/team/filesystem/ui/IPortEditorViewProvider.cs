namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The owner of the port editor windows (the source control package sets itself as
    /// FilesystemClientUIEnvironment.PortEditorViewProvider).
    /// </summary>
    public interface IPortEditorViewProvider
    {
        /// <summary>The editor of the window showing the input (a window is made when none shows it).</summary>
        TabbedPortEditor GetPortEditorView(PortEditorInput input);
    }
}
