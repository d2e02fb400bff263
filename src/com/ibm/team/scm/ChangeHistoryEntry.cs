/*
 * A value object for one entry in a change history. It records which change set the entry refers
 * to, who created the entry and when; the date is kept as an unparsed string.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class ChangeHistoryEntry : com.ibm.team.repository.dtos.Value {

    [DataMember(Name="changeSet", Order=1)]
    public com.ibm.team.scm.IChangeSetHandle ChangeSet { get; set; }

    [DataMember(Name="createdBy", Order=2)]
    public com.ibm.team.repository.IContributorHandle CreatedBy { get; set; }

    [DataMember(Name="creationDate", Order=3)]
    public String CreationDate { get; set; }

    public ChangeHistoryEntry() {}
  } //class

} //namespace
