using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.expression.variables
{
	/// <summary>
	/// My categories variable.
	/// </summary>
	internal class MyCategoriesVariable : AttributeVariable {
		/// <summary>
		/// Variable ID =&gt; my categories
		/// </summary>
		public const string VARIABLE_ID = "my categories"; //$NON-NLS-1$

		public override string GetId() {
			return VARIABLE_ID;
		}

		public override string GetDisplayName() {
			return WorkItemCommonResources.MyCategoriesVariable_MY_CATEGORIES;
		}
	}
}
