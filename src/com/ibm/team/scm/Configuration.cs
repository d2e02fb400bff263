/*
 * Defines a serialized configuration. It holds state selections, may point to a base configuration
 * and to one it overrides, and links to a change history. These links let one configuration be
 * described in terms of another.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class Configuration : com.ibm.team.repository.SimpleItem, IConfigurationHandle {

    [DataMember(Name="selections", Order=1)]
    public com.ibm.team.scm.StateSelection[] Selections { get; set; }

    /// <summary>
    /// Sent separately from Selections, so nothing here makes it equal Selections.Length. Readers
    /// should not index Selections by this count.
    /// </summary>
    [DataMember(Name="numSelections", Order=2)]
    public Int64 NumSelections { get; set; }

    [DataMember(Name="baseConfiguration", Order=3)]
    public com.ibm.team.scm.IConfigurationHandle BaseConfiguration { get; set; }

    [DataMember(Name="numSelectionsInBase", Order=4)]
    public Int64 NumSelectionsInBase { get; set; }

    [DataMember(Name="overridesConfiguration", Order=5)]
    public com.ibm.team.scm.IConfigurationHandle OverridesConfiguration { get; set; }

    [DataMember(Name="changeHistory", Order=6)]
    public com.ibm.team.scm.IChangeHistoryHandle ChangeHistory { get; set; }

    [DataMember(Name="historyGraphNode", Order=7)]
    public String HistoryGraphNode { get; set; }

    public Configuration() {}
  } //class

} //namespace
