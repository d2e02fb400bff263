/*
 * A serialized item keeping a contributor's suspend, lock and pending times as Int64 values. Each
 * time reads as 0 when absent, and this class gives them no unit.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ContributorSCMRecord : com.ibm.team.repository.SimpleItem, IContributorSCMRecordHandle {

    [DataMember(Name="contributor", Order=1)]
    public com.ibm.team.repository.IContributorHandle Contributor { get; set; }

    [DataMember(Name="suspendTime", Order=2)]
    public Int64 SuspendTime { get; set; }

    [DataMember(Name="lockTime", Order=3)]
    public Int64 LockTime { get; set; }

    [DataMember(Name="pendingTime", Order=4)]
    public Int64 PendingTime { get; set; }

    public ContributorSCMRecord() {}
  } //class

} //namespace
