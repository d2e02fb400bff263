/*
 * Eight counts the daemon sends for sync status, each an int. A count missing from the reply reads
 * 0, the same as a real zero, so callers cannot tell the two apart.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncStatusDTO : Value
    {
        /// <summary>
        /// Each count is an int, so a JSON number outside the Int32 range makes the read fail
        /// instead of wrapping around.
        /// </summary>
        [DataMember(Name = "nIncoming", Order = 1)]
        public int NIncoming { get; set; }

        [DataMember(Name = "nOutgoing", Order = 2)]
        public int NOutgoing { get; set; }

        [DataMember(Name = "nLocal", Order = 3)]
        public int NLocal { get; set; }

        [DataMember(Name = "nConflict", Order = 4)]
        public int NConflict { get; set; }

        [DataMember(Name = "nCollision", Order = 5)]
        public int NCollision { get; set; }

        [DataMember(Name = "nIncomingBaselines", Order = 6)]
        public int NIncomingBaselines { get; set; }

        [DataMember(Name = "nOutgoingBaselines", Order = 7)]
        public int NOutgoingBaselines { get; set; }

        [DataMember(Name = "nComponentChanges", Order = 8)]
        public int NComponentChanges { get; set; }
    }
}
