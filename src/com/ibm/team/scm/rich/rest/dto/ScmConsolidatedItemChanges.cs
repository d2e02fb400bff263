/*
 * Data contract summarizing all changes to one item in a consolidated report: its handle, merge
 * count, kind, a line-of-descent flag, unique start and end states, parent ids, names, per-change
 * details and four integer index members.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedItemChanges : Value
    {
        [DataMember(Name = "handle", Order = 1)]
        public ScmHandle Handle { get; set; }
        [DataMember(Name = "mergeCount", Order = 2)]
        public int MergeCount { get; set; }
        [DataMember(Name = "kind", Order = 3)]
        public int Kind { get; set; }
        /// <summary>
        /// A missing flag deserializes as false.
        /// </summary>
        [DataMember(Name = "singleLineOfDescent", Order = 4)]
        public bool SingleLineOfDescent { get; set; }
        /// <summary>
        /// Both unique states are string ids and are null when absent.
        /// </summary>
        [DataMember(Name = "uniqueStartingState", Order = 5)]
        public String UniqueStartingState { get; set; }
        [DataMember(Name = "uniqueEndingState", Order = 6)]
        public String UniqueEndingState { get; set; }
        /// <summary>
        /// ParentIds and Names are string arrays, while the four index members below are plain ints
        /// that deserialize as 0 when absent, so 0 cannot be told apart from a missing value.
        /// </summary>
        [DataMember(Name = "parentIds", Order = 7)]
        public String[] ParentIds { get; set; }
        [DataMember(Name = "names", Order = 8)]
        public String[] Names { get; set; }
        [DataMember(Name = "changes", Order = 9)]
        public ScmConsolidatedChangeInfo[] Changes { get; set; }
        [DataMember(Name = "initialNameIndex", Order = 10)]
        public int InitialNameIndex { get; set; }
        [DataMember(Name = "finalNameIndex", Order = 11)]
        public int FinalNameIndex { get; set; }
        [DataMember(Name = "initialParentIndex", Order = 12)]
        public int InitialParentIndex { get; set; }
        [DataMember(Name = "finalParentIndex", Order = 13)]
        public int FinalParentIndex { get; set; }

        public ScmConsolidatedItemChanges()
            : base()
        {
        }
    }
}
