/*
 * Variable that keeps a parameter name, replacing the base class's ignored setter and
 * null-returning getter. GetParameterName stays null until SetParameterName is called.
 */
namespace com.ibm.team.workitem.common.expression.variables
{
	public class ParameterVariable : AttributeVariable {
		/// <summary>
		/// Variable ID =&gt; parameterVariable
		/// </summary>
		public const string VARIABLE_ID = "parameterVariable"; //$NON-NLS-1$
		private string parameterName;

		public override string GetId() {
			return VARIABLE_ID;
		}

		public override void SetParameterName(string name) {
			this.parameterName = name;
		}

		public override string GetParameterName() {
			return this.parameterName;
		}
	}
}
