using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// The workspace or stream a component flow belongs to: its repository and context item.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ConnectionDescriptorDTO : Value
    {
        [DataMember(Name = "repositoryURL", Order = 1)]
        public string RepositoryURL { get; set; }

        [DataMember(Name = "contextItemId", Order = 2)]
        public string ContextItemId { get; set; }

        [DataMember(Name = "isWorkspaceContext", Order = 3)]
        public bool IsWorkspaceContext { get; set; }
    }
}
