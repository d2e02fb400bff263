using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// A workspace in the sync view: its components and its current incoming and outgoing flow targets.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class WorkspaceSyncDTO : Value
    {
        [DataMember(Name = "workspaceItemId", Order = 1)]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "workspaceName", Order = 2)]
        public string WorkspaceName { get; set; }

        [DataMember(Name = "isStream", Order = 3)]
        public bool IsStream { get; set; }

        [DataMember(Name = "repositoryId", Order = 4)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "repositoryUrl", Order = 5)]
        public string RepositoryUrl { get; set; }

        [DataMember(Name = "components", Order = 6)]
        public ComponentSyncDTO[] Components { get; set; }

        [DataMember(Name = "flowTargetHierarchies", Order = 7)]
        public com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO[] FlowTargetHierarchies { get; set; }

        [DataMember(Name = "targetIncomingWorkspaceItemId", Order = 8)]
        public string TargetIncomingWorkspaceItemId { get; set; }

        [DataMember(Name = "targetIncomingWorkspaceName", Order = 9)]
        public string TargetIncomingWorkspaceName { get; set; }

        [DataMember(Name = "targetIncomingWorkspaceType", Order = 10)]
        public string TargetIncomingWorkspaceType { get; set; }

        [DataMember(Name = "targetIncomingRepositoryUrl", Order = 11)]
        public string TargetIncomingRepositoryUrl { get; set; }

        [DataMember(Name = "targetOutgoingWorkspaceItemId", Order = 12)]
        public string TargetOutgoingWorkspaceItemId { get; set; }

        [DataMember(Name = "targetOutgoingWorkspaceName", Order = 13)]
        public string TargetOutgoingWorkspaceName { get; set; }

        [DataMember(Name = "targetOutgoingWorkspaceType", Order = 14)]
        public string TargetOutgoingWorkspaceType { get; set; }

        [DataMember(Name = "targetOutgoingRepositoryUrl", Order = 15)]
        public string TargetOutgoingRepositoryUrl { get; set; }
    }
}
