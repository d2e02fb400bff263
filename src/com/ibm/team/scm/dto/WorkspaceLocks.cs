/*
 * Serializable value that groups the component lock entries of a single workspace under that
 * workspace's handle. The array is a reference type, so it can also arrive unset.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	/// <summary>
	/// Component locks held within one workspace.
	/// </summary>
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceLocks : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)]
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		
		[DataMember(Name = "componentLocks", Order = 2)]
		public com.ibm.team.scm.dto.ComponentLocks[] ComponentLocks { get; set; }
		
		public WorkspaceLocks() { }
	}
}
