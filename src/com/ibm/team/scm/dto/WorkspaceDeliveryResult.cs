/*
 * Sits third in the result chain. On the wire it writes refreshResult, then items, then
 * targetRefreshResult and locksToRelease, because base members come before derived ones.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceDeliveryResult : com.ibm.team.scm.dto.WorkspaceItemListResult {
		[DataMember(Name = "targetRefreshResult", Order = 1)]
		public com.ibm.team.scm.dto.WorkspaceRefreshResult TargetRefreshResult { get; set; }
		
		[DataMember(Name = "locksToRelease", Order = 2)]
		public com.ibm.team.scm.dto.WorkspaceLocks LocksToRelease { get; set; }
		
		public WorkspaceDeliveryResult() { }
	}
}
