using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// A work item as the work item service returns it: its ids, the attribute values asked for (key and value) and its links grouped by link type.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "stateId", Order = 2)]
        public string StateId { get; set; }

        [DataMember(Name = "id", Order = 3)]
        public int Id { get; set; }

        [DataMember(Name = "attributes", Order = 4)]
        public AttributeEntry[] Attributes { get; set; }

        [DataMember(Name = "linkTypes", Order = 5)]
        public LinkTypeDTO[] LinkTypes { get; set; }

        [DataMember(Name = "locationUri", Order = 6)]
        public string LocationUri { get; set; }
    }
}
