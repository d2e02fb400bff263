/*
 * Collects six arrays of workspace locks, one for each lock action: acquire, release, destroy,
 * transfer, and acquire or release a subtree. Each array serializes on its own in that order and
 * any of them may be null. This type does not check whether the same lock appears in more than one
 * list.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LockParameter : Value
    {
        [DataMember(Name = "toAcquire", Order = 1)]
        public WorkspaceLocks[] ToAcquire { get; set; }

        [DataMember(Name = "toRelease", Order = 2)]
        public WorkspaceLocks[] ToRelease { get; set; }

        [DataMember(Name = "toDestroy", Order = 3)]
        public WorkspaceLocks[] ToDestroy { get; set; }

        [DataMember(Name = "toTransfer", Order = 4)]
        public WorkspaceLocks[] ToTransfer { get; set; }

        [DataMember(Name = "toAcquireSubtree", Order = 5)]
        public WorkspaceLocks[] ToAcquireSubtree { get; set; }

        [DataMember(Name = "toReleaseSubtree", Order = 6)]
        public WorkspaceLocks[] ToReleaseSubtree { get; set; }
    }
}
