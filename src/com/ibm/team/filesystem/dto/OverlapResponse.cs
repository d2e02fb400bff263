/*
 * Returns the same three handles as OverlapRequest, written in a different order, plus arrays of
 * OverlapDescription and AncestorReport values.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class OverlapResponse : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "workspace", Order = 1)] 
		public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
		/// <summary>
		/// Component is Order 2 and baseline Order 3 here, the reverse of OverlapRequest, so the
		/// two contracts do not share an element sequence.
		/// </summary>
		[DataMember(Name = "component", Order = 2)] 
		public com.ibm.team.scm.IComponentHandle Component { get; set; }
		[DataMember(Name = "baseline", Order = 3)] 
		public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
		[DataMember(Name = "overlapDescriptions", Order = 4)] 
		public com.ibm.team.filesystem.dto.OverlapDescription[] OverlapDescriptions { get; set; }
		[DataMember(Name = "ancestorReports", Order = 5)] 
		public com.ibm.team.scm.dto.AncestorReport[] AncestorReports { get; set; }
		
		public OverlapResponse() {}
	}
}
