using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Base definition of a expression. Expressions which are defined as JSON objects.
	/// The other classes and sub-classes, like statement, attribute, term expression and selection,
	/// which are based on Java Beans, which have to use get and set methods to work in different frameworks of Java.
	/// The get methods are used to generate the JSON objects and the set methods are used to get value of request parameters,
	/// e.g. in a JSP page.
	/// </summary>
	public abstract class Expression {
		/// <summary>
		/// JSON: query name.
		/// </summary>
		public const string QUERY_NAME_ATTRIBUTE = "name"; //$NON-NLS-1$
		/// <summary>
		/// JSON: query tags.
		/// </summary>
		public const string QUERY_TAGS_ATTRIBUTE = "tags"; //$NON-NLS-1$
		/// <summary>
		/// JSON: query description.
		/// </summary>
		public const string QUERY_DESCRIPTION_ATTRIBUTE = "description"; //$NON-NLS-1$
		/// <summary>
		/// JSON: query type.
		/// </summary>
		public const string QUERY_TYPE_ATTRIBUTE = "type"; //$NON-NLS-1$
		/// <summary>
		/// JSON: query id.
		/// </summary>
		public const string QUERY_ID_ATTRIBUTE = "id"; //$NON-NLS-1$
		/// <summary>
		/// JSON: query.
		/// </summary>
		public const string QUERY = "query"; //$NON-NLS-1$
		/// <summary>
		/// JSON: select.
		/// </summary>
		public const string SELECT = "select"; //$NON-NLS-1$
		/// <summary>
		/// JSON: where.
		/// </summary>
		public const string WHERE = "where"; //$NON-NLS-1$
		/// <summary>
		/// JSON: and.
		/// </summary>
		public const string AND_ELEMENT = "and"; //$NON-NLS-1$
		/// <summary>
		/// JSON: or
		/// </summary>
		public const string OR_ELEMENT = "or"; //$NON-NLS-1$
		/// <summary>
		/// JSON: internal.
		/// </summary>
		public const string INTERNAL = "internal"; //$NON-NLS-1$
		/// <summary>
		/// JSON: condition.
		/// </summary>
		public const string CONDITION = "condition"; //$NON-NLS-1$
		/// <summary>
		/// JSON: operator.
		/// </summary>
		public const string OPERATOR = "operator"; //$NON-NLS-1$
		/// <summary>
		/// JSON: attribute.
		/// </summary>
		public const string ATTRIBUTE = "attribute"; //$NON-NLS-1$
		/// <summary>
		/// JSON: value.
		/// </summary>
		public const string VALUE = "value"; //$NON-NLS-1$
		/// <summary>
		/// JSON: variable.
		/// </summary>
		public const string VARIABLE = "variable"; //$NON-NLS-1$
		/// <summary>
		/// JSON: similarContent.
		/// </summary>
		public const string SIMILAR_CONTENT = "similarContent"; //$NON-NLS-1$
		/// <summary>
		/// JSON: similarItem.
		/// </summary>
		public const string SIMILAR_ITEM = "similarItem"; //$NON-NLS-1$
		/// <summary>
		/// JSON: summary.
		/// </summary>
		public const string SUMMARY = "summary"; //$NON-NLS-1$
		/// <summary>
		/// JSON: description.
		/// </summary>
		public const string DESCRIPTION = "desc"; //$NON-NLS-1$
		/// <summary>
		/// JSON: itemId.
		/// </summary>
		public const string ITEM_ID = "itemId"; //$NON-NLS-1$
		/// <summary>
		/// JSON: construction.
		/// </summary>
		public const string CONSTRUCTION = "construction"; //$NON-NLS-1$
		/// <summary>
		/// JSON: orderBy
		/// </summary>
		public const string ORDER_BY = "orderBy"; //$NON-NLS-1$
		/// <summary>
		/// JSON: column.
		/// </summary>
		public const string COLUMN = "column"; //$NON-NLS-1$
		/// <summary>
		/// JSON: type.
		/// </summary>
		public const string TYPE = "type"; //$NON-NLS-1$
		/// <summary>
		/// JSON: name.
		/// </summary>
		public const string NAME = "name"; //$NON-NLS-1$
		/// <summary>
		/// JSON: isExtension.
		/// </summary>
		public const string IS_EXTENSION = "isExtension"; //$NON-NLS-1$
		/// <summary>
		/// JSON: uri.
		/// </summary>
		public const string URI = "uri"; //$NON-NLS-1$
		/// <summary>
		/// JSON: content.
		/// </summary>
		public const string CONTENT = "content"; //$NON-NLS-1$
		/// <summary>
		/// JSON: arguments.
		/// </summary>
		public const string ARGUMENTS = "arguments"; //$NON-NLS-1$
		/// <summary>
		/// JSON: ejbql.
		/// </summary>
		public const string EJBQL = "ejbql"; //$NON-NLS-1$
		/// <summary>
		/// JSON: statement.
		/// </summary>
		public const string STATEMENT = "statement"; //$NON-NLS-1$
		/// <summary>
		/// JSON: parameters.
		/// </summary>
		public const string PARAMETERS = "parameters"; //$NON-NLS-1$
		/// <summary>
		/// JSON: direction.
		/// </summary>
		public const string DIRECTION = "direction"; //$NON-NLS-1$
		/// <summary>
		/// JSON: TRUE_LITERAL = true
		/// </summary>
		public const string TRUE_LITERAL = "true"; //$NON-NLS-1$
		/// <summary>
		/// JSON: FALSE_LITERAL = false
		/// </summary>
		public const string FALSE_LITERAL = "false"; //$NON-NLS-1$
		/// <summary>
		/// JSON: ASCENDING_LITERAL = asc
		/// </summary>
		public const string ASCENDING_LITERAL = "asc"; //$NON-NLS-1$
		/// <summary>
		/// JSON: DESCENDING_LITERAL = desc
		/// </summary>
		public const string DESCENDING_LITERAL = "desc"; //$NON-NLS-1$


		/// <summary>
		/// Returns the conditions in form of a ready to use JSON object.
		/// </summary>
		/// <returns>the conditions</returns>
		public abstract JSONObject GetConditions();
	}
}
