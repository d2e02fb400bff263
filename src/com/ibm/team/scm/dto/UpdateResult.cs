/*
 * Combines an UpdateReport with a WorkspaceRefreshResult. It declares its own refreshResult member
 * of the same type that WorkspaceOperationResult holds, rather than inheriting it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class UpdateResult : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "updateReport", Order = 1)]
		public com.ibm.team.scm.dto.UpdateReport UpdateReport { get; set; }
		
		[DataMember(Name = "refreshResult", Order = 2)]
		public com.ibm.team.scm.dto.WorkspaceRefreshResult RefreshResult { get; set; }
		
		public UpdateResult() { }
	}
}
