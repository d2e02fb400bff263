/*
 * Adds a changeSetId string on top of PortSource; the id is null when absent from input.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ChangeSetPortSource : com.ibm.team.scm.dto2.PortSource {
		[DataMember(Name = "changeSetId", Order = 1)]
		public string ChangeSetId { get; set; }
		
		public ChangeSetPortSource() { }
	}
}
