/*
 * Adds no members, so it serializes only the workspace handle it inherits from
 * WorkspaceOperationDescriptor.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class NewWorkspaceOperationDescriptor : com.ibm.team.scm.dto.WorkspaceOperationDescriptor {
		public NewWorkspaceOperationDescriptor() { }
	}
}
