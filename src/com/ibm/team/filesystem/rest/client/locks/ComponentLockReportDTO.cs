/*
 * Locks held in one component, keyed by the component's item id. StreamLockReportDTO nests an
 * array of these, and each holds the VersionableLockDTO entries for that component.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class ComponentLockReportDTO : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "versionableLocks", Order = 2)]
        public VersionableLockDTO[] VersionableLocks { get; set; }
    }
}
