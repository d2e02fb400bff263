/*
 * A query filter that selects flows by an integer kind and a target, given as a full Workspace
 * object.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class FlowQueryFilter : com.ibm.team.scm.QueryFilter {

    [DataMember(Name="flowKind", Order=1)]
    public Int32 FlowKind { get; set; }

    [DataMember(Name="flowTarget", Order=2)]
    public com.ibm.team.scm.Workspace FlowTarget { get; set; }

    public FlowQueryFilter() {}
  } //class

} //namespace
