/*
 * A value object holding four flow strings: the current and default targets for both accept and
 * deliver. They are independent, and any of them may be null.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class CurrentFlows : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="currentAcceptFlow", Order=1)]
    public String CurrentAcceptFlow { get; set; }

    [DataMember(Name="currentDeliverFlow", Order=2)]
    public String CurrentDeliverFlow { get; set; }

    [DataMember(Name="defaultAcceptFlow", Order=3)]
    public String DefaultAcceptFlow { get; set; }

    [DataMember(Name="defaultDeliverFlow", Order=4)]
    public String DefaultDeliverFlow { get; set; }

    public CurrentFlows() {}
  } //class

} //namespace
