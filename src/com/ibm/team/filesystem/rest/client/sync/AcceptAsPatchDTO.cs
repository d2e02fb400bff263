/*
 * Carries only an array of pending patch id strings, written as pendingPatchIds, and it stays null
 * when unset.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")] 
	public class AcceptAsPatchDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "pendingPatchIds", Order = 1)] 
		public string[] PendingPatchIds { get; set; }
		
		public AcceptAsPatchDTO() {}
	}
}
