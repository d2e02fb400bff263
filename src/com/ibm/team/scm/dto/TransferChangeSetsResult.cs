/*
 * Serializable value returned by a change-set transfer. Replicated change sets arrive as full
 * ChangeSet objects, cloned ones as ClonedChangeSet entries, and contributor refresh data sits
 * between them in DataMember order.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	/// <summary>
	/// Change sets that were replicated or cloned, with contributor refresh info.
	/// </summary>
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class TransferChangeSetsResult : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "replicatedChangeSets", Order = 1)]
		public com.ibm.team.scm.ChangeSet[] ReplicatedChangeSets { get; set; }
		
		[DataMember(Name = "contributorInfo", Order = 2)]
		public com.ibm.team.scm.dto.ContributorRefreshResult ContributorInfo { get; set; }
		
		[DataMember(Name = "clonedChangeSets", Order = 3)]
		public com.ibm.team.scm.dto.ClonedChangeSet[] ClonedChangeSets { get; set; }
		
		public TransferChangeSetsResult() { }
	}
}
