/*
 * Serializable value that returns one full versionable together with its external link entries. By
 * its Order value, the links array is written before the versionable.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	/// <summary>
	/// A versionable together with its external links.
	/// </summary>
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class VersionableWithExtraInfo : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "links", Order = 1)]
		public com.ibm.team.scm.dto.ExternalLinkEntry[] Links { get; set; }
		
		[DataMember(Name = "versionable", Order = 2)]
		public com.ibm.team.scm.Versionable Versionable { get; set; }
		
		public VersionableWithExtraInfo() { }
	}
}
