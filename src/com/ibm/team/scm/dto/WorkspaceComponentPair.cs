/*
 * Serializable value that names one component inside one workspace. It holds only the two handles,
 * not full workspace or component objects.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	/// <summary>
	/// Identifies one component within one workspace.
	/// </summary>
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceComponentPair : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)]
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		
		[DataMember(Name = "component", Order = 2)]
		public com.ibm.team.scm.IComponentHandle Component { get; set; }
		
		public WorkspaceComponentPair() { }
	}
}
