/*
 * Extends WorkspaceOperationDescriptor with an array of change set handles and one component
 * handle, both written after the inherited workspace. ResumeOperationDescriptor builds on it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class SiloedWorkspaceOperationDescriptor : com.ibm.team.scm.dto.WorkspaceOperationDescriptor {
		[DataMember(Name = "changeSets", Order = 1)]
		public com.ibm.team.scm.IChangeSetHandle[] ChangeSets { get; set; }
		
		[DataMember(Name = "components", Order = 2)]
		public com.ibm.team.scm.IComponentHandle Components { get; set; }
		
		public SiloedWorkspaceOperationDescriptor() { }
	}
}
