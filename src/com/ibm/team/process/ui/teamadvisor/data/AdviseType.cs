namespace com.ibm.team.process.ui.teamadvisor.data
{
    /// <summary>
    /// Kind of an advice, read from the problem id of the server's advice XML (ServerAdviseTypes);
    /// it decides the icon and which contributed actions are offered.
    /// </summary>
    public enum AdviseType
    {
        UNKNOWN,
        WORKITEM,
        COMMENT,
        WORKITEM_AND_COMMENT,
        WORKITEM_OR_COMMENT,
        SAVE,
        CREATE,
        COMPARE,
        DeliverPreCheckin,
        DeliverPreDeliver,
        CheckInOperation
    }
}
