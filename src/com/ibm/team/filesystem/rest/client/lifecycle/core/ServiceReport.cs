/*
 * Reports a compatibility flag and an installed version string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.lifecycle.core
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.lifecycle.core")] 
	public class ServiceReport : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// Compatible defaults to false, so a report that is never filled in reads as incompatible.
		/// </summary>
		[DataMember(Name = "compatible", Order = 1)] 
		public bool Compatible { get; set; }
		[DataMember(Name = "installedVersion", Order = 2)] 
		public string InstalledVersion { get; set; }
		
		public ServiceReport() {}
	}
}
