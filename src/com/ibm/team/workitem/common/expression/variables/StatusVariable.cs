namespace com.ibm.team.workitem.common.expression.variables
{
    /// <summary>
    /// State variable: matches the states of a state group; the group is sent as its arguments.
    /// </summary>
    public class StatusVariable : AttributeVariable
    {
        /// <summary>
        /// Variable ID =&gt; state
        /// </summary>
        public const string VARIABLE_ID = "state"; //$NON-NLS-1$

        public StatusVariable() { }

        public StatusVariable(Group group)
        {
            SetArguments(group.ToString().ToLowerInvariant());
        }

        public override string GetId()
        {
            return VARIABLE_ID;
        }
    }
}
