/*
 * Pairs a versionable state id with a versionable. It has no base class, unlike the other
 * contracts here.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class CustomAttribute {

    [DataMember(Name="versionableStateId", Order=1)]
    public String VersionableStateId { get; set; }

    /// <summary>
    /// Despite the name, the type is a full Versionable object, not a handle interface.
    /// </summary>
    [DataMember(Name="versionableHandle", Order=2)]
    public com.ibm.team.scm.Versionable VersionableHandle { get; set; }

    public CustomAttribute() {}
  } //class

} //namespace
