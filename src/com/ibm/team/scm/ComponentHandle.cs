/*
 * An empty contract that refers to a component by reference. It derives from AuditableHandle,
 * matching Component's Auditable base.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ComponentHandle : com.ibm.team.repository.AuditableHandle, IComponentHandle {

    public ComponentHandle() {}
  } //class

} //namespace
