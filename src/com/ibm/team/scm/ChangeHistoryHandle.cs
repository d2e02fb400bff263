/*
 * An empty contract that refers to a change history by reference only. It shares
 * IChangeHistoryHandle with ChangeHistory.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ChangeHistoryHandle : com.ibm.team.repository.SimpleItemHandle, IChangeHistoryHandle {

    public ChangeHistoryHandle() {}
  } //class

} //namespace
