using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// An item of the repository as the client service sends it: its item id.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class RepoItemDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }
    }
}
