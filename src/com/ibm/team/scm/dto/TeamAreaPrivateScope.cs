/*
 * Holds one auditable handle under the wire name teamArea. It has the same shape as
 * ProcessAreaScope but is a distinct contract type.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class TeamAreaPrivateScope : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "teamArea", Order = 1)]
		public com.ibm.team.repository.IAuditableHandle TeamArea { get; set; }
		
		public TeamAreaPrivateScope() { }
	}
}
