/*
 * Wraps the FindShareableDTO results in the daemon's order. Results is null rather than empty when
 * the reply leaves the member out.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class FindShareablesDTO : Value
    {
        [DataMember(Name = "results", Order = 1)]
        public FindShareableDTO[] Results { get; set; }
    }
}
