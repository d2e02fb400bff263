/*
 * One ShareableDTO array under the JSON name paths; it is null, not empty, when the reply leaves
 * the member out.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class SandboxPathsResultDTO : Value
    {
        [DataMember(Name = "paths", Order = 1)]
        public ShareableDTO[] Paths { get; set; }
    }
}
