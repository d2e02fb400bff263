using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// A raw expression allows to add external JSON objects to the conditions of a query.
	/// </summary>
	public class RawExpression : Expression {
		private JSONObject conditions;

		/// <summary>
		/// Create a new raw expression with the specified conditions.
		/// </summary>
		/// <param name="conditions">a JSON object</param>
		/// <see cref="JSONObject"/>
		public RawExpression(JSONObject conditions) {
			this.conditions = conditions;
		}

		/// <summary>
		/// The get conditions method returns the provided raw JSON object.
		/// </summary>
		/// <returns>the raw conditions</returns>
		/// <see cref="JSONObject"/>
		public override JSONObject GetConditions() {
			return conditions;
		}
	}
}
