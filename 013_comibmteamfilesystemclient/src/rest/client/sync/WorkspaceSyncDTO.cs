using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class WorkspaceSyncDTO : Value
    {
        [DataMember(Name = "repositoryUrl", Order = 1)]
        public string RepositoryUrl { get; set; }

        [DataMember(Name = "workspaceItemId", Order = 2)]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "workspaceName", Order = 3)]
        public string WorkspaceName { get; set; }

        [DataMember(Name = "components", Order = 4)]
        public ComponentSyncDTO[] Components { get; set; }
    }
}
