using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
	/// <summary>
	/// Direction of a change as it is described to the user.
	/// </summary>
	public enum ArtifactStatus
	{
		Outgoing,
		Incoming,
		Suspended,
		// The Sandbox Explorer asks the changed children of an item by these two as well: all of
		// them (None) or the shared ones (SHARED).
		None,
		SHARED
	}
}
