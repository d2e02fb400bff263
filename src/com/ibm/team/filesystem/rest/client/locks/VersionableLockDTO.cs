/*
 * Innermost entry of a lock report: one versionable and a contributor, both as unparsed item id
 * strings, nested inside ComponentLockReportDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class VersionableLockDTO : Value
    {
        [DataMember(Name = "versionableItemId", Order = 1)]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "contributorItemId", Order = 2)]
        public string ContributorItemId { get; set; }
    }
}
