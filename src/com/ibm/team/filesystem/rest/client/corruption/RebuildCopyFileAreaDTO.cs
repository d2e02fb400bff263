/*
 * Carries a single flag from the daemon's reply. When the member is missing, IgnoredErrors stays
 * false, the same as an explicit false.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.corruption
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.corruption")]
    public class RebuildCopyFileAreaDTO : Value
    {
        [DataMember(Name = "ignoredErrors", Order = 1)]
        public bool IgnoredErrors { get; set; }
    }
}
