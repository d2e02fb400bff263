using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A flow target of a workspace or stream: which directions it flows, whether it is the current or default one, and the components it is scoped to.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class WorkspaceFlowEntryDTO : Value
    {
        [DataMember(Name = "workspaceItemId", Order = 1)]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "repositoryURL", Order = 2)]
        public string RepositoryURL { get; set; }

        [DataMember(Name = "repositoryId", Order = 3)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "incomingFlow", Order = 4)]
        public bool IncomingFlow { get; set; }

        [DataMember(Name = "outgoingFlow", Order = 5)]
        public bool OutgoingFlow { get; set; }

        [DataMember(Name = "currentIncomingFlow", Order = 6)]
        public bool CurrentIncomingFlow { get; set; }

        [DataMember(Name = "currentOutgoingFlow", Order = 7)]
        public bool CurrentOutgoingFlow { get; set; }

        [DataMember(Name = "defaultIncomingFlow", Order = 8)]
        public bool DefaultIncomingFlow { get; set; }

        [DataMember(Name = "defaultOutgoingFlow", Order = 9)]
        public bool DefaultOutgoingFlow { get; set; }

        [DataMember(Name = "scopedComponentItemIds", Order = 10)]
        public string[] ScopedComponentItemIds { get; set; }
    }
}
