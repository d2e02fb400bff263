namespace com.ibm.team.build.data
{
    /// <summary>
    /// How a contribution row of the build result overview is marked: not at all (the tabs'
    /// own rows), as a plain contributed row (rows other parts add), or as failed.
    /// </summary>
    public enum BuildContributionViewObjectStatus
    {
        None,
        NORMAL,
        FAILED
    }
}
