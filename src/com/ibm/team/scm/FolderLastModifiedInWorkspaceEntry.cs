/*
 * A serialized item recording, per workspace, component and folder, the historic basis indexes and
 * id. These let a last-modified state be compared against a later one.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class FolderLastModifiedInWorkspaceEntry : com.ibm.team.repository.SimpleItem, IFolderLastModifiedInWorkspaceEntryHandle {

    [DataMember(Name="workspace", Order=1)]
    public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }

    [DataMember(Name="component", Order=2)]
    public com.ibm.team.scm.IComponentHandle Component { get; set; }

    [DataMember(Name="folder", Order=3)]
    public com.ibm.team.scm.IFolderHandle Folder { get; set; }

    /// <summary>
    /// HistoricBasisIndex and LastComparedHistoricBasisIndex are independent Int64 values, both 0
    /// when absent. Nothing here orders one before the other.
    /// </summary>
    [DataMember(Name="historicBasisIndex", Order=4)]
    public Int64 HistoricBasisIndex { get; set; }

    [DataMember(Name="lastComparedHistoricBasisIndex", Order=5)]
    public Int64 LastComparedHistoricBasisIndex { get; set; }

    [DataMember(Name="historicBasisId", Order=6)]
    public String HistoricBasisId { get; set; }

    public FolderLastModifiedInWorkspaceEntry() {}
  } //class

} //namespace
