/*
 * Wraps a single SandboxUpdateDilemmaDTO. When the daemon sends no such member,
 * SandboxUpdateDilemma stays null, so readers test it before reaching its arrays.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class LoadResultDTO : Value
    {
        [DataMember(Name = "sandboxUpdateDilemma", Order = 1)]
        public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
    }
}
