/*
 * Pairs a MergedBaselinePositionMarker with an array of baseline handles; nextPosition is written
 * before baselines.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class MergedBaselineResult : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "nextPosition", Order = 1)]
		public com.ibm.team.scm.dto.MergedBaselinePositionMarker NextPosition { get; set; }
		
		/// <summary>
		/// Stays null unless set or read from input, because the empty constructor initializes
		/// nothing.
		/// </summary>
		[DataMember(Name = "baselines", Order = 2)]
		public com.ibm.team.scm.IBaselineHandle[] Baselines { get; set; }
		
		public MergedBaselineResult() { }
	}
}
