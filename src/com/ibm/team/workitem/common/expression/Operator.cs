namespace com.ibm.team.workitem.common.expression
{
    /// <summary>
    /// How the expressions of a Term are combined.
    /// </summary>
    public enum Operator
    {
        AND,
        OR
    }
}
