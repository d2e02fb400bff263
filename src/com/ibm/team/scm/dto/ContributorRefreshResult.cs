/*
 * Extends the refresh parameter with suspended and pending change sets, suspended change set
 * handles and workspace locks. DataContractSerializer writes inherited members first, so the wire
 * order is pendingTime, lockTime, suspendTime, contributor, then suspendedChangeSets,
 * suspendedChangeSetHandles, locks and pendingChangeSets.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ContributorRefreshResult : ContributorRefreshParameter
    {
        [DataMember(Name = "suspendedChangeSets", Order = 1)]
        public ChangeSet[] SuspendedChangeSets { get; set; }

        [DataMember(Name = "suspendedChangeSetHandles", Order = 2)]
        public IChangeSetHandle[] SuspendedChangeSetHandles { get; set; }

        [DataMember(Name = "locks", Order = 3)]
        public WorkspaceLocks[] Locks { get; set; }

        [DataMember(Name = "pendingChangeSets", Order = 4)]
        public ChangeSet[] PendingChangeSets { get; set; }
    }
}
