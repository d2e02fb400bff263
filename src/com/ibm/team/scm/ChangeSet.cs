/*
 * Defines the serialized change set, built on Auditable. It carries the list of changes, an active
 * flag, the component, comment, owner, last-updated date as text, a cross-component link,
 * properties, and two source id/type pairs. Every member is optional on input, so readers must
 * allow for a null Changes array as well as an empty one.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ChangeSet : com.ibm.team.repository.Auditable, IChangeSetHandle {

    [DataMember(Name="changes", Order=1)]
    public com.ibm.team.scm.Change[] Changes { get; set; }

    [DataMember(Name="active", Order=2)]
    public Boolean Active { get; set; }

    [DataMember(Name="component", Order=3)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    [DataMember(Name="comment", Order=4)]
    public String Comment { get; set; }

    [DataMember(Name="owner", Order=5)]
    public com.ibm.team.repository.IContributorHandle Owner { get; set; }

    [DataMember(Name="lastUpdatedDate", Order=6)]
    public String LastUpdatedDate { get; set; }

    [DataMember(Name="xComponentLink", Order=7)]
    public com.ibm.team.scm.CrossComponentLink XComponentLink { get; set; }

    [DataMember(Name="properties", Order=8)]
    public com.ibm.team.repository.dtos.Property[] Properties { get; set; }

    /// <summary>
    /// SourceId/SourceType and OriginalSourceId/OriginalSourceType are independent pairs. Each
    /// Int32 type falls back to 0 when absent, so a sent 0 cannot be told apart from a missing
    /// value.
    /// </summary>
    [DataMember(Name="sourceId", Order=9)]
    public String SourceId { get; set; }

    [DataMember(Name="sourceType", Order=10)]
    public Int32 SourceType { get; set; }

    [DataMember(Name="originalSourceId", Order=11)]
    public String OriginalSourceId { get; set; }

    [DataMember(Name="originalSourceType", Order=12)]
    public Int32 OriginalSourceType { get; set; }

    public ChangeSet() {}
  } //class

} //namespace
