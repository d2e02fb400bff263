using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>
    /// One lock on a file or folder: the workspace (stream), component and item it is on.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class LockEntryDTO : Value
    {
        [DataMember(Name = "workspaceItemId", Order = 1)]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "componentItemId", Order = 2)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "versionableItemId", Order = 3)]
        public string VersionableItemId { get; set; }
    }
}
