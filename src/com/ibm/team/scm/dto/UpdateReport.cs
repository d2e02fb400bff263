/*
 * Reports an update as before and after component state summaries and long states before and
 * after. It also lists what changed: conflicts, item and incidental updates, per-component deltas,
 * locks to release and remote repository info.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class UpdateReport : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "componentStateSummariesBefore", Order = 1)]
		public com.ibm.team.scm.dto.ComponentStateSummary[] ComponentStateSummariesBefore { get; set; }
		
		[DataMember(Name = "componentStateSummaries", Order = 2)]
		public com.ibm.team.scm.dto.ComponentStateSummary[] ComponentStateSummaries { get; set; }
		
		[DataMember(Name = "conflicts", Order = 3)]
		public com.ibm.team.scm.dto.ItemConflictReport[] Conflicts { get; set; }
		
		/// <summary>
		/// Both state values default to 0 when absent, so a report read without them shows equal
		/// before and after states.
		/// </summary>
		[DataMember(Name = "stateBefore", Order = 4)]
		public long StateBefore { get; set; }
		
		[DataMember(Name = "stateAfter", Order = 5)]
		public long StateAfter { get; set; }
		
		[DataMember(Name = "updates", Order = 6)]
		public com.ibm.team.scm.dto.ItemUpdateReport[] Updates { get; set; }
		
		[DataMember(Name = "incidentalUpdates", Order = 7)]
		public com.ibm.team.scm.dto.ItemUpdateReport[] IncidentalUpdates { get; set; }
		
		[DataMember(Name = "componentDeltas", Order = 8)]
		public com.ibm.team.scm.dto.ComponentUpdateReport[] ComponentDeltas { get; set; }
		
		/// <summary>
		/// This member is an array of WorkspaceLocks, whereas WorkspaceDeliveryResult holds a
		/// single one under the same wire name.
		/// </summary>
		[DataMember(Name = "locksToRelease", Order = 9)]
		public com.ibm.team.scm.dto.WorkspaceLocks[] LocksToRelease { get; set; }
		
		[DataMember(Name = "remoteRepositoryInfo", Order = 10)]
		public com.ibm.team.scm.dto.RepositoryInfo RemoteRepositoryInfo { get; set; }
		
		public UpdateReport() { }
	}
}
