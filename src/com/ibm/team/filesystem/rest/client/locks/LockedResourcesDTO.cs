/*
 * Locks grouped two ways, user and team, each as StreamLockReportDTO per stream, beside flat lists
 * of owners and locked shareables. The grouped and flat lists are separate arrays that this
 * contract does not cross-check.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class LockedResourcesDTO : Value
    {
        [DataMember(Name = "userLocks", Order = 1)]
        public StreamLockReportDTO[] UserLocks { get; set; }

        [DataMember(Name = "teamLocks", Order = 2)]
        public StreamLockReportDTO[] TeamLocks { get; set; }

        [DataMember(Name = "owners", Order = 3)]
        public ContributorNameDTO[] Owners { get; set; }

        [DataMember(Name = "lockedShareables", Order = 4)]
        public LockedShareableDTO[] LockedShareables { get; set; }
    }
}
