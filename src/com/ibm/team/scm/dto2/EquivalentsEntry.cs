/*
 * Key/value pair mapping a string key to an EquivalentsSet of ids. ComponentEquivalentsEntry holds
 * an array of these.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class EquivalentsEntry : Value
    {
        [DataMember(Name = "value", Order = 1)]
        public EquivalentsSet Value { get; set; }
        [DataMember(Name = "key", Order = 2)]
        public string Key { get; set; }
    }
}
