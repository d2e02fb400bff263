/*
 * Joins a versionable path string with a Versionable item and a Component. Unlike most members in
 * these contracts, the last two are concrete objects, not handle interfaces.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class SiloedVersionablePath : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "versionablePath", Order = 1)]
		public string VersionablePath { get; set; }
		
		[DataMember(Name = "item", Order = 2)]
		public com.ibm.team.scm.Versionable Item { get; set; }
		
		[DataMember(Name = "component", Order = 3)]
		public com.ibm.team.scm.Component Component { get; set; }
		
		public SiloedVersionablePath() { }
	}
}
