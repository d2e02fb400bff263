/*
 * Defines the serialized entry tying one component to one workspace. It links to the basis
 * baseline, the change history and the current change set, and records who delivered and when,
 * plus conflicts and properties. Most of its members are Int64 state, index or size counters.
 * Those counters all read as 0 when absent, so an omitted counter looks the same as a zero one.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ComponentEntry : com.ibm.team.repository.SimpleItem, IComponentEntryHandle {

    [DataMember(Name="basis", Order=1)]
    public com.ibm.team.scm.IBaselineHandle Basis { get; set; }

    [DataMember(Name="component", Order=2)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    [DataMember(Name="changehistory", Order=3)]
    public com.ibm.team.scm.IChangeHistoryHandle Changehistory { get; set; }

    /// <summary>
    /// ConfigurationState, ChangeHistoryState, LockState, CurrentPatchState and AcceptQueueState
    /// are separate 64-bit values. Nothing here ties them together or checks their range.
    /// </summary>
    [DataMember(Name="configurationState", Order=4)]
    public Int64 ConfigurationState { get; set; }

    [DataMember(Name="deliveredBy", Order=5)]
    public com.ibm.team.repository.IContributorHandle DeliveredBy { get; set; }

    [DataMember(Name="deliveryDate", Order=6)]
    public String DeliveryDate { get; set; }

    [DataMember(Name="index", Order=7)]
    public Int64 Index { get; set; }

    [DataMember(Name="workspace", Order=8)]
    public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }

    /// <summary>
    /// An array of Conflict values, each describing one versionable item. It may be null or empty
    /// when the input carries none.
    /// </summary>
    [DataMember(Name="conflicts", Order=9)]
    public com.ibm.team.scm.Conflict[] Conflicts { get; set; }

    [DataMember(Name="changeHistoryState", Order=10)]
    public Int64 ChangeHistoryState { get; set; }

    [DataMember(Name="currentChangeSet", Order=11)]
    public com.ibm.team.scm.IChangeSetHandle CurrentChangeSet { get; set; }

    [DataMember(Name="lockState", Order=12)]
    public Int64 LockState { get; set; }

    [DataMember(Name="properties", Order=13)]
    public com.ibm.team.repository.dtos.Property[] Properties { get; set; }

    [DataMember(Name="currentPatchState", Order=14)]
    public Int64 CurrentPatchState { get; set; }

    [DataMember(Name="acceptQueueState", Order=15)]
    public Int64 AcceptQueueState { get; set; }

    [DataMember(Name="acceptQueueSize", Order=16)]
    public Int64 AcceptQueueSize { get; set; }

    [DataMember(Name="historyGraphNode", Order=17)]
    public String HistoryGraphNode { get; set; }

    [DataMember(Name="lastOperation", Order=18)]
    public Int32 LastOperation { get; set; }

    [DataMember(Name="historicEntryIndex", Order=19)]
    public Int64 HistoricEntryIndex { get; set; }

    /// <summary>
    /// Unlike the handle-typed Workspace member above, this holds a full Workspace object.
    /// </summary>
    [DataMember(Name="operationSource", Order=20)]
    public com.ibm.team.scm.Workspace OperationSource { get; set; }

    public ComponentEntry() {}
  } //class

} //namespace
