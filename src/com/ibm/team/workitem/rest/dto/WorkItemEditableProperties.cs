using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// The values a work item's attributes may take, one item set per attribute asked for.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemEditableProperties : Value
    {
        [DataMember(Name = "allValues", Order = 1)]
        public UIItemSetDTO[] AllValues { get; set; }
    }
}
