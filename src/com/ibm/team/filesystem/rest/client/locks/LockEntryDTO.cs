/*
 * Identifies one lock by three item ids kept as strings, with no parsing or checking.
 * LockResourcesResultDTO and UnlockResourcesResultDTO both use this contract for their
 * CurrentUserDoesntOwnLocks arrays.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class LockEntryDTO : Value
    {
        [DataMember(Name = "versionableItemId", Order = 1)]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "componentItemId", Order = 2)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "workspaceItemId", Order = 3)]
        public string WorkspaceItemId { get; set; }
    }
}
