/*
 * Holds two ChangeSetSource values, source and originalSource, plus an originalSourceId string.
 * The id is written first, and nothing in this class ties it to originalSource.SourceId.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ChangeSetCopyData : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "originalSourceId", Order = 1)]
		public string OriginalSourceId { get; set; }
		
		[DataMember(Name = "source", Order = 2)]
		public com.ibm.team.scm.dto2.ChangeSetSource Source { get; set; }
		
		[DataMember(Name = "originalSource", Order = 3)]
		public com.ibm.team.scm.dto2.ChangeSetSource OriginalSource { get; set; }
		
		public ChangeSetCopyData() { }
	}
}
