/*
 * Carries a conflict report as one data contract: an array of LogicalConflict, two arrays of
 * LogicalChange and one UpdateReport, each under a fixed wire name.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class LogicalConflictReport : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// Orders 1 to 4 make the serializer write conflicts, pendingChanges, deferredChanges and
		/// conflictReport in that sequence.
		/// </summary>
		[DataMember(Name = "conflicts", Order = 1)] 
		public com.ibm.team.filesystem.dto.LogicalConflict[] Conflicts { get; set; }
		[DataMember(Name = "pendingChanges", Order = 2)] 
		public com.ibm.team.filesystem.dto.LogicalChange[] PendingChanges { get; set; }
		[DataMember(Name = "deferredChanges", Order = 3)] 
		public com.ibm.team.filesystem.dto.LogicalChange[] DeferredChanges { get; set; }
		[DataMember(Name = "conflictReport", Order = 4)] 
		public com.ibm.team.scm.dto.UpdateReport ConflictReport { get; set; }
		
		public LogicalConflictReport() {}
	}
}
