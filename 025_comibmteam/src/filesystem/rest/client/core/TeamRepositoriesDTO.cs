using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// The repositories the daemon knows.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class TeamRepositoriesDTO : Value
    {
        [DataMember(Name = "repositories", Order = 1)]
        public TeamRepositoryDTO[] Repositories { get; set; }
    }
}
