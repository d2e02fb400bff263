/*
 * Names a source by an id string and an int sourceType. The sourceType stays 0 when absent from
 * input.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ChangeSetSource : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "sourceId", Order = 1)]
		public string SourceId { get; set; }
		
		[DataMember(Name = "sourceType", Order = 2)]
		public int SourceType { get; set; }
		
		public ChangeSetSource() { }
	}
}
