/*
 * Contributor is a full auditable item with a name, user id and email address. ContributorHandle
 * holds only the identity inherited from ItemHandle.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    /// <summary>A user of the repository.</summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class Contributor : Auditable, IContributorHandle
    {
        /// <summary>
        /// Order counts within this class; the serializer writes the inherited identity members
        /// first.
        /// </summary>
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "userId", Order = 2)]
        public string UserId { get; set; }

        [DataMember(Name = "emailAddress", Order = 3)]
        public string EmailAddress { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.repository")]
    public class ContributorHandle : AuditableHandle, IContributorHandle
    {
    }
}
