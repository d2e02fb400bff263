namespace com.ibm.team.filesystem.service.rest
{
    /// <summary>Values the filesystem daemon sends with IFilesystemRestClient's notifications.</summary>
    public static class IFilesystemRestClientConsts
    {
        /// <summary>A change set is being created (NewChangeSetInSyncViewEvent.state).</summary>
        public const string NewChangeSetInSyncViewState_RUNNING = "RUNNING";
    }
}
