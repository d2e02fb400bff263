namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// States the accept-team-invitation page reports to its dialog.
    /// </summary>
    public enum AcceptTeamInvitePageErrorID
    {
        ERROR_NONE,
        INVALID_URI,
        INVALID_USER,
        INVALID_PROJECTAREA,
        CONNECT_PROJECT_AREA_COMPLETED,
        ACCEPT_COMPLETED
    }
}
