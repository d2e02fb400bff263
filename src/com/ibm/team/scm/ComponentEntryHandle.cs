/*
 * An empty contract that refers to a component entry by reference only. It shares
 * IComponentEntryHandle with ComponentEntry.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ComponentEntryHandle : com.ibm.team.repository.SimpleItemHandle, IComponentEntryHandle {

    public ComponentEntryHandle() {}
  } //class

} //namespace
