using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.expression.variables
{
	/// <summary>
	/// Current user variable.
	/// </summary>
	public class CurrentUserVariable : AttributeVariable {
		/// <summary>
		/// Variable ID =&gt; currentUser
		/// </summary>
		public const string VARIABLE_ID = "currentUser"; //$NON-NLS-1$

		public override string GetId() {
			return VARIABLE_ID;
		}

		public override string GetDisplayName() {
			return WorkItemCommonResources.CurrentUserVariable_CURRENT_USER;
		}
	}
}
