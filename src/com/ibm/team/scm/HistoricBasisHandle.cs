/*
 * An empty contract that refers to a historic basis by reference, implementing
 * IHistoricBasisHandle on a SimpleItemHandle base.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class HistoricBasisHandle : com.ibm.team.repository.SimpleItemHandle, IHistoricBasisHandle {

    public HistoricBasisHandle() {}
  } //class

} //namespace
