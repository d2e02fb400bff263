/*
 * Describes one change in a consolidated report: a change-set id, an integer kind, before and
 * after states, any merge states, and arrays of predecessor and successor indices.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedChangeInfo : Value
    {
        [DataMember(Name = "changeSetId", Order = 1)]
        public string ChangeSetId { get; set; }
        /// <summary>
        /// Kind is a plain int, so a value missing from the payload reads as 0 and can't be told
        /// apart from an explicit 0.
        /// </summary>
        [DataMember(Name = "kind", Order = 2)]
        public int Kind { get; set; }
        [DataMember(Name = "beforeState", Order = 3)]
        public ConsolidatedStateInfo BeforeState { get; set; }
        [DataMember(Name = "afterState", Order = 4)]
        public ConsolidatedStateInfo AfterState { get; set; }
        [DataMember(Name = "mergeStates", Order = 5)]
        public ConsolidatedStateInfo[] MergeStates { get; set; }
        /// <summary>
        /// These arrays can arrive as null rather than empty when the member is absent, so readers
        /// have to handle both cases.
        /// </summary>
        [DataMember(Name = "predecessorIndices", Order = 6)]
        public int[] PredecessorIndices { get; set; }
        [DataMember(Name = "successorIndices", Order = 7)]
        public int[] SuccessorIndices { get; set; }
    }
}
