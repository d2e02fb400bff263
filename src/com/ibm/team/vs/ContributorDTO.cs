using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// A user as the client service sends it, with the process areas the user is a member of.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ContributorDTO : RepoItemDTO
    {
        [DataMember(Name = "userId", Order = 1)]
        public string UserId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "emailAddress", Order = 3)]
        public string EmailAddress { get; set; }

        [DataMember(Name = "archived", Order = 4)]
        public bool Archived { get; set; }

        [DataMember(Name = "processAreas", Order = 5)]
        public ProcessAreaDTO[] ProcessAreas { get; set; }
    }
}
