/*
 * Adds an UpdateReport after the inherited refreshResult; WorkspaceImportResult extends it with an
 * item.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceUpdateReportResult : com.ibm.team.scm.dto.WorkspaceOperationResult {
		[DataMember(Name = "report", Order = 1)]
		public com.ibm.team.scm.dto.UpdateReport Report { get; set; }
		
		public WorkspaceUpdateReportResult() { }
	}
}
