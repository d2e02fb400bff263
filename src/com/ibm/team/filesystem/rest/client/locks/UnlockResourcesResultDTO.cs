/*
 * Result of an unlock request, with the same first two members as LockResourcesResultDTO.
 * Cancelled stays false when the reply omits it, and the LockEntryDTO array stays null.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class UnlockResourcesResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "currentUserDoesntOwnLocks", Order = 2)]
        public LockEntryDTO[] CurrentUserDoesntOwnLocks { get; set; }
    }
}
