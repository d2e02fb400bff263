/*
 * Pairs a parent Baseline with its child Baselines, all as full objects rather than handles. It
 * implements no handle interface.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class HierarchyBaseline : com.ibm.team.repository.SimpleItem {

    [DataMember(Name="parent", Order=1)]
    public com.ibm.team.scm.Baseline Parent { get; set; }

    [DataMember(Name="children", Order=2)]
    public com.ibm.team.scm.Baseline[] Children { get; set; }

    public HierarchyBaseline() {}
  } //class

} //namespace
