/*
 * An empty contract that refers to a baseline set by reference only. It shares IBaselineSetHandle
 * with BaselineSet.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class BaselineSetHandle : com.ibm.team.repository.SimpleItemHandle, IBaselineSetHandle {

    public BaselineSetHandle() {}
  } //class

} //namespace
