/*
 * Defines the serialized change-history item. It links back to an earlier history through Previous
 * and carries an active count, recent entries and the owning component.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ChangeHistory : com.ibm.team.repository.SimpleItem, IChangeHistoryHandle {

    [DataMember(Name="previous", Order=1)]
    public IChangeHistoryHandle Previous { get; set; }

    [DataMember(Name="activeCount", Order=2)]
    public Int32 ActiveCount { get; set; }

    [DataMember(Name="recentEntries", Order=3)]
    public com.ibm.team.scm.ChangeHistoryEntry[] RecentEntries { get; set; }

    [DataMember(Name="component", Order=4)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    /// <summary>
    /// Holds a list of earlier histories next to the single Previous link. Nothing in this class
    /// keeps the two in step.
    /// </summary>
    [DataMember(Name="cachedAllPrevious", Order=5)]
    public IChangeHistoryHandle[] CachedAllPrevious { get; set; }

    public ChangeHistory() {}
  } //class

} //namespace
