namespace com.ibm.team.workitem.common.query {
	/// <summary>
	/// Synthetic attribute identifiers. A synthetic attribute is a attribute not stored in the database
	/// but used in different places.
	/// </summary>
	public class SyntheticAttributeIdentifiers {
		/// <summary>
		/// All id.
		/// </summary>
		public const string ALL = "all"; //$NON-NLS-1$
		/// <summary>
		/// Score property.
		/// </summary>
		public const string SCORE_PROPERTY = "score"; //$NON-NLS-1$
		/// <summary>
		/// Team Area property.
		/// </summary>
		public const string TEAM_AREA_PROPERTY = "teamArea"; //$NON-NLS-1$
		/// <summary>
		/// State group.
		/// </summary>
		public const string STATE_GROUP_PROPERTY = "stateGroup"; //$NON-NLS-1$
		/// <summary>
		/// Id.
		/// </summary>
		public const string ID = "id"; //$NON-NLS-1$
	}
}
