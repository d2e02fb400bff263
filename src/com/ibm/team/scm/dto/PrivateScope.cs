/*
 * Wraps a single auditable handle named owner. It has the same member layout as PublicScope and
 * differs only in its contract type.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PrivateScope : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "owner", Order = 1)]
		public com.ibm.team.repository.IAuditableHandle Owner { get; set; }
		
		public PrivateScope() { }
	}
}
