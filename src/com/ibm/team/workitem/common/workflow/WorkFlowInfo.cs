namespace com.ibm.team.workitem.common.workflow
{
    /// <summary>
    /// Workflow facts the client tests against: the id of the state group of closed states, as a
    /// work item's "stateGroup" attribute names it.
    /// </summary>
    public static class WorkFlowInfo
    {
        public const string CLOSED_STATES = "closed";
    }
}
