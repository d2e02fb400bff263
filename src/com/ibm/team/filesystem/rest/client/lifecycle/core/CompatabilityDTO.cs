/*
 * Wraps an array of ServiceEntry values, each pairing a string key with a ServiceReport, under the
 * wire name services.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.lifecycle.core
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.lifecycle.core")] 
	public class CompatabilityDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "services", Order = 1)] 
		public com.ibm.team.filesystem.rest.client.lifecycle.core.ServiceEntry[] Services { get; set; }
		
		public CompatabilityDTO() {}
	}
}
