/*
 * A value object for one conflict on a versionable item. It holds string state ids for the old
 * current, selected, proposed, original-selected and common-ancestor states, a merge state id, an
 * incidental flag and item-specific merge details.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class Conflict : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="oldCurrent", Order=1)]
    public String OldCurrent { get; set; }

    [DataMember(Name="selectedContributorStateId", Order=2)]
    public String SelectedContributorStateId { get; set; }

    [DataMember(Name="commonAncestorStateId", Order=3)]
    public String CommonAncestorStateId { get; set; }

    [DataMember(Name="proposedContributorStateId", Order=4)]
    public String ProposedContributorStateId { get; set; }

    [DataMember(Name="versionable", Order=5)]
    public com.ibm.team.scm.IVersionableHandle Versionable { get; set; }

    [DataMember(Name="originalSelectedContributorStateId", Order=6)]
    public String OriginalSelectedContributorStateId { get; set; }

    [DataMember(Name="mergeStateId", Order=7)]
    public String MergeStateId { get; set; }

    /// <summary>
    /// False when absent, so an input that omits this reads the same as an explicit false.
    /// </summary>
    [DataMember(Name="incidental", Order=8)]
    public Boolean Incidental { get; set; }

    [DataMember(Name="itemSpecificMergeDetails", Order=9)]
    public com.ibm.team.scm.MergeDetail[] ItemSpecificMergeDetails { get; set; }

    public Conflict() {}
  } //class

} //namespace
