/*
 * Defines the serialized record for a baseline set, built on SimpleItem. It names a set of
 * baselines and records its workspace owner, creator, comment and properties.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class BaselineSet : com.ibm.team.repository.SimpleItem, IBaselineSetHandle {

    [DataMember(Name="name", Order=1)]
    public String Name { get; set; }

    [DataMember(Name="owner", Order=2)]
    public com.ibm.team.scm.IWorkspaceHandle Owner { get; set; }

    [DataMember(Name="comment", Order=3)]
    public String Comment { get; set; }

    /// <summary>
    /// Elements are typed by interface, so each may be a full Baseline, which implements
    /// IBaselineHandle, or any other implementation. The array may be null or empty.
    /// </summary>
    [DataMember(Name="baselines", Order=4)]
    public com.ibm.team.scm.IBaselineHandle[] Baselines { get; set; }

    [DataMember(Name="creator", Order=5)]
    public com.ibm.team.repository.IContributorHandle Creator { get; set; }

    [DataMember(Name="creationDate", Order=6)]
    public String CreationDate { get; set; }

    [DataMember(Name="normalizedName", Order=7)]
    public String NormalizedName { get; set; }

    [DataMember(Name="properties", Order=8)]
    public com.ibm.team.repository.dtos.Property[] Properties { get; set; }

    public BaselineSet() {}
  } //class

} //namespace
