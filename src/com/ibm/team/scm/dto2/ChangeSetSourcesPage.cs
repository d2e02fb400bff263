/*
 * Pairs a PageDescriptor with an array of ChangeSetSource values, and the descriptor is written
 * first. A null array and an empty one serialize differently.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ChangeSetSourcesPage : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "pageDescriptor", Order = 1)]
		public com.ibm.team.scm.dto2.PageDescriptor PageDescriptor { get; set; }
		
		[DataMember(Name = "sources", Order = 2)]
		public com.ibm.team.scm.dto2.ChangeSetSource[] Sources { get; set; }
		
		public ChangeSetSourcesPage() { }
	}
}
