/*
 * A value object describing one flow to a target workspace. It holds integer flags, a description,
 * two component lists and a remote descriptor.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class FlowEntry : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="targetWorkspace", Order=1)]
    public com.ibm.team.scm.IWorkspaceHandle TargetWorkspace { get; set; }

    /// <summary>
    /// A bare Int32 whose bits this class does not define; it is 0 when absent.
    /// </summary>
    [DataMember(Name="flags", Order=2)]
    public Int32 Flags { get; set; }

    [DataMember(Name="description", Order=3)]
    public String Description { get; set; }

    /// <summary>
    /// ComponentScopes and ComponentSyncInfo are separate arrays, and nothing requires them to
    /// match.
    /// </summary>
    [DataMember(Name="componentScopes", Order=4)]
    public com.ibm.team.scm.IComponentHandle[] ComponentScopes { get; set; }

    [DataMember(Name="componentSyncInfo", Order=5)]
    public com.ibm.team.scm.IComponentHandle[] ComponentSyncInfo { get; set; }

    [DataMember(Name="remoteDescriptor", Order=6)]
    public com.ibm.team.scm.RemoteDescriptor RemoteDescriptor { get; set; }

    public FlowEntry() {}
  } //class

} //namespace
