/*
 * Reports only whether automatic resolution of local conflicts was cancelled. The flag reads as
 * false when the reply omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.conflict
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.conflict")]
    public class AutoResolveLocalConflictsResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }
    }
}
