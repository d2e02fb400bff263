namespace com.ibm.team.workitem.common.expression.variables
{
    /// <summary>
    /// The state group a StatusVariable stands for.
    /// </summary>
    public enum Group
    {
        OPEN
    }
}
