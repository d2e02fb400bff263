namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// What the host sets for the filesystem UI at its start: the Pending Changes view's commands,
    /// the view's provider, the port editor's provider, the sandbox helper and the deliver checks.
    /// </summary>
    public static class FilesystemClientUIEnvironment
    {
        public static IPendingChangesCommandsProvider CurrentPendingChangesCommandsProvider { get; set; }

        public static IPendingChangesViewProvider CurrentPendingChangesViewProvider { get; set; }

        public static ISandboxHelper CurrentSandboxHelper { get; set; }

        public static IDeliverContext CurrentDeliverContext { get; set; }

        public static IPortEditorViewProvider PortEditorViewProvider { get; set; }

        /// <summary>The Pending Changes view, when the host's provider has one.</summary>
        public static AbstractPendingChangesControl CurrentPendingChangesView
        {
            get
            {
                IPendingChangesViewProvider provider = CurrentPendingChangesViewProvider;
                return provider == null ? null : provider.GetPendingChangesView();
            }
        }
    }
}
