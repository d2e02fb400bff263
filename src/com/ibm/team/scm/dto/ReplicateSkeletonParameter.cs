/*
 * Adds a ReplicationSkeleton to the rootId and version inherited from ReplicationParameter. The
 * skeleton is written after those two members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ReplicateSkeletonParameter : com.ibm.team.scm.dto.ReplicationParameter {
		[DataMember(Name = "skeleton", Order = 1)]
		public com.ibm.team.scm.dto.ReplicationSkeleton Skeleton { get; set; }
		
		public ReplicateSkeletonParameter() { }
	}
}
