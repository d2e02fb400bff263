namespace com.ibm.team.workitem.common.expression.variables
{
    /// <summary>
    /// Work item types of a type category; the category is carried in its arguments.
    /// </summary>
    public class WorkItemTypeVariable : AttributeVariable
    {
        /// <summary>
        /// Variable ID =&gt; typeCategory
        /// </summary>
        public const string VARIABLE_ID = "typeCategory"; //$NON-NLS-1$

        public override string GetId()
        {
            return VARIABLE_ID;
        }
    }
}
