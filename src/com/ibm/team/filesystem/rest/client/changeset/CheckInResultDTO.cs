/*
 * Reports the outcome of a check-in: whether it was cancelled, the ids of committed change sets,
 * shares found out of sync, and lock entries the current user does not own.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class CheckInResultDTO : Value
    {
        /// <summary>
        /// If the reply omits this member it deserializes as false.
        /// </summary>
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        /// <summary>
        /// These are plain id strings, not DTOs. An array member missing from the reply stays null
        /// rather than empty, so check it before iterating.
        /// </summary>
        [DataMember(Name = "changeSetsCommitted", Order = 2)]
        public string[] ChangeSetsCommitted { get; set; }

        [DataMember(Name = "outOfSyncShares", Order = 3)]
        public ShareDTO[] OutOfSyncShares { get; set; }

        [DataMember(Name = "currentUserDoesntOwnLocks", Order = 4)]
        public LockEntryDTO[] CurrentUserDoesntOwnLocks { get; set; }
    }
}
