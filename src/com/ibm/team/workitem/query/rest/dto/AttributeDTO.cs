using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A work item attribute (query column or condition attribute), named by its id.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class AttributeDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }
    }
}
