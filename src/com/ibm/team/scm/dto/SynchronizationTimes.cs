/*
 * Groups a long workspaceTime and a workspace handle with an array of ComponentStateSummary
 * values. On the wire, workspaceTime comes first, then workspace, then componentTimes.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class SynchronizationTimes : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspaceTime", Order = 1)]
		public long WorkspaceTime { get; set; }
		
		[DataMember(Name = "workspace", Order = 2)]
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		
		[DataMember(Name = "componentTimes", Order = 3)]
		public com.ibm.team.scm.dto.ComponentStateSummary[] ComponentTimes { get; set; }
		
		public SynchronizationTimes() { }
	}
}
