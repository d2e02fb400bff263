namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Kinds of nodes in the Team Artifacts tree; TATreeItemUtil gives each its icon and sort group.
    /// </summary>
    public enum TATreeItemType
    {
        DEFAULT,
        REPOSITORY_CONNECTIONS_ROOT,
        REPOSITORY_CONNECTIONS_OBJECT,
        PROJECT_AREA_ROOT,
        PROJECT_AREA,
        FAVOURITES_ROOT,
        FAVOURITES_FOLDER,
        FAVOURITES_OBJECT,
        FEEDS_ROOT,
        FEEDS_OBJECT,
        MYWORKSPACES_ROOT,
        MY_TEAM_AREA_ROOT,
        SANDBOX_ROOT,
        TEAM_AREA_OBJECT,
        WORKITEM_HISTORY_ROOT,
        CONTRIBUTOR_OBJECT
    }
}
