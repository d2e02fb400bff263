using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// One page of a search: the number of elements found and the elements.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ResultSetDTO : Value
    {
        [DataMember(Name = "count", Order = 1)]
        public int Count { get; set; }

        [DataMember(Name = "elements", Order = 2)]
        public Value[] Elements { get; set; }
    }
}
