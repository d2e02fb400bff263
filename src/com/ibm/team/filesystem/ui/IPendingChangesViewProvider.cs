namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Supplies the Pending Changes view (the source control package sets itself as
    /// FilesystemClientUIEnvironment.CurrentPendingChangesViewProvider).
    /// </summary>
    public interface IPendingChangesViewProvider
    {
        AbstractPendingChangesControl GetPendingChangesView();
    }
}
