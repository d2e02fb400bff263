using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.expression.variables
{
	/// <summary>
	/// Anyone variable.
	/// </summary>
	public class AnyoneVariable : AttributeVariable {
		/// <summary>
		/// Variable ID =&gt; anyone
		/// </summary>
		public const string VARIABLE_ID = "anyone"; //$NON-NLS-1$

		public override string GetId() {
			return VARIABLE_ID;
		}

		public override string GetDisplayName() {
			return WorkItemCommonResources.AnyoneVariable_ANYONE;
		}
	}
}
