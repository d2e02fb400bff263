/*
 * An empty contract that refers to a component owner by reference only. It shares
 * IComponentOwnerHandle with ComponentOwner.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ComponentOwnerHandle : com.ibm.team.repository.SimpleItemHandle, IComponentOwnerHandle {

    public ComponentOwnerHandle() {}
  } //class

} //namespace
