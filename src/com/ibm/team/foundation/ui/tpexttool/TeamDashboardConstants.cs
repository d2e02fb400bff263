namespace com.ibm.team.foundation.ui.tpexttool
{
    /// <summary>
    /// Constants of the Team Dashboard tool window.
    /// </summary>
    public static class TeamDashboardConstants
    {
        /// <summary>
        /// Identity of the Team Dashboard tool window pane (no value was given with the code: a
        /// fresh GUID).
        /// </summary>
        public const string TOOLWINDOW_GUID_STRING = "5f012656-dfd4-487d-83e5-e06c92b69057";
    }
}
