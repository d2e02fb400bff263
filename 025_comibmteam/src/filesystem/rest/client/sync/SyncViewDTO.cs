using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// The sync view of a sandbox: the workspaces it shows.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncViewDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "workspaces", Order = 2)]
        public WorkspaceSyncDTO[] Workspaces { get; set; }
    }
}
