/*
 * Adds an array of ComponentOperationDescriptor values after the workspace inherited from
 * WorkspaceOperationDescriptor. A null array and an empty one serialize differently.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class UpdateComponentsOperationDescriptor : com.ibm.team.scm.dto.WorkspaceOperationDescriptor {
		[DataMember(Name = "componentOperations", Order = 1)]
		public com.ibm.team.scm.dto.ComponentOperationDescriptor[] ComponentOperations { get; set; }
		
		public UpdateComponentsOperationDescriptor() { }
	}
}
