/*
 * Adds an int flags member after the workspace, changeSets and components members it inherits
 * through SiloedWorkspaceOperationDescriptor.
 */
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ResumeOperationDescriptor : com.ibm.team.scm.dto.SiloedWorkspaceOperationDescriptor {
		[DataMember(Name = "flags", Order = 1)]
		public int Flags { get; set; }
		
		public ResumeOperationDescriptor() { }
	}
}
