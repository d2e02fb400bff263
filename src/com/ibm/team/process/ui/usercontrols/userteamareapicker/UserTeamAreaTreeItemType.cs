namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    /// <summary>
    /// Kinds of nodes in the user/team area picker.
    /// </summary>
    public enum UserTeamAreaTreeItemType
    {
        PROJECTAREA,
        TEAMAREA,
        USER
    }
}
