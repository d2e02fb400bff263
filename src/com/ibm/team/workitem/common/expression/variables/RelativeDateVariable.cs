namespace com.ibm.team.workitem.common.expression.variables
{
    /// <summary>
    /// Date relative to now; the offset is carried in its arguments.
    /// </summary>
    public class RelativeDateVariable : AttributeVariable
    {
        /// <summary>
        /// Variable ID =&gt; now
        /// </summary>
        public const string VARIABLE_ID = "now"; //$NON-NLS-1$

        public override string GetId()
        {
            return VARIABLE_ID;
        }
    }
}
