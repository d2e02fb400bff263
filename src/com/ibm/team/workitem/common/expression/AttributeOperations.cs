namespace com.ibm.team.workitem.common.expression {
	/// <summary>
	/// Comparibility operations which can be used in Query expressions.
	/// </summary>
	public class AttributeOperations {
		/// <summary>
		/// &quot;Rejected by&quot; operator, has ...
		/// </summary>
		public const string OPERATOR_APP_REJECTED = "rejected by";
		/// <summary>
		/// &quot;Approved by&quot; operator, has ...
		/// </summary>
		public const string OPERATOR_APP_APPROVED = "approved by"; //$NON-NLS-1$
		/// <summary>
		/// &quot;Pending by&quot; operator, has ...
		/// </summary>
		public const string OPERATOR_APP_PENDING = "pending by"; //$NON-NLS-1$
		/// <summary>
		/// &quot;Involve&quot; operator, has someone involved.
		/// </summary>
		public const string OPERATOR_APP_INVOLVE = "involve"; //$NON-NLS-1$
		/// <summary>
		/// Exists operator, is not empty.
		/// </summary>
		public const string OPERATOR_EXISTS = "exists"; //$NON-NLS-1$
		/// <summary>
		/// Not Exists operator, is empty.
		/// </summary>
		public const string OPERATOR_NOT_EXISTS = "not exists"; //$NON-NLS-1$
		/// <summary>
		/// Containing operator.
		/// </summary>
		public const string OPERATOR_CONTAINING = "containing"; //$NON-NLS-1$
		/// <summary>
		/// Not Containing operator.
		/// </summary>
		public const string OPERATOR_NOT_CONTAINING = "not containing"; //$NON-NLS-1$
		/// <summary>
		/// Authored by operator.
		/// </summary>
		public const string OPERATOR_AUTHORED_BY = "authored by"; //$NON-NLS-1$
		/// <summary>
		/// Part of operator, is part of a list of values.
		/// </summary>
		public const string OPERATOR_PART_OF = "is part of"; //$NON-NLS-1$
		/// <summary>
		/// Not Part of operator, is not part of a list of values.
		/// </summary>
		public const string OPERATOR_NOT_PART_OF = "is not part of"; //$NON-NLS-1$
		/// <summary>
		/// In subtree operator, is part of a category and its subcategories.
		/// </summary>
		public const string OPERATOR_IN_SUBTREE = "in subtree"; //$NON-NLS-1$
		/// <summary>
		/// Not in subtree operator.
		/// </summary>
		public const string OPERATOR_NOT_IN_SUBTREE = "not in subtree"; //$NON-NLS-1$
		/// <summary>
		/// Smaller or equals operator.
		/// </summary>
		public const string OPERATOR_SM_OR_EQ = "smaller or equals"; //$NON-NLS-1$
		/// <summary>
		/// Greater or equals operator.
		/// </summary>
		public const string OPERATOR_GT_OR_EQ = "greater or equals"; //$NON-NLS-1$
		/// <summary>
		/// Before operator.
		/// </summary>
		public const string OPERATOR_BEFORE = "before"; //$NON-NLS-1$
		/// <summary>
		/// After operator.
		/// </summary>
		public const string OPERATOR_AFTER = "after"; //$NON-NLS-1$
		/// <summary>
		/// Equals operator, is literally the same.
		/// </summary>
		public const string OPERATOR_EQUALS = "is"; //$NON-NLS-1$
		/// <summary>
		/// Not Equals operator.
		/// </summary>
		public const string OPERATOR_NOT_EQUALS = "is not"; //$NON-NLS-1$
		/// <summary>
		/// Matches operator, equals the same as is but is case and format insensitive, e.g. Example is treated the same way than example.
		/// </summary>
		public const string OPERATOR_MATCHES = "matches"; //$NON-NLS-1$
		/// <summary>
		/// Not Matches operator.
		/// </summary>
		public const string OPERATOR_NOT_MATCHES = "does not match"; //$NON-NLS-1$
		/// <summary>
		/// Starts with operator.
		/// </summary>
		public const string OPERATOR_STARTS_WITH = "starts with"; //$NON-NLS-1$
		/// <summary>
		/// Ends with operator.
		/// </summary>
		public const string OPERATOR_ENDS_WITH = "ends with"; //$NON-NLS-1$
		/// <summary>
		/// Contains operator.
		/// </summary>
		public const string OPERATOR_CONTAINS = "contains"; //$NON-NLS-1$
		/// <summary>
		/// Does not contain operator.
		/// </summary>
		public const string OPERATOR_NOT_CONTAINS = "does not contain"; //$NON-NLS-1$
		/// <summary>
		/// Team area is operator.
		/// </summary>
		public const string OPERATOR_TA_EQUALS = "teamarea.equals"; //$NON-NLS-1$
		/// <summary>
		/// Team area is not operator.
		/// </summary>
		public const string OPERATOR_TA_NOT_EQUALS = "teamarea.not.equals"; //$NON-NLS-1$
		/// <summary>
		/// Link exists operator.
		/// </summary>
		public const string OPERATOR_LINK_EXISTS = "link.exists"; //$NON-NLS-1$
		/// <summary>
		/// Link not exists operator.
		/// </summary>
		public const string OPERATOR_LINK_NOT_EXISTS = "link.not.exists"; //$NON-NLS-1$
	}
}
