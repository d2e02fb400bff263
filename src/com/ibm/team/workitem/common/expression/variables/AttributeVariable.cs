using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression.variables {
	/// <summary>
	/// Base attribute variable implementation.
	/// </summary>
	public abstract class AttributeVariable {

		/// <summary>
		/// Arguments start empty, so the default display name is the empty string until set.
		/// </summary>
		private string argument = string.Empty;

		public abstract string GetId();
		
		public virtual string GetArguments() {
			return argument;
		}

		public virtual void SetArguments(string arg) {
			argument = arg;
		}

		public virtual string GetDisplayName() {
			return GetArguments();
		}

		public virtual void SetParameterName(string name) { }

		// Return must be null by default because the test method is not equals(null) but equals("")
		public virtual string GetParameterName() {
			return null;
		}

		/// <summary>
		/// A fresh object is built on each read, carrying the id and the current arguments.
		/// </summary>
		public JSONObject AttributeVariableJSONObject {
			get {
				JSONObject jsonObj = new JSONObject();
				jsonObj.Put("id", GetId());
				jsonObj.Put("arguments", GetArguments());
				return jsonObj;
			}
		}
	}
}
