using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A repository the daemon knows: its id, URI and whether it is logged in (and as whom).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class TeamRepositoryDTO : Value
    {
        [DataMember(Name = "repositoryId", Order = 1)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "repositoryURI", Order = 2)]
        public string RepositoryURI { get; set; }

        [DataMember(Name = "stateLoggedIn", Order = 3)]
        public bool StateLoggedIn { get; set; }

        [DataMember(Name = "contributorItemIdLoggedInContributor", Order = 4)]
        public string ContributorItemIdLoggedInContributor { get; set; }
    }
}
