/*
 * Holds a position marker as three data members, written in this order: a baseline handle, a long
 * index and a finishedHistory flag. The index stays 0 and the flag false when either is absent
 * from input.
 */
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class MergedBaselinePositionMarker : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "baseline", Order = 1)]
		public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
		
		[DataMember(Name = "index", Order = 2)]
		public long Index { get; set; }
		
		[DataMember(Name = "finishedHistory", Order = 3)]
		public bool FinishedHistory { get; set; }
		
		public MergedBaselinePositionMarker() { }
	}
}
