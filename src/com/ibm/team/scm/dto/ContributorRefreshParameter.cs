/*
 * Carries three long time values and a contributor handle in a data contract. Any time field that
 * is not set is 0, and this type fixes no unit for them.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ContributorRefreshParameter : Value
    {
        [DataMember(Name = "pendingTime", Order = 1)]
        public long PendingTime { get; set; }

        [DataMember(Name = "lockTime", Order = 2)]
        public long LockTime { get; set; }

        [DataMember(Name = "suspendTime", Order = 3)]
        public long SuspendTime { get; set; }

        [DataMember(Name = "contributor", Order = 4)]
        public IContributorHandle Contributor { get; set; }
    }
}
