namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Service type under which the source control package offers itself as ISandboxToolWindowProvider.
    /// </summary>
    public interface SSandboxToolWindowProvider
    {
    }
}
