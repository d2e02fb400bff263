/*
 * One workspace or stream in a sync view, nested in SyncViewDTO.Workspaces, with its components
 * and an incoming and an outgoing target. Each target is given as item id, name, repository URL
 * and type. All of these are plain strings as the daemon sends them; the contract neither parses
 * nor checks them, and target members missing from the reply stay null.
 */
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

        [DataMember(Name = "repositoryId", Order = 5)]
        public string RepositoryId { get; set; }

        /// <summary>
        /// The incoming target's id, name, URL and type are separate strings, so a reply can fill
        /// some and leave others null; nothing here keeps them consistent.
        /// </summary>
        [DataMember(Name = "targetIncomingWorkspaceItemId", Order = 6)]
        public string TargetIncomingWorkspaceItemId { get; set; }

        [DataMember(Name = "targetIncomingWorkspaceName", Order = 7)]
        public string TargetIncomingWorkspaceName { get; set; }

        [DataMember(Name = "targetIncomingRepositoryUrl", Order = 8)]
        public string TargetIncomingRepositoryUrl { get; set; }

        [DataMember(Name = "targetOutgoingWorkspaceItemId", Order = 9)]
        public string TargetOutgoingWorkspaceItemId { get; set; }

        [DataMember(Name = "targetOutgoingWorkspaceName", Order = 10)]
        public string TargetOutgoingWorkspaceName { get; set; }

        [DataMember(Name = "targetOutgoingRepositoryUrl", Order = 11)]
        public string TargetOutgoingRepositoryUrl { get; set; }

        /// <summary>True when the synced workspace is a stream.</summary>
        [DataMember(Name = "stream", Order = 12)]
        public bool IsStream { get; set; }

        /// <summary>
        /// The incoming target's type stays a raw string; unlike IsStream for this workspace, it is
        /// not reduced to a flag.
        /// </summary>
        [DataMember(Name = "targetIncomingWorkspaceType", Order = 13)]
        public string TargetIncomingWorkspaceType { get; set; }

        [DataMember(Name = "targetOutgoingWorkspaceType", Order = 14)]
        public string TargetOutgoingWorkspaceType { get; set; }

        [DataMember(Name = "flowTargetHierarchies", Order = 15)]
        public com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO[] FlowTargetHierarchies { get; set; }
    }
}
