/*
 * Describes one change by id and parent id strings, a resolved flag and an int of flags. Its
 * contract sits in the com.ibm.team.scm.dto2 namespace.
 */
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ChangeDetail : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "parentId", Order = 1)]
		public string ParentId { get; set; }
		
		[DataMember(Name = "id", Order = 2)]
		public string Id { get; set; }
		
		[DataMember(Name = "resolved", Order = 3)]
		public bool Resolved { get; set; }
		
		[DataMember(Name = "flags", Order = 4)]
		public int Flags { get; set; }
		
		public ChangeDetail() { }
	}
}
