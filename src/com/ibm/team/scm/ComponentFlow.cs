/*
 * A value object pairing one component with its current and default flow settings, held in a
 * CurrentFlows value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ComponentFlow : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="component", Order=1)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    [DataMember(Name="currentFlows", Order=2)]
    public com.ibm.team.scm.CurrentFlows CurrentFlows { get; set; }

    public ComponentFlow() {}
  } //class

} //namespace
