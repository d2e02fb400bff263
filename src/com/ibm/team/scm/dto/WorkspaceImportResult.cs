/*
 * Writes refreshResult, then report, then its own item, because inherited members are written
 * before derived ones.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceImportResult : com.ibm.team.scm.dto.WorkspaceUpdateReportResult {
		[DataMember(Name = "item", Order = 1)]
		public com.ibm.team.repository.Item Item { get; set; }
		
		public WorkspaceImportResult() { }
	}
}
