/*
 * Holds one key and value pair, sent as an array element inside CompatabilityDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.lifecycle.core
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.lifecycle.core")] 
	public class ServiceEntry : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "key", Order = 1)] 
		public string Key { get; set; }
		/// <summary>
		/// Nothing here keeps keys unique, so two entries in one array can share a key.
		/// </summary>
		[DataMember(Name = "value", Order = 2)] 
		public com.ibm.team.filesystem.rest.client.lifecycle.core.ServiceReport Value { get; set; }
		
		public ServiceEntry() {}
	}
}
