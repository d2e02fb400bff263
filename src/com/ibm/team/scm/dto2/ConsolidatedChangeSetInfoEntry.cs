/*
 * Key/value pair holding one change-set summary under a string key. With Order 1 and 2, the value
 * is written before the key.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedChangeSetInfoEntry : Value
    {
        [DataMember(Name = "value", Order = 1)]
        public ConsolidatedChangeSetInfo Value { get; set; }
        [DataMember(Name = "key", Order = 2)]
        public string Key { get; set; }
    }
}
