/*
 * Describes one shared root in a sandbox: its repository, the workspace or other context, the
 * component, the root versionable item, its path within the component, and the sandbox path. All
 * members are filled by DataContract serialization in the order given.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A shared root in a sandbox: which repository, workspace (context) and component it belongs to.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ShareDTO : Value
    {
        [DataMember(Name = "repositoryId", Order = 1)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "contextItemId", Order = 2)]
        public string ContextItemId { get; set; }

        [DataMember(Name = "contextName", Order = 3)]
        public string ContextName { get; set; }

        /// <summary>
        /// True when the context is a workspace. False covers any other context and is also the
        /// value when the member is absent.
        /// </summary>
        [DataMember(Name = "isWorkspaceContext", Order = 4)]
        public bool IsWorkspaceContext { get; set; }

        [DataMember(Name = "componentItemId", Order = 5)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentName", Order = 6)]
        public string ComponentName { get; set; }

        [DataMember(Name = "rootVersionableItemId", Order = 7)]
        public string RootVersionableItemId { get; set; }

        /// <summary>
        /// Path is a structured PathDTO, while SandboxPath is a plain string; they are separate
        /// members, and neither is computed from the other.
        /// </summary>
        [DataMember(Name = "path", Order = 8)]
        public PathDTO Path { get; set; }

        [DataMember(Name = "sandboxPath", Order = 9)]
        public string SandboxPath { get; set; }

        /// <summary>
        /// False unless the daemon sends true.
        /// </summary>
        [DataMember(Name = "isLoadedWithAnotherName", Order = 10)]
        public bool IsLoadedWithAnotherName { get; set; }
    }
}
