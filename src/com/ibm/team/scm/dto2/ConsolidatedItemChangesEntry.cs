/*
 * Key/value pair holding one item's consolidated changes under a string key. The component
 * report's Items array is made of these.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedItemChangesEntry : Value
    {
        [DataMember(Name = "value", Order = 1)]
        public ConsolidatedItemChanges Value { get; set; }
        [DataMember(Name = "key", Order = 2)]
        public string Key { get; set; }
    }
}
