/*
 * Key/value pair holding one parent's path information under a string key. These make up the path
 * report's Parents array.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedParentPathInfoEntry : Value
    {
        [DataMember(Name = "value", Order = 1)]
        public ConsolidatedParentPathInfo Value { get; set; }
        [DataMember(Name = "key", Order = 2)]
        public string Key { get; set; }
    }
}
