/*
 * Reports, for one component id, a list of keyed parent path entries, each mapping a string key to
 * possible paths and a best-path index.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedChangeSetsPathReport : Value
    {
        [DataMember(Name = "parents", Order = 1)]
        public ConsolidatedParentPathInfoEntry[] Parents { get; set; }
        [DataMember(Name = "componentId", Order = 2)]
        public string ComponentId { get; set; }
    }
}
