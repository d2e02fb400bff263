/*
 * Pairs one versionable handle with an array of further versionable handles, serialized as element
 * and overlappedChildren.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class OverlapDescription : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "element", Order = 1)] 
		public com.ibm.team.scm.IVersionableHandle Element { get; set; }
		/// <summary>
		/// When never assigned, this array is null rather than empty.
		/// </summary>
		[DataMember(Name = "overlappedChildren", Order = 2)] 
		public com.ibm.team.scm.IVersionableHandle[] OverlappedChildren { get; set; }
		
		public OverlapDescription() {}
	}
}
