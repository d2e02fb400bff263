/*
 * A value object attached to a change set. It names a change history as Era, lists the
 * versionables moved, and carries a history-graph node string.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class CrossComponentLink : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="era", Order=1)]
    public com.ibm.team.scm.IChangeHistoryHandle Era { get; set; }

    [DataMember(Name="itemsMoved", Order=2)]
    public com.ibm.team.scm.IVersionableHandle[] ItemsMoved { get; set; }

    [DataMember(Name="historyGraphNode", Order=3)]
    public String HistoryGraphNode { get; set; }

    public CrossComponentLink() {}
  } //class

} //namespace
