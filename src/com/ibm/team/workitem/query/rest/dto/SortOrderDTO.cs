using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// A sort column of a stored query and its direction.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class SortOrderDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "ascending", Order = 2)]
        public bool Ascending { get; set; }
    }
}
