using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto
{
    /// <summary>
    /// A user as the admin service sends it: name, e-mail address and archived flag.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.service.internal.dto")]
    public class ContributorDTO : Value
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        [DataMember(Name = "archived")]
        public bool Archived { get; set; }
    }
}
