/*
 * Root descriptor that holds the target workspace handle. Every descriptor subclass in these
 * contracts serializes this member before its own.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceOperationDescriptor : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)]
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		
		public WorkspaceOperationDescriptor() { }
	}
}
