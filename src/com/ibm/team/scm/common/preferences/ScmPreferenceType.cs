namespace com.ibm.team.scm.common.preferences
{
	/// <summary>
	/// Contains the Scm preference types.
	/// Each enum value is an absolute preference key.
	/// </summary>
	public enum ScmPreferenceType
	{
		DECORATE_BUILD_ERRORS_IN_PC,
		SHOW_PENDING_PATCHES_IN_PC,
		UNKNOWN,
		SYNC_EXTERNAL_CHANGES_AUTOMATICALLY,
		REFRESH_SANDBOX_AND_REMOTE_CHANGES_IN_PC,
		CHECK_IN_CHANGES_BEFORE_UPLOAD,
		SHOW_COMPONENT_CURRENT_BASELINE,
		MAX_CANGES_IN_CHANGESET,
		SHOW_COMPONENT_HIERARCHY,
		// Named so by the Pending Changes view, which rebuilds its tree when one of them changes.
		DisplayChangeSetsPerFlowTarget,
		FilterOutgoingEvents,
		FilterIncomingEvents
	}
}
