/*
 * Root of the workspace result types in these contracts. It gives each of them a refreshResult
 * member that is written before any subclass members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceOperationResult : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "refreshResult", Order = 1)]
		public com.ibm.team.scm.dto.WorkspaceRefreshResult RefreshResult { get; set; }
		
		public WorkspaceOperationResult() { }
	}
}
