/*
 * Adds an array of items after the inherited refreshResult; WorkspaceDeliveryResult extends it
 * further.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceItemListResult : com.ibm.team.scm.dto.WorkspaceOperationResult {
		[DataMember(Name = "items", Order = 1)]
		public com.ibm.team.repository.Item[] Items { get; set; }
		
		public WorkspaceItemListResult() { }
	}
}
