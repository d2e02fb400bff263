using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// One work item a query found: its number (Id) and its item id.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class ResultRowDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "itemId", Order = 2)]
        public string ItemId { get; set; }
    }
}
