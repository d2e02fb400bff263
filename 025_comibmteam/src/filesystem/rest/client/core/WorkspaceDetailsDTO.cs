using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A workspace or stream with its details.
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

        [DataMember(Name = "stream", Order = 5)]
        public bool Stream { get; set; }

        [DataMember(Name = "exclusiveFileLockPatterns", Order = 6)]
        public string ExclusiveFileLockPatterns { get; set; }
    }
}
