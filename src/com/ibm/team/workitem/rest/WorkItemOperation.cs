namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The severities a work item operation's report (OperationReportDTO.Severity) carries.
    /// </summary>
    public static class WorkItemOperation
    {
        /// <summary>The operation succeeded.</summary>
        public const int OK = 0;
    }
}
