/*
 * Holds a single long time value, which stays 0 when absent from input.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class SynchronizationTime : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "time", Order = 1)]
		public long Time { get; set; }
		
		public SynchronizationTime() { }
	}
}
