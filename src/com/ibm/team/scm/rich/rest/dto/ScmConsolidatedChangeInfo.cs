/*
 * Data contract for one change within a consolidated report: change set id, integer kind, before,
 * after and merge states, and integer index arrays for predecessors and successors.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangeInfo : Value
    {
        [DataMember(Name = "changeSetId", Order = 1)]
        public String ChangeSetId { get; set; }
        [DataMember(Name = "kind", Order = 2)]
        public int Kind { get; set; }
        [DataMember(Name = "beforeState", Order = 3)]
        public ScmConsolidatedStateInfo BeforeState { get; set; }
        [DataMember(Name = "afterState", Order = 4)]
        public ScmConsolidatedStateInfo AfterState { get; set; }
        [DataMember(Name = "mergeStates", Order = 5)]
        public ScmConsolidatedStateInfo[] MergeStates { get; set; }
        [DataMember(Name = "predecessorIndices", Order = 6)]
        public int[] PredecessorIndices { get; set; }
        /// <summary>
        /// The serializer matches this wire name letter for letter, so altering the string would
        /// stop the member from being filled from existing payloads.
        /// </summary>
        [DataMember(Name = "sucessorIndices", Order = 7)]
        public int[] SucessorIndices { get; set; }

        public ScmConsolidatedChangeInfo()
            : base()
        {
        }
    }
}
