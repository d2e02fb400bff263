/*
 * Collects the consolidated history of one versionable item: its handle, the names and parents it
 * has had, its individual changes, a merge count and its starting and ending states. Initial and
 * final names and parents are given as int index fields. The unique starting and ending state ids
 * sit beside bool flags with matching names.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedItemChanges : Value
    {
        [DataMember(Name = "versionableHandle", Order = 1)]
        public IVersionableHandle VersionableHandle { get; set; }
        [DataMember(Name = "names", Order = 2)]
        public string[] Names { get; set; }
        [DataMember(Name = "parents", Order = 3)]
        public string[] Parents { get; set; }
        [DataMember(Name = "mergeCount", Order = 4)]
        public int MergeCount { get; set; }
        [DataMember(Name = "singleLineOfDescent", Order = 5)]
        public bool SingleLineOfDescent { get; set; }
        /// <summary>
        /// These four index fields are ints, so one missing from the payload reads as 0, the same
        /// as a stored 0. Nothing in this type checks them against the lengths of Names or Parents.
        /// </summary>
        [DataMember(Name = "initialNameIndex", Order = 6)]
        public int InitialNameIndex { get; set; }
        [DataMember(Name = "initialParentIndex", Order = 7)]
        public int InitialParentIndex { get; set; }
        [DataMember(Name = "finalNameIndex", Order = 8)]
        public int FinalNameIndex { get; set; }
        [DataMember(Name = "finalParentIndex", Order = 9)]
        public int FinalParentIndex { get; set; }
        [DataMember(Name = "kind", Order = 10)]
        public int Kind { get; set; }
        [DataMember(Name = "changes", Order = 11)]
        public ConsolidatedChangeInfo[] Changes { get; set; }
        /// <summary>
        /// The state id strings can be null, while the matching flags at Order 16 and 17 are plain
        /// bools that default to false. They are independent members, and nothing here keeps the
        /// strings and the flags consistent.
        /// </summary>
        [DataMember(Name = "uniqueStartingStateId", Order = 12)]
        public string UniqueStartingStateId { get; set; }
        [DataMember(Name = "uniqueEndingStateId", Order = 13)]
        public string UniqueEndingStateId { get; set; }
        [DataMember(Name = "endingVersionableIdentifier", Order = 14)]
        public VersionableIdentifier EndingVersionableIdentifier { get; set; }
        [DataMember(Name = "mergeStateIds", Order = 15)]
        public string[] MergeStateIds { get; set; }
        [DataMember(Name = "uniqueStartingState", Order = 16)]
        public bool UniqueStartingState { get; set; }
        [DataMember(Name = "uniqueEndingState", Order = 17)]
        public bool UniqueEndingState { get; set; }
    }
}
