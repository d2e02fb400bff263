/*
 * Data contract for a workspace or stream as the daemon describes it. Nested entries are read into
 * WorkspaceComponentDTO, ReadScopeDTO, ComponentHierarchyDTO and WorkspaceFlowEntryDTO through
 * their own contracts. Every array member is null, not empty, when the reply leaves it out.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A workspace or stream with its details: owner, visibility, components, hierarchies and flow targets.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class WorkspaceDetailsDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "description", Order = 3)]
        public string Description { get; set; }

        [DataMember(Name = "repositoryURL", Order = 4)]
        public string RepositoryURL { get; set; }

        [DataMember(Name = "repositoryId", Order = 5)]
        public string RepositoryId { get; set; }

        /// <summary>
        /// Tells a stream from a workspace; a reply without this member reads as a workspace, since
        /// the default is false.
        /// </summary>
        [DataMember(Name = "stream", Order = 6)]
        public bool Stream { get; set; }

        [DataMember(Name = "owner", Order = 7)]
        public com.ibm.team.repository.IAuditableHandle Owner { get; set; }

        [DataMember(Name = "readScope", Order = 8)]
        public ReadScopeDTO ReadScope { get; set; }

        [DataMember(Name = "components", Order = 9)]
        public WorkspaceComponentDTO[] Components { get; set; }

        [DataMember(Name = "componentHierarchies", Order = 10)]
        public ComponentHierarchyDTO[] ComponentHierarchies { get; set; }

        [DataMember(Name = "flowEntries", Order = 11)]
        public WorkspaceFlowEntryDTO[] FlowEntries { get; set; }

        /// <summary>
        /// Held as one string exactly as sent; this contract does not split it into separate
        /// patterns.
        /// </summary>
        [DataMember(Name = "exclusiveFileLockPatterns", Order = 12)]
        public string ExclusiveFileLockPatterns { get; set; }

        [DataMember(Name = "sandboxSubfolder", Order = 13)]
        public string SandboxSubfolder { get; set; }

        /// <summary>
        /// Read independently of SandboxSubfolder; nothing here ties the two together or checks one
        /// against the other.
        /// </summary>
        [DataMember(Name = "useDefaultSandboxSubfolder", Order = 14)]
        public bool UseDefaultSandboxSubfolder { get; set; }
    }
}
