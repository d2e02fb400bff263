/*
 * Associates a string name with one versionable handle. Both members are references and stay null
 * unless set or deserialized.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class NameItemPair : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "name", Order = 1)]
		public string Name { get; set; }
		
		[DataMember(Name = "item", Order = 2)]
		public com.ibm.team.scm.IVersionableHandle Item { get; set; }
		
		public NameItemPair() { }
	}
}
