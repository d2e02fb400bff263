/*
 * Maps a variable id to a new AttributeVariable instance through one shared factory reached via
 * DefaultInstance. Callers pass the id read from a condition and get back a fresh object or null.
 */
namespace com.ibm.team.workitem.common.expression.variables
{
	/// <summary>
	/// Factory to handle the variables.
	/// </summary>
	public class AttributeVariableFactory
	{
        
		static AttributeVariableFactory()
		{
			instance = new AttributeVariableFactory();
		}

		private AttributeVariableFactory() { }

		private static readonly AttributeVariableFactory instance;

		public static AttributeVariableFactory DefaultInstance
		{
			get { return instance; }
		}

		/// <summary>
		/// Each call builds a new instance, so arguments set on one returned variable never reach
		/// another. A null or unrecognised id falls to the default branch and returns null, so
		/// callers must check the result.
		/// </summary>
		public AttributeVariable GetVariable(string id)
		{
			switch (id) {
			    case CurrentUserVariable.VARIABLE_ID: {
			    	AttributeVariable var = new CurrentUserVariable();
			    	return var;
			    }
			    case "now": {
			    	AttributeVariable var = new RelativeDateVariable();
			    	return var;
			    }
			    case "state": {
			    	AttributeVariable var = new StatusVariable();
			    	return var;
			    }
				case MyCategoriesVariable.VARIABLE_ID: {
			    	AttributeVariable var = new MyCategoriesVariable();
			    	return var;
			    }
				case CurrentMilestoneVariable.VARIABLE_ID: {
        			return new CurrentMilestoneVariable();
	        	}
	        	case "typeCategory": {
        			return new WorkItemTypeVariable();
	        	}
	        	case AnyoneVariable.VARIABLE_ID: {
	        		return new AnyoneVariable();
	        	}
	        	case ParameterVariable.VARIABLE_ID: {
	        		return new ParameterVariable();
	        	}
	        	default: return null;
			}
		}
	}
}
