/*
 * Maps the daemon's JSON reply about a repository connection onto four properties through the data
 * contract names. A member missing from the reply keeps its default, so StateLoggedIn reads false
 * both when logged out and when absent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class TeamRepositoryDTO : Value
    {
        [DataMember(Name = "repositoryURI", Order = 1)]
        public string RepositoryURI { get; set; }

        [DataMember(Name = "stateLoggedIn", Order = 2)]
        public bool StateLoggedIn { get; set; }

        [DataMember(Name = "repositoryId", Order = 3)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "contributorItemIdLoggedInContributor", Order = 4)]
        public string ContributorItemIdLoggedInContributor { get; set; }
    }
}
