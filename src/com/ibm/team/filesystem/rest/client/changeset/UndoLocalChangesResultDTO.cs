/*
 * Reports whether undoing local changes was cancelled, which shares were out of sync, and stream
 * lock reports for locks to release.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class UndoLocalChangesResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "outOfSyncShares", Order = 2)]
        public ShareDTO[] OutOfSyncShares { get; set; }
        /// <summary>
        /// Order 3 places this member after outOfSyncShares when serialized. If the reply lacks it,
        /// it stays null.
        /// </summary>
        [DataMember(Name = "locksToRelease", Order = 3)]
        public com.ibm.team.filesystem.rest.client.locks.StreamLockReportDTO[] LocksToRelease { get; set; }
    }
}
