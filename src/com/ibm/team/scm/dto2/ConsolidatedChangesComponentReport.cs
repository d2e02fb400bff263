/*
 * Holds one component's part of a consolidated changes report. It carries the component name and
 * id, keyed change-set summaries, keyed item changes, a string array of parents, a completeness
 * flag and a count of inaccessible items. A descriptor of type PagedFetchDescriptor goes with
 * them.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedChangesComponentReport : Value
    {
        [DataMember(Name = "componentName", Order = 1)]
        public string ComponentName { get; set; }
        [DataMember(Name = "componentId", Order = 2)]
        public string ComponentId { get; set; }
        [DataMember(Name = "nextPageDescriptor", Order = 3)]
        public PagedFetchDescriptor NextPageDescriptor { get; set; }
        [DataMember(Name = "changeSets", Order = 4)]
        public ConsolidatedChangeSetInfoEntry[] ChangeSets { get; set; }
        [DataMember(Name = "parents", Order = 5)]
        public string[] Parents { get; set; }
        [DataMember(Name = "items", Order = 6)]
        public ConsolidatedItemChangesEntry[] Items { get; set; }
        /// <summary>
        /// Complete and InaccessibleCount are value types, so with the default EmitDefaultValue
        /// they are always written, as false and 0 when unset.
        /// </summary>
        [DataMember(Name = "complete", Order = 7)]
        public bool Complete { get; set; }
        [DataMember(Name = "inaccessibleCount", Order = 8)]
        public long InaccessibleCount { get; set; }
    }
}
