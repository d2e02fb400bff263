using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>
    /// Locks held in one component of a stream.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class ComponentLockReportDTO : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "versionableLocks", Order = 2)]
        public VersionableLockDTO[] VersionableLocks { get; set; }
    }
}
