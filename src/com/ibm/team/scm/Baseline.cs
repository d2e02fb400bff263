/*
 * Defines the serialized record for a baseline, adding its own members to those it inherits from
 * Auditable. The serializer writes the members of this class in ascending Order and uses the given
 * Name strings on the wire. A member missing on input keeps its default: null for references and
 * arrays, 0 for Id.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class Baseline : com.ibm.team.repository.Auditable, IBaselineHandle {

    [DataMember(Name="name", Order=1)]
    public String Name { get; set; }

    [DataMember(Name="owner", Order=2)]
    public com.ibm.team.repository.IAuditableHandle Owner { get; set; }

    [DataMember(Name="history", Order=3)]
    public com.ibm.team.scm.IChangeHistoryHandle History { get; set; }

    [DataMember(Name="comment", Order=4)]
    public String Comment { get; set; }

    [DataMember(Name="component", Order=5)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    [DataMember(Name="id", Order=6)]
    public Int32 Id { get; set; }

    [DataMember(Name="creator", Order=7)]
    public com.ibm.team.repository.IContributorHandle Creator { get; set; }

    /// <summary>
    /// The creation date travels as plain text, and nothing here parses or checks it.
    /// </summary>
    [DataMember(Name="creationDate", Order=8)]
    public String CreationDate { get; set; }

    [DataMember(Name="normalizedName", Order=9)]
    public String NormalizedName { get; set; }

    [DataMember(Name="properties", Order=10)]
    public com.ibm.team.repository.dtos.Property[] Properties { get; set; }

    [DataMember(Name="historyGraphNode", Order=11)]
    public String HistoryGraphNode { get; set; }

    public Baseline() {}
  } //class

} //namespace
