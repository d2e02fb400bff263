namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Supplies the Sandbox Explorer tool window (the source control package, under
    /// SSandboxToolWindowProvider).
    /// </summary>
    public interface ISandboxToolWindowProvider
    {
        SandboxExplorerToolWindow GetSandboxExplorerToolWindow();
    }
}
