/*
 * Top level of the lock hierarchy: one stream by id and name, holding ComponentLockReportDTO
 * entries, each of which holds VersionableLockDTO entries. Every level's array is null when the
 * daemon omits it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class StreamLockReportDTO : Value
    {
        [DataMember(Name = "streamItemId", Order = 1)]
        public string StreamItemId { get; set; }

        [DataMember(Name = "streamName", Order = 2)]
        public string StreamName { get; set; }

        [DataMember(Name = "componentLockReports", Order = 3)]
        public ComponentLockReportDTO[] ComponentLockReports { get; set; }
    }
}
