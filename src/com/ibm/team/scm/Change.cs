/*
 * A value object describing one change to a versionable item. It holds an integer kind, the item,
 * the before and after states as strings, and any merge states.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class Change : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="kind", Order=1)]
    public Int32 Kind { get; set; }

    [DataMember(Name="item", Order=2)]
    public com.ibm.team.scm.IVersionableHandle Item { get; set; }

    /// <summary>
    /// Before and After are opaque strings here, and either may be null when the input leaves it
    /// out.
    /// </summary>
    [DataMember(Name="before", Order=3)]
    public String Before { get; set; }

    [DataMember(Name="after", Order=4)]
    public String After { get; set; }

    [DataMember(Name="merges", Order=5)]
    public com.ibm.team.scm.MergeState[] Merges { get; set; }

    public Change() {}
  } //class

} //namespace
