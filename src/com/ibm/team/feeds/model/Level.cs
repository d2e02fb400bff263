namespace com.ibm.team.feeds.model
{
    /// <summary>The scope a channel was created at (stored by name in feeds.prefs).</summary>
    public enum Level
    {
        DEFAULT,
        LOGIN,
        REPOSITORY,
        PROJECT_AREA,
        TEAM_AREA,
        CUSTOMIZED
    }
}
