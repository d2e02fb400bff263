/*
 * An empty contract that refers to a ContributorSCMRecord by reference only. It shares
 * IContributorSCMRecordHandle with it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ContributorSCMRecordHandle : com.ibm.team.repository.SimpleItemHandle, IContributorSCMRecordHandle {

    public ContributorSCMRecordHandle() {}
  } //class

} //namespace
