/*
 * Single-item counterpart of WorkspaceItemListResult: it holds one Item after the inherited
 * refreshResult, and that Item is null when not set.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceItemResult : com.ibm.team.scm.dto.WorkspaceOperationResult {
		[DataMember(Name = "item", Order = 1)]
		public com.ibm.team.repository.Item Item { get; set; }
		
		public WorkspaceItemResult() { }
	}
}
