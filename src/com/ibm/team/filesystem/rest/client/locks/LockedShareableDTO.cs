/*
 * Pairs a shareable with three item ids held as plain strings, with no parsing. Its StreamItemId
 * and VersionableItemId use the same JSON names as the matching members of StreamLockReportDTO and
 * VersionableLockDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class LockedShareableDTO : Value
    {
        [DataMember(Name = "lockedShareable", Order = 1)]
        public ShareableDTO LockedShareable { get; set; }

        [DataMember(Name = "versionableItemId", Order = 2)]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "componentItemId", Order = 3)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "streamItemId", Order = 4)]
        public string StreamItemId { get; set; }
    }
}
