/*
 * Extends ChangeDetail with before and after values for a link target string and a directory flag.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class SymbolicLinkChangeDetail : com.ibm.team.scm.dto2.ChangeDetail {
		[DataMember(Name = "beforeTarget", Order = 1)] 
		public string BeforeTarget { get; set; }
		[DataMember(Name = "afterTarget", Order = 2)] 
		public string AfterTarget { get; set; }
		/// <summary>
		/// As bools these default to false, so a flag that is never assigned is sent as false.
		/// </summary>
		[DataMember(Name = "beforeDirectory", Order = 3)] 
		public bool BeforeDirectory { get; set; }
		[DataMember(Name = "afterDirectory", Order = 4)] 
		public bool AfterDirectory { get; set; }
		
		public SymbolicLinkChangeDetail() {}
	}
}
