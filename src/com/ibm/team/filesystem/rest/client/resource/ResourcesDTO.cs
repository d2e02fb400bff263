/*
 * Wraps an array of ResourcePropertiesDTO, one element per resource in the order the daemon lists
 * them; it is null when the member is missing.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcesDTO : Value
    {
        [DataMember(Name = "resourceProperties", Order = 1)]
        public ResourcePropertiesDTO[] ResourceProperties { get; set; }
    }
}
