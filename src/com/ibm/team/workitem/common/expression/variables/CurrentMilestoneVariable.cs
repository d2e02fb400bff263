using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.expression.variables
{
	/// <summary>
	/// Current milestone variable.
	/// </summary>
	/// <see cref="AttributeVariable"/>
	public class CurrentMilestoneVariable : AttributeVariable
	{
		/// <summary>
		/// Variable ID =&gt; current milestone
		/// </summary>
		public const string VARIABLE_ID = "current milestone"; //$NON-NLS-1$
		
		public override string GetId() {
			return VARIABLE_ID;
		}

		public override string GetDisplayName() {
			return WorkItemCommonResources.CurrentMilestoneVariable_CURRENT_ITERATION;
		}
	}
}
