namespace com.ibm.team.reports.data
{
    /// <summary>The kind of a node under the Reports node of the Team Artifacts tree.</summary>
    public enum ReportsTreeItemType
    {
        REPORTS_DOMAIN,
        REPORTS_FOLDER,
        REPORT
    }
}
