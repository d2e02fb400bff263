/*
 * Describes one item state: a state id, int name and parent indices, and a versionable identifier.
 * ConsolidatedChangeInfo uses this type for its before, after and merge states.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class ConsolidatedStateInfo : Value
    {
        [DataMember(Name = "stateId", Order = 1)]
        public string StateId { get; set; }
        [DataMember(Name = "nameIndex", Order = 2)]
        public int NameIndex { get; set; }
        [DataMember(Name = "parentIndex", Order = 3)]
        public int ParentIndex { get; set; }
        [DataMember(Name = "versionableIdentifier", Order = 4)]
        public VersionableIdentifier VersionableIdentifier { get; set; }
    }
}
