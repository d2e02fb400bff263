/*
 * Carries a root id and a version, both strings, and serves as the base of
 * ReplicateSkeletonParameter, which adds a skeleton.
 */
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ReplicationParameter : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "rootId", Order = 1)]
		public string RootId { get; set; }
		
		[DataMember(Name = "version", Order = 2)]
		public string Version { get; set; }
		
		public ReplicationParameter() { }
	}
}
