/*
 * Couples a component handle with the long NumBasesInHistory. The count is written first and stays
 * 0 when absent from input.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PastComponent : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "numBasesInHistory", Order = 1)]
		public long NumBasesInHistory { get; set; }
		
		[DataMember(Name = "component", Order = 2)]
		public com.ibm.team.scm.IComponentHandle Component { get; set; }
		
		public PastComponent() { }
	}
}
