/*
 * Base report that names an item and its component along with a previous state id string. Derived
 * reports serialize these three members before their own.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemBaseReport : Value
    {
        [DataMember(Name = "previousStateId", Order = 1)]
        public string PreviousStateId { get; set; }

        [DataMember(Name = "item", Order = 2)]
        public IVersionableHandle Item { get; set; }

        [DataMember(Name = "component", Order = 3)]
        public IComponentHandle Component { get; set; }
    }
}
