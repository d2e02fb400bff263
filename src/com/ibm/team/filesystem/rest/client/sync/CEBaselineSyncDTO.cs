/*
 * Holds just an array of change set strings as changeSets, and String here is the same type as
 * string.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")] 
	public class CEBaselineSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "changeSets", Order = 1)] 
		public String[] ChangeSets { get; set; }
		
		public CEBaselineSyncDTO() {}
	}
}
