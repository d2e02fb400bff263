/*
 * A serialized item linking a component to whatever auditable item owns it. It adds a custom
 * context string, an integer read-permission mode and properties.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ComponentOwner : com.ibm.team.repository.SimpleItem, IComponentOwnerHandle {

    [DataMember(Name="owner", Order=1)]
    public com.ibm.team.repository.IAuditableHandle Owner { get; set; }

    [DataMember(Name="component", Order=2)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    [DataMember(Name="customContext", Order=3)]
    public String CustomContext { get; set; }

    /// <summary>
    /// A raw integer mode that this class neither names nor checks. It is 0 when absent.
    /// </summary>
    [DataMember(Name="readPermissionMode", Order=4)]
    public Int32 ReadPermissionMode { get; set; }

    [DataMember(Name="properties", Order=5)]
    public com.ibm.team.repository.dtos.Property[] Properties { get; set; }

    public ComponentOwner() {}
  } //class

} //namespace
