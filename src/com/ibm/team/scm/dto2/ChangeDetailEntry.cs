/*
 * Pairs a key string with a ChangeDetail value, in the shape of a single map entry.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ChangeDetailEntry : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "key", Order = 1)]
		public string Key { get; set; }
		
		[DataMember(Name = "value", Order = 2)]
		public com.ibm.team.scm.dto2.ChangeDetail Value { get; set; }
		
		public ChangeDetailEntry() { }
	}
}
