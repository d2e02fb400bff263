using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.locks
{
    /// <summary>
    /// A contributor by item id and name (lock holders); CurrentUser tells whether it is the logged-in user.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
    public class ContributorNameDTO : Value
    {
        [DataMember(Name = "contributorItemId", Order = 1)]
        public string ContributorItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "currentUser", Order = 3)]
        public bool CurrentUser { get; set; }
    }
}
