namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// A command handler that also offers the menu item that runs it.
    /// </summary>
    public interface IMenuItemProvider
    {
        ContributedMenuItem GetContributedMenuItem();
    }
}
