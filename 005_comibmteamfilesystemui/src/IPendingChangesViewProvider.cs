namespace com.ibm.team.filesystem.ui
{
    /// <summary>The host's Pending Changes tool window.</summary>
    public interface IPendingChangesViewProvider
    {
        /// <summary>The view of the tool window; null while the window is not created.</summary>
        AbstractPendingChangesControl GetPendingChangesView();

        void ShowPendingChangesToolWindow();
    }
}
