/*
 * Wraps one auditable handle under the wire name processArea. The handle is null until it is set
 * or deserialized.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ProcessAreaScope : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "processArea", Order = 1)]
		public com.ibm.team.repository.IAuditableHandle ProcessArea { get; set; }
		
		public ProcessAreaScope() { }
	}
}
