/*
 * An empty contract that refers to a change set by reference. Like ChangeSet, it sits on the
 * Auditable side of the hierarchy.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ChangeSetHandle : com.ibm.team.repository.AuditableHandle, IChangeSetHandle {

    public ChangeSetHandle() {}
  } //class

} //namespace
