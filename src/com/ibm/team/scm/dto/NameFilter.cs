/*
 * Describes a name match as a pattern string plus two flags. Both flags default to false when not
 * set or absent from input, and the pattern defaults to null.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class NameFilter : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "matchPattern", Order = 1)]
		public string MatchPattern { get; set; }
		
		[DataMember(Name = "exact", Order = 2)]
		public bool Exact { get; set; }
		
		[DataMember(Name = "ignoreCase", Order = 3)]
		public bool IgnoreCase { get; set; }
		
		public NameFilter() { }
	}
}
