/*
 * Holds one auditable owner handle. It has the same member layout as PrivateScope but a different
 * contract name.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PublicScope : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "owner", Order = 1)]
		public com.ibm.team.repository.IAuditableHandle Owner { get; set; }
		
		public PublicScope() { }
	}
}
