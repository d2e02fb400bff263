/*
 * Defines the serialized component, built on Auditable. It holds a name and its normalized form,
 * the root folder, the initial baseline and properties.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class Component : com.ibm.team.repository.Auditable, IComponentHandle {

    [DataMember(Name="name", Order=1)]
    public String Name { get; set; }

    [DataMember(Name="rootFolder", Order=2)]
    public com.ibm.team.scm.IFolderHandle RootFolder { get; set; }

    /// <summary>
    /// Typed by interface, so this may hold a full Baseline object or only a reference to one.
    /// </summary>
    [DataMember(Name="initialBaseline", Order=3)]
    public com.ibm.team.scm.IBaselineHandle InitialBaseline { get; set; }

    [DataMember(Name="normalizedName", Order=4)]
    public String NormalizedName { get; set; }

    [DataMember(Name="properties", Order=5)]
    public com.ibm.team.repository.dtos.Property[] Properties { get; set; }

    public Component() {}
  } //class

} //namespace
