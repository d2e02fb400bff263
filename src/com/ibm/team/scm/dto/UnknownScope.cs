/*
 * Declares no data members, so its serialized form carries only its contract type.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class UnknownScope : com.ibm.team.repository.dtos.Value {
		public UnknownScope() { }
	}
}
