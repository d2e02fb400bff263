/*
 * Records an item and its path together with two change set handles, targetChangeSet and
 * otherChangeSet, serialized in that order. This type does not compare or validate the two change
 * sets.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemOverlapData : Value
    {
        [DataMember(Name = "item", Order = 1)]
        public IVersionableHandle Item { get; set; }

        [DataMember(Name = "path", Order = 2)]
        public string Path { get; set; }

        [DataMember(Name = "targetChangeSet", Order = 3)]
        public IChangeSetHandle TargetChangeSet { get; set; }

        [DataMember(Name = "otherChangeSet", Order = 4)]
        public IChangeSetHandle OtherChangeSet { get; set; }
    }
}
