/*
 * Describes one node of a history graph: a change set id and change set state id, a hash and an
 * ancestor hash, a long rank and a node id.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class HistoryGraphNodeDTO : Value
    {
        [DataMember(Name = "changeSetId", Order = 1)]
        public string ChangeSetId { get; set; }
        [DataMember(Name = "changeSetStateId", Order = 2)]
        public string ChangeSetStateId { get; set; }
        [DataMember(Name = "hashIdentifier", Order = 3)]
        public string HashIdentifier { get; set; }
        [DataMember(Name = "ancestorHash", Order = 4)]
        public string AncestorHash { get; set; }
        /// <summary>
        /// Rank is a long and is written even when unset, as 0. Nothing in this type orders nodes
        /// by it.
        /// </summary>
        [DataMember(Name = "rank", Order = 5)]
        public long Rank { get; set; }
        [DataMember(Name = "id", Order = 6)]
        public string Id { get; set; }
    }
}
