using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rich.rest.dto
{
    /// <summary>
    /// Whether the content of one file state is still stored ("deleted" when it was removed), and
    /// who removed it and when.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rich.rest.dto")]
    public class ContentStatusDTO : Value
    {
        [DataMember(Name = "status", Order = 1)]
        public string Status { get; set; }

        [DataMember(Name = "deletedByContributorId", Order = 2)]
        public string DeletedByContributorId { get; set; }

        [DataMember(Name = "deletedOn", Order = 3)]
        public long DeletedOn { get; set; }
    }
}
